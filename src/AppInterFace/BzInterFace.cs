/*
 * Wraps access to HIS data and two follow-up steps for derived classes. BZ_IO_PatienList builds a
 * filtered, parameterized query on the HIS registration table and maps its rows to I_Patiens. The
 * constructor copies czyid, czy_ksid and key from HttpContext.Current into readonly fields, and
 * the protected steps reload the operator from those copies, so they need no live context when
 * they run. Each step catches and logs its own exceptions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using Data2;
using DataAccess;
using JDBGeneral;
using JGeneral;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AppInterFace
{
    /// <summary>
    /// 与医院信息系统(HIS)的接口
    /// </summary>
    public class BzInterFace
    {
        /// <summary>
        /// 创建时所在的请求(派生类处理的请求)及其操作员、记录(key): 供请求结束后仍在运行的后台任务用
        /// </summary>
        private readonly HttpRequest baseRequest;
        private readonly string baseCzyid, baseCzyKsid, baseKey;

        public BzInterFace()
        {
            if (HttpContext.Current != null)
            {
                baseRequest = HttpContext.Current.Request;
                baseCzyid = baseRequest["czyid"];
                baseCzyKsid = baseRequest["czy_ksid"];
                baseKey = baseRequest["key"];
            }
        }

        /// <summary>
        /// HIS的病人挂号: 按条件[{paramename: Name|ContactID|Number|PatientType|DepartmentsName|DoctorName|RegisterTime1|RegisterTime2(挂号时间[起, 止)), paramevalue}]查询, 最近的在前
        /// </summary>
        public static List<I_Patiens> BZ_IO_PatienList(loginCzy Czy, JArray paraJarr)
        {
            // 'where 1=1' lets each accepted condition be appended with ' and ' without tracking
            // whether it is the first one.
            SqlItem item = new SqlItem("select * from " + DbHelper._HIS + ".dbo.sj_his_registerlist where 1=1");
            foreach (JObject para in paraJarr)
            {
                string name = (string)para["paramename"];
                // Unknown names and empty values are skipped, so only the eight listed names reach
                // the SQL text, and values travel only as parameters.
                if (Array.IndexOf(new[] { "Name", "ContactID", "Number", "PatientType", "DepartmentsName", "DoctorName", "RegisterTime1", "RegisterTime2" }, name) < 0
                    || string.IsNullOrEmpty((string)para["paramevalue"]))
                {
                    continue;
                }
                // Name becomes ' and Name=@Name'; RegisterTime1 becomes ' and
                // RegisterTime>=@RegisterTime1' and RegisterTime2 becomes ' and
                // RegisterTime<@RegisterTime2'.
                item.Sql += " and " + (name == "RegisterTime1" ? "RegisterTime>=" : name == "RegisterTime2" ? "RegisterTime<" : name + "=") + "@" + name;
                item.Parameters["@" + name] = (string)para["paramevalue"];
            }
            item.Sql += " order by RegisterTime desc";
            DataTable dt = DbHelper.Query(item).Tables[0];
            // The DataTable is serialized to a JSON array of objects keyed by column and read back
            // as I_Patiens, so columns map to properties by name, and columns with no matching
            // property are dropped.
            return JsonConvert.DeserializeObject<List<I_Patiens>>(JsonConvert.SerializeObject(dt));
        }

        /// <summary>
        /// 三病筛查后的高危分析: 请求所指的围产档案(key)按其筛查结果分析, 诊断为筛查日期、筛查时的孕周(已分娩为天数)、
        /// 筛查单位(没有时为操作员单位)和操作员; 出错记入异常日志
        /// </summary>
        protected void BaseInitJbqkOne()
        {
            // LoadCzy runs outside the try, so a failure there is not logged and propagates to the
            // caller.
            loginCzy czy = bLoginCzy.LoadCzy(baseCzyid, baseCzyKsid);
            try
            {
                MaternityBasicRecord jbzl = CaseFileRepository.GetModel(czy.yhid, baseKey);
                string yz, scsd;
                int yz2;
                // Only yz is used afterwards; yz2 and scsd are computed and then discarded.
                JString.GetYzNlYl(jbzl.ckdj ? "day" : "yz", jbzl.mcyj, jbzl.sbsc_scrq, out yz, out yz2, out scsd);
                ConsultationObject gwys = new ConsultationObject();
                gwys.rq = jbzl.sbsc_scrq;
                gwys.ys = czy.xm;
                gwys.ysid = czy.ryid;
                gwys.dwmc = string.IsNullOrEmpty(jbzl.sbsc_scdwmc) ? czy.dwmc : jbzl.sbsc_scdwmc;
                gwys.dwid = string.IsNullOrEmpty(jbzl.sbsc_scdwid) ? czy.dwid : jbzl.sbsc_scdwid;
                // The unit text follows the mode passed to GetYzNlYl: '天' with 'day', '周' with
                // 'yz'.
                gwys.yzdw = jbzl.ckdj ? "天" : "周";
                gwys.yz = yz;
                new AppYcf.GwycfHandler(baseRequest, czy).gwycfSaveTask(jbzl, gwys);
            }
            catch (Exception ex)
            {
                bRzexcption.WriteExcption("sbscSaveCallBack[高危分析]", ex, czy);
            }
        }

        /// <summary>
        /// 三病阳性确诊的孕产妇列入母婴阻断管理(sj_myzd_jbzl); 出错记入异常日志
        /// </summary>
        protected void AddTheStatistics(MaternityBasicRecord model)
        {
            loginCzy czy = bLoginCzy.LoadCzy(baseCzyid, baseCzyKsid);
            try
            {
                bSjmyzdjbzl.myzdJbzlSave(model, czy);
            }
            catch (Exception ex)
            {
                bRzexcption.WriteExcption("sbscSaveCallBack[母婴阻断]", ex, czy);
            }
        }
    }
}
