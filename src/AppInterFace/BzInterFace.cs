using System;
using System.Collections.Generic;
using System.Data;
using Data2;
using JDBGeneral;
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
        /// HIS的病人挂号: 按条件[{paramename: Name|ContactID|Number|PatientType|DepartmentsName|DoctorName, paramevalue}]查询, 最近的在前
        /// </summary>
        public static List<I_Patiens> BZ_IO_PatienList(loginCzy Czy, JArray paraJarr)
        {
            SqlItem item = new SqlItem("select * from " + DbHelper._HIS + ".dbo.sj_his_registerlist where 1=1");
            foreach (JObject para in paraJarr)
            {
                string name = (string)para["paramename"];
                if (Array.IndexOf(new[] { "Name", "ContactID", "Number", "PatientType", "DepartmentsName", "DoctorName" }, name) < 0
                    || string.IsNullOrEmpty((string)para["paramevalue"]))
                {
                    continue;
                }
                item.Sql += " and " + name + "=@" + name;
                item.Parameters["@" + name] = (string)para["paramevalue"];
            }
            item.Sql += " order by RegisterTime desc";
            DataTable dt = DbHelper.Query(item).Tables[0];
            return JsonConvert.DeserializeObject<List<I_Patiens>>(JsonConvert.SerializeObject(dt));
        }

        protected void BaseInitJbqkOne() { throw new NotImplementedException(); }

        protected void AddTheStatistics(MaternityBasicRecord model) { throw new NotImplementedException(); }
    }
}
