/*
 * Creates an unsaved PgbDdModel filled in for the current operator and, when given, the patient;
 * no database call is made.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_ck_pgb_dd
    /// </summary>
    public class bSjycfckpgbdd : TableAccess<PgbDdModel>
    {
        /// <summary>
        /// 跌倒风险评估的新表: 操作员今天评估, 病人grmodel
        /// </summary>
        public static PgbDdModel GetInitModel(loginCzy Czy, PatientInfo grmodel, string ddid)
        {
            PgbDdModel model = new PgbDdModel();
            model.yhid = Czy.yhid;
            model.ddid = ddid;
            model.dwid = Czy.dwid;
            // grmodel may be null; grid is then left unset while the rest of the model is still
            // filled.
            if (grmodel != null)
            {
                model.grid = grmodel.grid;
            }
            // The assessment date is the current time, and the assessor is the operator, by ryid
            // and xm.
            model.dd_pgrq = DateTime.Now;
            model.dd_pgysid = Czy.ryid;
            model.dd_pgys = Czy.xm;
            return model;
        }
    }

    /// <summary>
    /// 日志 rz_sj_ycf_ck_pgb_dd
    /// </summary>
    public class bRzsjycfckpgbdd : LogAccess<PgbDdModel>
    {
    }
}
