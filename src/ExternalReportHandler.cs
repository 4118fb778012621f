/*
 * Attaches outside-hospital report records to a visit, soft-deletes them, and builds a report
 * summary object for one or more visits. The constructor casts the operator passed in, or loads
 * one from the request's czyid and czy_ksid when it is null. Each callback starts from strCode 400
 * and an empty strMsg and checks permission on sj_fybj_jzjl_wybg. It sets 200 only on the success
 * path and wraps code and message with JString.CallBackCode. Saving needs the visit named by jzid
 * to exist, because wybgSave copies its ids into the new record.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using JGeneral;
using JDBGeneral;


using System.Data.SqlClient;

namespace AppYcf
{
    public class ExternalReportHandler
    {
        Data2.loginCzy Czy;
        HttpRequest requst;
        String strCode = String.Empty;
        String strMsg = String.Empty;
        private StringBuilder _json = new StringBuilder();

        /// <summary>
        /// ExternalReportHandler业务处理
        /// </summary>
        public ExternalReportHandler(HttpRequest res, object _Czy)
        {
            requst = res;
            strCode = StatusCode._400;
            strMsg = string.Empty;
            if (_Czy != null)
            {
                // A non-null argument that is not a Data2.loginCzy makes this cast throw
                // InvalidCastException.
                Czy = (Data2.loginCzy)_Czy;
            }
            else
            {
                Czy = DataAccess.bLoginCzy.LoadCzy(requst["czyid"], requst["czy_ksid"]);
            }
        }

        public String wybgSaveCallBack()
        {
            try
            {
                if (DataAccess.bLoginCzy.AppCheckOperator(Czy, "sj_fybj_jzjl_wybg", "add", ref strCode, ref strMsg))
                {
                    Data2.VisitRecord jzjlObj = DataAccess.bSjfybjjzjl.GetModel(Czy.yhid, requst["jzid"]);
                    if (jzjlObj != null)
                    {
                        Data2.ExternalReport model = new Data2.ExternalReport();
                        wybgSave(jzjlObj, model);
                        // These checks run after wybgSave because the fresh model gets bgmc, bgjg
                        // and bgurl only from the request. The branches are exclusive, so only the
                        // first missing field is reported.
                        if (string.IsNullOrEmpty(model.bgmc))
                        {
                            strMsg = "报告名称不能为空";
                        }
                        else if (string.IsNullOrEmpty(model.bgjg))
                        {
                            strMsg = "报告结果不能为空";
                        }
                        else if (string.IsNullOrEmpty(model.bgurl))
                        {
                            strMsg = "扫描文件不能为空";
                        }
                        // Saving depends on strMsg still being empty here, which holds when the
                        // permission check left it empty and no validation branch fired.
                        if (string.IsNullOrEmpty(strMsg))
                        {
                            DataAccess.bSjfybjjzjlwybg.Add(model);
                            strCode = StatusCode._200;
                            strMsg = "报告上传成功";
                            DataAccess.bRzsjfybjjzjlwybg.WrieteRz(model, Czy, "add", "新上传外院报告单");
                        }
                    }else
                    {
                        strMsg = "必须要先建立对应的就诊记录";
                    }
                }
            }
            catch (Exception ee)
            {
                strMsg = ee.Message.ToString().ReplaceAll();
            }
            // _json is never appended to in this class, so the data part of the reply is an empty
            // string.
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        public void wybgSave(Data2.VisitRecord _jzjl,Data2.ExternalReport model)
        {
            model.yhid = Czy.yhid;
            model.sjid = JImportData.GetTableid(Czy.dwid);
            model.jzid = _jzjl.jzid;
            model.grid = _jzjl.grid;
            model.daid = _jzjl.daid;
            // Request values override the model only when the key is present. For a fresh model,
            // an absent bgmc or bgjg stays null and then fails validation.
            model.bgmc = (requst["bgmc"] == null) ? model.bgmc : Convert.ToString(requst["bgmc"]);
            model.bglx = (requst["bglx"] == null) ? model.bglx : Convert.ToString(requst["bglx"]);
            model.bgjg = (requst["bgjg"] == null) ? model.bgjg : Convert.ToString(requst["bgjg"]);
            model.bzsm= (requst["bzsm"] == null) ? model.bzsm : Convert.ToString(requst["bzsm"]);
            string imgstr = requst["imgstr"];
            if(!string.IsNullOrEmpty(imgstr))
            {
                // A value that already contains Photo/ is stored as is. Anything else goes to
                // JString.Base64toHttpUrl with the visit id and the wybg tag, and its result
                // becomes bgurl. An empty imgstr leaves bgurl unset, which the caller rejects.
                string url = imgstr.IndexOf("Photo/") > -1 ? imgstr : JString.Base64toHttpUrl(requst, imgstr, _jzjl.jzid, "wybg");
                model.bgurl = url;
            }
            model.scys = Czy.xm;
            model.scysid = Czy.ryid;
            model.scyy = Czy.dwmc;
            model.scyyid = Czy.dwid;
            model.scrq = DateTime.Now;
            model.dwid = Czy.dwid;
            model.zt = 0;
            model.last_modified = DateTime.Now;
        }

        public String wybgDeleteCallBack()
        {
            try
            {
                if (DataAccess.bLoginCzy.AppCheckOperator(Czy, "sj_fybj_jzjl_wybg", "delete", ref strCode, ref strMsg))
                {
                    Data2.ExternalReport model = DataAccess.bSjfybjjzjlwybg.GetModel(Czy.yhid, requst["sjid"]);
                    Data2.ExternalReport bgModel = DataAccess.bSjfybjjzjlwybg.GetModel(Czy.yhid,requst["sjid"]);
                    if (model != null)
                    {
                        // Only the unit that uploaded a report may delete it. The delete sets zt
                        // to 1 and calls Update; the row is not removed.
                        if (model.dwid != Czy.dwid)
                        {
                            strMsg = "非本单位上传报告单不能删除";
                        }else
                        {
                            model.zt = 1;
                            model.last_modified = DateTime.Now;
                            DataAccess.bSjfybjjzjlwybg.Update(model);
                            strCode = StatusCode._200;
                            strMsg = "报告单删除成功";
                            // The log receives bgModel, which is a separate fetch of the same
                            // sjid.
                            DataAccess.bRzsjfybjjzjlwybg.WrieteRz(bgModel, Czy, "delete", "外院报告单删除");
                        }
                    }
                    else
                    {
                        strMsg = "没有需要删除的报告单";
                    }
                }
            }
            catch (Exception ee)
            {
                strMsg = ee.Message.ToString().ReplaceAll();
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }



        public JObject BuildExternalReportObject(Data2.PatientInfo _grxx,Data2.VisitRecord _jzjl,string _jzid,string _jzkh)
        {
            JObject nOjb = new JObject();
            JArray nArr = new JArray();
            string[] ids = _jzid.Split(',');
            string jzids = string.Empty;
            foreach (string item in ids)
            {
                // Each comma-separated id is quoted with any single quotes doubled, so "a,b"
                // becomes 'a','b' in the IN list once the trailing comma is trimmed. A null _jzid
                // makes Split throw.
                jzids += "'" + item.Replace("'", "''") + "',";
            }
            List<Data2.ExternalReport> nList = DataAccess.bSjfybjjzjlwybg.GetModelFilter(Czy.yhid, " and jzid in (" + jzids.TrimEnd(',') + ") order by bglx asc");
            string xm = _grxx != null ? _grxx.xm : "";
            string xb = _grxx != null ? _grxx.xb : "";
            // Without patient info, name and sex are empty and the birth date defaults to now.
            // Without a visit, the age is measured to now instead of to the visit date.
            DateTime csrq = _grxx != null ? _grxx.csrq : DateTime.Now;
            string nl = string.Empty;
            int yl = 0;
            string tips= string.Empty;
            JGeneral.JString.GetYzNlYl("nl",csrq, _jzjl == null ? DateTime.Now : _jzjl.jzrq, out nl, out yl, out tips);
            if (nList.Count> 0)
            {
                // The reports are serialized and reparsed so that each record becomes a JSON
                // object in dataSource. When there are no reports, dataSource is an empty array.
                nArr = JArray.Parse(JsonHelper.SerializeObject(nList));
            }
            nOjb.Add("xm",xm);
            nOjb.Add("xb", xb);
            nOjb.Add("nl", nl);
            nOjb.Add("jzkh", _jzkh);
            nOjb.Add("dataSource", nArr);
            return nOjb;
        }
    }
}
