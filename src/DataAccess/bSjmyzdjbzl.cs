/*
 * Puts a maternity record under sj_myzd_jbzl management: it first looks for an open entry for that
 * record, and only if none exists builds a new CustomFieldRecord from the record and the operator,
 * then writes the insert and its log row together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_myzd_jbzl
    /// </summary>
    public class bSjmyzdjbzl : TableAccess<CustomFieldRecord>
    {
        /// <summary>
        /// 围产档案_jbzl列入母婴阻断管理: 尚无其未结案的母婴阻断档案时, 由操作员单位新建一份(连同三病阳性确诊的标记), 写日志
        /// </summary>
        public static void myzdJbzlSave(MaternityBasicRecord _jbzl, loginCzy Czy)
        {
            // An entry counts as existing when it has the same yhid, has dyb 'sj_ycf_jbzl' with
            // dybid equal to this ycfid, and has ja=0; zt is not checked.
            SqlItem item = new SqlItem("select * from sj_myzd_jbzl where yhid=@yhid and dyb='sj_ycf_jbzl' and dybid=@dybid and ja=0");
            item.Parameters["@yhid"] = _jbzl.yhid;
            item.Parameters["@dybid"] = _jbzl.ycfid;
            // Any open entry ends the call with nothing written, so while one has ja=0, further
            // calls for the same record add nothing.
            if (Models(item).Count > 0)
            {
                return;
            }
            CustomFieldRecord model = new CustomFieldRecord();
            model.yhid = _jbzl.yhid;
            model.dyb = "sj_ycf_jbzl";
            model.dybid = _jbzl.ycfid;
            model.grid = _jbzl.grid;
            model.xm = _jbzl.xm;
            model.sfz_hm = _jbzl.sfz_hm;
            // The three sbsc_*_yxqz flags are copied unchanged from the maternity record; the
            // managing unit and registering doctor come from the operator.
            model.sbsc_hiv_yxqz = _jbzl.sbsc_hiv_yxqz;
            model.sbsc_tp_yxqz = _jbzl.sbsc_tp_yxqz;
            model.sbsc_yg_yxqz = _jbzl.sbsc_yg_yxqz;
            model.gldwid = Czy.dwid;
            model.gldw = Czy.dwmc;
            model.djrq = DateTime.Now;
            model.djys = Czy.xm;
            model.ja = false;
            model.zt = 0;
            model.last_modified = DateTime.Now;
            // The insert and its log SQL run in one ExecuteSqlTran call, so the entry and its log
            // row are written together.
            DbHelper.ExecuteSqlTran(new ArrayList { AddSql(model), bRzsjmyzdjbzl.WrieteRzSql(model, Czy, "add", "三病阳性确诊列入母婴阻断管理") });
        }
    }

    /// <summary>
    /// 日志 rz_sj_myzd_jbzl
    /// </summary>
    public class bRzsjmyzdjbzl : LogAccess<CustomFieldRecord>
    {
    }
}
