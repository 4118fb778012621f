/*
 * Looks up pregnancy care records and saves submitted forms for them. FindYcfIdByCard and
 * getLastYcfid read request or operator values, query the record, and build a status, message and
 * data reply from the shared strCode, strMsg and _json fields. WriteData parses a JSON body and
 * picks a save callback by which top-level key the body has, then wraps the result in a code,
 * message and data object. The nested context classes each hold a record, a SQL batch or the
 * owning instance so a follow-up step can run on its own and catch its own exceptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

using AppInterFace;
using DataAccess;
using Data2;
using JGeneral;
using JDBGeneral;

namespace AppYcf
{
    public partial class MaternalBasicInfo : BzInterFace
    {
        //根据卡号读取围产保健
        public string FindYcfIdByCard()
        {
            try
            {
                // cardType picks the lookup column; cardNumber is the value to match and dwid
                // restricts matches to one unit.
                string cardType = requst["cardType"];
                string cardNumber = requst["cardNumber"];
                string dwid = requst["dwid"];

                string sql = string.Empty;
                // An empty dwid rejects the request before any query, with a message saying the
                // institution is outside the system.
                if (!string.IsNullOrEmpty(dwid))
                {
                    // JZKH joins the card table to sj_ycf_jbzl on kxxid and yhid and matches the
                    // card number and issuing unit. YCFBH and SFZH match a column of sj_ycf_jbzl
                    // against jdyyid and take the newest row by jdrq. Every branch keeps only rows
                    // with zt=0.
                    switch (cardType)
                    {
                        case "JZKH":
                            sql = "select top 1 jbzl.ycfid,jbzl.yhid from " + DbHelper._ET + ".dbo.sj_fybj_kxx kxx inner join " + DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_jbzl jbzl on kxx.kxxid=jbzl.kxxid and kxx.yhid=jbzl.yhid where kxx.zt=0 and jbzl.zt=0 and kxx.kh='" + SqlText(cardNumber) + "' and kxx.fkdwid='" + SqlText(dwid) + "'";
                            break;
                        case "YCFBH":
                            sql = "select top 1 ycfid,yhid from " + DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_jbzl where zt=0 and ycfbh='" + SqlText(cardNumber) + "' and jdyyid='" + SqlText(dwid) + "' order by jdrq desc";
                            break;
                        case "SFZH":
                            sql = "select top 1 ycfid,yhid from " + DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_jbzl where zt=0 and sfz_hm='" + SqlText(cardNumber) + "' and jdyyid='" + SqlText(dwid) + "' order by jdrq desc";
                            break;
                    }

                    // An unknown cardType leaves sql empty and falls through to the parameter-type
                    // error message.
                    if (!string.IsNullOrEmpty(sql))
                    {
                        DataTable dt = DbHelper.Query(sql).Tables[0];
                        if (dt.Rows.Count > 0)
                        {
                            // The query row supplies only the keys. The full record is reloaded
                            // through CaseFileRepository.GetModel with yhid first and ycfid
                            // second.
                            Data2.MaternityBasicRecord jbzl = CaseFileRepository.GetModel(dt.Rows[0]["yhid"].ToString(), dt.Rows[0]["ycfid"].ToString());

                            if (jbzl != null)
                            {
                                _json.Append(JGeneral.JsonHelper.SerializeObject(jbzl));
                                // strCode is set to 200 only on this path. Every other branch
                                // changes only strMsg and leaves strCode as it was.
                                strCode = JGeneral.StatusCode._200;
                                strMsg = "数据获取成功";
                            }
                            else
                            {
                                strMsg = "围产保健数据有误";
                            }
                        }
                        else
                        {
                            strMsg = "没有找到对应的围产保健档案";
                        }
                    }
                    else
                    {
                        strMsg = "参数类型错误";
                    }
                }
                else
                {
                    strMsg = "非系统内机构,不提供当前服务";
                }
            }
            catch (Exception ex)
            {
                // The exception message goes through ReplaceAll before it is placed in the reply.
                strMsg = JGeneral.JString.ReplaceAll(ex.Message.ToString());
            }

            // Trailing commas are trimmed from _json before it is packed under "data".
            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        //读取登录单位最后一次建档信息
        public string getLastYcfid()
        {
            try
            {
                JObject ObjRes = new JObject();
                // The filter text is appended to the repository query. Ordering by jdrq descending
                // makes list[0] the newest record created by the operator's unit.
                List<Data2.MaternityBasicRecord> list = CaseFileRepository.GetModelFilter(currentOperator.yhid, " and jdyyid='" + SqlText(currentOperator.dwid) + "' order by jdrq desc");
                // With no records, ObjRes stays an empty object and the reply is still a 200
                // success whose data is {}.
                if (list.Count > 0)
                {
                    ObjRes = JObject.Parse(JsonHelper.SerializeObject(list[0]));
                }

                strCode = JGeneral.StatusCode._200;
                strMsg = "数据获取成功";
                _json.Append(JGeneral.JsonHelper.SerializeObject(ObjRes));
            }
            catch (Exception ex)
            {
                strMsg = JGeneral.JString.ReplaceAll(ex.Message.ToString());
            }

            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString());
        }


        //表单提交
        public static async Task<string> WriteData(HttpRequest res)
        {
            // Code stays "-1" unless a callback returns without throwing, in which case it becomes
            // "0".
            string Code = "-1";
            string Message = string.Empty;
            JObject resultData = new JObject();

            try
            {
                string bodyinfo = await JGeneral.JString.GetBodyInfo(res);
                JObject ObjBody = JObject.Parse(bodyinfo);

                // The first key found wins. For example, a body holding both Person and
                // Examination goes only to jbzlSaveCallBack.
                if (ObjBody["Person"] != null)
                {
                    resultData = jbzlSaveCallBack(ObjBody);
                }
                else if (ObjBody["Examination"] != null)
                {
                    resultData = PrenatalExamination.cqjcSaveCallBack(ObjBody);
                }
                else if (ObjBody["Pelvimetry"] != null)
                {
                    resultData = BasicInfoHandler.gpclSaveCallback(ObjBody);
                }
                else if (ObjBody["Disease"] != null)
                {
                    resultData = sbscSaveCallBack(ObjBody);
                }
                else if (ObjBody["CheckData"] != null)
                {
                    resultData = PregnancyPhysicalExam.tgclSaveCallBack(ObjBody);
                }
                else if (ObjBody["BodyInfo"] != null)
                {
                    resultData = tgjcSaveCallBack(ObjBody);
                }
                else
                {
                    // No known key means an early return with code -1, the text under "msg" and an
                    // empty data object.
                    Message = "未找到对应的数据提交入口，请确定数据集是否有效";

                    JObject objRes0 = new JObject();
                    objRes0.Add("code", Code);
                    objRes0.Add("msg", Message);
                    objRes0.Add("data", resultData);
                    return objRes0.ToString();
                }

                Code = "0";
                Message = "数据提交成功";
            }
            catch (Exception ex)
            {
                // The full exception text, stack trace included, becomes the message. resultData
                // remains the empty object it started as.
                Message = ex.ToString();
            }

            JObject objRes = new JObject();
            objRes.Add("code", Code);
            objRes.Add("message", Message);
            objRes.Add("data", resultData);

            return objRes.ToString();
        }

        //体格检查记录数据保存
        static JObject tgjcSaveCallBack(JObject ObjBody)
        {
            JObject objResData = new JObject();

            // User and BodyInfo are re-parsed from their string forms into separate JObjects.
            JObject ObjUser = ObjBody["User"] == null ? null : JObject.Parse(ObjBody["User"].ToString());
            JObject ObjBodyInfo = ObjBody["BodyInfo"] == null ? null : JObject.Parse(ObjBody["BodyInfo"].ToString());
            ArrayList listRes = new ArrayList();
                               
            string yhid = ObjUser["yhid"] == null ? string.Empty : ObjUser["yhid"].ToString();
            string dwid = ObjUser["dwid"] == null ? string.Empty : ObjUser["dwid"].ToString();
            string dwmc = ObjUser["dwmc"] == null ? string.Empty : ObjUser["dwmc"].ToString();
            string ryid = ObjUser["ryid"] == null ? string.Empty : ObjUser["ryid"].ToString();
            string ryxm = ObjUser["ryxm"] == null ? string.Empty : ObjUser["ryxm"].ToString();

            // daid gives ycfid directly. Only when daid is empty and outkey is present is the id
            // looked up through bSjlinkoutkey.GetDataKey against sj_ycf_jbzl for this yhid.
            string ycfid = ObjBodyInfo["daid"] == null ? "" : ObjBodyInfo["daid"].ToString();
            string outkey = ObjBodyInfo["outkey"] == null ? "" : ObjBodyInfo["outkey"].ToString();
            if (string.IsNullOrEmpty(ycfid) && !string.IsNullOrEmpty(outkey))
            {
                ycfid = bSjlinkoutkey.GetDataKey(yhid, "sj_ycf_jbzl", outkey, "");
            }

            Data2.MaternityBasicRecord jbzl = CaseFileRepository.GetModel(yhid, ycfid);

            // A missing record, or one whose ja flag is true, throws. WriteData catches the
            // exception and returns code -1 with its text.
            if (jbzl == null)
            {
                throw new Exception("未找到有效的个案信息");
            }
            else if (jbzl.ja)
            {
                throw new Exception("已结案数据不能操作");
            }

            bool IsCreate = false;

            // stqkSave builds the model and sets IsCreate, which decides whether the row is
            // inserted or updated.
            Data2.BodyConditionRecord model = MaternityStatusForm.stqkSave(ObjBodyInfo, jbzl, out IsCreate);
            if (IsCreate)
            {
                bSjycfstqk.Add(model);
            }
            else
            {
                bSjycfstqk.Update(model);
            }

            objResData.Add("msg", "体格检查数据写入完成");
            // The reply returns the record's ycfid under "daid", so a caller that sent only outkey
            // learns the id it resolved to.
            objResData.Add("daid", jbzl.ycfid);

            return objResData;
        }

    /// <summary>
    /// Holds a SQL batch, a record and the owning instance. Its methods log failures under a
    /// "bsxwSaveCallBack" tag with the owner's currentOperator and never rethrow.
    /// </summary>
    private sealed class BsxwSaveContext {
      public ArrayList ListRz;
      public Data2.MaternityBasicRecord _jbzl;
      public MaternalBasicInfo owner;
      internal void ExecuteSaveBatch() {
        try {
          DbHelper.ExecuteSqlTran (ListRz);
        } catch (Exception ex) {
          bRzexcption.WriteExcption ("bsxwSaveCallBack", ex, owner.currentOperator);
        }
      }

      /// <summary>
      /// Does the same as ExecuteSaveBatch and runs whatever ListRz holds when it is called.
      /// </summary>
      internal void ExecuteSaveBatchRetry() {
        try {
          DbHelper.ExecuteSqlTran (ListRz);
        } catch (Exception ex) {
          bRzexcption.WriteExcption ("bsxwSaveCallBack", ex, owner.currentOperator);
        }
      }

      /// <summary>
      /// Builds the risk-analysis input from the record's jdrq, jdys, jdysid, jdyy and jdyyid. The
      /// unit is fixed to "周" (week) and the value is jdyz. A GwycfHandler built from the owner's
      /// request then saves the task.
      /// </summary>
      internal void SaveHighRiskAnalysis() {
        try {
          GwycfHandler afsp_gwycf = new GwycfHandler (owner.requst,owner.currentOperator);
          ConsultationObject m_gwobj = new ConsultationObject ();
          m_gwobj.rq = _jbzl.jdrq;
          m_gwobj.ys = _jbzl.jdys;
          m_gwobj.ysid = _jbzl.jdysid;
          m_gwobj.dwmc  = _jbzl.jdyy;
          m_gwobj.dwid = _jbzl.jdyyid;
          m_gwobj.yzdw = "周";
          m_gwobj.yz = _jbzl.jdyz;
          afsp_gwycf.gwycfSaveTask (_jbzl,m_gwobj);
        } catch (Exception ex) {
          bRzexcption.WriteExcption ("bsxwSaveCallBack[高危分析]", ex, owner.currentOperator);
        }
      }
    }
    /// <summary>
    /// Runs myzdJbzlSave for one record as the owner's current operator and logs any failure
    /// instead of throwing.
    /// </summary>
    private sealed class SbscRiskContext {
      public Data2.MaternityBasicRecord model;
      public MaternalBasicInfo owner;
      internal void SaveRecordRisk() {
        try {
          bSjmyzdjbzl.myzdJbzlSave (model,owner.currentOperator);
        } catch (Exception ex) {
          bRzexcption.WriteExcption ("sbscSaveCallBack[高危分析]", ex, owner.currentOperator);
        }
      }
    }
    /// <summary>
    /// Unlike the other risk builders, the unit and value come from unitLevel and riskLevel, and
    /// the doctor comes from the current operator rather than from the record.
    /// </summary>
    private sealed class SbscRiskTaskContext {
      public string unitLevel;
      public string riskLevel;
      public MaternalBasicInfo.SbscRiskContext context;
      internal void SaveRiskTask() {
        try {
          GwycfHandler afsp_gwycf = new GwycfHandler (context.owner.requst,context.owner.currentOperator);
          ConsultationObject m_gwobj = new ConsultationObject ();
          m_gwobj.rq = context.model.sbsc_scrq;
          m_gwobj.ys = context.owner.currentOperator.xm;
          m_gwobj.ysid = context.owner.currentOperator.ryid;
          // An empty sbsc_scdwmc or sbsc_scdwid on the record falls back to the operator's dwmc or
          // dwid.
          m_gwobj.dwmc = string.IsNullOrEmpty(context.model.sbsc_scdwmc) ? context.owner.currentOperator.dwmc : context.model.sbsc_scdwmc;
          m_gwobj.dwid = string.IsNullOrEmpty(context.model.sbsc_scdwid) ? context.owner.currentOperator.dwid : context.model.sbsc_scdwid;
          m_gwobj.yzdw = unitLevel;
          m_gwobj.yz = riskLevel;
          afsp_gwycf.gwycfSaveTask (context.model,m_gwobj);
        } catch (Exception ex) {
          bRzexcption.WriteExcption ("sbscSaveCallBack[高危分析]", ex, context.owner.currentOperator);
        }
      }
    }
    /// <summary>
    /// Runs one SQL batch in a transaction and logs any failure under the "jbzlZzrsCallBack" tag.
    /// </summary>
    private sealed class ZzrsCallbackContext {
      public ArrayList ListRz;
      public MaternalBasicInfo owner;
      internal void ExecuteZzrsBatch() {
        try {
          DbHelper.ExecuteSqlTran (ListRz);
        } catch (Exception ex) {
          bRzexcption.WriteExcption ("jbzlZzrsCallBack",ex,owner.currentOperator);
        }
      }
    }
    /// <summary>
    /// Holds the batch, the record and the owner. Every method catches its own exception and logs
    /// it with the owner's currentOperator, so one failed step does not stop the others.
    /// </summary>
    private sealed class JbzlSaveContext {
      public ArrayList ListRz;
      public Data2.MaternityBasicRecord _jbzl;
      public MaternalBasicInfo owner;
      internal void ExecuteJbzlBatch() {
        try {
          DbHelper.ExecuteSqlTran(ListRz);
        } catch (Exception ex) {
          bRzexcption.WriteExcption("jbzlSaveCallBack",ex,owner.currentOperator);
        }
      }

      /// <summary>
      /// Builds the same risk-analysis input as BsxwSaveContext.SaveHighRiskAnalysis, with the unit
      /// fixed to "周", and logs failures under a jbzlSaveCallBack risk tag.
      /// </summary>
      internal void SaveJbzlRisk() {
        try {
          GwycfHandler afsp_gwycf = new GwycfHandler(owner.requst,owner.currentOperator);
          ConsultationObject m_gwobj = new ConsultationObject();
          m_gwobj.rq = _jbzl.jdrq;
          m_gwobj.ys = _jbzl.jdys;
          m_gwobj.ysid = _jbzl.jdysid;
          m_gwobj.dwmc  = _jbzl.jdyy;
          m_gwobj.dwid = _jbzl.jdyyid;
          m_gwobj.yzdw = "周";
          m_gwobj.yz = _jbzl.jdyz;
          afsp_gwycf.gwycfSaveTask(_jbzl,m_gwobj);
        } catch (Exception ex) {
          bRzexcption.WriteExcption("jbzlSaveCallBack[高危分析]",ex,owner.currentOperator);
        }
      }

      /// <summary>
      /// Calls ycfidHx with the record's sfz_hm, the field name "ycfid" and the new ycfid.
      /// </summary>
      internal void WriteBackHx() {
        try {
          bSjhjyyjbzl.ycfidHx (_jbzl.sfz_hm,"ycfid",_jbzl.ycfid,owner.currentOperator);
        } catch (Exception ex) {
          bRzexcption.WriteExcption ("jbzlSaveCallBack",ex,owner.currentOperator);
        }
      }

      /// <summary>
      /// Posts a form to _WXURL plus "api/User/yyswQr". sw_dybid is read from the owner's request
      /// key "swid", so that request must still be reachable when this runs.
      /// </summary>
      internal void PostSelfRegistration() {
        try {
          Dictionary<string,string> Dics = new Dictionary<string,string>();
          Dics.Add ("sw_dyb","sj_fybj_yysw_wcbj");
          Dics.Add ("sw_dybid",owner.requst ["swid"]);
          Dics.Add ("sw_qrr",_jbzl.jdys);
          Dics.Add ("sw_qrsm","围产保健建档");
          Dics.Add ("sw_qrzt","受理");
          Dics.Add ("sw_qr_dyb","sj_ycf_jbzl");
          Dics.Add ("sw_qr_dybid",_jbzl.ycfid);
          Dics.Add ("idnumber",_jbzl.sfz_hm);
          Dics.Add ("name",_jbzl.xm);
          // csrq is formatted as yyyy-MM-dd before it is sent.
          Dics.Add ("birthday",_jbzl.csrq.ToString ("yyyy-MM-dd"));
          Dics.Add ("telnumber",_jbzl.lxdh);
          Dics.Add("tagtype","围产保健");

          JGeneral.HttpHelper.HttpPost (DbHelper._WXURL + "api/User/yyswQr",Dics);
        } catch (Exception ex) {
          bRzexcption.WriteExcption ("自助建档回写", ex, owner.currentOperator);
        }
      }
    }
    /// <summary>
    /// Only carries the parsed body for JbzlRiskContext.
    /// </summary>
    private sealed class SbscBodyContext {
      public JObject ObjBody;
    }
    /// <summary>
    /// Calls the static gwycfSaveTaskStatic with the raw body, not a handler built from the owner's
    /// request. Exceptions are discarded without logging.
    /// </summary>
    private sealed class JbzlRiskContext {
      public Data2.MaternityBasicRecord _jbzl;
      public MaternalBasicInfo.SbscBodyContext context;
      internal void SaveJbzlRiskQuietly() {
        try {
          ConsultationObject m_gwobj = new ConsultationObject();
          m_gwobj.rq = _jbzl.jdrq;
          m_gwobj.ys = _jbzl.jdys;
          m_gwobj.ysid = _jbzl.jdysid;
          m_gwobj.dwmc  = _jbzl.jdyy;
          m_gwobj.dwid = _jbzl.jdyyid;
          m_gwobj.yzdw = "周";
          m_gwobj.yz = _jbzl.jdyz;
          GwycfHandler.gwycfSaveTaskStatic(context.ObjBody,_jbzl,m_gwobj);
        } catch (Exception) {
        }
      }
    }
    /// <summary>
    /// Uses an explicitly set loginOperator instead of an owner and reaches the record through
    /// context. Exceptions are discarded without logging.
    /// </summary>
    private sealed class JbzlHxContext {
      public Data2.loginCzy loginOperator;
      public MaternalBasicInfo.JbzlRiskContext context;
      internal void WriteBackHxQuietly() {
        try {
          bSjhjyyjbzl.ycfidHx (context._jbzl.sfz_hm,"ycfid", context._jbzl.ycfid, loginOperator);
        } catch (Exception) {
        }
      }
    }
  }
}
