/*
 * Creates or updates a maternal record from a JSON body whose User, Person, Pregnancy, Husband,
 * Health, Status and other blocks are parsed up front. It also offers request-driven jbzlSave and
 * jbzlWriteModel for the web form path. jbzlSaveCallBack first builds the person, partner, card,
 * base record and condition objects in memory and validates them. It then queues every insert or
 * update into one list that ExecuteSqlTran runs at the end, so no queued statement runs before
 * validation passes. Consultation and link work follow on background tasks, and any failure
 * reaches the caller as a thrown Exception.
 */
using System;
using System.Web;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data.Odbc;
using System.Threading.Tasks;
using NewtonArrs=System.Collections.Generic.Dictionary<string,Newtonsoft.Json.Linq.JObject[]>;
using AppInterFace;
using JGeneral;
using JDBGeneral;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Data2;
using Newtonsoft.Json;
using DataAccess;
using eroStandComm;


namespace AppYcf
{
    public partial class MaternalBasicInfo : BzInterFace
    {
        public static JObject jbzlSaveCallBack(JObject ObjBody)
        {
            // jsoncode stays "-1" until the transaction at the end succeeds; the final check uses
            // it to choose between returning json_obj and throwing with jieguo as the message.
            string jieguo = string.Empty; string jsoncode = "-1"; JObject json_obj = new JObject();
            try
            {
                bool ifadd = true;
                #region 接口一：获取传递过来的数据
                JObject jo_user, jo_person, jo_pregnancy, jo_disease, jo_husbanddisease, jo_pelvimetry, jo_health, jo_husband, jo_medical, jo_status, jo_more;
                // Each block is re-parsed from its string form, so the locals are new objects
                // detached from ObjBody; a missing block yields null.
                jo_user = (ObjBody["User"] == null) ? null : JObject.Parse(ObjBody["User"].ToString()); 
                jo_person = (ObjBody["Person"] == null) ? null : JObject.Parse(ObjBody["Person"].ToString()); 
                jo_pregnancy = (ObjBody["Pregnancy"] == null) ? null : JObject.Parse(ObjBody["Pregnancy"].ToString()); 
                jo_disease = (ObjBody["Disease"] == null) ? null : JObject.Parse(ObjBody["Disease"].ToString()); 
                jo_husbanddisease = (ObjBody["HusbandDisease"] == null) ? null : JObject.Parse(ObjBody["HusbandDisease"].ToString()); 
                jo_pelvimetry = (ObjBody["Pelvimetry"] == null) ? null : JObject.Parse(ObjBody["Pelvimetry"].ToString());
                jo_health = (ObjBody["Health"] == null) ? null : JObject.Parse(ObjBody["Health"].ToString()); 
                jo_husband = (ObjBody["Husband"] == null) ? null : JObject.Parse(ObjBody["Husband"].ToString()); 
                jo_medical = (ObjBody["Medical"] == null) ? null : JObject.Parse(ObjBody["Medical"].ToString()); 
                jo_status = (ObjBody["Status"] == null) ? null : JObject.Parse(ObjBody["Status"].ToString()); 
                jo_more = (ObjBody["More"] == null) ? null : JObject.Parse(ObjBody["More"].ToString());
                // User and Person are read without a null check, so both blocks must be present; a
                // missing key inside them becomes an empty string.
                string yhid = (jo_user["yhid"] == null) ? string.Empty : jo_user["yhid"].ToString(),
                    dwid = (jo_user["dwid"] == null) ? string.Empty : jo_user["dwid"].ToString(),
                    dwmc = (jo_user["dwmc"] == null) ? string.Empty : jo_user["dwmc"].ToString(),
                    ryid = (jo_user["ryid"] == null) ? string.Empty : jo_user["ryid"].ToString(),
                    xm = (jo_user["ryxm"] == null) ? string.Empty : jo_user["ryxm"].ToString(),
                    personid = (jo_person["daid"] == null) ? string.Empty : jo_person["daid"].ToString(),
                    outkey = (jo_person["outkey"] == null) ? string.Empty : jo_person["outkey"].ToString(),
                    outkey1 = (jo_person["outkey1"] == null) ? string.Empty : jo_person["outkey1"].ToString();
                #endregion
                #region 已有个人ID与孕产妇ID，则修改数据，否则为新增。
                // A non-empty Person.daid switches the whole call to edit mode: no new card is
                // built and the base, condition and card rows are updated instead of inserted.
                if (!string.IsNullOrEmpty(personid)) { ifadd = false; }
                #endregion
                ArrayList sqllist = new ArrayList(); ArrayList HygiestrZx = new ArrayList();
                Data2.MaternityBasicRecord jbzl = new Data2.MaternityBasicRecord(); Data2.BasicConditionRecord jbqk = new Data2.BasicConditionRecord();
                Data2.MaternalBasicInfo kxx = new Data2.MaternalBasicInfo(); Data2.PatientInfo grxx = new Data2.PatientInfo(); Data2.PartnerPersonalInfo grxxar = new Data2.PartnerPersonalInfo();
                #region 个人信息
                // grxxSave reports through its out flag whether the person record is new, and that
                // flag later picks AddSql or UpdateSql.
                bool grxxifadd = false; grxx = PersonRecordService.grxxSave(jo_user, jo_person, jo_medical, out grxxifadd);
                // The default remark is the current local time followed by a fixed registration
                // label, applied only when the person has no remark yet.
                if (string.IsNullOrEmpty(grxx.bz)) { grxx.bz = DateTime.Now.ToString() + "孕产妇建档登记[接口]"; }
                bool grxxarifadd = false;
                if (jo_husband != null)
                {
                    // The husband record is linked back to the woman through fn_grid and marked
                    // with the relation 妻子 (wife); the static screening save later finds the
                    // partner by exactly this fn_grid and relation.
                    grxxar = PersonalInfoHandler.grxxarSave(jo_user, jo_husband, out grxxarifadd);
                    grxxar.fn_grid = grxx.grid; grxxar.fn_gx = "妻子";
                    if (string.IsNullOrEmpty(grxxar.bz)) { grxxar.bz = DateTime.Now.ToString() + "孕产妇建档登记"; }
                }
                #endregion
                #region 档案卡信息
                bool kxxifadd = false;
                if (ifadd)
                {
                    // The card's area code comes from a local setting read under a first key,
                    // falling back to a second key when the first yields an empty string.
                    string fydm = DataAccess.LocalSettingsLogic.getDqz(yhid, dwid, "204001");  if (string.IsNullOrEmpty(fydm)) { fydm = DataAccess.LocalSettingsLogic.getDqz(yhid, dwid, "203001"); }
                    string ycfbh = (jo_person["ycfbh"] == null) ? string.Empty : jo_person["ycfbh"].ToString();
                    string kh = (jo_person["kh"] == null) ? string.Empty : jo_person["kh"].ToString();
                    string patientid = (jo_person["patientid"] == null) ? string.Empty : jo_person["patientid"].ToString();
                    // Card number precedence: an explicit kh, else the ycfbh, else a 14-digit
                    // local timestamp in yyyyMMddHHmmss form. For example, an empty kh and a ycfbh
                    // of "A12" give kh "A12".
                    if (string.IsNullOrEmpty(kh) && !string.IsNullOrEmpty(ycfbh)) { kh = ycfbh; }
                    else if (string.IsNullOrEmpty(kh) && string.IsNullOrEmpty(ycfbh)) { kh = DateTime.Now.ToString("yyyyMMddHHmmss"); }
                    kxx = AppEtbj.sj_fybj_kxx.kxxWriteModel(yhid, dwid, dwmc, grxx.grid, "ycf", fydm, kh, patientid, xm, ref kxxifadd);
                }
                else
                {
                    // In edit mode the stored base record is loaded by personid only to find its
                    // card. The filter matches card id, issuing unit and card number, and the
                    // first match is taken; with no match kxx stays a blank object.
                    jbzl = DataAccess.CaseFileRepository.GetModel(yhid, personid) ?? jbzl;
                    // EscapeSqlLiteral doubles single quotes inside the values concatenated into
                    // the filter, so a value of O'Neil is sent as O''Neil.
                    List <Data2.MaternalBasicInfo> kxxs = DataAccess.bSjfybjkxx.GetModelFilter(jbzl.yhid, " and kxxid='" + EscapeSqlLiteral(jbzl.kxxid) + "' and fkdwid='" + EscapeSqlLiteral(jbzl.dwid) + "' and kh='" + EscapeSqlLiteral(jbzl.kh) + "'");
                    if (kxxs.Count > 0) { kxx = kxxs[0]; }
                }
                #endregion
                #region 孕产妇基本数据
                // jbzl is replaced here by the record that jbzlSave loads or creates from
                // User.ycfid, so the edit-mode record loaded above serves only the card lookup.
                jbzl = jbzlSave(jo_user, jo_person, jo_pregnancy);
                // Only a new record takes its card and person ids from the objects built above; an
                // edited record keeps its stored ids.
                if (ifadd) { jbzl.kxxid = kxx.kxxid; jbzl.grid = grxx.grid; }
                grxx.ycs_yc = jbzl.yc; grxx.ycs_cc = jbzl.cc;
                #endregion
                #region 基础情况(孕产妇基本数据保存好了才能保存基础情况，因为ycfid要用到)
                // Must follow jbzlSave because the condition record is keyed by jbzl.ycfid, which
                // for a new record is generated there.
                jbqk = BasicInfoHandler.jbqkSave(jo_person, jo_husband, jo_health, jo_medical, jo_more, jo_pelvimetry, yhid, dwid, jbzl.ycfid);
                #endregion
                #region  数据检查
                // jbzlSaveVal returns an empty string when the record passes; any text it returns
                // becomes the error message and stops all writes.
                jieguo = jbzlSaveVal(ifadd, jbzl, kxx);
                if (string.IsNullOrEmpty(jieguo))
                {
                    // A closed record (ja) additionally needs a closing reason in the condition
                    // record.
                    if (jbzl.ja && string.IsNullOrEmpty(jbqk.ja_yy))
                    {
                        jieguo = jieguo + "结案原因不能为空";
                    }
                }
                #endregion
                if (string.IsNullOrEmpty(jieguo))
                {
                    #region 身份证号相同的孕产妇档案进行结案，按照二次建档结案进行
                    // Finds other open, established records with the same ID number whose expected
                    // delivery date ycq lies more than three months in the past, excluding the
                    // record being saved. For example, a record whose ycq plus three months is
                    // earlier than the database's current date is picked and closed below.
                    List<Data2.MaternityBasicRecord> jbzls = DataAccess.CaseFileRepository.GetModelFilter(jbzl.yhid, "and ja=0 and sfz_hm='" + EscapeSqlLiteral(jbzl.sfz_hm) + "' and jd=1 and ycfid<>'" + EscapeSqlLiteral(jbzl.ycfid) + "' and DATEADD(MONTH,3,ycq)<GETDATE()");
                    if (jbzls.Count > 0)
                    {
                        foreach (Data2.MaternityBasicRecord ycfjb in jbzls)
                        {
                            // Each match is marked closed with the current time. Its condition
                            // record, when present, is stamped with the new record's building
                            // doctor and hospital as closing operator and unit, plus fixed reason
                            // texts.
                            ycfjb.ja = true; ycfjb.ja_sj = System.DateTime.Now; sqllist.Add(DataAccess.CaseFileRepository.UpdateSql(ycfjb));
                            Data2.BasicConditionRecord ycfqk = DataAccess.bSjycfjbqk.GetModel(ycfjb.yhid, ycfjb.ycfid);
                            if (ycfqk != null)
                            {
                                ycfqk.ja_djczyid = jbzl.jdysid; ycfqk.ja_djczyxm = jbzl.jdys;
                                ycfqk.ja_djdwid = jbzl.jdyyid; ycfqk.ja_djdwmc = jbzl.jdyy;
                                ycfqk.ja_sm = "异常未结案再次建档"; ycfqk.ja_yy = "二次建档自动结案";
                                sqllist.Add(DataAccess.bSjycfjbqk.UpdateSql(ycfqk));
                            }
                        }
                    }
                    #endregion
                    // The out flags from grxxSave and grxxarSave decide insert versus update; when
                    // no Husband block was sent, grxxarifadd stays false.
                    if (grxxifadd)
                    {
                        sqllist.Add(DataAccess.PersonRecordRepository.AddSql(grxx));
                    }
                    else
                    {
                        sqllist.Add(DataAccess.PersonRecordRepository.UpdateSql(grxx));
                    }
                    if (grxxarifadd)
                    {
                        sqllist.Add(DataAccess.bSjfybjgrxxar.AddSql(grxxar));
                    }
                    else
                    {
                        sqllist.Add(DataAccess.bSjfybjgrxxar.UpdateSql(grxxar));
                    }
                    #region 状态信息
                    // Status values overwrite the closing flag and time after the validation step
                    // above has already run.
                    if (jo_status != null)
                    {
                        jbzl.ja = (jo_status["ja"] != null && !string.IsNullOrEmpty(jo_status["ja"].ToString()) && Convert.ToBoolean(jo_status["ja"]));
                        // A missing or empty ja_sj becomes DefaultValue.DefaultValueForNullDate
                        // rather than staying unset.
                        jbzl.ja_sj = (jo_status["ja_sj"] == null) ? DefaultValue.DefaultValueForNullDate : string.IsNullOrEmpty(jo_status["ja_sj"].ToString()) ? DefaultValue.DefaultValueForNullDate : Convert.ToDateTime(jo_status["ja_sj"]);
                        bool ifzzrc = (jo_status["ja"] != null && !string.IsNullOrEmpty(jo_status["ja"].ToString()) && Convert.ToBoolean(jo_status["ja"]));
                        // When Status marks the record closed, the termination (zzrc) and closing
                        // fields of the condition record are filled from Status, with the calling
                        // user's unit and identity as registrar.
                        if (ifzzrc)
                        {
                            jbqk.zzrc_yz = (jo_status["zzrc_yz"] == null) ? string.Empty : Convert.ToString(jo_status["zzrc_yz"]);
                            // zzrc_yz2 is the whole-week part before '+', e.g. "38+2" gives 38; a
                            // non-numeric prefix or one above 255 throws and fails the whole call.
                            if (!string.IsNullOrEmpty(jbqk.zzrc_yz)) { jbqk.zzrc_yz2 = Convert.ToByte(jbqk.zzrc_yz.Split('+')[0]); }
                            // A missing place falls back to a fixed placeholder text rather than
                            // an empty string.
                            jbqk.zzrc_dd = (jo_status["zzrc_dd"] == null) ? "不祥" : Convert.ToString(jo_status["zzrc_dd"]);
                            jbqk.zzrc_ddfl = (jo_status["zzrc_ddfl"] == null) ? string.Empty : jo_status["zzrc_ddfl"].ToString();
                            jbqk.zzrc_yy = (jo_status["ja_yy"] == null) ? string.Empty : jo_status["ja_yy"].ToString();
                            jbqk.zzrc_fs = (jo_status["zzrc_fs"] == null) ? string.Empty : jo_status["zzrc_fs"].ToString();
                            jbqk.zzrc_djdwid = dwid; jbqk.zzrc_djdwmc = dwmc;
                            jbqk.zzrc_djczyid = ryid; jbqk.zcrc_djczyxm = xm;

                            // The closing reason and note keep their existing values when Status
                            // omits them.
                            jbqk.ja_yy = jo_status["ja_yy"] == null ? jbqk.ja_yy : Convert.ToString(jo_status["ja_yy"]);
                            jbqk.ja_sm = jo_status["ja_sm"] == null ? jbqk.ja_sm : Convert.ToString(jo_status["ja_sm"]);
                            jbqk.ja_djdwid = dwid; jbqk.ja_djdwmc = dwmc;
                            jbqk.ja_djczyid = ryid; jbqk.ja_djczyxm = xm;
                        }
                    }
                    #endregion
                    // sbscSave appends the wife's and husband's screening statements to sqllist
                    // and reads jbzl after the status values above were applied.
                    sbscSave(jo_disease, jo_husbanddisease, jbzl, jbqk, grxxar, sqllist);
                    // New records insert the base, condition and card rows. When Person.outkey is
                    // given, a link row maps that external key (with outkey1) to the new ycfid
                    // under the table name sj_ycf_jbzl. The static screening save uses that row to
                    // resolve daid from an outkey.
                    if (ifadd)
                    {
                        sqllist.Add(DataAccess.CaseFileRepository.AddSql(jbzl));
                        sqllist.Add(DataAccess.bSjycfjbqk.AddSql(jbqk));
                        sqllist.Add(DataAccess.bSjfybjkxx.AddSql(kxx));
                        if (!string.IsNullOrEmpty(outkey))
                        {
                            Data2.sj_link_outkey link = new Data2.sj_link_outkey() { yhid = jbzl.yhid, dyb = "sj_ycf_jbzl", dybid = jbzl.ycfid, outkey = outkey, outkey1 = outkey1, zt = 0, last_modified = System.DateTime.Now };
                            sqllist.Add(DataAccess.bSjlinkoutkey.AddSql(link));
                        }
                    }
                    else
                    {
                        // Edits update the base and condition rows; the card row is updated only
                        // when kxxifadd is set.
                        sqllist.Add(DataAccess.CaseFileRepository.UpdateSql(jbzl));
                        sqllist.Add(DataAccess.bSjycfjbqk.UpdateSql(jbqk));
                        if (kxxifadd) { sqllist.Add(DataAccess.bSjfybjkxx.UpdateSql(kxx)); }
                    }
                    if (ifadd)
                    {
                        // For new records only, a follow-up row (sj_ylfn_jbzl) is added when
                        // CheckYlfnData finds none for this ID number. Its id comes from
                        // GetTableid with the record's unit, and its management fields come from
                        // WriteFollowUpModel.
                        bool exist_data = CheckYlfnData(jbzl.sfz_hm);
                        if (!exist_data)
                        {
                            Data2.sj_ylfn_jbzl model_ylfn = new Data2.sj_ylfn_jbzl();
                            model_ylfn.yhid = jbzl.yhid;
                            model_ylfn.daid = JDBGeneral.JImportData.GetTableid(jbzl.dwid);
                            model_ylfn.grid = jbzl.grid; model_ylfn.glrq = DateTime.Now;
                            model_ylfn.stateinfo = "正常管理";
                            model_ylfn.zt = 0; model_ylfn.ja = false;
                            model_ylfn.last_modified = System.DateTime.Now;
                            WriteFollowUpModel(jbzl, model_ylfn); sqllist.Add(DataAccess.bSjylfnjbzl.AddSql(model_ylfn));
                        }
                    }
                    #region  统计
                    // mzjkscSave appends its statistics statements last, so they run in the same
                    // ExecuteSqlTran call as the record writes.
                    mzjkscSave(grxx, jbzl, sqllist, HygiestrZx);
                    #endregion
                    // All queued statements run here in list order; anything thrown lands in the
                    // catch below and jsoncode stays "-1".
                    JDBGeneral.DbHelper.ExecuteSqlTran(sqllist);
                    jsoncode = "0"; jieguo = "数据提交成功";
                    // The reply carries the person id (grid) as personid and the record id (ycfid)
                    // as daid.
                    json_obj = new JObject() { { "msg", "基础档案数据写入完成" }, { "personid", jbzl.grid }, { "daid", jbzl.ycfid } };
                    // Started only after the commit. It builds a consultation object from the
                    // record's building date, doctor, hospital and gestational week, in weeks (周),
                    // and passes it with the original body to gwycfSaveTaskStatic. Exceptions
                    // inside it are discarded.
                    Task tkgwycf = new Task(() =>
                    {
                        try
                        {
                            Data2.ConsultationObject gwys = new Data2.ConsultationObject();
                            gwys.rq = jbzl.jdrq; gwys.ys = jbzl.jdys; gwys.ysid = jbzl.jdysid;
                            gwys.dwmc = jbzl.jdyy; gwys.dwid = jbzl.jdyyid;
                            gwys.yzdw = "周"; gwys.yz = jbzl.jdyz;
                            GwycfHandler.gwycfSaveTaskStatic(ObjBody, jbzl, gwys);
                        }
                        catch (Exception) { }
                    });
                    tkgwycf.Start();
                    Data2.loginCzy loginOperator = new Data2.loginCzy() { yhid = jbzl.yhid, dwid = jbzl.dwid };
                    if (ifadd) {
                        // For new records a second background task calls ycfidHx with the ID
                        // number and the new ycfid under an operator carrying only yhid and dwid;
                        // its exceptions are discarded too.
                        Task task_ycfhuli = new Task(() =>
                        {
                            try
                            {
                                DataAccess.bSjhjyyjbzl.ycfidHx(jbzl.sfz_hm, "ycfid", jbzl.ycfid, loginOperator);
                            }
                            catch (Exception) { }
                        });
                        task_ycfhuli.Start(); 
                    }
                }
            }
            catch (Exception ex) { jieguo = JString.ReplaceAll(ex.Message.ToString()); }
            if (jsoncode != "0") { throw new Exception(jieguo); }
            return json_obj;
        }
        #region 孕产妇档案整理代码
        /// <summary>
        /// Copies age, phone and the building hospital and doctor into the follow-up model; dwid is
        /// set to the building hospital id, not the record's own dwid.
        /// </summary>
        private static void WriteFollowUpModel(Data2.MaternityBasicRecord jbzl, Data2.sj_ylfn_jbzl model)
        {
            model.dqnl = jbzl.nl;
            model.lxdh = jbzl.lxdh;
            model.gldwmc = jbzl.jdyy;
            model.gldwid = jbzl.jdyyid;
            model.glr = jbzl.jdys;
            model.glrid = jbzl.jdysid;
            model.dwid = jbzl.jdyyid;
        }
        private static bool CheckYlfnData(string sfz_hm)
        {
            // Looks for a person with this ID number who is the fn_grid side of a partner record
            // and already has a follow-up row, all in the database named by
            // DbHelper.FreeServiceDatabase.
            string sqlstr = "select grxx.sfz_hm from " + DbHelper.FreeServiceDatabase + ".dbo.sj_fybj_grxx grxx " +
                        " inner join " + DbHelper.FreeServiceDatabase + ".dbo.sj_fybj_grxx_ar grxxar on grxx.grid=grxxar.fn_grid " +
                        "inner join " + DbHelper.FreeServiceDatabase + ".dbo.sj_ylfn_jbzl jbzl on grxx.grid=jbzl.grid and grxx.sfz_hm='" + EscapeSqlLiteral(sfz_hm) + "' ";
            object sigleval = DbHelper.GetSingle(sqlstr);
            // Any returned first-column value counts as a match; a null from GetSingle means none.
            return sigleval != null;
        }
        private static string EscapeSqlLiteral(string value)
        {
            // null becomes an empty string, and each single quote is doubled.
            return value == null ? string.Empty : value.Replace("'", "''");
        }
        #endregion
        /// <summary>
        /// Request-driven variant: loads the record by the posted ycfid under the current
        /// operator's yhid. Otherwise it creates one with a new id from GetTableid(dwid), zt 0, jd
        /// true and a fresh ycfbh, then overlays the posted fields.
        /// </summary>
        public Data2.MaternityBasicRecord jbzlSave()
        {
            Data2.MaternityBasicRecord jbzl = DataAccess.CaseFileRepository.GetModel(currentOperator.yhid, requst["ycfid"]);
            if (jbzl == null)
            {
                jbzl = new Data2.MaternityBasicRecord();
                jbzl.yhid = currentOperator.yhid;
                jbzl.ycfid = JDBGeneral.JImportData.GetTableid(currentOperator.dwid);
                jbzl.zt = 0;
                jbzl.dwid = currentOperator.dwid; jbzl.jd = true;
                jbzl.ycfbh = jbzlYcfbh();
            }
            // jbzlWriteModel never touches ycfbh, so an existing file number is kept.
            jbzlWriteModel(jbzl);//此处不对档案编号进行重新修改
            return jbzl;
        }
        /// <summary>
        /// JSON variant of the method above, reading yhid, ycfid and dwid from the User block. The
        /// new-record path reads yhid and dwid directly, so they must be present whenever ycfid
        /// matches no record.
        /// </summary>
        public static Data2.MaternityBasicRecord jbzlSave(JObject ObjUser, JObject ObjPerson,JObject ObjPregnancy)
        {
            string yhid = (ObjUser["yhid"] == null) ? string.Empty : ObjUser["yhid"].ToString();
            string ycfid = (ObjUser["ycfid"] == null) ? string.Empty : ObjUser["ycfid"].ToString();
            Data2.MaternityBasicRecord jbzl = DataAccess.CaseFileRepository.GetModel(yhid, ycfid);
            if (jbzl == null)
            {
                jbzl = new Data2.MaternityBasicRecord();
                jbzl.yhid = ObjUser["yhid"].ToString();
                jbzl.ycfid = JDBGeneral.JImportData.GetTableid(ObjUser["dwid"].ToString());
                jbzl.zt = 0;
                jbzl.dwid = ObjUser["dwid"].ToString(); jbzl.jd = true;
                jbzl.ycfbh = jbzlYcfbh();
            }
            jbzlWriteModel(ObjPerson, ObjPregnancy, jbzl);//此处不对档案编号进行重新修改
            return jbzl;
        }
        /// <summary>
        /// Overlays posted form values onto model: a key absent from the request keeps the model's
        /// value, while a key sent as an empty string overwrites it. Numeric and date conversions
        /// throw on bad text.
        /// </summary>
        public void jbzlWriteModel(Data2.MaternityBasicRecord model)
        {
            model.kh = requst["kh"] == null ? model.kh : System.Convert.ToString(requst["kh"]);
            model.xm = requst["xm"] == null ? model.xm.Trim(' ') : System.Convert.ToString(requst["xm"]).Trim(' ');
            model.lxdh = requst["lxdh"] == null ? model.lxdh : System.Convert.ToString(requst["lxdh"]);
            model.yc = requst["yc"] == null ? model.yc : System.Convert.ToByte(requst["yc"]);
            model.cc = requst["cc"] == null ? model.cc : System.Convert.ToByte(requst["cc"]);

            model.sfz_lx = requst["sfz_lx"] == null ? model.sfz_lx : System.Convert.ToString(requst["sfz_lx"]);
            model.sfz_hm = requst["sfz_hm"] == null ? model.sfz_hm : System.Convert.ToString(requst["sfz_hm"]);
            // An ID number without a type gets the type 居民身份证 (resident ID card).
            if (string.IsNullOrEmpty(model.sfz_lx) && !string.IsNullOrEmpty(model.sfz_hm)) { model.sfz_lx = "居民身份证"; }
            model.csrq = requst["csrq"] == null ? model.csrq : JString.GMTToLocal(requst["csrq"]);
            model.nl = requst["nl"] == null ? model.nl : System.Convert.ToByte(requst["nl"]);
            model.dqfl = requst["dqfl"] == null ? model.dqfl : System.Convert.ToString(requst["dqfl"]);
            model.hkfl = requst["hkfl"] == null ? model.hkfl : System.Convert.ToString(requst["hkfl"]);
            model.hkfl_yf= requst["hkfl_yf"] == null ? model.hkfl_yf : System.Convert.ToByte(requst["hkfl_yf"]);
            model.cxfl = requst["cxfl"] == null ? model.cxfl : System.Convert.ToString(requst["cxfl"]);
            model.czfl = requst["czfl"] == null ? model.czfl : System.Convert.ToString(requst["czfl"]);
            model.hjfl = requst["hjfl"] == null ? model.hjfl : System.Convert.ToString(requst["hjfl"]);
            model.djny_n = requst["djny_n"] == null ? model.djny_n : System.Convert.ToString(requst["djny_n"]);
            model.djny_y = requst["djny_y"] == null ? model.djny_y : System.Convert.ToString(requst["djny_y"]);
            model.mz = requst["mz"] == null ? model.mz : System.Convert.ToString(requst["mz"]);
            model.whcd = requst["whcd"] == null ? model.whcd : System.Convert.ToString(requst["whcd"]);
            model.hyzk = requst["hyzk"] == null ? model.hyzk : System.Convert.ToString(requst["hyzk"]);
            model.hl = requst["hl"] == null ? model.hl : System.Convert.ToDouble(requst["hl"]);
            model.gj = requst["gj"] == null ? model.gj : System.Convert.ToString(requst["gj"]);
            model.zy = requst["zy"] == null ? model.zy : System.Convert.ToString(requst["zy"]);
            model.gz = requst["gz"] == null ? model.gz : System.Convert.ToString(requst["gz"]);
            model.gzdw = requst["gzdw"] == null ? model.gzdw : System.Convert.ToString(requst["gzdw"]);
            model.rsfs = requst["rsfs"] == null ? model.rsfs : System.Convert.ToString(requst["rsfs"]);
            model.mcyj = requst["mcyj"] == null ? model.mcyj : JString.GMTToLocal(requst["mcyj"]);
            model.ycq = requst["ycq"] == null ? model.ycq : JString.GMTToLocal(requst["ycq"]);
            model.jdrq = requst["jdrq"] == null ? model.jdrq : JString.GMTToLocal(requst["jdrq"]);
            model.jdyz = requst["jdyz"] == null ? model.jdyz : System.Convert.ToString(requst["jdyz"]);
            // jdyz2 holds the weeks before '+', e.g. "12+3" gives 12.
            if (!string.IsNullOrEmpty(model.jdyz)) { model.jdyz2 = System.Convert.ToInt32(model.jdyz.Split('+')[0]); }
            model.jdyyid = requst["jdyyid"] == null ? model.jdyyid : System.Convert.ToString(requst["jdyyid"]);
            // The hospital name is looked up from jdyyid in the unit table, falling back to the
            // operator's unit name. An empty jdyyid is replaced by the operator's unit id and
            // name.
            Data2.UnitCode gsd = DataAccess.OrgUnitLogic.GetModel(this.currentOperator.yhid, model.jdyyid);
            if (gsd != null) { model.jdyy = gsd.mc; } else { model.jdyy = this.currentOperator.dwmc; }
            if (string.IsNullOrEmpty(model.jdyyid)) { model.jdyyid = currentOperator.dwid; model.jdyy = currentOperator.dwmc; }

            // When jdysid is posted, the doctor name comes from the staff table or else the
            // operator's name; an empty posted jdysid leaves jdys unchanged. When jdysid is not
            // posted at all, the operator becomes the building doctor.
            if (requst["jdysid"] != null) { model.jdysid = requst["jdysid"]; Data2.StaffCode gsr = DataAccess.StaffCodeLogic.GetModel(currentOperator.yhid, requst["jdysid"]); string xm = currentOperator.xm; if (gsr != null) { xm = gsr.xm; } model.jdys = string.IsNullOrEmpty(requst["jdysid"]) ? model.jdys : xm; }
            else { model.jdysid = currentOperator.ryid; model.jdys = currentOperator.xm; }

            string hkdq_bh = requst["hkdz_arrdqid"] == null ? model.hkdz_arrdqid : System.Convert.ToString(requst["hkdz_arrdqid"]);
            // The address code is resolved to a region id and then a region record. Region id,
            // full code and display name are overwritten only when that record is found; otherwise
            // the stored values remain.
            string dqid = DataAccess.AdminRegionLogic.GetDqid(hkdq_bh); Data2.AdminRegion dq = DataAccess.AdminRegionLogic.GetModel(currentOperator.yhid, dqid);
            if (dq != null) { model.hkdz_arrdqid = dq.arrdqid; model.hkdz_dqid = dq.dqid; model.hkdz_dqfhmc = dq.dqfhmc; }
            model.hkdz_mx = requst["hkdz_mx"] == null ? model.hkdz_mx : System.Convert.ToString(requst["hkdz_mx"]);
            string jtzz_bh = requst["jtzz_arrdqid"] == null ? model.jtzz_arrdqid : System.Convert.ToString(requst["jtzz_arrdqid"]);
            dqid = DataAccess.AdminRegionLogic.GetDqid(jtzz_bh);
            dq = DataAccess.AdminRegionLogic.GetModel(currentOperator.yhid, dqid);
            if (dq != null) { model.jtzz_arrdqid = dq.arrdqid; model.jtzz_dqid = dq.dqid; model.jtzz_dqfhmc = dq.dqfhmc; }
            model.jtzz_mx = requst["jtzz_mx"] == null ? model.jtzz_mx : System.Convert.ToString(requst["jtzz_mx"]);
            #region 工商地的赋值考虑与其他接口统一，放在DataAccess.CaseFileRepository.jbzlGsdWrite方法中
            DataAccess.CaseFileRepository.jbzlGsdWrite(model, this.currentOperator);
            #endregion
            // Every write clears all these status flags, including ja, so callers that need any of
            // them set must set them after this call.
            model.zz = false; model.sbsc = false; model.gwycf = false; model.ckdj = false; model.zzrc = false; model.ycfsw = false; model.ja = false;

            model.bz = requst["bz"] == null ? model.bz : System.Convert.ToString(requst["bz"]);
            model.last_modified = System.DateTime.Now;
        }
    }
}
