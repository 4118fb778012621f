/*
 * Builds prescription print data for one visit. cfdPrint loads the visit named by jzid for
 * Czy.yhid and, if it exists, passes it to cfdArray. cfdArray returns one JSON object per
 * prescription, carrying patient and visit fields and the prescription's detail lines. The result
 * is wrapped with JString.CallBackCode through the same code, message and data fields that
 * OnlineAppointmentService uses.
 */
using JDBGeneral;
using JGeneral;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;

namespace AppYcf
{
    public class PrescriptionPrinter
    {
        Data2.loginCzy Czy;
        HttpRequest requst;
        string strCode = string.Empty;
        string strMsg = string.Empty;
        StringBuilder _json = new StringBuilder();

        public PrescriptionPrinter(HttpRequest res, object _Czy)
        {
            this.requst = res;
            strCode = StatusCode._400;
            strMsg = string.Empty;

            if (_Czy != null)
            {
                Czy = (Data2.loginCzy)_Czy;
            }
            else
            {
                Czy = DataAccess.bLoginCzy.LoadCzy(requst["czyid"], requst["czy_ksid"]);
            }
        }
        /// <summary>
        /// 处方笺处方列表
        /// </summary>
        /// <returns></returns>
        public string cfdPrint()
        {
            try
            {
                // A missing visit leaves the 400 code with a message; a visit with no
                // prescriptions returns 200 with an empty array.
                Data2.VisitRecord _jzjl = DataAccess.bSjfybjjzjl.GetModel(Czy.yhid, requst["jzid"]);
                if (_jzjl != null)
                {
                    JArray cfdList = this.cfdArray(_jzjl);
                    strCode = StatusCode._200;
                    strMsg = "数据获取成功";
                    _json.Append(JsonConvert.SerializeObject(cfdList));
                }
                else
                {
                    strMsg = "没有找到就诊信息";
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }

            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
        }

        public JArray cfdArray(Data2.VisitRecord _jzjl)
        {
            JArray ja = new JArray();

            Data2.PatientInfo _grxx = DataAccess.PersonRecordRepository.GetModel(Czy.yhid, _jzjl.grid);
            string nlStr = string.Empty;
            int nl = 0;
            string yl = string.Empty;
            // GetYzNlYl works from the birth date and the visit date, and only its nlStr output is
            // used below.
            JString.GetYzNlYl("nl", _grxx.csrq, _jzjl.jzrq, out nlStr, out nl, out yl);
            List<Data2.PrescriptionRecord> cfdList = DataAccess.bSjfybjyzjlcfd.GetModelFilter(Czy.yhid, $" and jzid='{_jzjl.jzid}' order by cfdh asc");

            if (cfdList.Count > 0)
            {
                ja = JArray.Parse(JsonConvert.SerializeObject(cfdList));
                // Each record gets the visit and patient fields added; JObject.Add throws if a
                // name already exists, so the serialized record must not already carry these keys.
                foreach (JObject jo in ja)
                {
                    jo.Add("dwmc", _jzjl.jzyy);
                    jo.Add("xm", _grxx.xm);
                    jo.Add("xb", _grxx.xb);
                    jo.Add("jzkh", _jzjl.jzkh);
                    jo.Add("nl", nlStr);
                    jo.Add("ksmc", _jzjl.jzksmc);

                    // Detail lines are matched by the record's cfid and ordered by yplx; when
                    // there are none, the record gets an empty list.
                    List<Data2.sj_fybj_yzjl_cfd_mx> mxList = DataAccess.bSjfybjyzjlcfdmx.GetModelFilter(Czy.yhid, $" and cfid='{jo["cfid"]?.ToString()}' order by yplx asc");
                    JArray mxJa = new JArray();
                    if (mxList.Count > 0)
                    {
                        mxJa = JArray.Parse(JsonConvert.SerializeObject(mxList));
                    }
                    jo.Add("list", mxJa);
                }
            }
            return ja;
        }
    }
}
