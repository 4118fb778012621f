/*
 * Creates pending satisfaction surveys, records a patient's rating on one, and lists the surveys
 * still awaiting a rating. myddcSave makes at most one survey per unit and source triple (ywmk,
 * dyb, dybid) and writes it on a background task. myddcSaveCallBack switches a survey's qr flag
 * from false to true once. myzdcList reads the qr=0 rows from a view. Each callback starts at
 * strCode 400 with an empty message and returns both through JString.CallBackCode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using JGeneral;
using JDBGeneral;


using System.Data;
using System.Data.SqlClient;

namespace AppYcf
{
    public class SatisfactionSurveyHandler
    {
        HttpRequest requst;
        String strCode = String.Empty;
        String strMsg = String.Empty;
        private StringBuilder _json = new StringBuilder();

        public SatisfactionSurveyHandler(HttpRequest res)
        {
            requst = res;
            strCode = StatusCode._400;
            strMsg = string.Empty;
        }

        public void myddcSave(Data2.loginCzy Czy,string yhid,string grid,string ywmk,string dyb,string dybid)
        {
            ArrayList List = new ArrayList();
            // The duplicate check matches on unit, ywmk, dyb and dybid regardless of zt, so an
            // existing survey in any status blocks a new one.
            List<Data2.SatisfactionSurvey> Model = DataAccess.bSjfybjmyddc.GetModelFilter(yhid," and dwid='" + Czy.dwid + "' and ywmk='" + (ywmk ?? "").Replace("'", "''") + "' and dyb='" + (dyb ?? "").Replace("'", "''") + "' and dybid='"+(dybid ?? "").Replace("'", "''")+"'");
            if (Model.Count == 0)
            {
                Data2.SatisfactionSurvey model = new Data2.SatisfactionSurvey();
                model.yhid = yhid;
                model.pjid = JImportData.GetTableid(Czy.dwid);
                model.grid = grid;
                model.ywmk = ywmk;
                model.dyb = dyb;
                model.dybid = dybid;
                model.qr = false;
                model.dwid = Czy.dwid;
                model.zt = 0;
                model.last_modified = DateTime.Now;
                // The insert and its log entry are kept as SQL text built by AddSql and
                // WrieteRzSql, and DbHelper.ExecuteSqlTran runs them together.
                List.Add(DataAccess.bSjfybjmyddc.AddSql(model));
                List.Add(DataAccess.bRzsjfybjmyddc.WrieteRzSql(model, Czy, "add", "新建满意度调查"));
                // The task is started but not awaited, so myddcSave returns before the rows are
                // written. Failures inside the task, including the transaction, go to
                // bRzexcption.WriteExcption and never reach the caller.
                Task pl = new Task(() => {
                    try
                    {
                        DbHelper.ExecuteSqlTran(List);
                        Data2.PatientInfo grxx = DataAccess.PersonRecordRepository.GetModel(yhid,grid);
                        if (grxx != null)
                        {
                            // dybid is used as the visit id here. The score notification goes out
                            // only when the survey's source id matches a visit record under this
                            // yhid.
                            Data2.VisitRecord jzjl = DataAccess.bSjfybjjzjl.GetModel(yhid, dybid);
                            if (jzjl != null)
                            {
                                AppOpenIFS.OpenIFS.ServiceScoreSend(grxx.xm,grxx.sfz_hm,jzjl);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        DataAccess.bRzexcption.WriteExcption("myddcSave",ex,Czy);
                    }
                });
                pl.Start();
            }
        }

        public String myddcSaveCallBack()
        {
            try
            {
                string yhid = requst["yhid"];
                string pjid = requst["pjid"];
                ArrayList myddcSql = new ArrayList();
                Data2.SatisfactionSurvey model = DataAccess.bSjfybjmyddc.GetModel(yhid, pjid);
                if (model != null)
                {
                    // A survey that is already confirmed is refused, which limits each rating to a
                    // single submission.
                    if (model.qr)
                    {
                        strMsg = "服务已评价,不能重复评价";
                    }
                    else
                    {
                        model.qr = true;
                        model.qr_rq = DateTime.Now;
                        // When qrrxm or qrrid is missing from the request, the rater name and id
                        // both default to 就诊人.
                        model.qrrxm = (requst["qrrxm"] == null) ? "就诊人" : Convert.ToString(requst["qrrxm"]);
                        model.qrrid = (requst["qrrid"] == null) ? "就诊人" : Convert.ToString(requst["qrrid"]);
                        // An empty or absent score keeps the stored value. A present score goes
                        // through Convert.ToByte, so text or an out-of-range number such as 300
                        // throws, and the catch returns that message with code 400.
                        model.jyhjpj = (requst["jyhjpj"] != null && !string.IsNullOrEmpty(requst["jyhjpj"])) ? Convert.ToByte(requst["jyhjpj"]) : model.jyhjpj;
                        model.jzfwpj = (requst["jzfwpj"] != null && !String.IsNullOrEmpty(requst["jzfwpj"]))? Convert.ToByte(requst["jzfwpj"]): model.jzfwpj;
                        model.zyfwpj = (requst["zyfwpj"] != null && !String.IsNullOrEmpty(requst["zyfwpj"]))? Convert.ToByte(requst["zyfwpj"]): model.zyfwpj;
                        // qtjy is overwritten whenever the key is present, even when its value is
                        // empty.
                        model.qtjy = (requst["qtjy"] == null) ? model.qtjy : Convert.ToString(requst["qtjy"]);
                        DataAccess.bSjfybjmyddc.Update(model);

                        strCode = StatusCode._200;
                        strMsg = "评价成功";
                    }
                }
                else
                {
                    strMsg = "没有找到对应的就诊服务";
                }
            }
            catch (Exception ee)
            {
                strMsg = ee.Message.ToString().ReplaceAll();
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }


        public String myzdcList()
        {
            try
            {
                JArray nArr = new JArray();
                string sfz_hm = requst["sfz_hm"];
                string jzyyid = requst["jzyyid"];
                string jzkh = requst["jzkh"];
                string sql = string.Empty;
                if (!string.IsNullOrEmpty(sfz_hm))
                {
                    sql += " and sfz_hm='" + sfz_hm.Replace("'", "''") + "'";
                }
                if (!string.IsNullOrEmpty(jzyyid))
                {
                    sql += " and jzyyid='" + jzyyid.Replace("'", "''") + "'";
                }
                if (!string.IsNullOrEmpty(jzkh))
                {
                    sql += " and jzkh='" + jzkh.Replace("'", "''") + "'";
                }
                // When no filter is given, the condition falls back to sfz_hm=''. The query then
                // returns only pending rows whose sfz_hm is empty, not every pending row.
                if (string.IsNullOrEmpty(sql))
                {
                    sql += " and sfz_hm='" + (sfz_hm ?? "").Replace("'", "''") + "'";
                }
                DataTable dt = DbHelper.Query("select * from "+DbHelper.FreeServiceDatabase+".dbo.vw_fybj_jzjl_myddc where qr=0 "+ sql).Tables[0];
                dt.Dispose();
                if (dt.Rows.Count > 0)
                {
                    // The table is serialized and reparsed into a JArray. When there are no rows,
                    // the data part is [].
                    nArr = JArray.Parse(JsonHelper.SerializeObject(dt));
                }
                strCode = StatusCode._200;
                strMsg = "数据读取成功";
                _json.Append(JsonHelper.SerializeObject(nArr));
            }
            catch (Exception ee)
            {
                strMsg = ee.Message.ToString().ReplaceAll();
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

    }
}
