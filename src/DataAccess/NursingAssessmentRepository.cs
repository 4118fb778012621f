/*
 * Builds the nursing assessment model for a form: the stored record for the given pgid if there is
 * one, otherwise a new, unsaved record pre-filled from the logged-in operator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_ck_hlpg
    /// </summary>
    public class NursingAssessmentRepository : TableAccess<sj_ycf_ck_hlpg>
    {
        /// <summary>
        /// 护理评估表: 已有的评估, 否则操作员今天评估的新表
        /// </summary>
        public static sj_ycf_ck_hlpg GetInitModel(loginCzy Czy, string pgid)
        {
            // Looks up by the operator's yhid plus pgid as the table key, through
            // TableAccess.GetModel.
            sj_ycf_ck_hlpg model = GetModel(Czy.yhid, pgid);
            if (model == null)
            {
                // The new model is only built here and is not written to the database; the caller
                // saves it.
                model = new sj_ycf_ck_hlpg();
                model.yhid = Czy.yhid;
                model.dwid = Czy.dwid;
                // The assessment date is the moment of the call, and the department and doctor
                // fields are copied from the operator.
                model.pgrq = DateTime.Now;
                model.pgksid = Czy.ksid;
                model.pgksmc = Czy.ksmc;
                model.pgysid = Czy.ryid;
                model.pgys = Czy.xm;
            }
            return model;
        }
    }

    /// <summary>
    /// 日志 rz_sj_ycf_ck_hlpg
    /// </summary>
    public class bRzsjycfckhlpg : LogAccess<sj_ycf_ck_hlpg>
    {
    }
}
