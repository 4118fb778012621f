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
        /// 从库存p12(sj_wz_kcb)发放p13件给档案(表p3的ycfid)的本人(grxx, 性别p2, 电话lxdh), 模块p0, 说明p5, 发放人为建档医生;
        /// 发放记录和减少的库存加入List。p1、p6、p7、p11、ListRz不用
        /// </summary>
        public static void wzffSave(string p0, string p1, string p2, string p3, string ycfid, string p5, string p6, string p7, string lxdh, MaternityBasicRecord jbzl, PatientInfo grxx, string p11, object p12, int p13, ArrayList List, ArrayList ListRz)
        {
            sj_wz_kcb kcb = (sj_wz_kcb)p12;
            sj_wz_ff ff = new sj_wz_ff();
            ff.yhid = jbzl.yhid;
            ff.ffid = JImportData.GetTableid(jbzl.dwid);
            ff.mkid = p0;
            ff.kcid = kcb.kcid;
            ff.wzmc = kcb.wzmc;
            ff.ph = kcb.ph;
            ff.ffsl = p13;
            ff.ffsm = p5;
            ff.dyb = p3;
            ff.dybid = ycfid;
            ff.grid = grxx.grid;
            ff.xm = grxx.xm;
            ff.xb = p2;
            ff.lxdh = lxdh;
            ff.ffdwid = kcb.kcdwid;
            ff.ffr = jbzl.jdys;
            ff.ffrid = jbzl.jdysid;
            ff.ffrq = DateTime.Now;
            ff.zt = 0;
            ff.last_modified = DateTime.Now;
            List.Add(AddSql(ff));
            kcb.kcsl = kcb.kcsl - p13;
            kcb.last_modified = DateTime.Now;
            List.Add(bSjwzkcb.UpdateSql(kcb));
        }
    }
}
