/*
 * Builds the JSON that fills a history form for one case file, chosen by the ycfid request value
 * and scoped to the current operator's yhid. bsxwInit reads the request, loads the case record and
 * its patient record, and then takes one of two paths. With an empty formType it returns only the
 * section picked by current. With any other formType it returns all four sections nested in one
 * object. Results travel through the shared strCode, strMsg and _json fields into
 * JString.CallBackCode. EscapeSqlValue prepares every value spliced into the raw SQL filter
 * strings.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Web.Mail;
using System.Reflection;

using dll = System.Reflection.Assembly;
using tp = System.Type;
using model = AppEtbj;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

using AppInterFace;
using JGeneral;
using eroStandComm;
using JDBGeneral;
using DataAccess;
using Data2;
using AppOpenIFS;
namespace AppYcf
{
    public partial class MaternalBasicInfo:BzInterFace      {



        /// <summary>
        /// Returns the callback string from JString.CallBackCode. Its data part is _json, which
        /// holds the serialized form object only when the case record was found. Every exception
        /// inside the try, such as a non-numeric current value, is caught and its message becomes
        /// strMsg. The method still returns normally in that case.
        /// </summary>
        public string bsxwInit()
        {
            try
            {

                // ycfid may be null or empty; it goes to the repository unchanged, so a missing
                // value simply yields no case record and the not-found message below.
                string ycfid = requst["ycfid"];
                // Only emptiness matters. Any non-empty formType, whatever its text, selects the
                // combined response built in the else branch.
                string formType = requst["formType"];
                // A missing or empty current means section 0. A value like "abc" makes
                // Convert.ToInt32 throw FormatException, which the catch turns into the returned
                // message.
                int current = string.IsNullOrEmpty(requst["current"]) ? 0 : Convert.ToInt32(requst["current"]);
                // The case record is looked up per operator (currentOperator.yhid). Its grid links
                // to the patient record and its ycfid keys the two condition records used for
                // section 4.
                MaternityBasicRecord model = CaseFileRepository.GetModel(currentOperator.yhid, ycfid);

                // One JObject serves both paths. The single-section path adds keys directly to it,
                // and the combined path adds the nested section objects.
                Newtonsoft.Json.Linq.JObject jsonObj = new Newtonsoft.Json.Linq.JObject();
                if (model != null)
                {
                    // If no patient record exists, an empty PatientInfo stands in. Every field
                    // below then falls to its literal default, and its grid (likely empty) turns
                    // into grid='' in the view filters.
                    PatientInfo grmodel = PersonRecordRepository.GetModel(currentOperator.yhid, model.grid);
                    if (grmodel == null)
                    {
                        grmodel = new PatientInfo();
                    }
                    // Single-section path: current picks which block of keys is returned, and only
                    // that block is loaded. A current outside 0 to 4 adds nothing, so the caller
                    // gets "{}" with the success status.
                    if (string.IsNullOrEmpty(formType))
                    {
                        if (current == 0)
                        {
                            // yjs_cc is compared with the DefaultValue.DefaultValueForByte
                            // sentinel rather than with null. A stored value equal to that
                            // sentinel is replaced by 13, and any other value is sent as stored.
                            jsonObj.Add("yjs_cc", grmodel.yjs_cc != DefaultValue.DefaultValueForByte ? grmodel.yjs_cc : 13);
                            // The string fields here default to fixed texts only when null or
                            // empty. For example, a stored yjs_zq of "30" is sent as "30", while
                            // "" becomes "28".
                            jsonObj.Add("yjs_jq", string.IsNullOrEmpty(grmodel.yjs_jq) ? "4" : grmodel.yjs_jq);
                            jsonObj.Add("yjs_zq", string.IsNullOrEmpty(grmodel.yjs_zq) ? "28" : grmodel.yjs_zq);
                            jsonObj.Add("yjs_s", string.IsNullOrEmpty(grmodel.yjs_s) ? "红" : grmodel.yjs_s);
                            jsonObj.Add("yjs_l", string.IsNullOrEmpty(grmodel.yjs_l) ? "中" : grmodel.yjs_l);
                            jsonObj.Add("yjs_xk", string.IsNullOrEmpty(grmodel.yjs_xk) ? "无" : grmodel.yjs_xk);
                            jsonObj.Add("yjs_tj", string.IsNullOrEmpty(grmodel.yjs_tj) ? "无" : grmodel.yjs_tj);
                            jsonObj.Add("bs_grs", string.IsNullOrEmpty(grmodel.bs_grs) ? "无" : grmodel.bs_grs);
                        }
                        else if (current == 1)
                        {
                            // Unlike section 0, these fields get no literal defaults here. Each
                            // goes through JString.DefulteValue, so whatever default they have
                            // comes from that helper.
                            jsonObj.Add("ycs_ydzc", JString.DefulteValue(grmodel.ycs_ydzc));
                            jsonObj.Add("ycs_zrlc", JString.DefulteValue(grmodel.ycs_zrlc));
                            jsonObj.Add("ycs_rglc", JString.DefulteValue(grmodel.ycs_rglc));
                            jsonObj.Add("ycs_ywlc", JString.DefulteValue(grmodel.ycs_ywlc));
                            jsonObj.Add("ycs_zqyc", JString.DefulteValue(grmodel.ycs_zqyc));
                            jsonObj.Add("ycs_zc", JString.DefulteValue(grmodel.ycs_zc));
                            jsonObj.Add("ycs_gwy", JString.DefulteValue(grmodel.ycs_gwy));
                            jsonObj.Add("ycs_ptt", JString.DefulteValue(grmodel.ycs_ptt));
                            jsonObj.Add("ycs_nc", JString.DefulteValue(grmodel.ycs_nc));
                            jsonObj.Add("ycs_ssc", JString.DefulteValue(grmodel.ycs_ssc));
                            jsonObj.Add("ycs_st", JString.DefulteValue(grmodel.ycs_st));
                            jsonObj.Add("ycs_sc", JString.DefulteValue(grmodel.ycs_sc));
                            jsonObj.Add("ycs_xsesw", JString.DefulteValue(grmodel.ycs_xsesw));

                            jsonObj.Add("ycs_qxe_sl", JString.DefulteValue(grmodel.ycs_qxe_sl));
                            jsonObj.Add("ycs_qxe_qxys", JString.DefulteValue(grmodel.ycs_qxe_qxys));
                            jsonObj.Add("ycs_zn_n", JString.DefulteValue(grmodel.ycs_zn_n));
                            jsonObj.Add("ycs_zn_v", JString.DefulteValue(grmodel.ycs_zn_v));
                            jsonObj.Add("ycs_mcfmfs", JString.DefulteValue(grmodel.ycs_mcfmfs));
                            jsonObj.Add("ycs_qc_rszzfs", JString.DefulteValue(grmodel.ycs_qc_rszzfs));
                            jsonObj.Add("ycs_qt", JString.DefulteValue(grmodel.ycs_qt));
                            jsonObj.Add("ycs_mcfmsj", JString.DefulteValue(grmodel.ycs_mcfmsj));
                            jsonObj.Add("ycs_qc_rszzsj", JString.DefulteValue(grmodel.ycs_qc_rszzsj));


                        }
                        else if (current == 2)
                        {
                            // The filter is a raw SQL fragment starting with " and ". The grid
                            // value is quoted by EscapeSqlValue, and only the first matching view
                            // row is used.
                            List<PregnancyHistoryView> vlist = bVwycfmzgztgrxx.GetModelFilter(currentOperator.yhid, " and grid='" + EscapeSqlValue(grmodel.grid) + "'");
                            if (vlist.Count > 0)
                            {
                                PregnancyHistoryView vmodel = vlist[0];
                                // gmy is added only when a view row exists. With no row, section 2
                                // returns an empty object without checkedOptions or jbsStatus.
                                jsonObj.Add("gmy", JString.DefulteValue(vmodel.gmy));
              
                                // jsonArray collects one {label, value} object per non-empty
                                // history field, and sb collects the same value keys as a
                                // comma-separated list. The five checks run in a fixed order,
                                // which sets the order of both.
                                JArray jsonArray = new JArray();
                                JObject tempJson = new JObject();
                                objJson temp = new objJson();
                                StringBuilder sb = new StringBuilder();
                                if (!string.IsNullOrEmpty(vmodel.jws))
                                {
                          
                                    tempJson = new JObject();
                                    temp = new objJson();
                            
                                        sb.Append("jws,");
                                        temp.label = "既往史";
                                        temp.value = "jws";
                                    
                                    
                                    // The objJson is serialized with JGeneral.JsonHelper and
                                    // parsed back with JsonConvert to get a JObject. The cast
                                    // holds because the serialized form of an object is a JSON
                                    // object.
                                    tempJson = (JObject)JsonConvert.DeserializeObject(JGeneral.JsonHelper.SerializeObject(temp));
                                    jsonArray.Add(tempJson);
                                }
                                if (!string.IsNullOrEmpty(vmodel.jbs))
                                {
                                    tempJson = new JObject();
                                    temp = new objJson();

                                    sb.Append("jbs,");
                                    temp.label = "疾病史";
                                    temp.value = "jbs";

                                    tempJson = (JObject)JsonConvert.DeserializeObject(JGeneral.JsonHelper.SerializeObject(temp));
                                    jsonArray.Add(tempJson);
                                }
                                if (!string.IsNullOrEmpty(vmodel.sss))
                                {
                                    tempJson = new JObject();
                                    temp = new objJson();

                                    sb.Append("sss,");
                                    temp.label = "手术史";
                                    temp.value = "sss";

                                    tempJson = (JObject)JsonConvert.DeserializeObject(JGeneral.JsonHelper.SerializeObject(temp));
                                    jsonArray.Add(tempJson);
                                }
                                if (!string.IsNullOrEmpty(vmodel.sxs))
                                {
                                    tempJson = new JObject();
                                    temp = new objJson();

                                    sb.Append("sxs,");
                                    temp.label = "输血史";
                                    temp.value = "sxs";

                                    tempJson = (JObject)JsonConvert.DeserializeObject(JGeneral.JsonHelper.SerializeObject(temp));
                                    jsonArray.Add(tempJson);
                                }
                                if (!string.IsNullOrEmpty(vmodel.gms))
                                {
                                    tempJson = new JObject();
                                    temp = new objJson();

                                    sb.Append("gms,");
                                    temp.label = "过敏史";
                                    temp.value = "gms";

                                    tempJson = (JObject)JsonConvert.DeserializeObject(JGeneral.JsonHelper.SerializeObject(temp));
                                    jsonArray.Add(tempJson);
                                }
                                jsonObj.Add("checkedOptions",jsonArray);
                                // The trailing comma is trimmed from the key list. For example,
                                // with only jws and gms filled, jbsStatus is "jws,gms", and with
                                // none filled it is "".
                                jsonObj.Add("jbsStatus", sb.ToString().TrimEnd(','));
                                // The record list is loaded only when at least one option is
                                // checked. Callers must treat a missing dataSource key as "no
                                // records".
                                if (jsonArray.Count>0)
                                {
                                    MedicalHistoryHandler bsjlLoad = new MedicalHistoryHandler(requst, currentOperator);
                                    // The "grs" category picks the records for this section out of
                                    // sj_fybj_grxx, keyed by the view row's grid. Section 3 uses
                                    // the same call with "jzs".
                                    List<ConsultationLogJson> bsjlList = bsjlLoad.bsjlListLoad("sj_fybj_grxx", vmodel.grid, "grs");
                                    JArray bsjlArray = JArray.Parse(JGeneral.JsonHelper.SerializeObject(bsjlList));
                                    jsonObj.Add("dataSource",bsjlArray);
                                }
                                
                            
                            }
                        }
                        else if (current == 3)
                        {
                            List<PregnancyHistoryView> vlist = bVwycfmzgztgrxx.GetModelFilter(currentOperator.yhid, " and grid='" + EscapeSqlValue(grmodel.grid) + "'");
                            if (vlist.Count > 0)
                            {
                                PregnancyHistoryView vmodel = vlist[0];
                              

                                JArray jsonArray = new JArray();
                                JObject tempJson = new JObject();
                                objJson temp = new objJson();
                                StringBuilder sb = new StringBuilder();
                                // The first two family options come from the view row's own
                                // fields. The other two come from records tied to a linked row in
                                // another table, found below.
                                if (!string.IsNullOrEmpty(vmodel.jzs_mq))
                                {

                                    tempJson = new JObject();
                                    temp = new objJson();

                                    sb.Append("jzs_mq,");
                                    temp.label = "女方母亲家族史";
                                    temp.value = "jzs_mq";


                                    tempJson = (JObject)JsonConvert.DeserializeObject(JGeneral.JsonHelper.SerializeObject(temp));
                                    jsonArray.Add(tempJson);
                                }
                                if (!string.IsNullOrEmpty(vmodel.jzs_fq))
                                {
                                    tempJson = new JObject();
                                    temp = new objJson();

                                    sb.Append("jzs_fq,");
                                    temp.label = "女方父亲家族史";
                                    temp.value = "jzs_fq";

                                    tempJson = (JObject)JsonConvert.DeserializeObject(JGeneral.JsonHelper.SerializeObject(temp));
                                    jsonArray.Add(tempJson);
                                }

                                // The newest (top 1 by last_modified desc) active (zt=0) row in
                                // sj_fybj_grxx_ar is chosen, within the operator's yhid, whose
                                // fn_grid is this patient's grid and whose fn_gx equals the
                                // literal in the query. The database name comes from
                                // DbHelper.FreeServiceDatabase. If no row matches, data is null
                                // and EscapeSqlValue makes it "", so both lookups below search
                                // dybid=''.
                                var data = DbHelper.GetSingle("select top 1 grid from "+ DbHelper.FreeServiceDatabase + ".dbo.sj_fybj_grxx_ar where yhid='" + EscapeSqlValue(currentOperator.yhid) + "' and fn_grid='" + EscapeSqlValue(grmodel.grid) + "' and fn_gx='妻子' and zt=0 order by last_modified desc ");

                                // The ar_jzs_mq option is shown when at least one record exists
                                // for the linked row in that category. The contents of the records
                                // are not checked, only their presence.
                                List<MedicalHistoryRecord> list = bSjfybjbsjl.GetModelFilter(currentOperator.yhid, " and lbmc='ar_jzs_mq' and dyb='sj_fybj_grxx_ar' and dybid='"+ EscapeSqlValue(data) + "'");

                                List<MedicalHistoryRecord> list1 = bSjfybjbsjl.GetModelFilter(currentOperator.yhid, " and lbmc='ar_jzs_fq' and dyb='sj_fybj_grxx_ar' and dybid='" + EscapeSqlValue(data) + "'");
                                if (list.Count > 0)
                                {
                                    tempJson = new JObject();
                                    temp = new objJson();

                                    sb.Append("ar_jzs_mq,");
                                    temp.label = "男方母亲家族史";
                                    temp.value = "ar_jzs_mq";

                                    tempJson = (JObject)JsonConvert.DeserializeObject(JGeneral.JsonHelper.SerializeObject(temp));
                                    jsonArray.Add(tempJson);
                                }
                                if (list1.Count>0)
                                {
                                    tempJson = new JObject();
                                    temp = new objJson();

                                    sb.Append("ar_jzs_fq,");
                                    temp.label = "男方父亲家族史";
                                    temp.value = "ar_jzs_fq";

                                    tempJson = (JObject)JsonConvert.DeserializeObject(JGeneral.JsonHelper.SerializeObject(temp));
                                    jsonArray.Add(tempJson);
                                }
                                jsonObj.Add("checkedOptions", jsonArray);
                                // For this section the key list goes under jzsStatus rather than
                                // jbsStatus. Otherwise the trimming matches section 2, e.g.
                                // "jzs_mq,ar_jzs_fq".
                                jsonObj.Add("jzsStatus", sb.ToString().TrimEnd(','));
                                if (jsonArray.Count > 0)
                                {
                                    MedicalHistoryHandler bsjlLoad = new MedicalHistoryHandler(requst, currentOperator);
                                    List<ConsultationLogJson> bsjlList = bsjlLoad.bsjlListLoad("sj_fybj_grxx", vmodel.grid, "jzs");
                                    JArray bsjlArray = JArray.Parse(JGeneral.JsonHelper.SerializeObject(bsjlList));
                                    jsonObj.Add("dataSource", bsjlArray);
                                }


                            }
                        }
                        else if (current == 4)
                        {
                            // Section 4 reads two records keyed by the case file's ycfid, not by
                            // the patient grid. A missing record is replaced by a new instance so
                            // the defaults below apply.
                            BodyConditionRecord stmodel = bSjycfstqk.GetModel(currentOperator.yhid, model.ycfid);
                            BasicConditionRecord jbmodel = bSjycfjbqk.GetModel(currentOperator.yhid, model.ycfid);
                            if (jbmodel == null)
                            {
                                jbmodel = new BasicConditionRecord();
                            }
                            if (stmodel == null)
                            {
                                stmodel = new BodyConditionRecord();
                            }
                            // The basic-condition fields default to an empty string. The
                            // body-condition fields from ybqk_ex onward default to "无", with two
                            // exceptions: ybqk_bd has its own default text, and the two _sj time
                            // fields go through JString.DefulteValue.
                            jsonObj.Add("bs_yqbj", string.IsNullOrEmpty(jbmodel.bs_yqbj)? "":jbmodel.bs_yqbj);
                            jsonObj.Add("ysfy_kssj", string.IsNullOrEmpty(jbmodel.ysfy_kssj) ? "" : jbmodel.ysfy_kssj);
                            jsonObj.Add("ysfy_gl", string.IsNullOrEmpty(jbmodel.ysfy_gl) ? "" : jbmodel.ysfy_gl);
                            jsonObj.Add("bs_yqfy", string.IsNullOrEmpty(jbmodel.bs_yqfy) ? "" : jbmodel.bs_yqfy);
                            jsonObj.Add("bs_jdqyc", string.IsNullOrEmpty(jbmodel.bs_jdqyc) ? "" : jbmodel.bs_jdqyc);
                            jsonObj.Add("bs_rshbz", string.IsNullOrEmpty(jbmodel.bs_rshbz) ? "" : jbmodel.bs_rshbz);
                            jsonObj.Add("bs_rsbfz", string.IsNullOrEmpty(jbmodel.bs_rsbfz) ? "" : jbmodel.bs_rsbfz);
                            jsonObj.Add("ybqk_ex", string.IsNullOrEmpty(stmodel.ybqk_ex)?"无": stmodel.ybqk_ex);
                            jsonObj.Add("ybqk_ot", string.IsNullOrEmpty(stmodel.ybqk_ot) ? "无" : stmodel.ybqk_ot);
                            jsonObj.Add("ybqk_ty", string.IsNullOrEmpty(stmodel.ybqk_ty) ? "无" : stmodel.ybqk_ty);
                            jsonObj.Add("ybqk_tt", string.IsNullOrEmpty(stmodel.ybqk_tt) ? "无" : stmodel.ybqk_tt);
                            jsonObj.Add("ybqk_xlei", string.IsNullOrEmpty(stmodel.ybqk_xlei) ? "无" : stmodel.ybqk_xlei);
                            jsonObj.Add("ybqk_xji", string.IsNullOrEmpty(stmodel.ybqk_xji) ? "无" : stmodel.ybqk_xji);
                            jsonObj.Add("ybqk_ydcx", string.IsNullOrEmpty(stmodel.ybqk_ydcx) ? "无" : stmodel.ybqk_ydcx);
                            jsonObj.Add("ybqk_bd", string.IsNullOrEmpty(stmodel.ybqk_bd) ? "未见异常" : stmodel.ybqk_bd);
                            jsonObj.Add("ybqk_zyfy", string.IsNullOrEmpty(stmodel.ybqk_zyfy) ? "无" : stmodel.ybqk_zyfy);
                            jsonObj.Add("ybqk_zyfy_sj", JString.DefulteValue(stmodel.ybqk_zyfy_sj)); 
                            jsonObj.Add("ybqk_bdgr", string.IsNullOrEmpty(stmodel.ybqk_bdgr) ? "无" : stmodel.ybqk_bdgr);
                            jsonObj.Add("ybqk_bdgr_sj", JString.DefulteValue(stmodel.ybqk_bdgr_sj));

                        }
                    }
                    else
                    {
                        // Combined path: current is ignored, and all sections are built into four
                        // nested objects. yjs holds the keys of both section 0 and section 1. grs,
                        // jzs and dqqk mirror sections 2, 3 and 4.
                        JObject yjs = new JObject();
                        JObject grs = new JObject();
                        JObject jzs = new JObject();
                        JObject dqqk = new JObject();

                        // The defaults here match section 0 exactly, so a change to a default or
                        // key must be made in both places.
                        yjs.Add("yjs_cc", grmodel.yjs_cc != DefaultValue.DefaultValueForByte ? grmodel.yjs_cc : 13);
                        yjs.Add("yjs_jq", string.IsNullOrEmpty(grmodel.yjs_jq) ? "4" : grmodel.yjs_jq);
                        yjs.Add("yjs_zq", string.IsNullOrEmpty(grmodel.yjs_zq) ? "28" : grmodel.yjs_zq);
                        yjs.Add("yjs_s", string.IsNullOrEmpty(grmodel.yjs_s) ? "红" : grmodel.yjs_s);
                        yjs.Add("yjs_l", string.IsNullOrEmpty(grmodel.yjs_l) ? "中" : grmodel.yjs_l);
                        yjs.Add("yjs_xk", string.IsNullOrEmpty(grmodel.yjs_xk) ? "无" : grmodel.yjs_xk);
                        yjs.Add("yjs_tj", string.IsNullOrEmpty(grmodel.yjs_tj) ? "无" : grmodel.yjs_tj);
                        yjs.Add("bs_grs", string.IsNullOrEmpty(grmodel.bs_grs) ? "无" : grmodel.bs_grs);


                        yjs.Add("ycs_ydzc", JString.DefulteValue(grmodel.ycs_ydzc));
                        yjs.Add("ycs_zrlc", JString.DefulteValue(grmodel.ycs_zrlc));
                        yjs.Add("ycs_rglc", JString.DefulteValue(grmodel.ycs_rglc));
                        yjs.Add("ycs_ywlc", JString.DefulteValue(grmodel.ycs_ywlc));
                        yjs.Add("ycs_zqyc", JString.DefulteValue(grmodel.ycs_zqyc));
                        yjs.Add("ycs_zc", JString.DefulteValue(grmodel.ycs_zc));
                        yjs.Add("ycs_gwy", JString.DefulteValue(grmodel.ycs_gwy));
                        yjs.Add("ycs_ptt", JString.DefulteValue(grmodel.ycs_ptt));
                        yjs.Add("ycs_nc", JString.DefulteValue(grmodel.ycs_nc));
                        yjs.Add("ycs_ssc", JString.DefulteValue(grmodel.ycs_ssc));
                        yjs.Add("ycs_st", JString.DefulteValue(grmodel.ycs_st));
                        yjs.Add("ycs_sc", JString.DefulteValue(grmodel.ycs_sc));
                        yjs.Add("ycs_xsesw", JString.DefulteValue(grmodel.ycs_xsesw));

                        yjs.Add("ycs_qxe_sl", JString.DefulteValue(grmodel.ycs_qxe_sl));
                        yjs.Add("ycs_qxe_qxys", JString.DefulteValue(grmodel.ycs_qxe_qxys));
                        yjs.Add("ycs_zn_n", JString.DefulteValue(grmodel.ycs_zn_n));
                        yjs.Add("ycs_zn_v", JString.DefulteValue(grmodel.ycs_zn_v));
                        yjs.Add("ycs_mcfmfs", JString.DefulteValue(grmodel.ycs_mcfmfs));
                        yjs.Add("ycs_qc_rszzfs", JString.DefulteValue(grmodel.ycs_qc_rszzfs));
                        yjs.Add("ycs_qt", JString.DefulteValue(grmodel.ycs_qt));
                        yjs.Add("ycs_mcfmsj", JString.DefulteValue(grmodel.ycs_mcfmsj));
                        yjs.Add("ycs_qc_rszzsj", JString.DefulteValue(grmodel.ycs_qc_rszzsj));

                        // As in section 2, the grs object stays empty when the view has no row for
                        // this grid.
                        List<PregnancyHistoryView> vlist = bVwycfmzgztgrxx.GetModelFilter(currentOperator.yhid, " and grid='" + EscapeSqlValue(grmodel.grid) + "'");
                        if (vlist.Count > 0)
                        {
                            PregnancyHistoryView vmodel = vlist[0];
                            grs.Add("gmy", JString.DefulteValue(vmodel.gmy));

                            JArray jsonArray = new JArray();
                            JObject tempJson = new JObject();
                            objJson temp = new objJson();
                            StringBuilder sb = new StringBuilder();
                            if (!string.IsNullOrEmpty(vmodel.jws))
                            {

                                tempJson = new JObject();
                                temp = new objJson();

                                sb.Append("jws,");
                                temp.label = "既往史";
                                temp.value = "jws";


                                tempJson = (JObject)JsonConvert.DeserializeObject(JGeneral.JsonHelper.SerializeObject(temp));
                                jsonArray.Add(tempJson);
                            }
                            if (!string.IsNullOrEmpty(vmodel.jbs))
                            {
                                tempJson = new JObject();
                                temp = new objJson();

                                sb.Append("jbs,");
                                temp.label = "疾病史";
                                temp.value = "jbs";

                                tempJson = (JObject)JsonConvert.DeserializeObject(JGeneral.JsonHelper.SerializeObject(temp));
                                jsonArray.Add(tempJson);
                            }
                            if (!string.IsNullOrEmpty(vmodel.sss))
                            {
                                tempJson = new JObject();
                                temp = new objJson();

                                sb.Append("sss,");
                                temp.label = "手术史";
                                temp.value = "sss";

                                tempJson = (JObject)JsonConvert.DeserializeObject(JGeneral.JsonHelper.SerializeObject(temp));
                                jsonArray.Add(tempJson);
                            }
                            if (!string.IsNullOrEmpty(vmodel.sxs))
                            {
                                tempJson = new JObject();
                                temp = new objJson();

                                sb.Append("sxs,");
                                temp.label = "输血史";
                                temp.value = "sxs";

                                tempJson = (JObject)JsonConvert.DeserializeObject(JGeneral.JsonHelper.SerializeObject(temp));
                                jsonArray.Add(tempJson);
                            }
                            if (!string.IsNullOrEmpty(vmodel.gms))
                            {
                                tempJson = new JObject();
                                temp = new objJson();

                                sb.Append("gms,");
                                temp.label = "过敏史";
                                temp.value = "gms";

                                tempJson = (JObject)JsonConvert.DeserializeObject(JGeneral.JsonHelper.SerializeObject(temp));
                                jsonArray.Add(tempJson);
                            }
                            grs.Add("checkedOptions", jsonArray);
                            grs.Add("jbsStatus", sb.ToString().TrimEnd(','));
                            if (jsonArray.Count > 0)
                            {
                                MedicalHistoryHandler bsjlLoad = new MedicalHistoryHandler(requst, currentOperator);
                                List<ConsultationLogJson> bsjlList = bsjlLoad.bsjlListLoad("sj_fybj_grxx", vmodel.grid, "grs");
                                JArray bsjlArray = JArray.Parse(JGeneral.JsonHelper.SerializeObject(bsjlList));
                                // The key here is grsdataSource instead of dataSource, so the
                                // combined response can hold the grs and jzs record lists side by
                                // side.
                                grs.Add("grsdataSource", bsjlArray);
                            }


                        }


                        // vlist is reassigned with the same filter for the family section, so a
                        // view row found here drives jzs independently of the grs block above.
                        vlist = bVwycfmzgztgrxx.GetModelFilter(currentOperator.yhid, " and grid='" + EscapeSqlValue(grmodel.grid) + "'");
                        if (vlist.Count > 0)
                        {
                            PregnancyHistoryView vmodel = vlist[0];


                            JArray jsonArray = new JArray();
                            JObject tempJson = new JObject();
                            objJson temp = new objJson();
                            StringBuilder sb = new StringBuilder();
                            if (!string.IsNullOrEmpty(vmodel.jzs_mq))
                            {

                                tempJson = new JObject();
                                temp = new objJson();

                                sb.Append("jzs_mq,");
                                temp.label = "女方母亲家族史";
                                temp.value = "jzs_mq";


                                tempJson = (JObject)JsonConvert.DeserializeObject(JGeneral.JsonHelper.SerializeObject(temp));
                                jsonArray.Add(tempJson);
                            }
                            if (!string.IsNullOrEmpty(vmodel.jzs_fq))
                            {
                                tempJson = new JObject();
                                temp = new objJson();

                                sb.Append("jzs_fq,");
                                temp.label = "女方父亲家族史";
                                temp.value = "jzs_fq";

                                tempJson = (JObject)JsonConvert.DeserializeObject(JGeneral.JsonHelper.SerializeObject(temp));
                                jsonArray.Add(tempJson);
                            }
                            // Same linked-row lookup as section 3. A missing row again leads to
                            // dybid='' in both lookups that follow.
                            var data = DbHelper.GetSingle("select top 1 grid from " + DbHelper.FreeServiceDatabase + ".dbo.sj_fybj_grxx_ar where yhid='" + EscapeSqlValue(currentOperator.yhid) + "' and fn_grid='" + EscapeSqlValue(grmodel.grid) + "' and fn_gx='妻子' and zt=0 order by last_modified desc ");

                            List<MedicalHistoryRecord> list = bSjfybjbsjl.GetModelFilter(currentOperator.yhid, " and lbmc='ar_jzs_mq' and dyb='sj_fybj_grxx_ar' and dybid='"+ EscapeSqlValue(data) +"'");
                            List<MedicalHistoryRecord> list1 = bSjfybjbsjl.GetModelFilter(currentOperator.yhid, " and lbmc='ar_jzs_fq' and dyb='sj_fybj_grxx_ar' and dybid='"+ EscapeSqlValue(data) +"'");
                            if (list.Count > 0)
                            {
                                tempJson = new JObject();
                                temp = new objJson();

                                sb.Append("ar_jzs_mq,");
                                temp.label = "男方母亲家族史";
                                temp.value = "ar_jzs_mq";

                                tempJson = (JObject)JsonConvert.DeserializeObject(JGeneral.JsonHelper.SerializeObject(temp));
                                jsonArray.Add(tempJson);
                            }
                            if (list1.Count > 0)
                            {
                                tempJson = new JObject();
                                temp = new objJson();

                                sb.Append("ar_jzs_fq,");
                                temp.label = "男方父亲家族史";
                                temp.value = "ar_jzs_fq";

                                tempJson = (JObject)JsonConvert.DeserializeObject(JGeneral.JsonHelper.SerializeObject(temp));
                                jsonArray.Add(tempJson);
                            }
                            jzs.Add("checkedOptions", jsonArray);
                            jzs.Add("jzsStatus", sb.ToString().TrimEnd(','));
                            if (jsonArray.Count > 0)
                            {
                                MedicalHistoryHandler bsjlLoad = new MedicalHistoryHandler(requst, currentOperator);
                                List<ConsultationLogJson> bsjlList = bsjlLoad.bsjlListLoad("sj_fybj_grxx", vmodel.grid, "jzs");
                                JArray bsjlArray = JArray.Parse(JGeneral.JsonHelper.SerializeObject(bsjlList));
                                // The key here is jzsdataSource rather than dataSource. It is
                                // present only when at least one family option was found.
                                jzs.Add("jzsdataSource", bsjlArray);
                            }


                        }

                        // The condition records are keyed by model.ycfid, as in section 4, with
                        // empty instances supplying defaults when either one is missing.
                        BodyConditionRecord stmodel = bSjycfstqk.GetModel(currentOperator.yhid, model.ycfid);
                        BasicConditionRecord jbmodel = bSjycfjbqk.GetModel(currentOperator.yhid, model.ycfid);
                        if (jbmodel == null)
                        {
                            jbmodel = new BasicConditionRecord();
                        }
                        if (stmodel == null)
                        {
                            stmodel = new BodyConditionRecord();
                        }

                        dqqk.Add("bs_yqbj", string.IsNullOrEmpty(jbmodel.bs_yqbj) ? "" : jbmodel.bs_yqbj);
                        dqqk.Add("ysfy_kssj", string.IsNullOrEmpty(jbmodel.ysfy_kssj) ? "" : jbmodel.ysfy_kssj);
                        dqqk.Add("ysfy_gl", string.IsNullOrEmpty(jbmodel.ysfy_gl) ? "" : jbmodel.ysfy_gl);
                        dqqk.Add("bs_yqfy", string.IsNullOrEmpty(jbmodel.bs_yqfy) ? "" : jbmodel.bs_yqfy);
                        dqqk.Add("bs_jdqyc", string.IsNullOrEmpty(jbmodel.bs_jdqyc) ? "" : jbmodel.bs_jdqyc);
                        dqqk.Add("bs_rshbz", string.IsNullOrEmpty(jbmodel.bs_rshbz) ? "" : jbmodel.bs_rshbz);
                        dqqk.Add("bs_rsbfz", string.IsNullOrEmpty(jbmodel.bs_rsbfz) ? "" : jbmodel.bs_rsbfz);
                        dqqk.Add("ybqk_ex", string.IsNullOrEmpty(stmodel.ybqk_ex) ? "无" : stmodel.ybqk_ex);
                        dqqk.Add("ybqk_ot", string.IsNullOrEmpty(stmodel.ybqk_ot) ? "无" : stmodel.ybqk_ot);
                        dqqk.Add("ybqk_ty", string.IsNullOrEmpty(stmodel.ybqk_ty) ? "无" : stmodel.ybqk_ty);
                        dqqk.Add("ybqk_tt", string.IsNullOrEmpty(stmodel.ybqk_tt) ? "无" : stmodel.ybqk_tt);
                        dqqk.Add("ybqk_xlei", string.IsNullOrEmpty(stmodel.ybqk_xlei) ? "无" : stmodel.ybqk_xlei);
                        dqqk.Add("ybqk_xji", string.IsNullOrEmpty(stmodel.ybqk_xji) ? "无" : stmodel.ybqk_xji);
                        dqqk.Add("ybqk_ydcx", string.IsNullOrEmpty(stmodel.ybqk_ydcx) ? "无" : stmodel.ybqk_ydcx);
                        dqqk.Add("ybqk_bd", string.IsNullOrEmpty(stmodel.ybqk_bd) ? "未见异常" : stmodel.ybqk_bd);
                        dqqk.Add("ybqk_zyfy", string.IsNullOrEmpty(stmodel.ybqk_zyfy) ? "无" : stmodel.ybqk_zyfy);
                        dqqk.Add("ybqk_zyfy_sj", JString.DefulteValue(stmodel.ybqk_zyfy_sj));
                        dqqk.Add("ybqk_bdgr", string.IsNullOrEmpty(stmodel.ybqk_bdgr) ? "无" : stmodel.ybqk_bdgr);
                        dqqk.Add("ybqk_bdgr_sj", JString.DefulteValue(stmodel.ybqk_bdgr_sj));

                        // ycfid is echoed back only in the combined response. The single-section
                        // responses carry only their section's keys.
                        jsonObj.Add("ycfid", model.ycfid);
                        jsonObj.Add("yjs",yjs);
                        jsonObj.Add("grs", grs);
                        jsonObj.Add("jzs", jzs);
                        jsonObj.Add("dqqk", dqqk);
                    }
                    // Success is reported whenever the case record exists, even if the chosen
                    // section added no keys.
                    this.strCode = StatusCode._200;
                    this.strMsg = "数据获取成功";
                    // The serialized object is appended to _json. The return statement trims any
                    // trailing commas from _json before passing it on.
                    this._json.Append(JGeneral.JsonHelper.SerializeObject(jsonObj));
                  }
                else
                {
                    // When no case record is found, only strMsg is set here, so strCode and _json
                    // keep whatever values they had before this call.
                    this.strMsg = "没有找到孕妇的围产档案,请先建立档案";
                }
             
            }
            catch (Exception ex)
            {
                this.strMsg = JString.ReplaceAll(ex.Message.ToString());

            }
            // A single return covers success, not-found and exception, with the result shaped by
            // JString.CallBackCode from the shared fields.
            return JString.CallBackCode(this.strCode, this.strMsg, "data", this._json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// This helper takes an object so that it can accept the untyped result of
        /// DbHelper.GetSingle as well as strings. Null becomes "", and each single quote is
        /// doubled. For example, O'Neil becomes O''Neil, which stays one value inside the quoted
        /// SQL literal.
        /// </summary>
        private static string EscapeSqlValue(object value)
        {
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

    }


}
