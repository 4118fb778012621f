/*
 * Builds the SQL to issue stock items to a person: a new sj_wz_ff issue row and an update that
 * lowers the stock row's quantity. Nothing runs here; both statements are appended to List in that
 * order for the caller to execute.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_wz_ff: 物资发放
    /// </summary>
    public class bSjwzff : TableAccess<sj_wz_ff>
    {
        /// <summary>
        /// 从库存_kcb(sj_wz_kcb)发放ffsl件给档案(表dyb的ycfid)的本人(grxx, 性别xb, 电话lxdh), 模块mkid, 说明ffsm, 发放人为建档医生;
        /// 发放记录和减少的库存加入List。kcid、ffr、ffrid、bz、ListRz不用
        /// </summary>
        public static void wzffSave(string mkid, string kcid, string xb, string dyb, string ycfid, string ffsm, string ffr, string ffrid, string lxdh, MaternityBasicRecord jbzl, PatientInfo grxx, string bz, object _kcb, int ffsl, ArrayList List, ArrayList ListRz)
        {
            // _kcb must be an sj_wz_kcb, or this cast throws InvalidCastException.
            sj_wz_kcb kcb = (sj_wz_kcb)_kcb;
            sj_wz_ff ff = new sj_wz_ff();
            ff.yhid = jbzl.yhid;
            // The new issue id is generated from the maternity record's dwid, while ffdwid below
            // takes the stock row's kcdwid.
            ff.ffid = JImportData.GetTableid(jbzl.dwid);
            ff.mkid = mkid;
            ff.kcid = kcb.kcid;
            ff.wzmc = kcb.wzmc;
            ff.ph = kcb.ph;
            ff.ffsl = ffsl;
            ff.ffsm = ffsm;
            ff.dyb = dyb;
            ff.dybid = ycfid;
            ff.grid = grxx.grid;
            ff.xm = grxx.xm;
            ff.xb = xb;
            ff.lxdh = lxdh;
            ff.ffdwid = kcb.kcdwid;
            // The issuer name and id come from the record's jdys and jdysid, not from the ffr and
            // ffrid arguments.
            ff.ffr = jbzl.jdys;
            ff.ffrid = jbzl.jdysid;
            ff.ffrq = DateTime.Now;
            ff.zt = 0;
            ff.last_modified = DateTime.Now;
            List.Add(AddSql(ff));
            // The stock object is changed in memory before its update SQL is built, e.g. kcsl 10
            // with ffsl 3 becomes 7, and that changed object is what UpdateSql writes.
            kcb.kcsl = kcb.kcsl - ffsl;
            kcb.last_modified = DateTime.Now;
            List.Add(bSjwzkcb.UpdateSql(kcb));
        }
    }
}
