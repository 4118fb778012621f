/*
 * Handles department appointment requests: it reports per-session capacity and bookings for an
 * exam item, lists a department's items for a date, and books, cancels and lists a person's
 * appointments. Each public method reads its parameters from the HttpRequest kept by the
 * constructor. It queries or writes the sj_fybj_ksyyjz appointment table and the schedule and slot
 * models through DataAccess. It returns a JString.CallBackCode envelope built from strCode, strMsg
 * and the _json buffer. Booked counts include only rows with zt=0 and qx=0, so ksyyjzCancle frees
 * capacity and also feeds SaveAppointment's 30-day cancellation limit.
 */
using System;
using System.Collections.Generic;
using System.Text;
using JDBGeneral;
using JGeneral;
using System.Web;
using Newtonsoft.Json.Linq;
using Data2;
namespace AppYcf
{
    /// <summary>
    /// 科室预约记帐
    /// </summary>
    public class DeptAppointmentService
    {
        private loginCzy Czy;
        private HttpRequest requst;
        private string strCode = string.Empty;
        private string strMsg = string.Empty;
        /// <summary>
        /// Each public method appends its payload here once, so a second call on the same instance
        /// would return both payloads joined.
        /// </summary>
        private StringBuilder _json = new StringBuilder();
        /// <summary>
        /// Uses the operator object passed in when there is one, otherwise loads it from the
        /// request's czyid and czy_ksid values.
        /// </summary>
        public DeptAppointmentService(HttpRequest res, object _Czy)
        {
            requst = res;
            // strCode stays StatusCode._400 unless a method reaches its success path and sets
            // StatusCode._200, so every rejection message and caught exception is returned with
            // this code.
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
            // Doubles each single quote so the value can sit inside a quoted SQL literal; null
            // stays null.
            return value == null ? null : value.Replace("'", "''");
        }
        //预园计划数
        public string GetSlotCounts()
        {
            try
            {

                // Every parameter is required: a missing one is null, ToString throws, and the
                // catch returns the exception message with the failure code.
                string yhid = requst["yhid"].ToString();
                string dwid = requst["dwid"].ToString();
                string ksid = requst["ksid"].ToString();
                string xmid = requst["xmid"].ToString();
                string yyrq = requst["yyrq"].ToString();
                //取得预约项目
                DeptExamSlot yymx = DataAccess.bDmxtgldwdmbmksyymx.GetModel(yhid, xmid);
                if (yymx != null)
                {
                    JObject json = new JObject();
                    //已预约上午人数
                    object am = DbHelper.GetSingle("select COUNT(*) from " + DbHelper.FreeServiceDatabase + ".dbo.sj_fybj_ksyyjz where ksid='" + SqlValue(ksid) + "' and xmid='" + SqlValue(xmid) + "' and dwid='" + SqlValue(dwid) + "' and zt=0 and qx=0 and yyrq>='" + SqlValue(yyrq) + "' and yyrq<'" + Convert.ToDateTime(yyrq).AddDays(1) + "' and yysd='上午'");
                    //已预约下午人数
                    object pm = DbHelper.GetSingle("select COUNT(*) from " + DbHelper.FreeServiceDatabase + ".dbo.sj_fybj_ksyyjz where ksid='" + SqlValue(ksid) + "' and xmid='" + SqlValue(xmid) + "' and dwid='" + SqlValue(dwid) + "' and zt=0 and qx=0 and yyrq>='" + SqlValue(yyrq) + "' and yyrq<'" + Convert.ToDateTime(yyrq).AddDays(1) + "' and yysd='下午'");
                    // Each count covers one calendar day, from yyrq up to but not including yyrq
                    // plus one day, and leaves out cancelled rows; the upper bound is written with
                    // DateTime's default ToString, so its text follows the server culture.
                    int amrs = Convert.ToInt32(am);
                    int pmrs = Convert.ToInt32(pm);
                    // Remaining seats are capacity minus bookings, floored at zero: am_rs 10 with
                    // 12 booked gives -2, reported as 0.
                    int amjz = yymx.am_rs - amrs;
                    int pmjz = yymx.pm_rs - pmrs;
                    json.Add("jz_am_rs", yymx.am_rs);//记帐上午人数
                    json.Add("jz_pm_rs", yymx.pm_rs);//记帐下午人数
                    json.Add("yy_am_rs", amrs);//上午已预约人数
                    json.Add("yy_pm_rs", pmrs);//下午已预约人数
                    json.Add("yy_am_ys", amjz > 0 ? amjz : 0);//上午剩余人数
                    json.Add("yy_pm_ys", pmjz > 0 ? pmjz : 0);//下午剩余人数
                    _json.Append(JsonHelper.SerializeObject(json));
                    strCode = StatusCode._200;
                    strMsg = "数据获取成功";
                }
                else
                {
                    strMsg = "没有找到选择的预约检查项目";
                }

            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            // TrimEnd(',') strips only trailing commas; on failure nothing was appended to _json.
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));

        }
        //预约项目
        public string ksyyXmList()
        {
            try
            {
                string yhid = requst["yhid"].ToString();
                string dwid = requst["dwid"].ToString();
                string ksid = requst["ksid"].ToString();
                string yyrq = requst["yyrq"].ToString();

                // The day name picks the schedule filter: Saturday or Sunday accepts schedules
                // marked 全时段 or 周末, and any other day accepts 全时段 or 工作日.
                string WeekCHA = GetWeekCHA(Convert.ToDateTime(yyrq));
                string XqWhere = string.Empty;
                if (WeekCHA == "星期六" || WeekCHA == "星期日")
                {
                    XqWhere = " and (jzsd='全时段' or jzsd='周末')";
                }
                else
                {
                    XqWhere = " and (jzsd='全时段' or jzsd='工作日')";
                }
                JObject json = new JObject();
                json.Add("ksid", ksid);
                json.Add("yyrq", yyrq);
                json.Add("yyrq_xq", WeekCHA);
                JArray jsonList = new JArray();
                List<DeptExamSchedule> list = DataAccess.bDmxtgldwdmbmksyy.GetModelFilter(yhid, " and ksid='" + SqlValue(ksid) + "' and dwid='" + SqlValue(dwid) + "' and yhid='" + SqlValue(yhid) + "'" + XqWhere);
                // Only the first matching schedule is used; with none, yyxmList stays an empty
                // array and the call still reports success.
                if (list.Count > 0)
                {
                    DeptExamSchedule yy = list[0];
                    json.Add("am", yy.am);
                    json.Add("am_kssj", yy.am_kssj);
                    json.Add("am_zzsj", yy.am_zzsj);
                    json.Add("pm", yy.pm);
                    json.Add("pm_kssj", yy.pm_kssj);
                    json.Add("pm_zzsj", yy.pm_zzsj);
                    // Slots are loaded for that schedule's department, ordered by item name, and
                    // each slot's bookings are counted as in GetSlotCounts, with one pair of COUNT
                    // queries per slot.
                    List<DeptExamSlot> mx = DataAccess.bDmxtgldwdmbmksyymx.GetModelFilter(yhid, " and ksid='" + yy.ksid + "' order by jcxm asc");
                    foreach (DeptExamSlot yymx in mx)
                    {
                        JObject yyxmjson = new JObject();
                        //已预约上午人数
                        object am = DbHelper.GetSingle("select COUNT(*) from " + DbHelper.FreeServiceDatabase + ".dbo.sj_fybj_ksyyjz where ksid='" + SqlValue(ksid) + "' and xmid='" + yymx.xmid + "' and dwid='" + SqlValue(dwid) + "' and zt=0 and qx=0 and yyrq>='" + SqlValue(yyrq) + "' and yyrq<'" + Convert.ToDateTime(yyrq).AddDays(1) + "' and yysd='上午'");
                        //已预约下午人数
                        object pm = DbHelper.GetSingle("select COUNT(*) from " + DbHelper.FreeServiceDatabase + ".dbo.sj_fybj_ksyyjz where ksid='" + SqlValue(ksid) + "' and xmid='" + yymx.xmid + "' and dwid='" + SqlValue(dwid) + "' and zt=0 and qx=0 and yyrq>='" + SqlValue(yyrq) + "' and yyrq<'" + Convert.ToDateTime(yyrq).AddDays(1) + "' and yysd='下午'");
                        int amrs = Convert.ToInt32(am);
                        int pmrs = Convert.ToInt32(pm);
                        int amjz = yymx.am_rs - amrs;
                        int pmjz = yymx.pm_rs - pmrs;


                        yyxmjson.Add("xmid", yymx.xmid);//预约项目Id
                        yyxmjson.Add("jcxm", yymx.jcxm);//预约项目名称
                        yyxmjson.Add("jcsm", yymx.jcsm);//预约项目说明
                        yyxmjson.Add("jz_am_rs", yymx.am_rs);//记帐上午人数
                        yyxmjson.Add("jz_pm_rs", yymx.pm_rs);//记帐下午人数
                        yyxmjson.Add("yy_am_rs", amrs);//上午已预约人数
                        yyxmjson.Add("yy_pm_rs", pmrs);//下午已预约人数
                        yyxmjson.Add("yy_am_ys", amjz > 0 ? amjz : 0);//上午剩余人数
                        yyxmjson.Add("yy_pm_ys", pmjz > 0 ? pmjz : 0);//下午剩余人数
                        jsonList.Add(yyxmjson);
                    }
                }
                json.Add("yyxmList", jsonList);
                _json.Append(JsonHelper.SerializeObject(json));
                strCode = StatusCode._200;
                strMsg = "数据获取成功";

            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));

        }
        //预约记账
        public string SaveAppointment()
        {
            try
            {
                string dwid = requst["dwid"];
                string ksid = requst["ksid"];
                // dwid and ksid are checked first because both are written to the record and dwid
                // also seeds the new record id through JImportData.GetTableid.
                if (string.IsNullOrEmpty(dwid))
                {
                    strMsg = "预约医疗机构不明确";
                }
                else if (string.IsNullOrEmpty(ksid))
                {
                    strMsg = "预约科室不明确";
                }
                else
                {
                    Appointment model = new Appointment();
                    // An absent request field leaves the model's own default in place, while an
                    // empty string is still copied; only nl and yyrq also treat an empty value as
                    // absent.
                    model.yhid = requst["yhid"] == null ? model.yhid : Convert.ToString(requst["yhid"]);
                    model.yyid = JImportData.GetTableid(dwid);
                    model.personid = requst["personid"] == null ? model.personid : Convert.ToString(requst["personid"]);
                    model.xm = requst["xm"] == null ? model.xm : Convert.ToString(requst["xm"]);
                    model.xb = requst["xb"] == null ? model.xb : Convert.ToString(requst["xb"]);
                    // nl goes through Convert.ToByte, so a non-numeric value or one above 255
                    // throws and the catch returns the conversion message.
                    model.nl = (requst["nl"] != null && (!string.IsNullOrEmpty(requst["nl"]))) ? Convert.ToByte(requst["nl"]) : model.nl;
                    model.lxdh = requst["lxdh"] == null ? model.lxdh : Convert.ToString(requst["lxdh"]);
                    model.ksid = requst["ksid"] == null ? model.ksid : Convert.ToString(requst["ksid"]);
                    model.ksmc = requst["ksmc"] == null ? model.ksmc : Convert.ToString(requst["ksmc"]);
                    model.yyxm = requst["yyxm"] == null ? model.yyxm : Convert.ToString(requst["yyxm"]);
                    model.xmid = requst["xmid"] == null ? model.xmid : Convert.ToString(requst["xmid"]);
                    model.yyrq = (requst["yyrq"] != null && (!string.IsNullOrEmpty(requst["yyrq"]))) ? JString.GMTToLocal(requst["yyrq"]) : model.yyrq;
                    // The weekday name is derived from the already converted yyrq, so the two
                    // stored fields agree.
                    model.yyrq_xq = GetWeekCHA(model.yyrq);
                    model.yysd = requst["yysd"] == null ? model.yysd : Convert.ToString(requst["yysd"]);
                    // A new booking starts not checked in, not cancelled and with zt 0, which is
                    // exactly the state the capacity counts match.
                    model.qd = false;
                    model.qx = false;
                    model.dwid = dwid;
                    model.zt = 0;
                    model.last_modified = DateTime.Now;
                    // Any yyrq earlier than the current moment is rejected, including an earlier
                    // time on today's date.
                    if (DateTime.Compare(DateTime.Now, model.yyrq) > 0)
                    {
                        strMsg = "预约日期不能小于当前日期";
                    }
                    else
                    {
                        //检查本人该时段是否已有预约
                        object am = DbHelper.GetSingle("select COUNT(*) from " + DbHelper.FreeServiceDatabase + ".dbo.sj_fybj_ksyyjz where ksid='" + SqlValue(model.ksid) + "' and yyxm='" + SqlValue(model.yyxm) + "' and dwid='" + SqlValue(model.dwid) + "' and zt=0 and qx=0 and yyrq>='" + model.yyrq + "' and yyrq<'" + Convert.ToDateTime(model.yyrq).AddDays(1) + "' and yysd='" + SqlValue(model.yysd) + "' and personid='" + SqlValue(model.personid) + "'");
                        // An open booking by the same person for the same department, item, unit,
                        // day and session blocks the request.
                        if (Convert.ToInt32(am) > 0)
                        {
                            strMsg = "当前时段已有预约,不能重复预约";
                        }
                        //检查30天内取消次数
                        object qxCount= DbHelper.GetSingle("select COUNT(*) from " + DbHelper.FreeServiceDatabase + ".dbo.sj_fybj_ksyyjz where ksid='" + SqlValue(model.ksid) + "' and yyxm='" + SqlValue(model.yyxm) + "' and dwid='" + SqlValue(model.dwid) + "' and zt=0 and qd=0 and qx=1 and yyrq>='" + model.yyrq.AddDays(-30) + "' and yyrq<'" + model.yyrq.AddDays(1) + "' and personid='" + SqlValue(model.personid) + "'");
                        // Cancellations are counted from 30 days before yyrq through the end of
                        // yyrq's day, and four or more block booking. Both checks run, so when
                        // both fail the freeze message replaces the duplicate message.
                        if (Convert.ToInt32(qxCount) > 3)
                        {
                            strMsg = "30天内有多次取消预约情况,预约功能冻结30天";
                        }
                    }

                    // strMsg serves as the error flag: the record is added only when no check
                    // wrote a message.
                    if (string.IsNullOrEmpty(strMsg))
                    {
                        DataAccess.bSjfybjksyyjz.Add(model);
                        strCode = StatusCode._200;
                        strMsg = "预约成功";

                        // The saved model, including its generated yyid, is returned as data.
                        _json.Append(JsonHelper.SerializeObject(model));
                    }
                   
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        /// <summary>
        /// Cancels one appointment found by yhid and yyid. The checks run in a fixed order: checked
        /// in, already cancelled, date passed, then different personid. The first hit sets the
        /// message, and only a record that passes all four is marked cancelled with its time and
        /// reason and updated.
        /// </summary>
        public string ksyyjzCancle()
        {
            try
            {
                string yhid = requst["yhid"];
                string yyid = requst["yyid"];
                string personid = requst["personid"];
                Appointment model = DataAccess.bSjfybjksyyjz.GetModel(yhid, yyid);
                if (model != null)
                {
                    if (model.qd)
                    {
                        strMsg = "已签到不能取消";
                    }
                    else if (model.qx)
                    {
                        strMsg = "已取消预约不能重复取消";
                    }
                   else if (DateTime.Compare(model.yyrq, DateTime.Now) < 0)
                    {
                        strMsg = "已过期不能取消";
                    }
                    else if (personid != model.personid)
                    {
                        strMsg = "非本人身份不能取消";
                    }
                    else
                    {
                        // Setting qx drops the record from the capacity counts and makes it count
                        // toward the 30-day cancellation limit in SaveAppointment.
                        model.qx = true;
                        model.qxsj = DateTime.Now;
                        model.qx_sm = requst["qx_sm"];
                        model.last_modified = DateTime.Now;
                        DataAccess.bSjfybjksyyjz.Update(model);
                        strCode = StatusCode._200;
                        strMsg = "预约取消成功";
                    }
                }
                else
                {
                    strMsg = "没有找到预约记录";
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        public string GetWeekCHA(DateTime yyrq)
        {
            string[] dayOfWeek = { "星期日", "星期一", "星期二", "星期三", "星期四", "星期五", "星期六" };
            // DayOfWeek formatted with "d" gives its number, 0 for Sunday through 6 for Saturday,
            // which indexes the array: a Saturday gives "6" and so 星期六.
            string weeks = dayOfWeek[Convert.ToInt32(yyrq.DayOfWeek.ToString("d"))].ToString();
            return weeks;
        }
        /// <summary>
        /// 查询个人预约列表
        /// </summary>
        /// <returns></returns>
        public string GetAppointments()
        {
            try
            {
                string yhid = requst["yhid"];
                string dwid = requst["dwid"];
                string personid = requst["personid"];
                JObject json = new JObject();
                JArray jsonyyjz = new JArray();
                JArray jsonyyqx = new JArray();
                // Active and cancelled bookings for the person at the unit are loaded separately,
                // newest date first.
                List<Appointment> listyyjz = DataAccess.bSjfybjksyyjz.GetModelFilter(yhid, " and personid='" + SqlValue(personid) + "' and qx=0 and dwid='" + SqlValue(dwid) + "' order by yyrq desc");
                List<Appointment> listyyqx = DataAccess.bSjfybjksyyjz.GetModelFilter(yhid, " and personid='" + SqlValue(personid) + "' and qx=1 and dwid='" + SqlValue(dwid) + "' order by yyrq desc");
                // Empty lists keep their empty arrays, so the yyjz and yyqx keys are always
                // present in the data.
                if (listyyjz.Count > 0)
                {
                    jsonyyjz = JArray.Parse(JsonHelper.SerializeObject(listyyjz));
                }
                if (listyyqx.Count > 0)
                {
                    jsonyyqx = JArray.Parse(JsonHelper.SerializeObject(listyyqx));
                }
                json.Add("yyjz", jsonyyjz);
                json.Add("yyqx", jsonyyqx);
                strCode = StatusCode._200;
                strMsg = "数据获取成功";
                _json.Append(JsonHelper.SerializeObject(json));

            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
    }
}
