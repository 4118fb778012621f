using System.Data;
using Data2;
using JDBGeneral;
using JGeneral;

namespace DataAccess
{
    /// <summary>
    /// 操作员登录信息与权限
    /// </summary>
    public static class bLoginCzy
    {
        /// <summary>
        /// 按操作员编号和所选科室取操作员(科室为空时取人员所在科室), 没有时返回null
        /// </summary>
        public static loginCzy LoadCzy(string czyid, string czy_ksid)
        {
            SqlItem item = new SqlItem("select czy.czyid, czy.yhid, czy.dwid, dw.mc as dwmc, dw.dqid, dw.dqid_xq, dw.xzjb, dw.yyjb, dw.lxdh, czy.czyjb, ry.ryid, ry.xm, ks.ksid, ks.mc as ksmc,"
                + " dq.dqfhmc, xq.dqfhmc as dqfhmc_xq"
                + " from dm_xtgl_qxgl_czy czy inner join dm_xtgl_rydm ry on czy.ryid=ry.ryid and czy.yhid=ry.yhid"
                + " inner join dm_xtgl_dwdm dw on czy.dwid=dw.dwid and czy.yhid=dw.yhid"
                + " left join dm_xtgl_xzdq dq on dq.dqid=dw.dqid and dq.yhid=czy.yhid"
                + " left join dm_xtgl_xzdq xq on xq.dqid=dw.dqid_xq and xq.yhid=czy.yhid"
                + " left join dm_xtgl_dwdm_bmks ks on ks.ksid=isnull(@ksid, ry.ksid) and ks.yhid=czy.yhid"
                + " where czy.czyid=@czyid and czy.zt=0");
            item.Parameters["@czyid"] = czyid;
            item.Parameters["@ksid"] = string.IsNullOrEmpty(czy_ksid) ? null : czy_ksid;
            DataTable dt = DbHelper.Query(item).Tables[0];
            if (dt.Rows.Count == 0)
            {
                return null;
            }
            DataRow row = dt.Rows[0];
            return new loginCzy
            {
                czyid = row["czyid"].ToString(),
                yhid = row["yhid"].ToString(),
                dwid = row["dwid"].ToString(),
                dwmc = row["dwmc"].ToString(),
                dqid = row["dqid"].ToString(),
                dqfhmc = row["dqfhmc"].ToString(),
                dqid_xq = row["dqid_xq"].ToString(),
                dqfhmc_xq = row["dqfhmc_xq"].ToString(),
                xzjb = row["xzjb"] == System.DBNull.Value ? eroStandComm.DefaultValue.DefaultValueForByte : System.Convert.ToByte(row["xzjb"]),
                yyjb = row["yyjb"].ToString(),
                lxdh = row["lxdh"].ToString(),
                czyjb = System.Convert.ToInt32(row["czyjb"]),
                ryid = row["ryid"].ToString(),
                xm = row["xm"].ToString(),
                ksid = row["ksid"].ToString(),
                ksmc = row["ksmc"].ToString()
            };
        }

        /// <summary>
        /// 操作员是否有模块mkid的czfs权限(browse/add/edit/delete/permit…), 没有时置消息并返回false
        /// </summary>
        public static bool AppCheckOperator(loginCzy czy, string mkid, string czfs, ref string strCode, ref string strMsg)
        {
            SqlItem item = new SqlItem("select count(*) from dm_xtgl_qxgl_czyqx where czyid=@czyid and mkid=@mkid and czfs=@czfs");
            item.Parameters["@czyid"] = czy.czyid;
            item.Parameters["@mkid"] = mkid;
            item.Parameters["@czfs"] = czfs;
            if (System.Convert.ToInt32(DbHelper.Query(item).Tables[0].Rows[0][0]) > 0)
            {
                return true;
            }
            strCode = StatusCode._400;
            strMsg = "没有操作权限";
            return false;
        }
    }
}
