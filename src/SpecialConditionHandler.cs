/*
 * Builds and soft-deletes fetal-condition rows (ExamSpecialItem), each tied to a parent record
 * named by a table (dyb) and that table's key (dybid). The two teqkWrite overloads turn incoming
 * JSON into ExamSpecialItem objects. They reuse a stored row when one matches the user id and
 * sjid, and create a fresh row otherwise. They only return lists and never write to the database,
 * so the caller persists them. teqkDelete reads sjid from the request, checks permission,
 * parent-record state and ownership, then writes a log row and a status update in one transaction.
 * Because strCode and strMsg are instance state that teqkDelete reads and changes, one handler
 * serves one call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Web;
using DataAccess;
using JDBGeneral;
using JGeneral;
using Newtonsoft.Json.Linq;
using Data2;

namespace AppYcf
{
    /// <summary>
    /// 胎儿情况
    /// </summary>
    public class SpecialConditionHandler
    {
        /// <summary>
        /// 操作人
        /// </summary>
        private loginCzy Czy;

        /// <summary>
        /// 请求
        /// </summary>
        private HttpRequest requst;

        /// <summary>
        /// 返回码
        /// </summary>
        private string strCode = string.Empty;

        /// <summary>
        /// 返回消息
        /// </summary>
        private string strMsg = string.Empty;

        /// <summary>
        /// 返回数据
        /// </summary>
        private StringBuilder _json = new StringBuilder();

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="res">请求参数</param>
        /// <param name="_Czy">操作人</param>
        public SpecialConditionHandler(HttpRequest res, object _Czy)
        {
            // The request is kept because teqkDelete reads sjid from it and the operator may be
            // loaded from it below.
            requst = res;
            #region 基础信息
            // Every reply starts as a 400, and only a completed delete switches it to 200, so any
            // early exit or caught exception reports failure.
            strCode = StatusCode._400;
            strMsg = string.Empty;
            // When no operator is passed, it is loaded from the czyid and czy_ksid request values;
            // a passed object that is not a loginCzy makes the cast throw InvalidCastException.
            if (_Czy != null)
            {
                Czy = (loginCzy)_Czy;
            }
            else
            {
                Czy = bLoginCzy.LoadCzy(requst["czyid"], requst["czy_ksid"]);
            }
            #endregion
        }

        /// <summary>
        /// 胎儿状况保存
        /// </summary>
        /// <param name="ycfid"></param>
        /// <param name="dyb"></param>
        /// <param name="dybid"></param>
        /// <param name="teqkJson"></param>
        /// <param name="ListTeqk"></param>
        public void teqkSave(string ycfid, string dyb, string dybid, string teqkJson, out List<ExamSpecialItem> ListTeqk, out List<ExamSpecialItem> ListTeqkRz)
        {
            ListTeqk = new List<ExamSpecialItem>();
            ListTeqkRz = new List<ExamSpecialItem>();
            List<teqkJson> listTeqk = JsonHelper.DeserializeJsonToList<teqkJson>(teqkJson);
            // The empty lists assigned above are replaced by the ones teqkWrite creates.
            this.teqkWrite(listTeqk, ycfid, dyb, dybid, out ListTeqk, out ListTeqkRz);           
        }

        /// <summary>
        /// json序列化胎儿情况
        /// </summary>
        /// <param name="listJson"></param>
        /// <param name="ycfid"></param>
        /// <param name="dyb"></param>
        /// <param name="dybid"></param>
        /// <param name="ListTeqk"></param>
        public void teqkWrite(List<teqkJson> listJson,
                                string ycfid,
                                string dyb,
                                string dybid,
                                out List<ExamSpecialItem> ListTeqk, out List<ExamSpecialItem> ListTeqkRz)
        {
            ListTeqk = new List<ExamSpecialItem>();
            ListTeqkRz = new List<ExamSpecialItem>();
            // Each JSON entry yields one row: ListTeqk receives the row to save, and ListTeqkRz
            // receives the rows used for the change log.
            foreach (teqkJson item in listJson)
            {
                bool IsAdd = false;
                // A stored row is looked up by the operator's yhid and the entry's sjid; when
                // nothing is found, a new row is built instead.
                ExamSpecialItem model = FetusConditionRepository.GetModel(Czy.yhid,item.sjid);
                // For an existing row, the JSON round-trip in the else branch produces a separate
                // object, so the assignments that follow leave the logged copy holding the stored
                // values.
                if (model == null)
                {
                    model = new ExamSpecialItem();
                    model.yhid = Czy.yhid;
                    // A new row gets a fresh id derived from the operator's dwid and starts with
                    // status WSC; its parent table and key come from the parameters.
                    model.sjid = JImportData.GetTableid(Czy.dwid);
                    model.ycfid = ycfid;
                    model.dyb = dyb;
                    model.dybid = dybid;
                    model.dwid = Czy.dwid;
                    model.zt = (byte)SjztCommon.WSC;
                    IsAdd = true;
                }
                else
                {
                    //操作记录必须要在赋值之前
                    ListTeqkRz.Add(JToken.FromObject(model).ToObject<ExamSpecialItem>());
                }
                // An empty value or the literal text "null" or "undefined" leaves tejbtmd as it
                // was; any other non-numeric text makes Convert.ToDecimal throw a FormatException,
                // which ends the loop.
                if (!string.IsNullOrEmpty(item.tejbtmd) && item.tejbtmd != "null" && item.tejbtmd != "undefined")
                {
                    model.tejbtmd = Convert.ToDecimal(item.tejbtmd);
                }
                // These fields are overwritten unconditionally, so an entry that lacks a value
                // replaces the stored one with whatever the entry holds.
                model.tfw = item.tfw;
                model.xl = item.xl;
                model.xj = item.xj;
                model.tx = item.tx;
                model.td = item.td;
                model.tj = item.tj;
                // The recorder is always the current operator, even when the updated row was
                // recorded by someone else.
                model.jlys = Czy.xm;
                model.jlysid = Czy.ryid;
                model.last_modified = DateTime.Now;
                ListTeqk.Add(model);
                // A new row enters ListTeqkRz as the same object held in ListTeqk, so its log
                // entry shows the final values; an updated row is logged by its earlier copy
                // instead.
                if (IsAdd)
                {
                    ListTeqkRz.Add(model);
                }
            }
        }

        /// <summary>
        /// json序列化胎儿情况
        /// </summary>
        /// <param name="ObjFetus">胎儿情况</param>
        /// <param name="cqjc">孕产检对象</param>
        /// <param name="dyb">录入的表名</param>
        /// <param name="dybid">录入的表主键</param>
        /// <param name="ListTeqk">返回胎儿情况对象</param>
        public static void teqkWrite(JObject ObjFetus,
                                        PrenatalCheckup cqjc,
                                        string dyb,
                                        string dybid,
                                        out List<ExamSpecialItem> ListTeqk)
        {
            ListTeqk = new List<ExamSpecialItem>();
            // Unlike the instance overload, the recorder comes from the JSON's jlys and jlysid,
            // while the user, unit and ycfid come from the checkup record; the recorder values are
            // null when the keys are absent.
            string jlysid = ObjFetus["jlysid"]?.ToObject<string>();
            string jlys = ObjFetus["jlys"]?.ToObject<string>();
            JArray arrTeqk = ObjFetus["fetusinfo"]?.ToObject<JArray>();
            foreach (var item in arrTeqk)
            {
                bool IsAdd = false;
                string sjid = JString.GetValueOrDefault(item["sjid"], "");
                // The lookup uses the checkup's yhid rather than the operator's, with the entry's
                // sjid read through GetValueOrDefault.
                ExamSpecialItem model = FetusConditionRepository.GetModel(cqjc.yhid, sjid);
                if (model == null)
                {
                    model = new ExamSpecialItem();
                    model.yhid = cqjc.yhid;
                    model.sjid = JImportData.GetTableid(cqjc.dwid);
                    model.ycfid = cqjc.ycfid;
                    model.dyb = dyb;
                    model.dybid = dybid;
                    model.dwid = cqjc.dwid;
                    model.zt = (byte)SjztCommon.WSC;
                    IsAdd = true;
                }                                
                decimal decimalDefault; 
                // Only text that parses as a decimal updates tejbtmd, and anything else keeps the
                // stored number without throwing; for example "36.8" sets 36.8, while "abc" leaves
                // the field unchanged.
                if (decimal.TryParse(item["tejbtmd"]?.ToObject<string>(), out decimalDefault))
                {
                    model.tejbtmd = JString.GetValueOrDefault(decimalDefault, model.tejbtmd);
                }
                // Each call passes the field's current value as the default argument, unlike the
                // instance overload, which assigns the incoming value directly.
                model.tfw = JString.GetValueOrDefault(item["tfw"], model.tfw);
                model.xl = JString.GetValueOrDefault(item["xl"], model.xl);
                model.xj = JString.GetValueOrDefault(item["xj"], model.xj);
                model.tx = JString.GetValueOrDefault(item["tx"], model.tx); ;
                model.td = JString.GetValueOrDefault(item["td"], model.td); ;
                model.tj = JString.GetValueOrDefault(item["tj"], model.tj); ;
                model.jlys = jlys;
                model.jlysid = jlysid;
                model.last_modified = DateTime.Now;
                ListTeqk.Add(model);
            }
        }

        /// <summary>
        /// 删除胎儿情况
        /// </summary>
        /// <returns></returns>
        public string teqkDelete()
        {
            try
            {
                // AppCheckOperator checks the operator's delete right on sj_ycf_cqjc_teqk and
                // receives strCode and strMsg by reference; when it fails, nothing else runs and
                // its values are returned.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_cqjc_teqk", "delete", ref strCode, ref strMsg))
                {
                    // The row to delete is named by the request's sjid and is looked up under the
                    // operator's yhid.
                    ExamSpecialItem Model = FetusConditionRepository.GetModel(Czy.yhid, requst["sjid"]);
                    if (Model != null)
                    {
                        string jlysid = string.Empty;
                        string dwid = string.Empty;
                        ArrayList strSql = new ArrayList();

                        //判断是否已关闭
                        if (Model.dyb == "sj_ycf_ck_hljl")
                        {
                            // For a nursing-record parent, the owner is its nurse (hlhsid) and its
                            // unit, and an admission marked discharged (cy) blocks the delete.
                            NursingRecordEntity hljlModel = NursingRecordRepository.GetModel(Model.yhid, Model.dybid);
                            if (hljlModel != null)
                            {
                                jlysid = hljlModel.hlhsid;
                                dwid = hljlModel.dwid;
                                AdmissionRecord rydj = AdmissionRecordLogic.GetModel(Czy.yhid, hljlModel.ckid);
                                if (rydj != null)
                                {
                                    if (rydj.cy)
                                    {
                                        strMsg = "已出院病人信息不能删除";
                                    }
                                }
                                else
                                {
                                    strMsg = "没有找到对应的住院信息";
                                }
                            }
                            else
                            {
                                strMsg = "没有找到对应的护理记录";
                            }
                        }
                        else if (Model.dyb == "sj_ycf_ck_hlpg")
                        {
                            // For a nursing-assessment parent, the owner is the assessor (pgysid)
                            // and its unit, with the same discharge check.
                            sj_ycf_ck_hlpg hlpgModel = NursingAssessmentRepository.GetModel(Model.yhid, Model.dybid);
                            if (hlpgModel != null)
                            {
                                jlysid = hlpgModel.pgysid;
                                dwid = hlpgModel.dwid;
                                AdmissionRecord rydj = AdmissionRecordLogic.GetModel(Czy.yhid, hlpgModel.ckid);
                                if (rydj != null)
                                {
                                    if (rydj.cy)
                                    {
                                        strMsg = "已出院病人信息不能删除";
                                    }
                                }
                                else
                                {
                                    strMsg = "没有找到对应的住院信息";
                                }
                            }
                            else
                            {
                                strMsg = "没有找到对应的评估记录";
                            }
                        }
                        else if (Model.dyb == "sj_ycf_cqjc")
                        {
                            // For a prenatal-checkup parent, the owner is zdysid and the unit is
                            // zdyyid, and a closed case file (ja) blocks the delete.
                            PrenatalCheckup cqjcModel = PrenatalCheckRepository.GetModel(Czy.yhid, Model.dybid);
                            if (cqjcModel != null)
                            {
                                jlysid = cqjcModel.zdysid;
                                dwid = cqjcModel.zdyyid;
                                MaternityBasicRecord jbzl = CaseFileRepository.GetModel(Czy.yhid, cqjcModel.ycfid);
                                if (jbzl != null)
                                {
                                    if (jbzl.ja)
                                    {
                                        strMsg = "已结案数据不能修改";
                                    }
                                }
                                else
                                {
                                    strMsg = "没有找到对应的建档信息";
                                }
                            }
                            else
                            {
                                strMsg = "没有找到对应的产检记录";
                            }
                        }

                        //数据可以操作
                        if (string.IsNullOrEmpty(strMsg))
                        {
                            // Any message set above stops the delete here. For dyb values other
                            // than these three tables, jlysid and dwid keep their empty starting
                            // values in the comparisons below. The unit is checked before the
                            // recorder, so a row from another unit reports the unit message even
                            // when the recorder also differs.
                            if (dwid != Czy.dwid)
                            {
                                strMsg = "非本单位数据不能操作";
                            }
                            else if (jlysid != Czy.ryid)
                            {
                                strMsg = "非本人数据不能操作";
                            }
                            else
                            {
                                // The log SQL is built before zt changes, so it records the row as
                                // it was. The row is then marked ISC rather than removed, and both
                                // statements run in one transaction, so neither is applied alone.
                                strSql.Add(FetusConditionLogRepository.WrieteRzSql(Model, Czy, "delete", "胎儿情况删除"));
                                Model.zt = (byte)SjztCommon.ISC;
                                Model.last_modified = DateTime.Now;
                                strSql.Add(FetusConditionRepository.UpdateSql(Model));
                                DbHelper.ExecuteSqlTran(strSql);

                                // Only this path sets the success code.
                                strCode = StatusCode._200;
                                strMsg = "数据删除成功";
                            }
                        }
                    }
                    else
                    {
                        // A missing sjid, or one with no stored row under this user, ends with
                        // this message and code 400.
                        strMsg = "胎儿情况不能为空";
                    }
                }                
            }
            catch (Exception ex)
            {
                // Any exception, including one from the repositories or the transaction, becomes
                // the reply message after ReplaceAll, and the code keeps its prior value.
                strMsg = ex.Message.ToString().ReplaceAll();
            }

            // The reply combines the code, the message and the _json buffer, with trailing commas
            // trimmed, under the key data.
            return strCode.CallBackCode(strMsg, "data", _json.ToString().TrimEnd(','));
        }
    }
}
