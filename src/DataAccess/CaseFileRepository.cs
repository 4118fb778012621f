/*
 * Gives table access to MaternityBasicRecord and fills a record's gsd and gsdwid fields from its
 * own jtzz and jdyy fields; the overload that takes an operator ignores it and forwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_jbzl
    /// </summary>
    public class CaseFileRepository : TableAccess<MaternityBasicRecord>
    {
        /// <summary>
        /// 归属地: 档案归属现住地址所在地区; 尚无归属单位时归建档单位(操作员不影响归属)
        /// </summary>
        public static void jbzlGsdWrite(MaternityBasicRecord model, loginCzy currentOperator)
        {
            jbzlGsdWrite(model);
        }

        public static void jbzlGsdWrite(MaternityBasicRecord model)
        {
            // The gsd fields are replaced only when jtzz_dqid is non-empty, so an empty one leaves
            // earlier gsd values; gsd_arrdqid is copied even when jtzz_arrdqid is empty.
            if (!string.IsNullOrEmpty(model.jtzz_dqid))
            {
                model.gsd_arrdqid = model.jtzz_arrdqid;
                model.gsd_dqid = model.jtzz_dqid;
                model.gsd_dqfhmc = model.jtzz_dqfhmc;
            }
            // An existing gsdwid wins, and gsdwmc is set from jdyy only together with gsdwid.
            if (string.IsNullOrEmpty(model.gsdwid))
            {
                model.gsdwid = model.jdyyid;
                model.gsdwmc = model.jdyy;
            }
        }
    }

    /// <summary>
    /// 日志 rz_sj_ycf_jbzl
    /// </summary>
    public class bRzsjycfjbzl : LogAccess<MaternityBasicRecord>
    {
    }
}
