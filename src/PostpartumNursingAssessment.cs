/*
 * Handles nursing-assessment requests for an admission record: it builds the form's starting data,
 * saves and soft-deletes an assessment, loads a saved one, and initialises and saves six linked
 * risk assessments. Every public method reads its input from the HttpRequest, looks rows up
 * through repository classes with the operator's yhid, and returns JString.CallBackCode built from
 * the shared strCode, strMsg and _json fields. The save and delete methods write nothing as they
 * go. They queue business SQL in one ArrayList and audit-log SQL in another, run the first in one
 * DbHelper.ExecuteSqlTran transaction, then run the logs on a background Task. A registered
 * delivery whose fmrq is not after the assessment's pgrq marks the assessment as postpartum, with
 * a postpartum sub-record and newborn sub-records; otherwise it gets a specialist sub-record and
 * special-condition rows. The risk methods only work on the admission's current pgid, which a
 * nursing-assessment save sets and a delete clears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Text;
using Data2;
using JGeneral;
using JDBGeneral;
using DataAccess;
using Newtonsoft;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using eroStandComm;

namespace AppYcf
{
    /// <summary>
    /// One instance serves one call: the fields hold the operator, the request and the reply state
    /// that every public method fills in and hands back. _json is never cleared, so a second call
    /// on the same instance would append its output to the first.
    /// </summary>
    public class PostpartumNursingAssessment
    {
        #region 
        /// <summary>
        /// Operator context. Its yhid, dwid, ksid and ryid are passed to every lookup and compared
        /// in the department, ownership and permission checks below.
        /// </summary>
        private loginCzy Czy;
        private HttpRequest requst;
        /// <summary>
        /// Starts as StatusCode._400 (set in the constructor) and is only switched to _200 on a
        /// success branch. Rejections therefore only need to set strMsg.
        /// </summary>
        private string strCode = string.Empty;
        private string strMsg = string.Empty;

        /// <summary>
        /// Reply payload. Methods append one serialized object, and the save path adds a trailing
        /// comma that the final TrimEnd(',') strips before CallBackCode wraps it.
        /// </summary>
        private StringBuilder _json = new StringBuilder();
        #endregion

        /// <summary>
        /// 主产妇护理评估
        /// </summary>
        /// <param name="res"></param>
        /// <param name="_Czy"></param>
        public PostpartumNursingAssessment(HttpRequest res, object _Czy)
        {
            requst = res;
            // Failure is the default status, so any path that returns without reaching a success
            // branch reports 400 together with whatever strMsg holds.
            strCode = StatusCode._400;
            strMsg = string.Empty;
            // A caller-supplied operator is cast directly, so an object that is not a loginCzy
            // throws InvalidCastException here, outside any try block.
            if (_Czy != null)
            {
                Czy = (loginCzy)_Czy;
            }
            else
            {
                // With no operator given, the operator is rebuilt from the czyid and czy_ksid
                // request values. Everything later relies on that lookup giving a usable Czy.
                Czy = bLoginCzy.LoadCzy(requst["czyid"], requst["czy_ksid"]);
            }
        }

        #region 辅助模块-护理评估初始化
        /// <summary>
        /// 初始化
        /// </summary>
        public string hlpgInit()
        {
            // Collects the top-level reply: operator defaults, the stqk and smtz sections, and the
            // ids echoed back so the client can send them to hlpgSaveCallBack.
            JObject _obj = new JObject();
            // Set to true only when the admission has a registered delivery dated on or before the
            // assessment date. It chooses the postpartum branch at 143 and is also sent to the
            // client as smtz.fmdj.
            bool _fmrq = false;
            try
            {
                string ckid = requst["ckid"];
                string grid = requst["grid"];
                string pgid = requst["pgid"];
                JObject stqk = new JObject();
                JObject smtz = new JObject();
                // Loads the stored assessment for pgid through GetInitModel. A null result is
                // replaced by an empty model below, so every default that follows applies to a
                // brand-new form.
                sj_ycf_ck_hlpg model = NursingAssessmentRepository.GetInitModel(Czy, pgid);
                // rymodel is dereferenced without a null check; an unknown ckid throws here and
                // the catch returns the exception text with the 400 code.
                AdmissionRecord rymodel = AdmissionRecordLogic.GetModel(Czy.yhid, ckid);
                PatientInfo gr = PersonRecordRepository.GetModel(Czy.yhid, grid);
                if (model == null)
                {
                    model = new sj_ycf_ck_hlpg();
                }
                // Same postpartum test as in hlpgSaveCallBack and hlpgDeleteCallBack, and it must
                // stay identical. Otherwise init would show one set of sub-records and save or
                // delete would act on the other.
                if (rymodel.fmdj)
                {
                    // DateTime.Compare returns a value of zero or less when fmrq is on or before
                    // pgrq. Example: fmrq at 08:00 and pgrq at 10:00 on the same day gives -1, so
                    // _fmrq becomes true.
                    if (DateTime.Compare(rymodel.fmrq, model.pgrq) <= 0)
                    {
                        _fmrq = true;
                    }
                }
                // Each stqk entry falls back to a fixed default string when the stored field is
                // null or empty. A stored value, even a whitespace-only one, is sent as is.
                stqk.Add("sz", string.IsNullOrEmpty(model.sz) ? "清晰" : model.sz);
                stqk.Add("bq", string.IsNullOrEmpty(model.bq) ? "正常" : model.bq);
                stqk.Add("qxzt", string.IsNullOrEmpty(model.qxzt) ? "稳定" : model.qxzt);
                stqk.Add("sl", string.IsNullOrEmpty(model.sl) ? "正常" : model.sl);
                stqk.Add("sl_ycqk", string.IsNullOrEmpty(model.sl_ycqk) ? "" : model.sl_ycqk);
                stqk.Add("tl", string.IsNullOrEmpty(model.tl) ? "正常" : model.tl);
                stqk.Add("tl_ycqk", string.IsNullOrEmpty(model.tl_ycqk) ? "" : model.tl_ycqk);
                stqk.Add("gtnl", string.IsNullOrEmpty(model.gtnl) ? "语言" : model.gtnl);
                stqk.Add("ljnl", string.IsNullOrEmpty(model.ljnl) ? "良好" : model.ljnl);
                stqk.Add("kq_nm", string.IsNullOrEmpty(model.kq_nm) ? "正常" : model.kq_nm);
                stqk.Add("kq_yc", string.IsNullOrEmpty(model.kq_yc) ? "无" : model.kq_yc);
                stqk.Add("pf", string.IsNullOrEmpty(model.pf) ? "正常" : model.pf);
                stqk.Add("pf_yc", string.IsNullOrEmpty(model.pf_yc) ? "无" : model.pf_yc);
                stqk.Add("pf_yc_bw", string.IsNullOrEmpty(model.pf_yc_bw) ? "" : model.pf_yc_bw);
                stqk.Add("pf_yc_fw", string.IsNullOrEmpty(model.pf_yc_fw) ? "" : model.pf_yc_fw);
                stqk.Add("px_xb", string.IsNullOrEmpty(model.px_xb) ? "正常" : model.px_xb);
                stqk.Add("px_db", string.IsNullOrEmpty(model.px_db) ? "正常" : model.px_db);
                // Both branches of this ternary produce the same value, so px_db_fx is sent as
                // stored, including the DefaultValueForInt sentinel.
                stqk.Add("px_db_fx", model.px_db_fx == DefaultValue.DefaultValueForInt ? DefaultValue.DefaultValueForInt : model.px_db_fx);
                stqk.Add("tx", string.IsNullOrEmpty(model.tx) ? "正常" : model.tx);
                stqk.Add("ysxg", string.IsNullOrEmpty(model.ysxg) ? "正常" : model.ysxg);
                stqk.Add("ysxg_jj", string.IsNullOrEmpty(model.ysxg_jj) ? "" : model.ysxg_jj);
                stqk.Add("ysxg_yc", string.IsNullOrEmpty(model.ysxg_yc) ? "" : model.ysxg_yc);
                stqk.Add("shxg_xy", string.IsNullOrEmpty(model.shxg_xy) ? "否" : model.shxg_xy);
                stqk.Add("shxg_yj", string.IsNullOrEmpty(model.shxg_yj) ? "否" : model.shxg_yj);
                stqk.Add("shxg_sm", string.IsNullOrEmpty(model.shxg_sm) ? "正常" : model.shxg_sm);
                // The sentinel DefaultValueForDecimal is replaced by 8 for the form. Any other
                // stored value, including 0, is sent unchanged.
                stqk.Add("shxg_sm_xs", model.shxg_sm_xs == DefaultValue.DefaultValueForDecimal ? 8 : model.shxg_sm_xs);
                stqk.Add("shxg_sm_yw", string.IsNullOrEmpty(model.shxg_sm_yw) ? "无" : model.shxg_sm_yw);
                stqk.Add("shxg_sm_yw_sm", string.IsNullOrEmpty(model.shxg_sm_yw_sm) ? "无" : model.shxg_sm_yw_sm);
                stqk.Add("jstd", string.IsNullOrEmpty(model.jstd) ? "关心" : model.jstd);
                // zjxy_sm is only sent when zjxy is exactly "有"; otherwise the form gets "无".
                // hlpgWriteModel keeps the same pair consistent on save.
                stqk.Add("zjxy_sm", model.zjxy == "有" ? model.zjxy_sm : "无");
                // The default is one comma-separated string, not an array, so the client has to
                // split it. A stored ryxj replaces the whole string.
                stqk.Add("ryxj", string.IsNullOrEmpty(model.ryxj) ? "床位医生,责任护士,病房环境,病房制度,探视规定及时间,膳食安排,心理疏导" : model.ryxj);
                // Looked up for every assessment, but only used when the admission has no mcyj of
                // its own.
                MaternityBasicRecord jbzl = CaseFileRepository.GetModel(Czy.yhid, rymodel.daid);
                // Fallback order for mcyj: the admission's value unless it is the null-date
                // sentinel, then the case-file value if that record exists, else the sentinel
                // itself.
                if (rymodel.mcyj == DefaultValue.DefaultValueForNullDate && jbzl != null)
                {
                    stqk.Add("mcyj", jbzl.mcyj);
                }
                else
                {
                    stqk.Add("mcyj", rymodel.mcyj);
                }
                // The patient name is only added when the person record is found, so xm may be
                // missing from the reply.
                if (gr != null)
                {
                    _obj.Add("xm", gr.xm);
                }
                // A new assessment is pre-filled with the operator's own department, staff id and
                // the current time. A stored one keeps its recorded values.
                _obj.Add("pgksid", string.IsNullOrEmpty(model.pgksid) ? Czy.ksid : model.pgksid);
                _obj.Add("pgysid", string.IsNullOrEmpty(model.pgysid) ? Czy.ryid : model.pgysid);
                _obj.Add("pgrq", model.pgrq == DefaultValue.DefaultValueForNullDate ? DateTime.Now : model.pgrq);//评估日期
                // A negative stored height or weight counts as not recorded, and the measurement
                // taken at admission (tgcl_*) is shown instead.
                smtz.Add("sc", model.sc < decimal.Zero ? rymodel.tgcl_sc : model.sc);//身高
                smtz.Add("tz", model.tz < decimal.Zero ? rymodel.tgcl_tz : model.tz); ;//体重
                // Recomputes the same fallbacks as plain decimals so the BMI can be derived from
                // whichever values are displayed.
                decimal sc = model.sc < decimal.Zero ? rymodel.tgcl_sc : model.sc;//身高
                decimal tz = model.tz < decimal.Zero ? rymodel.tgcl_tz : model.tz; ;//体重
                // Dividing by 10000 turns a height squared in centimetres into square metres.
                // Example: sc 160 gives 25600 / 10000 = 2.56, and tz 64 gives bmi 64 / 2.56 =
                // 25.00.
                decimal scmm = sc * sc / 10000;
                // Runs even when a stored bmi will be used; a zero height makes this division
                // throw, and the whole init then returns the exception message.
                decimal bmi = tz / scmm;
                // A stored non-negative bmi wins over the computed one. Either way it is sent as a
                // string with two decimals.
                smtz.Add("bmi", model.bmi < decimal.Zero ? bmi.ToString("0.00") : model.bmi.ToString("0.00"));//bmi
                // Blood pressure, temperature and heart rate use the same rule: negative means
                // missing, so the admission measurement is used.
                smtz.Add("xy1", model.xy1 < decimal.Zero ? rymodel.tgcl_xy1 : model.xy1);//血压1
                smtz.Add("xy2", model.xy2 < decimal.Zero ? rymodel.tgcl_xy2 : model.xy2);;//血压2
                smtz.Add("tw", model.tw < decimal.Zero ? rymodel.tgcl_tw : model.tw);//体温
                smtz.Add("xl", model.xl < decimal.Zero ? rymodel.tgcl_xl : model.xl);//心率
                smtz.Add("mb", JString.DefulteValue(model.mb));//脉搏
                // Lets the client know which sub-form (postpartum or specialist) the rest of smtz
                // describes.
                smtz.Add("fmdj", _fmrq);
                // xsearr stays an empty array unless live newborns are found, so xsedata is always
                // present in smtz.
                JArray xsearr = new JArray();
                JArray teqkarr = new JArray();
                JObject teqkarr2 = new JObject();
                if (_fmrq)
                {
                    // In the postpartum branch, gravidity and parity come from the person record,
                    // while the specialist branch takes them from its ZkpgModel.
                    stqk.Add("yc", JString.DefulteValue(gr.ycs_yc));
                    stqk.Add("cc", JString.DefulteValue(gr.ycs_cc));
                    string fmfs = string.Empty;
                    // The delivery method from the delivery record is both shown as jwfmfs and
                    // passed to the postpartum model's initialiser. It stays empty when there is
                    // no delivery row.
                    DeliveryRecord fmmodel = bSjycfckfmdj.GetModel(Czy.yhid, rymodel.ckid);
                    if (fmmodel != null)
                    {
                        fmfs = fmmodel.fmfs;
                        smtz.Add("jwfmfs", fmfs);
                    }
                    InspectionAssessmentModel chmodel = AssessmentService.GetInitModel(Czy, pgid, fmfs);
                    // Round-trips the model through JSON to get a JObject. Merge then copies its
                    // properties onto smtz, so any same-named property replaces an earlier value,
                    // while null values are skipped under Merge's default settings.
                    JObject jsrarr = (JObject)JsonConvert.DeserializeObject(JsonHelper.SerializeObject(chmodel));
                    smtz.Merge(jsrarr);

                    // Only newborns recorded as 活产 or 存活 for this admission are included, oldest
                    // birth time first. The same filter is used when saving, so init and save see
                    // the same set of children.
                    List<NewbornRecord> xsemodel = bSjycfckxsedj.GetModelFilter(Czy.yhid, " and ckid='" + rymodel.ckid + "' and (csjj='活产' or csjj='存活') order by cssj asc");
                    if (xsemodel.Count > 0)
                    {
                        xsearr = (JArray)JsonConvert.DeserializeObject(JsonHelper.SerializeObject(xsemodel));
                    }
                    // For each newborn, the assessment fields are flattened into smtz with the
                    // etid appended to the key. For example, etid E1 gives keys twE1, mbE1 and so
                    // on, which the client must send back under the same names.
                    if (xsemodel != null && xsemodel.Count > 0)
                    {
                        foreach (NewbornRecord xsedata in xsemodel)
                        {
                            // Loads or initialises the newborn assessment tied to this pgid and
                            // child. A child that appears twice in the list would add the same
                            // keys again, and JObject.Add throws on a duplicate key.
                            XsepgModel xse = bSjycfckhlpgxsepg.GetInitModel(Czy.yhid, pgid, xsedata.etid);
                            smtz.Add("tw" + xse.etid, JString.DefulteValue(xse.tw));
                            smtz.Add("mb" + xse.etid, JString.DefulteValue(xse.mb));
                            smtz.Add("hx" + xse.etid, JString.DefulteValue(xse.hx));//呼吸
                            smtz.Add("kn" + xse.etid, xse.kn);
                            // The feeding time is sent as a GMT string, matching the GMTToLocal
                            // parsing the save side applies to dates.
                            smtz.Add("kn_sj" + xse.etid, JString.ToGMTString(xse.kn_sj));

                            smtz.Add("wyfs" + xse.etid, xse.wyfs);
                            smtz.Add("kn_liang" + xse.etid, JString.DefulteValue(xse.kn_liang));

                            smtz.Add("hx_qk" + xse.etid, xse.hx_qk);
                            smtz.Add("jzl" + xse.etid, xse.jzl);
                            smtz.Add("fy" + xse.etid, xse.fy);
                            smtz.Add("xsefs" + xse.etid, xse.xsefs);
                            smtz.Add("pf" + xse.etid, xse.pf);
                            smtz.Add("ekc" + xse.etid, xse.ekc);
                            smtz.Add("ot" + xse.etid, xse.ot);
                            smtz.Add("ks" + xse.etid, xse.ks);
                            smtz.Add("fz" + xse.etid, xse.fz);
                            smtz.Add("yz" + xse.etid, xse.yz);
                            smtz.Add("yz_bw" + xse.etid, xse.yz_bw);
                            smtz.Add("sz" + xse.etid, xse.sz);
                            smtz.Add("sz_bw" + xse.etid, xse.sz_bw);
                            smtz.Add("qdtl" + xse.etid, xse.qdtl);
                            smtz.Add("qdjz" + xse.etid, xse.qdjz);
                            smtz.Add("th" + xse.etid, xse.th);
                            smtz.Add("bzsm" + xse.etid, xse.bzsm);
                        }
                    }
                    // In the postpartum branch, teqk is always an empty array; special-condition
                    // rows exist only for specialist assessments.
                    teqkarr2.Add("teqk", teqkarr);
                    smtz.Merge(teqkarr2);
                }
                else
                {
                    // Unlike the postpartum branch, the earlier delivery method comes from the
                    // person record (ycs_mcfmfs), not from a delivery row.
                    smtz.Add("jwfmfs", gr.ycs_mcfmfs);
                    // Builds or loads the specialist assessment from the case file, pgid and
                    // person id. Its serialized form becomes the base object that ts and teqk are
                    // merged into.
                    ZkpgModel zkmodel = bSjycfckhlpgzkpg.GetInitModel(Czy, rymodel.daid, pgid, grid);
                    stqk.Add("yc", JString.DefulteValue(zkmodel.yc));//孕次
                    stqk.Add("cc", JString.DefulteValue(zkmodel.cc));//产次
                    teqkarr2 = (JObject)JsonConvert.DeserializeObject(JsonHelper.SerializeObject(zkmodel));//专科评估
                    // Maps the fetus count to a label: 1 gives 单胎, 2 gives 双胎, 3 and anything
                    // above gives 三胎, and 0 or a negative value gives an empty string.
                    string ts = zkmodel.ts > 3 ? "三胎" : zkmodel.ts == 2 ? "双胎" : zkmodel.ts == 3 ? "三胎" : zkmodel.ts == 1 ? "单胎" : "";
                    JObject tsarr = JObject.FromObject(new { ts = ts });
                    teqkarr2.Merge(tsarr);

                    // Only active special-condition rows (zt=0) that belong to this specialist
                    // record are loaded, matched by table name and the record's own pgid.
                    List<ExamSpecialItem> teqkmodel = FetusConditionRepository.GetModelFilter(Czy.yhid, " and zt=0 and dyb='sj_ycf_ck_hlpg_zkpg' and dybid='" + zkmodel.pgid + "'");
                    if (teqkmodel.Count > 0)
                    {
                        string yznl = JsonHelper.SerializeObject(teqkmodel);
                        teqkarr = (JArray)JsonConvert.DeserializeObject(yznl);
                    }
                    // teqk stays an empty array when no rows match, so the client always receives
                    // the key.
                    teqkarr2.Add("teqk", teqkarr);
                    smtz.Merge(teqkarr2);

                }
                // Added after both branches, so xsedata is always present: filled in postpartum
                // cases, empty otherwise.
                smtz.Add("xsedata", xsearr);

                _obj.Add("smtz", smtz);
                _obj.Add("stqk", stqk);
                _obj.Add("ckid", ckid);
                _obj.Add("pgid", pgid);
                _obj.Add("grid", grid);
                // Bed number is sent as display text with the 床 suffix already attached.
                _obj.Add("ry_bch", rymodel.ry_bch + "床");
                // The reply object is appended without a trailing comma, so the TrimEnd in the
                // return leaves it unchanged.
                _json.Append(JsonHelper.SerializeObject(_obj));
                strCode = StatusCode._200;
                strMsg = "数据初始化成功";
            }
            catch (Exception ex)
            {
                // Any exception from a lookup or a conversion ends up here. The code stays 400 and
                // its message, after JString.ReplaceAll, becomes the reply message.
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            // On failure _json is still empty, so the data part of the envelope is an empty
            // string.
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        #endregion

        #region 辅助模块-护理评估保存回传

        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="rydj"></param>
        /// <param name="pgid"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public sj_ycf_ck_hlpg hlpgSave(AdmissionRecord rydj, string pgid, out bool b)
        {
            // The out flag tells the caller whether to queue an INSERT (true) or an UPDATE (false)
            // for the returned model.
            b = false;
            // Looks the stored assessment up by the request's pgid. An empty or unknown pgid
            // yields null and starts a new record.
            sj_ycf_ck_hlpg _model = NursingAssessmentRepository.GetModel(Czy.yhid, pgid);
            if (_model == null)
            {
                // Header fields are only set when the record is created. An existing assessment
                // keeps its original id, owner, date, department and stage, and only the body
                // fields below change.
                b = true;
                _model = new sj_ycf_ck_hlpg();
                _model.yhid = Czy.yhid;
                // The new id is generated per unit (dwid). hlpgSaveCallBack copies it back into
                // pgid so the sub-records and the admission record point to it.
                _model.pgid = JImportData.GetTableid(Czy.dwid);
                _model.ckid = rydj.ckid;
                _model.grid = rydj.grid;
                _model.dwid = Czy.dwid;
                _model.zt = 0;
                // A missing pgysid key falls back to the operator. An empty string is kept as
                // empty, leaves pgys unset, and later fails the "评估医生不能为空" check.
                _model.pgysid = requst["pgysid"] == null ? Czy.ryid : Convert.ToString(requst["pgysid"]);
                StaffCode _rydmodel = StaffCodeLogic.GetModel(Czy.yhid, _model.pgysid);
                if (_rydmodel != null)
                {
                    _model.pgys = _rydmodel.xm;
                }
                // The assessment date comes from the request as a GMT string converted to local
                // time, or now when absent. This date drives the postpartum test and the
                // not-in-the-future check.
                _model.pgrq = requst["pgrq"] != null && !string.IsNullOrEmpty(requst["pgrq"]) ? JString.GMTToLocal(requst["pgrq"]) : DateTime.Now;
                _model.pgksid = requst["pgksid"] == null ? Czy.ksid : Convert.ToString(requst["pgksid"]);
                Department _ksmodel = bDmxtgldwdmbmks.GetModel(Czy.yhid, _model.pgksid, Czy.dwid);
                if (_ksmodel != null)
                {
                    _model.pgksmc = _ksmodel.mc;
                }
                // The stage is copied from the admission's process field. PgbLoad later uses it
                // (pgsd == "产后") to decide which sub-records to load.
                _model.pgsd = rydj.process;
            }
            // Runs for both new and existing records, so every body field present in the request
            // overwrites the stored value.
            hlpgWriteModel(_model);
            return _model;
        }

        /// <summary>
        /// 数据回写
        /// </summary>
        /// <param name="model"></param>
        public void hlpgWriteModel(sj_ycf_ck_hlpg model)
        {
            // String fields: a key missing from the request keeps the stored value, but a key that
            // is present, even with an empty value, overwrites it.
            model.sz = requst["sz"] == null ? model.sz : Convert.ToString(requst["sz"]);
            model.bq = requst["bq"] == null ? model.bq : Convert.ToString(requst["bq"]);
            model.qxzt = requst["qxzt"] == null ? model.qxzt : Convert.ToString(requst["qxzt"]);
            model.sl = requst["sl"] == null ? model.sl : Convert.ToString(requst["sl"]);
            model.sl_ycqk = requst["sl_ycqk"] == null ? model.sl_ycqk : Convert.ToString(requst["sl_ycqk"]);
            model.tl = requst["tl"] == null ? model.tl : Convert.ToString(requst["tl"]);
            model.tl_ycqk = requst["tl_ycqk"] == null ? model.tl_ycqk : Convert.ToString(requst["tl_ycqk"]);
            model.gtnl = requst["gtnl"] == null ? model.gtnl : Convert.ToString(requst["gtnl"]);
            model.ljnl = requst["ljnl"] == null ? model.ljnl : Convert.ToString(requst["ljnl"]);
            model.kq_nm = requst["kq_nm"] == null ? model.kq_nm : Convert.ToString(requst["kq_nm"]);
            model.kq_yc = requst["kq_yc"] == null ? model.kq_yc : Convert.ToString(requst["kq_yc"]);
            model.pf = requst["pf"] == null ? model.pf : Convert.ToString(requst["pf"]);
            model.pf_yc = requst["pf_yc"] == null ? model.pf_yc : Convert.ToString(requst["pf_yc"]);
            model.pf_yc_bw = requst["pf_yc_bw"] == null ? model.pf_yc_bw : Convert.ToString(requst["pf_yc_bw"]);
            model.pf_yc_fw = requst["pf_yc_fw"] == null ? model.pf_yc_fw : Convert.ToString(requst["pf_yc_fw"]);
            model.px_xb = requst["px_xb"] == null ? model.px_xb : Convert.ToString(requst["px_xb"]);
            model.px_db = requst["px_db"] == null ? model.px_db : Convert.ToString(requst["px_db"]);
            // Numeric fields are only overwritten by a non-empty value. A non-numeric value throws
            // FormatException, which aborts the whole save through the caller's catch.
            model.px_db_fx = requst["px_db_fx"] != null && !string.IsNullOrEmpty(requst["px_db_fx"]) ? Convert.ToInt32(requst["px_db_fx"]) : model.px_db_fx;
            model.tx = requst["tx"] == null ? model.tx : Convert.ToString(requst["tx"]);
            model.ysxg = requst["ysxg"] == null ? model.ysxg : Convert.ToString(requst["ysxg"]);
            model.ysxg_jj = requst["ysxg_jj"] == null ? model.ysxg_jj : Convert.ToString(requst["ysxg_jj"]);
            model.ysxg_yc = requst["ysxg_yc"] == null ? model.ysxg_yc : Convert.ToString(requst["ysxg_yc"]);
            model.shxg_xy = requst["shxg_xy"] == null ? model.shxg_xy : Convert.ToString(requst["shxg_xy"]);
            model.shxg_yj = requst["shxg_yj"] == null ? model.shxg_yj : Convert.ToString(requst["shxg_yj"]);
            model.shxg_sm = requst["shxg_sm"] == null ? model.shxg_sm : Convert.ToString(requst["shxg_sm"]);
            model.shxg_sm_xs = requst["shxg_sm_xs"] != null && !string.IsNullOrEmpty(requst["shxg_sm_xs"]) ? Convert.ToDecimal(requst["shxg_sm_xs"]) : model.shxg_sm_xs;
            model.shxg_sm_yw = requst["shxg_sm_yw"] == null ? model.shxg_sm_yw : Convert.ToString(requst["shxg_sm_yw"]);
            model.shxg_sm_yw_sm = requst["shxg_sm_yw_sm"] == null ? model.shxg_sm_yw_sm : Convert.ToString(requst["shxg_sm_yw_sm"]);
            model.jstd = requst["jstd"] == null ? model.jstd : Convert.ToString(requst["jstd"]);
            model.zjxy_sm = requst["zjxy_sm"] == null ? model.zjxy_sm : Convert.ToString(requst["zjxy_sm"]);
            // zjxy is always derived from zjxy_sm, never read from the request. Any text other
            // than "无" sets "有"; "无" or empty sets "无" and clears the description.
            if (model.zjxy_sm != "无" && !string.IsNullOrEmpty(model.zjxy_sm))
            {
                model.zjxy = "有";
            }
            else
            {
                model.zjxy = "无";
                model.zjxy_sm = string.Empty;
            }
            // Height, weight, BMI and vital signs follow the numeric rule. A submitted bmi is
            // stored as given and is not recomputed from sc and tz.
            model.sc = requst["sc"] != null && !string.IsNullOrEmpty(requst["sc"]) ? Convert.ToDecimal(requst["sc"]) : model.sc;
            model.tz = requst["tz"] != null && !string.IsNullOrEmpty(requst["tz"]) ? Convert.ToDecimal(requst["tz"]) : model.tz;
            model.bmi = requst["bmi"] != null && !string.IsNullOrEmpty(requst["bmi"]) ? Convert.ToDecimal(requst["bmi"]) : model.bmi;
            model.xy1 = requst["xy1"] != null && !string.IsNullOrEmpty(requst["xy1"]) ? Convert.ToDecimal(requst["xy1"]) : model.xy1;
            model.xy2 = requst["xy2"] != null && !string.IsNullOrEmpty(requst["xy2"]) ? Convert.ToDecimal(requst["xy2"]) : model.xy2;
            model.mb = requst["mb"] != null && !string.IsNullOrEmpty(requst["mb"]) ? Convert.ToDecimal(requst["mb"]) : model.mb;
            model.tw = requst["tw"] != null && !string.IsNullOrEmpty(requst["tw"]) ? Convert.ToDecimal(requst["tw"]) : model.tw;
            model.xl = requst["xl"] != null && !string.IsNullOrEmpty(requst["xl"]) ? Convert.ToDecimal(requst["xl"]) : model.xl;
            model.ryxj = requst["ryxj"] == null ? model.ryxj : Convert.ToString(requst["ryxj"]);
            model.hljb = requst["hljb"] == null ? model.hljb : Convert.ToString(requst["hljb"]);
            model.bzsm = requst["bzsm"] == null ? model.bzsm : Convert.ToString(requst["bzsm"]);
            // Set on every write, including updates of existing records, and sent with the UPDATE
            // SQL that the caller builds.
            model.last_modified = DateTime.Now;
        }
        /// <summary>
        /// 回传数据
        /// </summary>
        /// <returns></returns>
        public string hlpgSaveCallBack()
        {
            try
            {
                // ckid picks the admission record; pgid picks the assessment to edit, or is empty
                // for a new one.
                string ckid = requst["ckid"];//流水号
                string pgid = requst["pgid"];//流水号
                // Only decides which permission operation is checked (add versus edit). The
                // variable is then reused as hlpgSave's out flag, so after that point it reflects
                // whether a record was actually found.
                bool issale = string.IsNullOrEmpty(pgid) ? true : false;//判断是否有业务标识，没有默认为新增
                //权限验证
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_ck_hlpg", JString.boolToCzfs(issale), ref strCode, ref strMsg))
                {
                    // list holds the business SQL run in one transaction; ListRz holds the
                    // audit-log SQL run afterwards in the background. Nothing is written until
                    // both are fully built and the checks further down pass.
                    ArrayList list = new ArrayList();
                    ArrayList ListRz = new ArrayList();
                    AdmissionRecord rymodel = AdmissionRecordLogic.GetModel(Czy.yhid, ckid);
                    string yz = string.Empty; int nl = 0; string yl = string.Empty;
                    if (rymodel != null)
                    {
                        // A discharged admission is refused before anything is built.
                        if (rymodel.cy)
                        {
                            strMsg = "病人已出院";
                        }
                        else
                        {
                            #region 一般评估
                            // Also writes every request field into the model, so the request must
                            // carry the form fields with the key names produced by hlpgInit.
                            sj_ycf_ck_hlpg model = hlpgSave(rymodel, pgid, out issale);
                            if (issale)
                            {
                                list.Add(NursingAssessmentRepository.AddSql(model));
                                ListRz.Add(bRzsjycfckhlpg.WrieteRzSql(model, Czy, "add", "病人状态数据提交"));
                            }
                            else
                            {
                                list.Add(NursingAssessmentRepository.UpdateSql(model));
                                // For an edit, the log entry is built from the record fetched
                                // again by pgid, and no log line is queued if that fetch fails.
                                sj_ycf_ck_hlpg modelrz = NursingAssessmentRepository.GetModel(Czy.yhid, pgid);
                                if (modelrz != null)
                                {
                                    ListRz.Add(bRzsjycfckhlpg.WrieteRzSql(modelrz, Czy, "edit", "病人状态数据更新"));
                                }
                            }
                            // For a new record, pgid changes from empty to the generated id.
                            // Everything below (child records, the admission's pgid and the reply)
                            // uses that id.
                            pgid = model.pgid;
                            #endregion

                            //根据有效分娩方式不一样，携带出血评估与专科评估，都是针对有效分娩的评估，
                            #region 携带出血评估与专科评估
                            bool ff = false;
                            // Same postpartum rule as hlpgInit, evaluated on the model's pgrq
                            // after the request has been applied. Changing pgrq can therefore
                            // switch which sub-record set is saved.
                            if (rymodel.fmdj)
                            {
                                if (DateTime.Compare(rymodel.fmrq, model.pgrq) <= 0)
                                {
                                    ff = true;
                                }
                            }
                            if (ff)
                            {
                                // Without a delivery row, no postpartum or newborn sub-records are
                                // saved even though the assessment counts as postpartum.
                                DeliveryRecord fmmodel = bSjycfckfmdj.GetModel(Czy.yhid, rymodel.ckid);
                                if (fmmodel != null)
                                {
                                    // The postpartum handler reads its own fields from the same
                                    // HttpRequest. The sub-record is keyed by the main
                                    // assessment's pgid, so there is one per assessment.
                                    InspectionAssessmentPage chpost = new InspectionAssessmentPage(requst, Czy);
                                    bool chbl = false;
                                    InspectionAssessmentModel chmodel = chpost.chpgSave(fmmodel, model.pgid, out chbl);
                                    if (chbl)
                                    {
                                        list.Add(AssessmentService.AddSql(chmodel));
                                        ListRz.Add(bRzsjycfckhlpgchpg.WrieteRzSql(chmodel, Czy, "add", "产后护理评估提交"));
                                    }
                                    else
                                    {
                                        list.Add(AssessmentService.UpdateSql(chmodel));
                                        InspectionAssessmentModel ch = AssessmentService.GetModel(Czy.yhid, model.pgid);
                                        if (ch != null)
                                        {
                                            ListRz.Add(bRzsjycfckhlpgchpg.WrieteRzSql(chmodel, Czy, "edit", "产后护理评估修改"));
                                        }
                                    }
                                    //新生儿评估
                                    List<NewbornRecord> xsemodel = bSjycfckxsedj.GetModelFilter(Czy.yhid, " and ckid='" + fmmodel.ckid + "' and (csjj='活产' or csjj='存活') order by cssj asc");
                                    // Each live newborn (same filter and order as init) gets its
                                    // own sub-record keyed by pgid and etid, and the handler reads
                                    // that child's values from the request.
                                    XsepgHandler xsepost = new XsepgHandler(requst, Czy);
                                    if (xsemodel.Count > 0)
                                    {
                                        foreach (NewbornRecord xse in xsemodel)
                                        {
                                            bool xsebl = false;
                                            XsepgModel xsemodel1 = xsepost.xsepgSave(xse, model.pgid, out xsebl);
                                            if (xsebl)
                                            {
                                                list.Add(bSjycfckhlpgxsepg.AddSql(xsemodel1));
                                                ListRz.Add(bRzsjycfckhlpgxsepg.WrieteRzSql(xsemodel1, Czy, "add", "新生儿评估提交"));
                                            }
                                            else
                                            {
                                                list.Add(bSjycfckhlpgxsepg.UpdateSql(xsemodel1));
                                                XsepgModel xsemodel2 = bSjycfckhlpgxsepg.GetModel(Czy.yhid, model.pgid, xse.etid);
                                                if (xsemodel2 != null)
                                                {
                                                    ListRz.Add(bRzsjycfckhlpgxsepg.WrieteRzSql(xsemodel1, Czy, "edit", "新生儿评估修改"));

                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                ZkpgHandler zkpost = new ZkpgHandler(requst, Czy);
                                bool zkbl = false;
                                // Saves the specialist sub-record under the main pgid with the
                                // admission's ckid and grid. The out flag again chooses INSERT or
                                // UPDATE.
                                ZkpgModel zkmodel = zkpost.SaveZkpg(model.pgid, rymodel.ckid, rymodel.grid, out zkbl);
                                // The date for the GetYzNlYl calculation comes from the
                                // admission's mcyj if set, else the request's mcyj converted from
                                // GMT, else now.
                                DateTime mcyj = rymodel.mcyj != DefaultValue.DefaultValueForNullDate ? rymodel.mcyj : string.IsNullOrEmpty(requst["mcyj"]) ? DateTime.Now : JString.GMTToLocal(requst["mcyj"]);
                                // The computed yz string and nl count are stored on the specialist
                                // record. Convert.ToByte throws OverflowException if nl is outside
                                // 0–255.
                                JString.GetYzNlYl("yz", mcyj, model.pgrq, out yz, out nl, out yl);
                                zkmodel.yz = yz;
                                zkmodel.yz2 = Convert.ToByte(nl);
                                if (zkbl)
                                {
                                    list.Add(bSjycfckhlpgzkpg.AddSql(zkmodel));
                                    ListRz.Add(bRzsjycfckhlpgzkpg.WrieteRzSql(zkmodel, Czy, "add", "专科护理评估提交"));
                                }
                                else
                                {
                                    list.Add(bSjycfckhlpgzkpg.UpdateSql(zkmodel));
                                    ZkpgModel zk = bSjycfckhlpgzkpg.GetModel(Czy.yhid, model.pgid);
                                    if (zk != null)
                                    {
                                        ListRz.Add(bRzsjycfckhlpgzkpg.WrieteRzSql(zk, Czy, "edit", "专科护理评估提交"));
                                    }
                                }
                                //特殊情况表提交

                                if (!string.IsNullOrEmpty(requst["list"]))
                                {
                                    List<ExamSpecialItem> teqkall = new List<ExamSpecialItem>();
                                    List<ExamSpecialItem> teqkall1 = new List<ExamSpecialItem>();
                                    SpecialConditionHandler teqk = new SpecialConditionHandler(requst, Czy);
                                    // teqkSave splits the submitted list in two. Rows in teqkall
                                    // get an insert-or-update statement plus an add log; rows in
                                    // teqkall1 only get an edit log here.
                                    teqk.teqkSave(rymodel.daid, "sj_ycf_ck_hlpg_zkpg", zkmodel.pgid, requst["list"], out teqkall, out teqkall1);
                                    foreach (ExamSpecialItem item in teqkall)
                                    {
                                        list.Add(FetusConditionRepository.InsertUpdateSqlForValue(item));
                                        ListRz.Add(FetusConditionLogRepository.WrieteRzSql(item, Czy, "add", "专科护理评估提交"));
                                    }
                                    foreach (ExamSpecialItem item in teqkall1)
                                    {
                                        ListRz.Add(FetusConditionLogRepository.WrieteRzSql(item, Czy, "edit", "专科护理评估提交"));
                                    }
                                }
                                #region 登记信息更新

                                #region 登记信息存储

                                // The person record is back-filled with parity and gravidity from
                                // the specialist assessment.
                                PatientInfo gr = PersonRecordRepository.GetModel(Czy.yhid, rymodel.grid);
                                if (gr != null)
                                {
                                    bool b = false;
                                    // A field is only filled while it still holds the
                                    // DefaultValueForByte sentinel, so a value already recorded is
                                    // never overwritten, and no UPDATE is queued when neither
                                    // field changes.
                                    if (gr.ycs_cc == DefaultValue.DefaultValueForByte)
                                    {
                                        gr.ycs_cc = zkmodel.cc;
                                        b = true;
                                    }
                                    if (gr.ycs_yc == DefaultValue.DefaultValueForByte)
                                    {
                                        gr.ycs_yc = zkmodel.yc;
                                        b = true;
                                    }
                                    if (b)
                                    {
                                        ListRz.Add(bRzsjfybjgrxx.WrieteRzSql(gr, Czy, "edit", "专科评估信息更新"));
                                        list.Add(PersonRecordRepository.UpdateSql(gr));
                                    }
                                }
                                #endregion
                                #endregion
                            }
                            #endregion

                            #region 登记信息更新

                            // The admission's log entry is queued before the fields below are
                            // changed.
                            ListRz.Add(bRzsjycfckrydj.WrieteRzSql(rymodel, Czy, "edit", "护理评估数据提交"));
                            // Marks the admission as having a nursing assessment and resets the zl
                            // risk summary. The BI risk result must be entered again against the
                            // new or edited assessment.
                            rymodel.hlpg = true;
                            rymodel.zl_fxpg = false;
                            rymodel.zl_fxpg_dj = string.Empty;
                            rymodel.zl_fxpg_zf = DefaultValue.DefaultValueForInt;
                            // Keeps the admission's previous current pgid for the "历史评估不能修改"
                            // check. After this line the admission points to the saved assessment.
                            string ypgid = rymodel.pgid;
                            rymodel.pgid = pgid;
                            // A non-empty mcyj in the request replaces the admission's value;
                            // otherwise it is kept.
                            rymodel.mcyj = requst["mcyj"] != null && !string.IsNullOrEmpty(requst["mcyj"]) ? JString.GMTToLocal(requst["mcyj"]) : rymodel.mcyj;
                            // Any non-empty process value sets the stage to "临产", whatever the
                            // value is; an absent or empty one leaves it unchanged.
                            rymodel.process = requst["process"] != null && !string.IsNullOrEmpty(requst["process"]) ? "临产" : rymodel.process;
                            list.Add(AdmissionRecordLogic.UpdateSql(rymodel));
                            #endregion

                            #region 提交前验证
                            // The checks run only after all SQL has been built; any failure leaves
                            // list unexecuted, so nothing is saved. DateTime.Compare greater than
                            // -1 rejects a pgrq equal to or later than now.
                            if (DateTime.Compare(model.pgrq, DateTime.Now) > -1)
                            {
                                strMsg = "评估日期不能大于当前日期";
                            }
                            else if (string.IsNullOrEmpty(model.pgys))
                            {
                                strMsg = "评估医生不能为空";
                            }
                            else if (rymodel.ryksid != Czy.ksid)
                            {
                                strMsg = "非本科室病人不能评估";
                            }
                            else if (!issale && model.pgysid != Czy.ryid)
                            {
                                strMsg = "非本人评估不能修改";
                            }
                            else if (!issale && model.pgid != ypgid)
                            {
                                strMsg = "历史评估不能修改";
                            }
                            #endregion
                            // strMsg may already hold text from AppCheckOperator only when that
                            // check failed, and then this block is never reached. Here an empty
                            // strMsg means all checks passed.
                            if (string.IsNullOrEmpty(strMsg))
                            {
                                if (list.Count > 0)
                                {
                                    // All business statements (assessment, sub-records, special
                                    // conditions, person and admission updates) commit or fail
                                    // together. A failure throws to the catch and leaves the code
                                    // at 400.
                                    DbHelper.ExecuteSqlTran(list);
                                    strCode = StatusCode._200;
                                    strMsg = "数据提交成功";
                                    // The reply data is {"pgid":"…"} with a trailing comma, which
                                    // the TrimEnd in the return removes. Clients use this id for
                                    // later edits and for the risk assessments.
                                    _json.AppendFormat("{{\"pgid\":\"{0}\"}},", pgid);
                                }
                                if (ListRz.Count > 0)
                                {
                                    // Audit logs run after the reply is built, on a pool thread. A
                                    // failure there is only recorded through bRzexcption and never
                                    // changes the already-decided reply.
                                    Task ts = new Task(() =>
                                    {
                                        try
                                        {
                                            DbHelper.ExecuteSqlTran(ListRz);
                                        }
                                        catch (Exception ex)
                                        {
                                            bRzexcption.WriteExcption("hlpgSaveCallBack", ex, Czy);
                                        }
                                    });
                                    ts.Start();
                                }
                            }
                        }
                    }
                    else
                    {
                        // Reached when ckid matches no admission, including an empty ckid.
                        strMsg = "没有找到对应的入院信息";
                    }
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        #endregion

        #region 辅助模块-护理评估删除回传
        /// <summary>
        /// 删除数据
        /// </summary>
        /// <returns></returns>
        public string hlpgDeleteCallBack()
        {
            // Deleting is a soft delete for the assessment and its sub-records (zt = 1) plus
            // removal of every risk assessment tied to the pgid, all in one transaction.
            try
            {
                string ckid = requst["ckid"];//流水号
                string pgid = requst["pgid"];//流水号
                //权限验证
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_ck_hlpg", "delete", ref strCode, ref strMsg))
                {
                    ArrayList list = new ArrayList();
                    ArrayList ListRz = new ArrayList();
                    AdmissionRecord rymodel = AdmissionRecordLogic.GetModel(Czy.yhid, ckid);
                    if (rymodel != null)
                    {
                        if (rymodel.cy)
                        {
                            strMsg = "病人已出院";
                        }
                        else
                        {
                            sj_ycf_ck_hlpg model = NursingAssessmentRepository.GetModel(Czy.yhid, pgid);
                            if (model != null)
                            {
                                // Only the original assessor may delete, and only the admission's
                                // current assessment. Older assessments stay untouchable.
                                if (model.pgysid != Czy.ryid)
                                {
                                    strMsg = "非评估人不能删除";
                                }
                                else if (rymodel.pgid != model.pgid)
                                {
                                    strMsg = "历史评估不能删除";
                                }
                                else
                                {
                                    #region 状态主产状态评估
                                    ListRz.Add(bRzsjycfckhlpg.WrieteRzSql(model, Czy, "delete", "护理评估删除"));
                                    // zt = 1 hides the record from the zt=0 filters used
                                    // elsewhere. The row itself remains, and so do its newborn
                                    // sub-records, which are not touched here.
                                    model.zt = 1;
                                    model.last_modified = DateTime.Now;
                                    list.Add(NursingAssessmentRepository.UpdateSql(model));

                                    #endregion

                                    #region 删除 携带出血评估或者妇科专科评估
                                    // Recomputes the postpartum rule from the current delivery
                                    // data so that the same sub-record table is marked deleted as
                                    // the one the save path wrote to.
                                    bool ff = false;
                                    if (rymodel.fmdj)
                                    {
                                        if (DateTime.Compare(rymodel.fmrq, model.pgrq) <= 0)
                                        {
                                            ff = true;
                                        }
                                    }
                                    if (ff)
                                    {
                                        InspectionAssessmentModel ch = AssessmentService.GetModel(Czy.yhid, model.pgid);
                                        if (ch != null)
                                        {
                                            ListRz.Add(bRzsjycfckhlpgchpg.WrieteRzSql(ch, Czy, "delete", "护理评估删除"));
                                            ch.zt = 1;
                                            ch.last_modified = DateTime.Now;
                                            list.Add(AssessmentService.UpdateSql(ch));
                                        }
                                    }
                                    else
                                    {
                                        ZkpgModel zk = bSjycfckhlpgzkpg.GetModel(Czy.yhid, model.pgid);
                                        if (zk != null)
                                        {
                                            ListRz.Add(bRzsjycfckhlpgzkpg.WrieteRzSql(zk, Czy, "delete", "护理评估删除"));
                                            zk.zt = 1;
                                            zk.last_modified = DateTime.Now;
                                            list.Add(bSjycfckhlpgzkpg.UpdateSql(zk));
                                        }
                                    }
                                    #endregion

                                    #region 删除评估单相关

                                    // Collects the active rows of all six risk tables tied to this
                                    // admission, person and pgid. DeleteArr builds their removal
                                    // statements, and WrieteRzTotalSql logs them in bulk.
                                    List<PgbBiModel> bimdoel = bSjycfckpgbbi.GetModelFilter(Czy.yhid, " and ckid='" + model.ckid + "' and grid='" + model.grid + "' and pgid='" + model.pgid + "' and zt=0 order by pgrq desc");
                                    List<PgbDdModel> ddmdoel = bSjycfckpgbdd.GetModelFilter(Czy.yhid, " and ckid='" + model.ckid + "' and grid='" + model.grid + "' and pgid='" + model.pgid + "' and zt=0 order by pgrq desc");
                                    List<sj_ycf_ck_pgb_yc> ycmdoel = bSjycfckpgbyc.GetModelFilter(Czy.yhid, " and ckid='" + model.ckid + "' and grid='" + model.grid + "' and pgid='" + model.pgid + "' and zt=0 order by pgrq desc");
                                    List<sj_ycf_ck_pgb_tt> ttmdoel = bSjycfckpgbtt.GetModelFilter(Czy.yhid, " and ckid='" + model.ckid + "' and grid='" + model.grid + "' and pgid='" + model.pgid + "' and zt=0 order by pgrq desc");
                                    List<sj_ycf_ck_pgb_vte> vtemdoel = bSjycfckpgbvte.GetModelFilter(Czy.yhid, " and ckid='" + model.ckid + "' and grid='" + model.grid + "' and pgid='" + model.pgid + "' and zt=0 order by pgrq desc");
                                    List<sj_ycf_ck_pgb_dg> dgmdoel = bSjycfckpgbdg.GetModelFilter(Czy.yhid, " and ckid='" + model.ckid + "' and grid='" + model.grid + "' and pgid='" + model.pgid + "' and zt=0 order by pgrq desc");
                                    if (bimdoel.Count > 0)
                                    {
                                        // ArrayListConcat appends the returned statements to the
                                        // target list, so log SQL and business SQL stay in their
                                        // separate batches.
                                        JString.ArrayListConcat(ListRz, bRzsjycfckpgbbi.WrieteRzTotalSql(bimdoel, Czy, "delete", "护理评估删除"));
                                        //删除评估单据
                                        JString.ArrayListConcat(list, bSjycfckpgbbi.DeleteArr(bimdoel));
                                    }
                                    if (ddmdoel.Count > 0)
                                    {
                                        JString.ArrayListConcat(ListRz, bRzsjycfckpgbdd.WrieteRzTotalSql(ddmdoel, Czy, "delete", "护理评估删除"));
                                        JString.ArrayListConcat(list, bSjycfckpgbdd.DeleteArr(ddmdoel));
                                    }
                                    if (ycmdoel.Count > 0)
                                    {
                                        JString.ArrayListConcat(ListRz, bRzsjycfckpgbyc.WrieteRzTotalSql(ycmdoel, Czy, "delete", "护理评估删除"));
                                        JString.ArrayListConcat(list, bSjycfckpgbyc.DeleteArr(ycmdoel));
                                    }
                                    if (ttmdoel.Count > 0)
                                    {
                                        JString.ArrayListConcat(ListRz, bRzsjycfckpgbtt.WrieteRzTotalSql(ttmdoel, Czy, "delete", "护理评估删除"));
                                        JString.ArrayListConcat(list, bSjycfckpgbtt.DeleteArr(ttmdoel));
                                    }
                                    if (vtemdoel.Count > 0)
                                    {
                                        JString.ArrayListConcat(ListRz, bRzsjycfckpgbvte.WrieteRzTotalSql(vtemdoel, Czy, "delete", "护理评估删除"));
                                        JString.ArrayListConcat(list, bSjycfckpgbvte.DeleteArr(vtemdoel));
                                    }
                                    if (dgmdoel.Count > 0)
                                    {
                                        JString.ArrayListConcat(ListRz, bRzsjycfckpgbdg.WrieteRzTotalSql(dgmdoel, Czy, "delete", "护理评估删除"));
                                        JString.ArrayListConcat(list, bSjycfckpgbdg.DeleteArr(dgmdoel));
                                    }
                                    #endregion

                                    #region 登记信息更新
                                    // The admission is logged, then unlinked from the deleted
                                    // assessment: hlpg and pgid are cleared and every risk summary
                                    // (flag, level, total) goes back to its empty or sentinel
                                    // value.
                                    ListRz.Add(bRzsjycfckrydj.WrieteRzSql(rymodel, Czy, "edit", "护理评估数据提交"));
                                    rymodel.hlpg = false;
                                    rymodel.pgid = string.Empty;
                                    rymodel.zl_fxpg = false;
                                    rymodel.zl_fxpg_dj = string.Empty;
                                    rymodel.zl_fxpg_zf = DefaultValue.DefaultValueForInt;
                                    //风险评估清空
                                    rymodel.dd_fxpg = false;
                                    rymodel.dd_fxpg_dj = string.Empty;
                                    rymodel.dd_fxpg_zf = DefaultValue.DefaultValueForInt;
                                    rymodel.yc_fxpg = false;
                                    rymodel.yc_fxpg_dj = string.Empty;
                                    rymodel.yc_fxpg_zf = DefaultValue.DefaultValueForInt;
                                    rymodel.tt_fxpg = false;
                                    rymodel.tt_fxpg_dj = string.Empty;
                                    rymodel.tt_fxpg_zf = DefaultValue.DefaultValueForInt;
                                    rymodel.dg_fxpg = false;
                                    rymodel.dg_fxpg_dj = string.Empty;
                                    rymodel.dg_fxpg_zf = DefaultValue.DefaultValueForInt;
                                    rymodel.vte_fxpg = false; //静脉血栓栓塞症评估
                                    rymodel.vte_fxpg_dj = string.Empty;
                                    rymodel.vte_fxpg_zf = DefaultValue.DefaultValueForInt;
                                    // list always holds at least the assessment and admission
                                    // updates here, so the transaction below always runs.
                                    list.Add(AdmissionRecordLogic.UpdateSql(rymodel));

                                    #endregion

                                    if (list.Count > 0)
                                    {
                                        DbHelper.ExecuteSqlTran(list);
                                        strCode = StatusCode._200;
                                        strMsg = "护理评估删除完成";
                                    }

                                    if (ListRz.Count > 0)
                                    {
                                        // As in the save path, log SQL runs afterwards on a
                                        // background task and its errors are only recorded, not
                                        // reported.
                                        Task ts = new Task(() =>
                                        {
                                            try
                                            {
                                                DbHelper.ExecuteSqlTran(ListRz);
                                            }
                                            catch (Exception ex)
                                            {
                                                bRzexcption.WriteExcption("hlpgDeleteCallBack", ex, Czy);
                                            }
                                        });
                                        ts.Start();
                                    }
                                }
                            }
                            else
                            {
                                // An unknown pgid leaves the code at 400 with this message.
                                strMsg = "没有找到对应的护理评估信息";
                            }
                        }
                    }
                    else
                    {
                        strMsg = "没有找到对应的入院信息";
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
        /// 评估单基本数据
        /// </summary>
        /// <returns></returns>
        public string PgbLoad()
        {
            try
            {
                // Loads one saved assessment for display. An unknown pgid still ends with code 200
                // and empty data, because the status is set after the if.
                sj_ycf_ck_hlpg model = NursingAssessmentRepository.GetModel(Czy.yhid, requst["pgid"]);
                if (model != null)
                {
                    JObject josnbyb = new JObject();
                    JArray jsrarr = new JArray();
                    // The stored assessment's own fields form the base object; sub-records and
                    // risk lists are added to it as named keys.
                    JObject jsrarr2 = (JObject)JsonConvert.DeserializeObject(JsonHelper.SerializeObject(model));
                    // Here the postpartum choice follows the stored stage pgsd, not the
                    // delivery-date rule used by init, save and delete.
                    if (model.pgsd == "产后")
                    {
                        // Both branches add the same keys: chpg, xsepg, zkpg and telist. The empty
                        // objects and arrays stand in for the part that does not apply.
                        jsrarr2.Add("zkpg", josnbyb);
                        jsrarr2.Add("telist", jsrarr);

                        InspectionAssessmentModel chmodel = AssessmentService.GetModel(Czy.yhid, model.pgid);
                        if (chmodel != null)
                        {
                            josnbyb = JObject.Parse(JsonHelper.SerializeObject(chmodel));
                        }
                        // Loads every newborn sub-record with this pgid and adds to each the birth
                        // data from its NewbornRecord. Rows whose newborn record is gone are
                        // skipped.
                        List<XsepgModel> xsemodel = bSjycfckhlpgxsepg.GetModelFilter(Czy.yhid, " and pgid='" + model.pgid + "'");
                        if (xsemodel.Count > 0)
                        {
                            foreach (XsepgModel item in xsemodel)
                            {
                                NewbornRecord xsemodel1 = bSjycfckxsedj.GetModel(Czy.yhid, item.etid);
                                if (xsemodel1 != null)
                                {
                                    JObject xsearr = JObject.Parse(JsonHelper.SerializeObject(item));
                                    xsearr.Add("tc", xsemodel1.tc);
                                    xsearr.Add("xm", xsemodel1.xm);
                                    xsearr.Add("xb", xsemodel1.xb);
                                    xsearr.Add("cssj", xsemodel1.cssj);
                                    xsearr.Add("csyz", xsemodel1.csyz);
                                    xsearr.Add("sc", xsemodel1.sc);
                                    xsearr.Add("tz", xsemodel1.tz);
                                    // The newborn record's tw is sent as touw because the
                                    // sub-record's own tw key is already in the object, and
                                    // JObject.Add throws on a duplicate key.
                                    xsearr.Add("touw", xsemodel1.tw);
                                    xsearr.Add("kjm", xsemodel1.kjm);
                                    xsearr.Add("ygmyqdb", xsemodel1.ygmyqdb);
                                    xsearr.Add("qxys", xsemodel1.qxys);
                                    xsearr.Add("xsezx", xsemodel1.xsezx);
                                    jsrarr.Add(xsearr);
                                }
                            }
                        }
                        jsrarr2.Add("chpg", josnbyb);
                        jsrarr2.Add("xsepg", jsrarr);
                    }
                    else
                    {
                        jsrarr2.Add("chpg", josnbyb);
                        jsrarr2.Add("xsepg", jsrarr);
                        ZkpgModel zkmodel = bSjycfckhlpgzkpg.GetModel(Czy.yhid, model.pgid);
                        if (zkmodel != null)
                        {
                            josnbyb = (JObject)JsonConvert.DeserializeObject(JsonHelper.SerializeObject(zkmodel));
                        }
                        jsrarr2.Add("zkpg", josnbyb);
                        // Unlike hlpgInit, this filter has no zt=0 condition, so rows of any
                        // status tied to the specialist record are returned.
                        List<ExamSpecialItem> teqkmodel = FetusConditionRepository.GetModelFilter(Czy.yhid, " and dyb='sj_ycf_ck_hlpg_zkpg' and dybid='" + model.pgid + "'");
                        if (teqkmodel.Count > 0)
                        {
                            jsrarr = (JArray)JsonConvert.DeserializeObject(JsonHelper.SerializeObject(teqkmodel));
                        }
                        jsrarr2.Add("telist", jsrarr);

                    }
                    #region 数据初始化
                    //BI
                    List<PgbBiModel> bimdoel = bSjycfckpgbbi.GetModelFilter(Czy.yhid, " and ckid='" + model.ckid + "' and grid='" + model.grid + "' and pgid='" + model.pgid + "' and zt=0 order by pgrq desc");
                    //DD
                    List<PgbDdModel> ddmdoel = bSjycfckpgbdd.GetModelFilter(Czy.yhid, " and ckid='" + model.ckid + "' and grid='" + model.grid + "' and pgid='" + model.pgid + "' and zt=0 order by pgrq desc");
                    //yc
                    List<sj_ycf_ck_pgb_yc> ycmdoel = bSjycfckpgbyc.GetModelFilter(Czy.yhid, " and ckid='" + model.ckid + "' and grid='" + model.grid + "' and pgid='" + model.pgid + "' and zt=0 order by pgrq desc");
                    //TT
                    List<sj_ycf_ck_pgb_tt> ttmdoel = bSjycfckpgbtt.GetModelFilter(Czy.yhid, " and ckid='" + model.ckid + "' and grid='" + model.grid + "' and pgid='" + model.pgid + "' and zt=0 order by pgrq desc");
                    //VTE
                    List<sj_ycf_ck_pgb_vte> vtemdoel = bSjycfckpgbvte.GetModelFilter(Czy.yhid, " and ckid='" + model.ckid + "' and grid='" + model.grid + "' and pgid='" + model.pgid + "' and zt=0 order by pgrq desc");
                    //DG
                    List<sj_ycf_ck_pgb_dg> dgmdoel = bSjycfckpgbdg.GetModelFilter(Czy.yhid, " and ckid='" + model.ckid + "' and grid='" + model.grid + "' and pgid='" + model.pgid + "' and zt=0 order by pgrq desc");

                    // Each list gets a fresh JArray so that an empty result is sent as [] rather
                    // than repeating the previous key's array.
                    jsrarr = new JArray();//初始化数组
                    if (bimdoel.Count > 0)
                    {
                        jsrarr = (JArray)JsonConvert.DeserializeObject(JsonHelper.SerializeObject(bimdoel));
                    }
                    jsrarr2.Add("bilist", jsrarr);

                    jsrarr = new JArray();//初始化数组
                    if (ddmdoel.Count > 0)
                    {
                        jsrarr = (JArray)JsonConvert.DeserializeObject(JsonHelper.SerializeObject(ddmdoel));
                    }
                    jsrarr2.Add("ddlist", jsrarr);

                    jsrarr = new JArray();
                    if (ycmdoel.Count > 0)
                    {
                        jsrarr = (JArray)JsonConvert.DeserializeObject(JsonHelper.SerializeObject(ycmdoel));
                    }
                    jsrarr2.Add("yclist", jsrarr);

                    jsrarr = new JArray();
                    if (ttmdoel.Count > 0)
                    {
                        jsrarr = (JArray)JsonConvert.DeserializeObject(JsonHelper.SerializeObject(ttmdoel));
                    }
                    jsrarr2.Add("ttlist", jsrarr);

                    jsrarr = new JArray();
                    if (vtemdoel.Count > 0)
                    {
                        jsrarr = (JArray)JsonConvert.DeserializeObject(JsonHelper.SerializeObject(vtemdoel));
                    }
                    jsrarr2.Add("vtelist", jsrarr);

                    jsrarr = new JArray();
                    if (dgmdoel.Count > 0)
                    {
                        jsrarr = (JArray)JsonConvert.DeserializeObject(JsonHelper.SerializeObject(dgmdoel));
                    }
                    jsrarr2.Add("dglist", jsrarr);

                    #endregion

                    // The assembled object is appended without a comma, so the final TrimEnd does
                    // nothing on this path.
                    _json.Append(JsonHelper.SerializeObject(jsrarr2));
                }
                strCode = StatusCode._200;
                strMsg = "数据都区成功";
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        #endregion

        #region 辅助模块-风险评估
        /// <summary>
        /// 风险评估初始化
        /// </summary>
        /// <returns></returns>
        public string FxpgInit()
        {
            try
            {
                // Starts the six risk-assessment forms for the admission's current nursing
                // assessment, using the newest saved row of each or a fresh initial model.
                string ckid = requst["ckid"];//病人id
                JObject _obj = new JObject();
                JObject jsrobj = new JObject();
                JObject jsrobj2 = new JObject();
                AdmissionRecord rymodel = AdmissionRecordLogic.GetModel(Czy.yhid, ckid);
                if (rymodel != null)
                {

                    // Only the dd initialiser receives the person record, and it may be null if
                    // the person lookup fails.
                    PatientInfo grmodel = PersonRecordRepository.GetModel(Czy.yhid, rymodel.grid);
                    // Risk assessments need an existing nursing assessment. Without one, the
                    // message below is returned with code 400.
                    if (rymodel.hlpg == true)
                    {
                        // All six queries use the admission's current pgid and sort on each
                        // table's own pgrq column, newest first, so index 0 is the latest
                        // assessment.
                        List<PgbBiModel> bimdoel = bSjycfckpgbbi.GetModelFilter(Czy.yhid, " and ckid='" + rymodel.ckid + "' and grid='" + rymodel.grid + "' and pgid='" + rymodel.pgid + "' and zt=0 order by bi_pgrq desc");
                        List<PgbDdModel> ddmdoel = bSjycfckpgbdd.GetModelFilter(Czy.yhid, " and ckid='" + rymodel.ckid + "' and grid='" + rymodel.grid + "' and pgid='" + rymodel.pgid + "' and zt=0 order by dd_pgrq desc");
                        List<sj_ycf_ck_pgb_yc> ycmdoel = bSjycfckpgbyc.GetModelFilter(Czy.yhid, " and ckid='" + rymodel.ckid + "' and grid='" + rymodel.grid + "' and pgid='" + rymodel.pgid + "' and zt=0 order by yc_pgrq desc");
                        List<sj_ycf_ck_pgb_tt> ttmdoel = bSjycfckpgbtt.GetModelFilter(Czy.yhid, " and ckid='" + rymodel.ckid + "' and grid='" + rymodel.grid + "' and pgid='" + rymodel.pgid + "' and zt=0 order by tt_pgrq desc");
                        List<sj_ycf_ck_pgb_vte> vtemdoel = bSjycfckpgbvte.GetModelFilter(Czy.yhid, " and ckid='" + rymodel.ckid + "' and grid='" + rymodel.grid + "' and pgid='" + rymodel.pgid + "' and zt=0 order by vte_pgrq desc");
                        List<sj_ycf_ck_pgb_dg> dgmdoel = bSjycfckpgbdg.GetModelFilter(Czy.yhid, " and ckid='" + rymodel.ckid + "' and grid='" + rymodel.grid + "' and pgid='" + rymodel.pgid + "' and zt=0 order by dg_pgrq desc");

                        #region 数据初始化
                        jsrobj = new JObject();
                        PgbBiModel bimodel = new PgbBiModel();
                        // The newest saved BI row is reused for editing, and with none an initial
                        // model with an empty id is built. The same pattern repeats for the other
                        // five tables.
                        if (bimdoel.Count > 0)
                        {
                            bimodel = bimdoel[0];
                        }
                        else
                        {
                            bimodel = bSjycfckpgbbi.GetInitModel(Czy, "");
                        }
                        jsrobj = JObject.Parse(JsonHelper.SerializeObject(bimodel));
                        _obj.Add("bi", jsrobj);
                        // objPgid gathers the six record ids. The client sends them back as biid,
                        // ddid, ycid, ttid, vteid and dgid so fxpgSaveCallBack can tell an edit
                        // from a new row.
                        jsrobj2.Add("biid", bimodel.biid);//bi数据

                        jsrobj = new JObject();
                        PgbDdModel ddmodel = new PgbDdModel();
                        if (ddmdoel.Count > 0)
                        {
                            ddmodel = ddmdoel[0];
                        }
                        else
                        {
                            ddmodel = bSjycfckpgbdd.GetInitModel(Czy, grmodel, "");
                        }
                        jsrobj = JObject.Parse(JsonHelper.SerializeObject(ddmodel));
                        _obj.Add("dd", jsrobj);
                        jsrobj2.Add("ddid", ddmodel.ddid);
                        //yc
                        jsrobj = new JObject();
                        sj_ycf_ck_pgb_yc ycmodel = new sj_ycf_ck_pgb_yc();
                        if (ycmdoel.Count > 0)
                        {
                            ycmodel = ycmdoel[0];
                        }
                        else
                        {
                            ycmodel = bSjycfckpgbyc.GetInitModel(Czy, "");
                        }
                        jsrobj = JObject.Parse(JsonHelper.SerializeObject(ycmodel));
                        _obj.Add("yc", jsrobj);
                        jsrobj2.Add("ycid", ycmodel.ycid);//YC
                        //TT
                        jsrobj = new JObject();
                        sj_ycf_ck_pgb_tt ttmodel = new sj_ycf_ck_pgb_tt();
                        if (ttmdoel.Count > 0)
                        {
                            ttmodel = ttmdoel[0];
                        }
                        else
                        {
                            ttmodel = bSjycfckpgbtt.GetInitModel(Czy, "");
                        }
                        jsrobj = JObject.Parse(JsonHelper.SerializeObject(ttmodel));
                        // Picks the first of tt_T1..tt_T10 that is above zero, in that order, and
                        // defaults to T0. Example: T1 = 0, T2 = 0, T3 = 2 gives "T3" even if T7 is
                        // also set.
                        string TT = "T0";
                        if (ttmodel.tt_T1 > 0)
                        {
                            TT = "T1";
                        }
                        else if (ttmodel.tt_T2 > 0) { TT = "T2"; }
                        else if (ttmodel.tt_T3 > 0) { TT = "T3"; }
                        else if (ttmodel.tt_T4 > 0) { TT = "T4"; }
                        else if (ttmodel.tt_T5 > 0) { TT = "T5"; }
                        else if (ttmodel.tt_T6 > 0) { TT = "T6"; }
                        else if (ttmodel.tt_T7 > 0) { TT = "T7"; }
                        else if (ttmodel.tt_T8 > 0) { TT = "T8"; }
                        else if (ttmodel.tt_T9 > 0) { TT = "T9"; }
                        else if (ttmodel.tt_T10 > 0) { TT = "T10"; }
                        jsrobj.Add("TT", TT);
                        jsrobj2.Add("ttid", ttmodel.ttid);//TT
                        _obj.Add("tt", jsrobj);
                        //VTE
                        jsrobj = new JObject();
                        sj_ycf_ck_pgb_vte vtemodel = new sj_ycf_ck_pgb_vte();
                        if (vtemdoel.Count > 0)
                        {
                            vtemodel = vtemdoel[0];
                        }
                        else
                        {
                            vtemodel = bSjycfckpgbvte.GetInitModel(Czy, "");
                        }
                        jsrobj = JObject.Parse(JsonHelper.SerializeObject(vtemodel));
                        string WWFX = string.Empty;
                        // When vte_w0 holds a value other than the sentinel, only "w0" is
                        // reported. Otherwise the code of every filled item is concatenated with a
                        // trailing comma.
                        if (vtemodel.vte_w0 != DefaultValue.DefaultValueForInt)
                        {
                            WWFX = "w0";
                        }
                        else
                        {
                            WWFX += vtemodel.vte_w51 == DefaultValue.DefaultValueForInt ? "" : "w51,";
                            WWFX += vtemodel.vte_w52 == DefaultValue.DefaultValueForInt ? "" : "w52,";
                            WWFX += vtemodel.vte_w53 == DefaultValue.DefaultValueForInt ? "" : "w53,";
                            WWFX += vtemodel.vte_w54 == DefaultValue.DefaultValueForInt ? "" : "w54,";
                            WWFX += vtemodel.vte_w55 == DefaultValue.DefaultValueForInt ? "" : "w55,";
                            WWFX += vtemodel.vte_w31 == DefaultValue.DefaultValueForInt ? "" : "w31,";
                            WWFX += vtemodel.vte_w32 == DefaultValue.DefaultValueForInt ? "" : "w32,";
                            WWFX += vtemodel.vte_w33 == DefaultValue.DefaultValueForInt ? "" : "w33,";
                            WWFX += vtemodel.vte_w34 == DefaultValue.DefaultValueForInt ? "" : "w34,";
                            WWFX += vtemodel.vte_w35 == DefaultValue.DefaultValueForInt ? "" : "w35,";
                            WWFX += vtemodel.vte_w36 == DefaultValue.DefaultValueForInt ? "" : "w36,";
                            WWFX += vtemodel.vte_w37 == DefaultValue.DefaultValueForInt ? "" : "w37,";
                            WWFX += vtemodel.vte_w38 == DefaultValue.DefaultValueForInt ? "" : "w38,";
                            WWFX += vtemodel.vte_w39 == DefaultValue.DefaultValueForInt ? "" : "w39,";
                            WWFX += vtemodel.vte_w21 == DefaultValue.DefaultValueForInt ? "" : "w21,";
                            WWFX += vtemodel.vte_w22 == DefaultValue.DefaultValueForInt ? "" : "w22,";
                            WWFX += vtemodel.vte_w23 == DefaultValue.DefaultValueForInt ? "" : "w23,";
                            WWFX += vtemodel.vte_w24 == DefaultValue.DefaultValueForInt ? "" : "w24,";
                            WWFX += vtemodel.vte_w25 == DefaultValue.DefaultValueForInt ? "" : "w25,";
                            WWFX += vtemodel.vte_w26 == DefaultValue.DefaultValueForInt ? "" : "w26,";
                            WWFX += vtemodel.vte_w27 == DefaultValue.DefaultValueForInt ? "" : "w27,";
                            WWFX += vtemodel.vte_w28 == DefaultValue.DefaultValueForInt ? "" : "w28,";
                            WWFX += vtemodel.vte_w11 == DefaultValue.DefaultValueForInt ? "" : "w11,";
                            WWFX += vtemodel.vte_w12 == DefaultValue.DefaultValueForInt ? "" : "w12,";
                            WWFX += vtemodel.vte_w13 == DefaultValue.DefaultValueForInt ? "" : "w13,";
                            WWFX += vtemodel.vte_w14 == DefaultValue.DefaultValueForInt ? "" : "w14,";
                            WWFX += vtemodel.vte_w15 == DefaultValue.DefaultValueForInt ? "" : "w15,";
                            WWFX += vtemodel.vte_w16 == DefaultValue.DefaultValueForInt ? "" : "w16,";
                            WWFX += vtemodel.vte_w17 == DefaultValue.DefaultValueForInt ? "" : "w17,";
                            WWFX += vtemodel.vte_w18 == DefaultValue.DefaultValueForInt ? "" : "w18,";
                            WWFX += vtemodel.vte_w19 == DefaultValue.DefaultValueForInt ? "" : "w19,";
                            WWFX += vtemodel.vte_w110 == DefaultValue.DefaultValueForInt ? "" : "w110,";
                            WWFX += vtemodel.vte_w111 == DefaultValue.DefaultValueForInt ? "" : "w111,";
                            WWFX += vtemodel.vte_w112 == DefaultValue.DefaultValueForInt ? "" : "w112,";
                            WWFX += vtemodel.vte_w113 == DefaultValue.DefaultValueForInt ? "" : "w113,";
                            WWFX += vtemodel.vte_w114 == DefaultValue.DefaultValueForInt ? "" : "w114,";
                            WWFX += vtemodel.vte_w115 == DefaultValue.DefaultValueForInt ? "" : "w115,";
                            WWFX += vtemodel.vte_w116 == DefaultValue.DefaultValueForInt ? "" : "w116,";
                            WWFX += vtemodel.vte_w117 == DefaultValue.DefaultValueForInt ? "" : "w117,";
                        }
                        // With no item filled, the result falls back to "w0". Example: only w51
                        // and w11 filled gives "w51,w11," and then "w51,w11" after TrimEnd.
                        if (string.IsNullOrEmpty(WWFX))
                        {
                            WWFX = "w0";
                        }
                        jsrobj.Add("WW", WWFX.TrimEnd(','));
                        jsrobj2.Add("vteid", vtemodel.vteid);//VTE
                        _obj.Add("vte", jsrobj);
                        //DG
                        jsrobj = new JObject();
                        sj_ycf_ck_pgb_dg dgmdoel1 = new sj_ycf_ck_pgb_dg();
                        if (dgmdoel.Count > 0)
                        {
                            dgmdoel1 = dgmdoel[0];
                        }
                        else
                        {
                            dgmdoel1 = bSjycfckpgbdg.GetInitModel(Czy, "");
                        }
                        jsrobj = JObject.Parse(JsonHelper.SerializeObject(dgmdoel1));
                        string IDG = string.Empty;
                        // Each dg category flag of 0 gives a fixed label ("无" or "正常"). Otherwise
                        // the labels of its filled sub-items are joined, and a nonzero flag with
                        // no filled sub-item leaves an empty string.
                        if (dgmdoel1.dg_I == 0)
                        {
                            IDG = "无";
                        }
                        else
                        {
                            IDG += dgmdoel1.dg_I_qgcg == DefaultValue.DefaultValueForInt ? "" : "气管插管,";
                            IDG += dgmdoel1.dg_I_qgqktg == DefaultValue.DefaultValueForInt ? "" : "气管切开套管,";
                            IDG += dgmdoel1.dg_I_nsylg == DefaultValue.DefaultValueForInt ? "" : "脑室引流管,";
                            IDG += dgmdoel1.dg_I_tg == DefaultValue.DefaultValueForInt ? "" : "T管,";
                            IDG += dgmdoel1.dg_I_bdg == DefaultValue.DefaultValueForInt ? "" : "鼻胆管,";
                            IDG += dgmdoel1.dg_I_xqylg == DefaultValue.DefaultValueForInt ? "" : "胸腔引流管,";
                            IDG += dgmdoel1.dg_I_txg == DefaultValue.DefaultValueForInt ? "" : "透析管,";
                            IDG += dgmdoel1.dg_I_bdg == DefaultValue.DefaultValueForInt ? "" : "鼻胆管,";
                        }
                        jsrobj.Add("IDG", IDG.TrimEnd(','));
                        string IIDG = string.Empty;
                        if (dgmdoel1.dg_II == 0)
                        {
                            IIDG = "无";
                        }
                        else
                        {
                            IIDG += dgmdoel1.dg_II_sqelg == DefaultValue.DefaultValueForInt ? "" : "三腔二囊管,";
                            IIDG += dgmdoel1.dg_II_zlg == DefaultValue.DefaultValueForInt ? "" : "造瘘管,";
                            IIDG += dgmdoel1.dg_II_fqylg == DefaultValue.DefaultValueForInt ? "" : "腹腔引流管,";
                            IIDG += dgmdoel1.dg_II_sjmg == DefaultValue.DefaultValueForInt ? "" : "深静脉管,";
                        }
                        jsrobj.Add("IIDG", IIDG.TrimEnd(','));
                        string IIIDG = string.Empty;
                        if (dgmdoel1.dg_III == 0)
                        {
                            IIIDG = "无";
                        }
                        else
                        {
                            IIIDG += dgmdoel1.dg_III_dng == DefaultValue.DefaultValueForInt ? "" : "导尿管,";
                            IIIDG += dgmdoel1.dg_III_tgz == DefaultValue.DefaultValueForInt ? "" : "套管针,";
                            IIIDG += dgmdoel1.dg_III_wg == DefaultValue.DefaultValueForInt ? "" : "胃管,";
                            IIIDG += dgmdoel1.dg_III_yqg == DefaultValue.DefaultValueForInt ? "" : "氧气管,";
                        }
                        jsrobj.Add("IIIDG", IIIDG.TrimEnd(','));
                        string YSFX = string.Empty;
                        if (dgmdoel1.dg_ys == 0)
                        {
                            YSFX = "正常";
                        }
                        else
                        {
                            YSFX += dgmdoel1.dg_ys_fz == DefaultValue.DefaultValueForInt ? "" : "烦躁,";
                            YSFX += dgmdoel1.dg_ys_bq == DefaultValue.DefaultValueForInt ? "" : "不清,";
                        }
                        jsrobj.Add("YS", YSFX.TrimEnd(','));

                        string QT = string.Empty;
                        if (dgmdoel1.dg_qt == 0)
                        {
                            QT = "无";
                        }
                        else
                        {
                            QT += dgmdoel1.dg_qt_ye == DefaultValue.DefaultValueForInt ? "" : "烦躁,";
                            QT += dgmdoel1.dg_qt_bph == DefaultValue.DefaultValueForInt ? "" : "不清,";
                            QT += dgmdoel1.dg_qt_zxbg == DefaultValue.DefaultValueForInt ? "" : "有自行拔管史,";
                        }
                        jsrobj.Add("QT", QT.TrimEnd(','));
                        jsrobj2.Add("dgid", dgmdoel1.dgid);//DG 
                        _obj.Add("dg", jsrobj);
                        #endregion

                        // Besides the six section objects, the reply carries objPgid and the
                        // admission's ckid and pgid. fxpgSaveCallBack compares that pgid against
                        // the admission again.
                        _obj.Add("objPgid", jsrobj2);
                        _obj.Add("ckid", rymodel.ckid);
                        _obj.Add("pgid", rymodel.pgid);
                        _json.Append(JsonHelper.SerializeObject(_obj));
                        strCode = StatusCode._200;
                        strMsg = "数据初始化完成";
                    }
                    else
                    {
                        // Reached when the admission has no current nursing assessment; the code
                        // stays 400.
                        strMsg = "需要登记评估信息才能进行风险评估";

                    }

                }
                else
                {
                    strMsg = "没有对应的入院登记信息";
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        #endregion

        #region 辅助模块-风险评估保存回写
        /// <summary>
        /// 评估保存回写
        /// </summary>
        /// <returns></returns>

        public string fxpgSaveCallBack()
        {
            try
            {
                string ckid = requst["ckid"];//住院id
                ArrayList list = new ArrayList();
                ArrayList ListRz = new ArrayList();
                //权限验证
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_ck_fxpg", "permit", ref strCode, ref strMsg))
                {
                    AdmissionRecord rymodel = AdmissionRecordLogic.GetModel(Czy.yhid, ckid);
                    if (rymodel != null)
                    {
                        // Rejection order: discharged first, then no nursing assessment, then a
                        // pgid in the request that is not the admission's current one.
                        if (rymodel.cy)
                        {
                            strMsg = "已登记出院病人不能评估";
                        }
                        else if (rymodel.hlpg == false)
                        {
                            strMsg = "风险评估先先需要进行护理评估";
                        }
                        else if (rymodel.pgid != requst["pgid"])
                        {
                            strMsg = "历史风险评估不能修改";
                        }
                        else
                        {
                            #region 创建Post嘞

                            // Ids from the reply of FxpgInit. An empty or unknown id makes the
                            // matching handler create a new row.
                            string biid = requst["biid"];
                            string ddid = requst["ddid"];
                            string ycid = requst["ycid"];
                            string vteid = requst["vteid"];
                            string ttid = requst["ttid"];
                            string dgid = requst["dgid"];
                            PgbBiHandler bipost = new PgbBiHandler(requst, Czy);
                            PgbDdHandler ddpost = new PgbDdHandler(requst, Czy);
                            VteRiskAssessment vtepost = new VteRiskAssessment(requst, Czy);
                            PressureUlcerAssessmentHandler ycpost = new PressureUlcerAssessmentHandler(requst, Czy);
                            TemperatureAssessment ttpost = new TemperatureAssessment(requst, Czy);
                            CatheterAssessment dgpost = new CatheterAssessment(requst, Czy);
                            // The admission's log entry is queued before any risk section updates
                            // its summary fields.
                            ListRz.Add(bRzsjycfckrydj.WrieteRzSql(rymodel, Czy, "edit", "风险评估"));

                            #endregion

                            #region  BI
                            // A section is saved only when its assessor id (bi_pgysid and so on)
                            // is present and non-empty; the others keep their stored rows and
                            // summaries.
                            if (!string.IsNullOrEmpty(requst["bi_pgysid"]))
                            {
                                bool bibl = false;
                                PgbBiModel bimodel = bipost.pgbBiSave(rymodel, biid, out bibl);
                                if (bibl)
                                {
                                    list.Add(bSjycfckpgbbi.AddSql(bimodel));
                                    ListRz.Add(bRzsjycfckpgbbi.WrieteRzSql(bimodel, Czy, "add", "新增bi风险评估表"));
                                }
                                else
                                {
                                    list.Add(bSjycfckpgbbi.UpdateSql(bimodel));
                                    PgbBiModel bimodel1 = bSjycfckpgbbi.GetModel(Czy.yhid, biid);
                                    if (bimodel1 != null)
                                    {
                                        ListRz.Add(bRzsjycfckpgbbi.WrieteRzSql(bimodel1, Czy, "edit", "修改bi风险评估表"));
                                    }
                                }
                                // After each saved section, its flag, level and total score are
                                // copied onto the admission so they can be read without loading
                                // the risk tables.
                                rymodel.zl_fxpg = true;
                                rymodel.zl_fxpg_dj = bimodel.bi_pgdj;
                                rymodel.zl_fxpg_zf = bimodel.bi_pgzf;
                            }
                            #endregion

                            #region
                            if (!string.IsNullOrEmpty(requst["dd_pgysid"]))
                            {
                                bool bibl = false;
                                PgbDdModel bimodel = ddpost.pgbDdSave(rymodel, ddid, out bibl);
                                if (bibl)
                                {
                                    list.Add(bSjycfckpgbdd.AddSql(bimodel));
                                    ListRz.Add(bRzsjycfckpgbdd.WrieteRzSql(bimodel, Czy, "add", "新增dd风险评估表"));
                                }
                                else
                                {
                                    list.Add(bSjycfckpgbdd.UpdateSql(bimodel));
                                    PgbDdModel bimodel1 = bSjycfckpgbdd.GetModel(Czy.yhid, ddid);
                                    if (bimodel1 != null)
                                    {
                                        ListRz.Add(bRzsjycfckpgbdd.WrieteRzSql(bimodel1, Czy, "edit", "修改dd风险评估表"));
                                    }
                                }
                                //更新登记记录
                                rymodel.dd_fxpg = true;
                                rymodel.dd_fxpg_dj = bimodel.dd_pgdj;
                                rymodel.dd_fxpg_zf = bimodel.dd_pgzf;
                            }
                            #endregion

                            #region
                            if (!string.IsNullOrEmpty(requst["vte_pgysid"]))
                            {
                                bool bibl = false;
                                sj_ycf_ck_pgb_vte bimodel = vtepost.pgbVteSave(rymodel, vteid, out bibl);
                                if (bibl)
                                {
                                    list.Add(bSjycfckpgbvte.AddSql(bimodel));
                                    ListRz.Add(bRzsjycfckpgbvte.WrieteRzSql(bimodel, Czy, "add", "新增vte风险评估表"));
                                }
                                else
                                {
                                    list.Add(bSjycfckpgbvte.UpdateSql(bimodel));
                                    sj_ycf_ck_pgb_vte bimodel1 = bSjycfckpgbvte.GetModel(Czy.yhid, vteid);
                                    if (bimodel1 != null)
                                    {
                                        ListRz.Add(bRzsjycfckpgbvte.WrieteRzSql(bimodel1, Czy, "edit", "修改vte风险评估表"));

                                    }
                                }
                                //更新登记记录
                                rymodel.vte_fxpg = true;
                                rymodel.vte_fxpg_dj = bimodel.vte_pgdj;
                                rymodel.vte_fxpg_zf = bimodel.vte_pgzf;
                            }
                            #endregion

                            #region
                            if (!string.IsNullOrEmpty(requst["yc_pgysid"]))
                            {
                                bool bibl = false;
                                sj_ycf_ck_pgb_yc bimodel = ycpost.pgbYcSave(rymodel, ycid, out bibl);
                                if (bibl)
                                {
                                    list.Add(bSjycfckpgbyc.AddSql(bimodel));
                                    ListRz.Add(bRzsjycfckpgbyc.WrieteRzSql(bimodel, Czy, "add", "新增yc风险评估表"));
                                }
                                else
                                {
                                    list.Add(bSjycfckpgbyc.UpdateSql(bimodel));
                                    sj_ycf_ck_pgb_yc bimodel1 = bSjycfckpgbyc.GetModel(Czy.yhid, ycid);
                                    if (bimodel1 != null)
                                    {
                                        ListRz.Add(bRzsjycfckpgbyc.WrieteRzSql(bimodel1, Czy, "edit", "修改yc风险评估表"));
                                    }
                                }
                                //更新登记记录
                                rymodel.yc_fxpg = true;
                                rymodel.yc_fxpg_dj = bimodel.yc_pgdj;
                                rymodel.yc_fxpg_zf = bimodel.yc_pgzf;
                            }
                            #endregion

                            #region
                            if (!string.IsNullOrEmpty(requst["tt_pgysid"]))
                            {
                                bool bibl = false;
                                sj_ycf_ck_pgb_tt bimodel = ttpost.pgbTtSave(rymodel, ttid, out bibl);
                                if (bibl)
                                {
                                    list.Add(bSjycfckpgbtt.AddSql(bimodel));
                                    ListRz.Add(bRzsjycfckpgbtt.WrieteRzSql(bimodel, Czy, "add", "新增tt风险评估表"));
                                }
                                else
                                {
                                    list.Add(bSjycfckpgbtt.UpdateSql(bimodel));
                                    sj_ycf_ck_pgb_tt bimodel1 = bSjycfckpgbtt.GetModel(Czy.yhid, ttid);
                                    if (bimodel1 != null)
                                    {
                                        ListRz.Add(bRzsjycfckpgbtt.WrieteRzSql(bimodel1, Czy, "edit", "修改tt风险评估表"));
                                    }
                                }
                                //更新登记记录
                                rymodel.tt_fxpg = true;
                                rymodel.tt_fxpg_dj = bimodel.tt_pgdj;
                                rymodel.tt_fxpg_zf = bimodel.tt_pgzf;
                            }
                            #endregion

                            #region
                            if (!string.IsNullOrEmpty(requst["dg_pgysid"]))
                            {
                                bool bibl = false;
                                sj_ycf_ck_pgb_dg bimodel = dgpost.pgbDgSave(rymodel, dgid, out bibl);
                                if (bibl)
                                {
                                    list.Add(bSjycfckpgbdg.AddSql(bimodel));
                                    ListRz.Add(bRzsjycfckpgbdg.WrieteRzSql(bimodel, Czy, "add", "新增dg风险评估表"));
                                }
                                else
                                {
                                    list.Add(bSjycfckpgbdg.UpdateSql(bimodel));
                                    sj_ycf_ck_pgb_dg bimodel1 = bSjycfckpgbdg.GetModel(Czy.yhid, dgid);
                                    if (bimodel1 != null)
                                    {
                                        ListRz.Add(bRzsjycfckpgbdg.WrieteRzSql(bimodel1, Czy, "edit", "修改dg风险评估表"));
                                    }
                                }
                                rymodel.dg_fxpg = true;
                                rymodel.dg_fxpg_dj = bimodel.dg_pgdj;
                                rymodel.dg_fxpg_zf = bimodel.dg_pgzf;
                            }
                            #endregion

                            // The admission update is always queued, so even a request with no
                            // section filled runs a transaction that only touches the admission.
                            rymodel.last_modified = DateTime.Now;
                            list.Add(AdmissionRecordLogic.UpdateSql(rymodel));
                            // Unlike hlpgSaveCallBack, there is no check after the SQL is built; a
                            // failure inside the transaction throws to the catch and the code
                            // stays 400.
                            DbHelper.ExecuteSqlTran(list);
                            strCode = StatusCode._200;
                            strMsg = "数据提交成功";
                            // ListRz always holds at least the admission log, so the background
                            // log task starts after every successful save.
                            if (ListRz.Count > 0)
                            {
                                Task ts = new Task(() =>
                                {
                                    try
                                    {
                                        DbHelper.ExecuteSqlTran(ListRz);
                                    }
                                    catch (Exception ex)
                                    {
                                        bRzexcption.WriteExcption("fxpgSaveCallBack", ex, Czy);
                                    }
                                });
                                ts.Start();
                            }
                        }
                    }
                    else
                    {
                        strMsg = "没有找到入院信息";
                    }
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            // This method never writes to _json, so the data part of a successful reply is empty.
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));

        }



        #endregion
    }
}
