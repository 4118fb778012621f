/*
 * Creates an unsaved PgbBiModel filled in for the current operator; it never reads the database,
 * so each call gives a new blank form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_ck_pgb_bi
    /// </summary>
    public class bSjycfckpgbbi : TableAccess<PgbBiModel>
    {
        /// <summary>
        /// 自理能力风险评估的新表: 操作员今天评估
        /// </summary>
        public static PgbBiModel GetInitModel(loginCzy Czy, string biid)
        {
            PgbBiModel model = new PgbBiModel();
            model.yhid = Czy.yhid;
            model.biid = biid;
            model.dwid = Czy.dwid;
            // The assessment date is DateTime.Now, with its time of day, and the assessor's id and
            // name come from the operator's ryid and xm.
            model.bi_pgrq = DateTime.Now;
            model.bi_pgysid = Czy.ryid;
            model.bi_pgys = Czy.xm;
            return model;
        }
    }

    /// <summary>
    /// 日志 rz_sj_ycf_ck_pgb_bi
    /// </summary>
    public class bRzsjycfckpgbbi : LogAccess<PgbBiModel>
    {
    }
}
