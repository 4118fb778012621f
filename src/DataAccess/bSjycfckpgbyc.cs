/*
 * Creates an unsaved sj_ycf_ck_pgb_yc filled in for the current operator; no database call is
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
    /// sj_ycf_ck_pgb_yc
    /// </summary>
    public class bSjycfckpgbyc : TableAccess<sj_ycf_ck_pgb_yc>
    {
        /// <summary>
        /// 压疮风险评估的新表: 操作员今天评估
        /// </summary>
        public static sj_ycf_ck_pgb_yc GetInitModel(loginCzy Czy, string ycid)
        {
            sj_ycf_ck_pgb_yc model = new sj_ycf_ck_pgb_yc();
            model.yhid = Czy.yhid;
            model.ycid = ycid;
            model.dwid = Czy.dwid;
            // The assessment date is DateTime.Now, and the assessor's id and name come from the
            // operator's ryid and xm.
            model.yc_pgrq = DateTime.Now;
            model.yc_pgysid = Czy.ryid;
            model.yc_pgys = Czy.xm;
            return model;
        }
    }

    /// <summary>
    /// 日志 rz_sj_ycf_ck_pgb_yc
    /// </summary>
    public class bRzsjycfckpgbyc : LogAccess<sj_ycf_ck_pgb_yc>
    {
    }
}
