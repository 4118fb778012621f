/*
 * Builds or updates an exam result record from the values in an HTTP request for one order record.
 * The constructor takes the operator from the passed object, or loads it from the request's
 * "czyid" and "czy_ksid" values when that object is null. SaveExamResult looks up an existing
 * record by the operator's yhid and the order's jzid and yzid. When none is found, it creates a
 * new record with a fresh yxid. It then hands the record to FillExamResult, which copies request
 * values over the stored ones. The out flag b tells the caller whether the record is new, and
 * nothing here writes to storage.
 */
using System;
using System.Web;
using System.Text;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using JGeneral;
using JDBGeneral;
using DataAccess;
using Data2;
using static JGeneral.StatusCode;
using static JGeneral.JException;
using static JGeneral.JPublicCs;

namespace AppYcf
{
    public class ExamResultHandler
    {
        private loginCzy Czy;
        private HttpRequest requst;
        private string strCode = string.Empty;
        private string strMsg = string.Empty;
        private StringBuilder _json = new StringBuilder();

        public ExamResultHandler(HttpRequest res, object _Czy)
        {
            this.requst = res;

            this.strCode = _400;
            this.strMsg = string.Empty;

            if (_Czy != null)
            {
                this.Czy = (loginCzy)_Czy;
            }
            else
            {
                this.Czy = bLoginCzy.LoadCzy(this.requst["czyid"], this.requst["czy_ksid"]);
            }
        }

        public void SaveExamResult(Data2.OrderRecord _yzjl, out bool b, out Data2.ExamResultRecord yxjc)
        {
            b = false;
            yxjc = new Data2.ExamResultRecord();
            yxjc = bSjfybjyzjlyxjc.GetModel(Czy.yhid, _yzjl.jzid, _yzjl.yzid);

            // No stored record matched, so a new one is built with zt 0, and b is set true so the
            // caller can tell an insert from an update.
            if (yxjc == null)
            {
                yxjc = new Data2.ExamResultRecord();
                yxjc.yhid = Czy.yhid;
                yxjc.yxid = JImportData.GetTableid(Czy.dwid);
                yxjc.yzid = _yzjl.yzid;
                yxjc.jzid = _yzjl.jzid;
                yxjc.dwid = Czy.dwid;
                yxjc.zt = 0;
                yxjc.last_modified = DateTime.Now;
                b = true;
            }
            FillExamResult(yxjc);
        }

        public void FillExamResult(Data2.ExamResultRecord yxjc)
        {
            // An empty jglx defaults to "录入"; an existing value is kept.
            yxjc.jglx = string.IsNullOrEmpty(yxjc.jglx) ? "录入" : yxjc.jglx;

            // A request field replaces the stored value only when its key is present, so an absent
            // key keeps the old value while an empty string still overwrites it.
            yxjc.zxysid = requst["zxysid"] == null ? yxjc.zxysid : Convert.ToString(requst["zxysid"]);
            // zxys starts as the operator's xm and becomes the staff name only when zxysid
            // resolves through StaffCodeLogic; an unknown id leaves the operator's name.
            yxjc.zxys = Czy.xm;
            StaffCode _ry = new StaffCode();
            if (!String.IsNullOrEmpty(yxjc.zxysid))
            {
                _ry = StaffCodeLogic.GetModel(Czy.yhid, yxjc.zxysid);
                if (_ry != null)
                {
                    yxjc.zxys = _ry.xm;
                }
            }

            // The request's GMT time strings are converted to local time by JString.GMTToLocal.
            yxjc.zxsj = requst["zxsj"] == null ? yxjc.zxsj : JString.GMTToLocal(requst["zxsj"]);
            yxjc.shysid = requst["shysid"] == null ? yxjc.shysid : Convert.ToString(requst["shysid"]); 
            yxjc.shys =Czy.xm;
            if (!String.IsNullOrEmpty(yxjc.shysid))
            {
                _ry = StaffCodeLogic.GetModel(Czy.yhid, yxjc.shysid);
                if (_ry != null)
                {
                    yxjc.shys = _ry.xm;
                }
            }
            yxjc.shsj = requst["shsj"] == null ? yxjc.shsj : JString.GMTToLocal(requst["shsj"]);
            yxjc.yxjg = requst["yxjg"] == null ? yxjc.yxjg : Convert.ToString(requst["yxjg"]);
            if (string.IsNullOrEmpty(yxjc.yxjg))
            {
                yxjc.yxjg = requst["jg"] == null ? yxjc.yxjg : Convert.ToString(requst["jg"]);
            }
            yxjc.yxlr = requst["yxlr"] == null ? yxjc.yxlr : Convert.ToString(requst["yxlr"]);
            yxjc.yxjl = requst["yxjl"] == null ? yxjc.yxjl : Convert.ToString(requst["yxjl"]);
            // xh is reset to 0 and last_modified refreshed on every fill, whether the record is
            // new or existing.
            yxjc.xh = 0;
            yxjc.last_modified = DateTime.Now;
        }
    }
}
