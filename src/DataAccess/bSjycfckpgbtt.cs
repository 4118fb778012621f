/*
 * Creates an unsaved sj_ycf_ck_pgb_tt filled in for the current operator; no database call is
 * made, so each call gives a new blank form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_ck_pgb_tt
    /// </summary>
    public class bSjycfckpgbtt : TableAccess<sj_ycf_ck_pgb_tt>
    {
        /// <summary>
        /// T管风险评估的新表: 操作员今天评估
        /// </summary>
        public static sj_ycf_ck_pgb_tt GetInitModel(loginCzy Czy, string ttid)
        {
            sj_ycf_ck_pgb_tt model = new sj_ycf_ck_pgb_tt();
            model.yhid = Czy.yhid;
            model.ttid = ttid;
            model.dwid = Czy.dwid;
            // The assessment date is DateTime.Now, and the assessor's id and name come from the
            // operator's ryid and xm.
            model.tt_pgrq = DateTime.Now;
            model.tt_pgysid = Czy.ryid;
            model.tt_pgys = Czy.xm;
            return model;
        }
    }

    /// <summary>
    /// 日志 rz_sj_ycf_ck_pgb_tt
    /// </summary>
    public class bRzsjycfckpgbtt : LogAccess<sj_ycf_ck_pgb_tt>
    {
    }
}
