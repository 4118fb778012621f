/*
 * Serves an operator's notice records: it lists the latest notices, marks one as read, and closes
 * all open notices tied to a record identified by dyb and dybid. Queries are keyed on the yhid and
 * ryid of the operator held in Czy, which the constructor takes from the caller or loads from the
 * request. Changes go through DataAccess models and are paired with log entries, and tzxxClose
 * batches its update and log SQL into two transactions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using JDBGeneral;
using JGeneral;
using Newtonsoft.Json;
using System.Web;
using Newtonsoft.Json.Linq;
using Data2;

namespace AppYcf
{
    /// <summary>
    /// 通知记录
    /// </summary>
    public class NoticeService
    {
        private loginCzy Czy;
        private HttpRequest requst;
        private string strCode = string.Empty;
        private string strMsg = string.Empty;
        private StringBuilder _json = new StringBuilder();
        public NoticeService(HttpRequest res, object _Czy)
        {
            requst = res;
            strCode = StatusCode._400;
            strMsg = string.Empty;
            if (_Czy != null)
            {
                Czy = (loginCzy)_Czy;
            }
            else
            {
                Czy = DataAccess.bLoginCzy.LoadCzy(requst["czyid"], requst["czy_ksid"]);
            }


        }
        //SQL文本值转义
        private static string SqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        //获取通知消息信息列表
        public string tzxxListLoad()
        {
            try
            {
                // Returns at most the 20 newest notices for the current operator, numbered in xh
                // from 1 by descending fsrq.
                System.Data.DataTable dt = DbHelper.Query("select top 20 ROW_NUMBER()over(order by fsrq desc) as xh,* from " + DbHelper.FreeServiceDatabase + ".dbo.vw_fybj_tzxx where yhid='" + Czy.yhid + "' and ryid='" + Czy.ryid + "' order by fsrq desc").Tables[0];
                dt.Dispose();
                _json.Append(JsonConvert.SerializeObject(dt));
                strCode = StatusCode._200;
                strMsg = "通知信息获取成功";
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        public string tzxxStatusCallBack()
        {
            try
            {
                //处理获取信息端的接收状态
                NoticeRead model = DataAccess.bSjfybjtzxxyd.GetModel(Czy.yhid, requst["tzid"], Czy.ryid);
                //增加日志记录
                NoticeRead rzmodel = DataAccess.bSjfybjtzxxyd.GetModel(Czy.yhid, requst["tzid"], Czy.ryid);
                // The read record is looked up with the operator's own ryid, so a notice addressed
                // to someone else finds nothing and is refused. rzmodel comes from a second lookup
                // with the same keys, made before the update, and is passed to the log writer.
                if (model != null)
                {
                    string lx = "消息";
                    Notice tzxx = DataAccess.bSjfybjtzxx.GetModel(Czy.yhid, model.tzid);
                    if (tzxx != null)
                    {
                        // Notices whose xxlx is "tips" are labelled 通知, and all others keep 消息.
                        lx = (tzxx.xxlx == "tips" ? "通知" : "消息");
                    }
                    tzxxYdStatus(lx, model);
                    DataAccess.bSjfybjtzxxyd.Update(model);
                    //写入日志
                    DataAccess.bRzsjfybjtzxxyd.WrieteRz(rzmodel, Czy, "edit", "通知信息查看");
                    strCode = StatusCode._200;
                    strMsg = "数据处理成功";
                }
                else
                {
                    strMsg = "非本人通知消息不能操作";
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// Sets only the read flag, a note with the current time and operator name, and the read
        /// date on the model; the caller persists it.
        /// </summary>
        private void tzxxYdStatus(string lx, NoticeRead model)
        {
            model.yd = true;
            model.yd_bz = "消息于" + DateTime.Now.ToString() + "由" + Czy.xm + "标识为已读状态";
            model.yd_rq = DateTime.Now;
        }
        /// <summary>
        /// 消息通知设置为删除状态 by dyb档案编号 dybid档案编号ID sm 说明  设置为删除状态并关闭所关联的通知对象
        /// </summary>
        public void tzxxClose(string dyb, string dybid, string sm)
        {

            try
            {
                // Update statements and log statements are collected separately and then each list
                // runs in its own transaction, updates first; an empty list is skipped.
                ArrayList SqlArrayYd = new ArrayList();
                ArrayList SqlArrayRz = new ArrayList();
                List<Notice> list = DataAccess.bSjfybjtzxx.GetModelFilter(Czy.yhid, " and dyb='" + SqlValue(dyb) + "' and dybid='" + SqlValue(dybid) + "' and zt=0");
                foreach (Notice tzxx in list)
                {
                    //写入通知日志
                    SqlArrayRz.Add(DataAccess.bRzsjfybjtzxx.WrieteRzSql(tzxx, Czy, "edit", sm));
                    // The log SQL is built before zt changes, so it is generated from the notice
                    // as it was before closing.
                    tzxx.zt = 1;
                    tzxx.last_modified = DateTime.Now;
                    SqlArrayYd.Add(DataAccess.bSjfybjtzxx.UpdateSql(tzxx));

                    // Only the unread, still-open read records of each notice are closed; read
                    // ones are left unchanged.
                    List<NoticeRead> listyd = DataAccess.bSjfybjtzxxyd.GetModelFilter(Czy.yhid, " and yd=0 and zt=0 and tzid='" + tzxx.tzid + "'");
                    foreach (NoticeRead tzxxyd in listyd)
                    {
                        //写入通知日志
                        SqlArrayRz.Add(DataAccess.bRzsjfybjtzxxyd.WrieteRzSql(tzxxyd, Czy, "edit", sm));
                        tzxxyd.zt = 1;
                        tzxxyd.last_modified = DateTime.Now;
                        SqlArrayYd.Add(DataAccess.bSjfybjtzxxyd.UpdateSql(tzxxyd));
                    }
                }
                if (SqlArrayYd.Count > 0)
                {
                    DbHelper.ExecuteSqlTran(SqlArrayYd);
                }
                if (SqlArrayRz.Count > 0)
                {
                    DbHelper.ExecuteSqlTran(SqlArrayRz);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are written to the exception log with the operator and not rethrown,
                // so the void method returns normally either way.
                DataAccess.bRzexcption.WriteExcption("tzxxClose", ex, Czy);
            }
        }

    }
}
