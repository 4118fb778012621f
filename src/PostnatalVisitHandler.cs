/*
 * Handles the postnatal visit form for a mother and her newborns, covering form start-up, save,
 * delete and list search. Each public method reads its inputs from the HttpRequest held by the
 * instance and checks the operator's permission with bLoginCzy.AppCheckOperator, except the form
 * start-up. It then either builds JSON or queues SQL statements. Save and delete collect data SQL
 * in one ArrayList, which runs in a single transaction, and log SQL in a second list, which runs
 * afterwards on a background task. Every method writes its outcome into the shared strCode, strMsg
 * and _json fields and wraps them with JString.CallBackCode. Because of this, an instance serves
 * one call.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Data;
using System.Threading.Tasks;
using System.Web;
using Data2;
using DataAccess;
using JGeneral;
using JDBGeneral;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace AppYcf
{
    /// <summary>
    /// Keeps per-request state in fields, so a fresh instance is expected for each call; the fields
    /// strCode, strMsg and _json are written by whichever public method runs.
    /// </summary>
    public class PostnatalVisitHandler
    {
        //声明变量
        loginCzy Czy;
        /// <summary>
        /// Source of every input value; methods index it by key and treat a null result as "not
        /// sent".
        /// </summary>
        HttpRequest requst;

        /// <summary>
        /// Status code returned to the caller; the constructor sets it to StatusCode._400, and only
        /// success paths raise it to StatusCode._200.
        /// </summary>
        string strCode = string.Empty;
        /// <summary>
        /// Message returned to the caller; save uses an empty value as the signal that no
        /// validation rule failed, so anything written here before the transaction stops the
        /// commit.
        /// </summary>
        string strMsg = string.Empty;

        /// <summary>
        /// Holds the data payload; CallBackCode receives it with trailing commas trimmed, and it
        /// stays empty on failure paths.
        /// </summary>
        StringBuilder _json = new StringBuilder();

        /// <summary>
        /// Uses the operator object passed in when there is one, otherwise loads it from the
        /// request's czyid and czy_ksid values; strCode starts at 400 so any early exit reports
        /// failure.
        /// </summary>
        public PostnatalVisitHandler(HttpRequest res, object _Czy)
        {
            this.requst = res;
            this.strCode = StatusCode._400;
            this.strMsg = string.Empty;
            if (_Czy != null)
            {
                // The cast assumes the caller passed a loginCzy; any other type throws here,
                // outside the try blocks of the methods.
                this.Czy = (loginCzy)_Czy;
            }
            else
            {
                this.Czy = bLoginCzy.LoadCzy(requst["czyid"], requst["czy_ksid"]);
            }
        }

        /// <summary>
        /// SQL字符串转义
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal, for
            // example O'Neil becomes O''Neil; null is returned unchanged.
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// 孕妇访视初始化表单
        /// </summary>
        /// <returns></returns>
        public string ycfChfsInit()
        {
            //返回字符串
            try
            {
                //声明变量
                string strObjEtid = string.Empty;

                // Final payload: objEtid, objFsid, sfxx, cffs, xsefs, ckid and editObj; the save
                // method later reads objEtid and the per-newborn fsid keys back from the request.
                JObject objParams = new JObject();
                JObject jo_sfxx = new JObject();
                JObject jo_cffs = new JObject();
                // Maps the mother's visit key "fsid" and one "fsid"+etid key per newborn to
                // existing visit ids, so the client can post them back for save to find the same
                // records.
                JObject objFsid = new JObject();

                JObject jo_return = new JObject();
                JArray ja_xsefs = new JArray();

                // Both values come straight from the request; ckid selects the delivery and
                // admission records, and fsid selects an existing visit if there is one.
                string ckid = requst["ckid"];
                string fsid = requst["fsid"];

                //产后访视

                #region 获取初始化的数据有则返回，无则创建

                //获取模型数据
                DeliveryRecord ModelFmdj = bSjycfckfmdj.GetModel(Czy.yhid, ckid);
                // The admission record is read unconditionally, and its daid, jzkh, patientid, cy
                // and ckid are used below whenever a delivery record exists.
                AdmissionRecord ModelRydj = AdmissionRecordLogic.GetModel(Czy.yhid, ckid);

                PatientInfo ModelGrxx = new PatientInfo();

                // With no delivery record the method only sets a message and returns the 400 code
                // with empty data.
                if (ModelFmdj != null)
                {
                    ModelGrxx = PersonRecordRepository.GetModel(Czy.yhid, ModelFmdj.grid);

                    jo_return.Add("ckid", ModelFmdj.ckid);
                    jo_return.Add("grid", ModelFmdj.grid);
                    jo_return.Add("fsid", fsid);
                    jo_return.Add("ckdj", true);

                    jo_return.Add("daid", ModelRydj.daid);
                    // ycfid is filled from the same daid as daid itself.
                    jo_return.Add("ycfid", ModelRydj.daid);
                    jo_return.Add("jzkh", ModelRydj.jzkh);
                    jo_return.Add("patientid", ModelRydj.patientid);


                    #region 产妇访视表单数据查询

                    PrenatalPrescriptionMode ModelCffs = bSjycfchfscffs.GetModel(Czy.yhid, fsid);
                    // Two reads of the same fsid: ModelCffs supplies typed fields such as gg, zz
                    // and the dates, and ModelCffsYw is serialized whole to become the cffs form
                    // object.
                    PrenatalPrescriptionMode ModelCffsYw = bSjycfchfscffs.GetModelYw(Czy.yhid, fsid);

                    // Seeds fmsj for the new-visit case; in the existing-visit case jo_cffs is
                    // replaced below, so this entry does not survive there.
                    jo_cffs.Add("fmsj", ModelFmdj.fmsj);

                    //获取产妇访视表单数据
                    if (ModelCffs != null)
                    {
                        // Takes the id from the stored record, which is the id later used to find
                        // the newborn visits through mq_fsid.
                        fsid = ModelCffs.fsid;
                        objFsid.Add("fsid", fsid);

                        jo_cffs = JObject.Parse(JsonHelper.SerializeObject(ModelCffsYw));
                        // A gg equal to the library's default byte means "not entered" and is
                        // shown as an empty string rather than the number.
                        jo_cffs["gg"] = (ModelCffs.gg == eroStandComm.DefaultValue.DefaultValueForByte ? "" : ModelCffs.gg.ToString());
                        // chts reuses the stored sfsd, which chfsWriteModel computed as whole days
                        // between delivery and visit.
                        jo_cffs.Add("chts", ModelCffsYw.sfsd);
                        // Converts the boolean zz into the same 是/否 strings the save method
                        // expects back in the request.
                        jo_cffs["zz"] = (ModelCffs.zz ? "是" : "否");


                        jo_sfxx.Add("sffs", ModelCffs.sffs);
                        jo_sfxx.Add("sfrq", ModelCffs.sfrq);
                        jo_sfxx.Add("fsyyid", ModelCffs.fsyyid);
                        jo_sfxx.Add("fsysid", ModelCffs.fsysid);
                        jo_sfxx.Add("yyrq", ModelCffs.yyrq);
                        jo_sfxx.Add("jc42", ModelCffs.ch42);
                        // DayOfWeek formatted with "d" gives its numeric value, Sunday 0 through
                        // Saturday 6, which is then parsed to an int for yyrq_xqi.
                        jo_sfxx.Add("yyrq_xqi", Convert.ToInt32(ModelCffs.yyrq.DayOfWeek.ToString("d")));

                        AppPhoto.sj_photo_img sj_photo_img = new AppPhoto.sj_photo_img(requst, Czy);
                        // Loads the images stored for this visit under the sj_ycf_chfs table key
                        // so the form can show them.
                        JArray fileList = sj_photo_img.sfdjImageList("sj_ycf_chfs", ModelCffs.fsid, "");
                        jo_sfxx.Add("fileList", fileList);
                    }
                    else
                    {
                        //计算产后天数
                        TimeSpan ts = DateTime.Now - ModelFmdj.fmsj;
                        // Whole days only; a delivery 41 days and 23 hours ago counts as 41 days,
                        // so jc42 below is not yet set.
                        int days = ts.Days;

                        // The next appointment is one month ahead when the admission's cy flag is
                        // set, otherwise the next day.
                        DateTime nextFsrq = ModelRydj.cy ? DateTime.Now.AddMonths(1) : DateTime.Now.AddDays(1);//暂稳不修改时间

                        // Flags the 42-day check when at least 42 full days have passed since
                        // delivery; below that jc42 is simply absent from sfxx.
                        if (days >= 42)
                        {
                            jo_sfxx.Add("jc42", true);
                        }

                        // "临床" is chosen only when cy is false and at most 20 days have passed;
                        // for example cy false and 10 days gives "临床", while cy true or 21 days
                        // gives "复诊".
                        jo_sfxx.Add("sffs", (!ModelRydj.cy && days <= 20 ? "临床" : "复诊"));
                        jo_sfxx.Add("sfrq", DateTime.Now);
                        // A new visit defaults to the operator's own unit and person as the
                        // visiting hospital and doctor.
                        jo_sfxx.Add("fsyyid", Czy.dwid);
                        jo_sfxx.Add("fsysid", Czy.ryid);
                        jo_sfxx.Add("yyrq", nextFsrq);
                        jo_sfxx.Add("yyrq_xqi", Convert.ToInt32(nextFsrq.DayOfWeek.ToString("d")));

                        jo_cffs.Add("chts", days); //产后天数

                        //产妇检查
                        jo_cffs.Add("rt", "凸"); //乳头
                        jo_cffs.Add("rz", "多"); //乳汁
                        jo_cffs.Add("rfhz", "无"); //乳房肿
                        jo_cffs.Add("rf", "正常"); //乳房

                        jo_cffs.Add("zgfj", "佳"); //腹直肌分离

                        // The perineum wound default depends on the delivery record's hyqk: "完整"
                        // selects "无伤口", any other value selects "未见异常".
                        if (ModelFmdj.hyqk == "完整")
                        {
                            jo_cffs.Add("hysk", "无伤口"); //会阴伤口
                        }
                        else
                        {
                            jo_cffs.Add("hysk", "未见异常"); //会阴伤口
                        }

                        // fmfs containing the substring 剖宫产 anywhere selects "无伤口" for the
                        // abdominal wound; fmfs is dereferenced, so a null fmfs throws into the
                        // outer catch.
                        if (ModelFmdj.fmfs.IndexOf("剖宫产") > -1)
                        {
                            jo_cffs.Add("fbsk", "无伤口"); //腹部伤口
                        }
                        else
                        {
                            jo_cffs.Add("fbsk", "未见异常"); //腹部伤口
                        }

                        // Same pattern keyed on gjls being exactly "有".
                        if (ModelFmdj.gjls == "有")
                        {
                            jo_cffs.Add("gjsk", "无伤口");
                        }
                        else
                        {
                            jo_cffs.Add("gjsk", "未见异常");
                        }

                        jo_cffs.Add("el", "无"); //恶露
                        jo_cffs.Add("db", "正常"); //大便
                        jo_cffs.Add("xb", "正常"); //小便

                        jo_cffs.Add("xlqk", "病人心态良好，未发现有异常情况"); //心理状况


                        jo_cffs.Add("bqzd", "产后医疗照顾和检查"); //病情诊断
                        jo_cffs.Add("yszd", "个人卫生,心理,营养指导,母乳喂养,新生儿护理与喂养"); //医生指导
                        jo_cffs.Add("zz", "否"); //转诊情况
                        jo_cffs.Add("bzsm", "未见异常"); //备注说明

                    }
                    #endregion

                    #region 新生儿访视表单数据查询

                    // Finds the newborns registered on this admission; ckid is concatenated
                    // unescaped, while fsid below goes through EscapeSql.
                    string etRySearchWhere = " and ckid='" + ModelRydj.ckid + "'";
                    List<NewbornRecord> etRyList = bSjycfckxsedj.GetModelFilter(Czy.yhid, etRySearchWhere);
                    if (etRyList.Count > 0)
                    {
                        // Newborn visits are linked to the mother's visit through mq_fsid, so this
                        // finds the newborn visits already saved for this fsid.
                        string etWhere = " and mq_fsid='" + EscapeSql(fsid) + "'";
                        List<FollowUpRecord> chfsList = bSjetxsechfs.GetModelFilter(Czy.yhid, etWhere);
                        // If any newborn visit exists, only those are shown; otherwise every
                        // registered newborn gets a fresh default block. A newborn without a saved
                        // visit is therefore not added when others already have one.
                        if (chfsList.Count > 0)
                        {
                            foreach (FollowUpRecord etMode in chfsList)
                            {
                                // The registration record only provides the name; when it is
                                // missing the name falls back to "新生儿".
                                NewbornRecord etModel = bSjycfckxsedj.GetModel(Czy.yhid, etMode.etid);
                                // Builds a comma-list with a trailing comma, for example "A,B,"
                                // for two newborns; save splits this same string.
                                strObjEtid += etMode.etid + ",";
                                // Stores the existing visit id under "fsid"+etid, the exact key
                                // save reads back as requst["fsid" + et].
                                objFsid.Add("fsid" + etMode.etid, etMode.fsid);

                                // Each field name is suffixed with the newborn's etid so that
                                // several newborns can share one flat form without their keys
                                // colliding.
                                JObject itemObj = bSjetxsechfs.GetModelObj(etMode);
                                itemObj.Add("xm", etModel != null ? etModel.xm : "新生儿");
                                itemObj.Add("key", etMode.etid);

                                // These count fields are passed through JString.DefulteValue
                                // before being sent to the form.
                                itemObj["xb_cs" + etMode.etid] = JString.DefulteValue(etMode.xb_cs);
                                itemObj["db_cs" + etMode.etid] = JString.DefulteValue(etMode.db_cs);
                                itemObj["cn_liang" + etMode.etid] = JString.DefulteValue(etMode.cn_liang);
                                itemObj["cl_cs" + etMode.etid] = JString.DefulteValue(etMode.cl_cs);
                                // Same 是/否 mapping as the mother's zz, keyed per newborn.
                                itemObj["zz" + etMode.etid] = (etMode.zz ? "是" : "否");

                                ja_xsefs.Add(itemObj);
                            }
                        }
                        else
                        {
                            foreach (NewbornRecord etModel in etRyList)
                            {
                                // No visit exists yet, so no "fsid"+etid entry is added, and save
                                // will create a new newborn visit for this etid.
                                strObjEtid += etModel.etid + ",";

                                JObject itemObj = new JObject();

                                itemObj.Add("xm", etModel.xm);
                                itemObj.Add("cssj", etModel.cssj);
                                itemObj.Add("etid", etModel.etid);

                                // Default newborn findings, each key suffixed with etid as in the
                                // existing-visit branch.
                                itemObj.Add("hd" + etModel.etid, "无黄疸");
                                itemObj.Add("qx" + etModel.etid, "正常");
                                itemObj.Add("ms" + etModel.etid, "红润");
                                itemObj.Add("yan" + etModel.etid, "未见异常");
                                itemObj.Add("sz" + etModel.etid, "未见异常");
                                itemObj.Add("er" + etModel.etid, "未见异常");
                                itemObj.Add("jbbk" + etModel.etid, "未见异常");
                                itemObj.Add("bi" + etModel.etid, "未见异常");
                                itemObj.Add("pf" + etModel.etid, "未见异常");
                                itemObj.Add("kq" + etModel.etid, "未见异常");
                                itemObj.Add("gm" + etModel.etid, "未见异常");
                                itemObj.Add("xftz" + etModel.etid, "未见异常");

                                itemObj.Add("wszq" + etModel.etid, "未见异常");
                                itemObj.Add("fbcz" + etModel.etid, "未见异常");
                                itemObj.Add("jz" + etModel.etid, "未见异常");
                                itemObj.Add("jd" + etModel.etid, "未见异常");
                                itemObj.Add("jb" + etModel.etid, "未见异常");
                                itemObj.Add("th" + etModel.etid, "未见异常");
                                itemObj.Add("sm" + etModel.etid, "未见异常");
                                itemObj.Add("db_s" + etModel.etid, "未见异常");
                                itemObj.Add("db_xz" + etModel.etid, "糊");
                                itemObj.Add("ekc" + etModel.etid, "无");
                                itemObj.Add("ot" + etModel.etid, "无");
                                itemObj.Add("wyfs" + etModel.etid, "母乳喂养");
                                itemObj.Add("xsedn" + etModel.etid, "无");
                                itemObj.Add("clyj" + etModel.etid, "喂养指导母乳喂养,护理指导,疾病预防指导");
                                itemObj.Add("zz" + etModel.etid, "否");

                                ja_xsefs.Add(itemObj);
                            }
                        }

                    }
                    #endregion


                    // objEtid and objFsid are round-tripped by the client and drive which newborn
                    // visits save creates or updates.
                    objParams.Add("objEtid", strObjEtid);
                    objParams.Add("objFsid", objFsid);
                    objParams.Add("sfxx", jo_sfxx);         //产妇随访信息
                    objParams.Add("cffs", jo_cffs);         //产妇访视信息
                    objParams.Add("xsefs", ja_xsefs);       //新生儿信息
                    objParams.Add("ckid", ckid);

                    // editObj holds the ids the client needs to identify the record it is editing;
                    // ckdj is always true here because this branch runs only when a delivery
                    // record exists.
                    objParams.Add("editObj", jo_return);    //编辑结构


                    strCode = StatusCode._200;
                    strMsg = "数据读取成功";
                    // The payload is appended only after all lookups succeed; any exception skips
                    // it and leaves the 400 code.
                    _json.Append(JsonHelper.SerializeObject(objParams));
                }
                else
                {
                    strMsg = "还没有分娩登记信息";
                }

                #endregion
            }
            catch (Exception ex)
            {
                // Exceptions become the message via JString.ReplaceAll, and the code stays at 400.
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            // Every outcome goes through the same CallBackCode envelope, with "data" as the
            // payload key.
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        /// <summary>
        /// 孕妇访视保存
        /// </summary>
        /// <returns></returns>
        public string ycfChfsSaveCallBack()
        {
            //返回字符串
            try
            {
                //声明新建的ArrayList
                ArrayList List = new ArrayList();
                // List holds data statements run together in one transaction; ListRz holds log
                // statements run later and separately, so a log failure cannot roll back the data.
                ArrayList ListRz = new ArrayList();

                // The operator needs the "add" right on sj_ycf_chfs_cffs for both new and edited
                // visits; on refusal the method relies on AppCheckOperator to fill strCode and
                // strMsg.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_chfs_cffs", "add", ref strCode, ref strMsg))
                {

                    // The admission record supplies grid, ckid, daid and fmrq for the mother's
                    // visit, and is passed whole to each newborn save.
                    AdmissionRecord rydj = AdmissionRecordLogic.GetModel(Czy.yhid, requst["ckid"]);

                    bool bl = false;
                    // bl comes back true when no visit matched the fsid and a new one was built,
                    // which decides between AddSql and UpdateSql below.
                    PrenatalPrescriptionMode chfsModel = chfsSave(rydj.grid, rydj.ckid, rydj.daid, rydj.fmrq, requst["fsid"], out bl);

                    //访视满42天自动提交结案
                    if ((chfsModel.sfrq - rydj.fmrq).Days >= 42)
                    {
                        // Set before the visit's insert or update SQL is generated below, so the
                        // flag is written with the same statement.
                        chfsModel.ch42 = true;

                        // The case record is looked up by daid, which chfsSave also stored on the
                        // visit as ycfid.
                        MaternityBasicRecord ycMode = CaseFileRepository.GetModel(Czy.yhid, rydj.daid);
                        if (ycMode != null)
                        {
                            // The log statement is built from the record before its ja fields are
                            // changed.
                            ListRz.Add(bRzsjycfjbzl.WrieteRzSql(ycMode, Czy, "edit", "产后42天访视提交"));

                            // Marks the case record closed; the delete method later refuses to
                            // remove visits from a closed record.
                            ycMode.ja = true;
                            ycMode.ja_sj = DateTime.Now;
                            List.Add(CaseFileRepository.UpdateSql(ycMode));

                            // The condition record is keyed by the case record's ycfid and gets
                            // the operator's identity and a fixed reason for the closure.
                            BasicConditionRecord ycqkMode = bSjycfjbqk.GetModel(Czy.yhid, ycMode.ycfid);
                            if (ycqkMode != null)
                            {
                                ListRz.Add(bRzsjycfjbqk.WrieteRzSql(ycqkMode, Czy, "edit", "产后42天访视提交"));

                                ycqkMode.ja_djczyid = Czy.ryid;
                                ycqkMode.ja_djczyxm = Czy.xm;
                                ycqkMode.ja_djdwid = Czy.dwid;
                                ycqkMode.ja_djdwmc = Czy.dwmc;

                                ycqkMode.ja_sm = "产后访视天数满足结案天数要求";
                                ycqkMode.ja_yy = "产后42天访视提交";

                                List.Add(bSjycfjbqk.UpdateSql(ycqkMode));
                            }

                        }

                    }


                    if (bl)
                    {
                        List.Add(bSjycfchfscffs.AddSql(chfsModel));
                        // Both new and changed mother visits are logged with the "edit" action.
                        ListRz.Add(bRzsjycfchfscffs.WrieteRzSql(chfsModel, Czy, "edit", "新建产妇访视"));
                    }
                    else
                    {
                        List.Add(bSjycfchfscffs.UpdateSql(chfsModel));

                        // The log for an update is built from a fresh read of the stored row, not
                        // from the changed model, and is skipped if that read finds nothing.
                        PrenatalPrescriptionMode chfsModelNew = bSjycfchfscffs.GetModel(Czy.yhid, requst["fsid"]);
                        if (chfsModelNew != null)
                        {
                            ListRz.Add(bRzsjycfchfscffs.WrieteRzSql(chfsModelNew, Czy, "edit", "产妇访视修改"));
                        }
                    }

                    //新生儿访视
                    string etid = requst["objEtid"];
                    if (!string.IsNullOrEmpty(etid))
                    {
                        FollowUpRecordHandler etChfs = new FollowUpRecordHandler(requst, Czy);
                        // The trailing comma leaves an empty last entry, which reaches GetModel
                        // and is passed over when it returns null.
                        string[] etList = etid.Split(',');
                        foreach (string et in etList)
                        {
                            NewbornRecord ckModel = bSjycfckxsedj.GetModel(Czy.yhid, et);
                            if (ckModel != null)
                            {
                                bool blet = false;
                                // The newborn's own visit id is read from "fsid"+etid, and the
                                // mother's fsid is passed in to link the two; blet tells insert
                                // from update, just as bl does.
                                FollowUpRecord etModel = etChfs.chfsSave(requst["fsid" + et], ckModel, rydj, chfsModel.fsid, out blet);

                                if (blet)
                                {
                                    List.Add(bSjetxsechfs.AddSql(etModel));
                                    ListRz.Add(bRzsjetxsechfs.WrieteRzSql(etModel, Czy, "add", "新建新生儿访视"));
                                }
                                else
                                {
                                    List.Add(bSjetxsechfs.UpdateSql(etModel));

                                    FollowUpRecord etModelNew = bSjetxsechfs.GetModel(Czy.yhid, etModel.fsid);
                                    if (etModelNew != null)
                                    {
                                        ListRz.Add(bRzsjetxsechfs.WrieteRzSql(etModel, Czy, "edit", "新生儿访视修改"));
                                    }
                                }
                            }
                        }
                    }

                    // Compare returns 0 or 1 when sfrq is equal to or later than now, so a visit
                    // date at or after the present moment is refused.
                    if (DateTime.Compare(chfsModel.sfrq, DateTime.Now) > -1)
                    {
                        strMsg = "访视时间不能大于当前时间";
                    }
                    else if (Czy.dwid != chfsModel.dwid)
                    {
                        strMsg = "非本单位数据不能修改";
                    }

                    //图片存储
                    if (string.IsNullOrEmpty(strMsg))
                    {
                        if (!string.IsNullOrEmpty(requst["fileList"]))
                        {
                            AppPhoto.sj_photo_img sj_photo_img = new AppPhoto.sj_photo_img(requst, Czy);
                            // sfdjImageParse is given List, so the image rows become part of the
                            // same transaction as the visit.
                            sj_photo_img.sfdjImageParse("CHFS", chfsModel.yhid, chfsModel.dwid, "sj_ycf_chfs", chfsModel.fsid, JArray.Parse(requst["fileList"]), Czy.xm, Czy.ryid, List);
                        }

                        // One transaction for the mother's visit, the newborn visits, the case
                        // closure and the images: all commit together or none do.
                        DbHelper.ExecuteSqlTran(List);
                        strCode = StatusCode._200;
                        strMsg = "数据提交成功";
                    }

                    // The log statements run regardless of whether the data transaction was
                    // attempted.
                    if (ListRz.Count > 0)
                    {
                        // The task is started without being awaited, so the response returns
                        // before the log is written; errors inside are recorded through
                        // bRzexcption and never reach the caller.
                        Task task = new Task(() =>
                        {
                            try
                            {
                                DbHelper.ExecuteSqlTran(ListRz);
                            }
                            catch (Exception ex)
                            {
                                bRzexcption.WriteExcption("ccjlSaveCallBack", ex, Czy);
                            }
                        });
                        task.Start();
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception from the transaction lands here; the success code and message are
                // only set after ExecuteSqlTran returns.
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            //返回字符串
            string returnStr = JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
            return returnStr;
        }
        /// <summary>
        /// 产妇访视保存公共方法
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="ckid"></param>
        /// <param name="ycfid"></param>
        /// <param name="fsid"></param>
        /// <returns></returns>
        public PrenatalPrescriptionMode chfsSave(string grid, string ckid, string ycfid, DateTime fmrq, string fsid, out bool b)
        {
            // b stays false when a stored visit matches fsid, and becomes true only on the branch
            // that builds a new one.
            b = false;
            PrenatalPrescriptionMode chfsModel = bSjycfchfscffs.GetModel(Czy.yhid, fsid);
            if (chfsModel == null)
            {
                chfsModel = new PrenatalPrescriptionMode();
                chfsModel.yhid = Czy.yhid;
                // A new id is generated from the operator's unit, so the request fsid is ignored
                // when nothing matches it.
                chfsModel.fsid = JDBGeneral.JImportData.GetTableid(Czy.dwid);
                chfsModel.grid = grid;
                chfsModel.ckid = ckid;
                chfsModel.ycfid = ycfid;
                chfsModel.dwid = Czy.dwid;
                // zt 0 marks a live record; delete sets it to 1.
                chfsModel.zt = 0;
                b = true;
            }
            // Both new and loaded models get the same request overlay, with fmrq used to compute
            // the day count.
            chfsWriteModel(chfsModel, fmrq);
            return chfsModel;
        }
        /// <summary>
        /// 写入产妇访视模型
        /// </summary>
        /// <param name="model"></param>
        public void chfsWriteModel(PrenatalPrescriptionMode model, DateTime fmsj)
        {

            // The visit date comes from sfrq, else from zdrq, else from the current time;
            // GMTToLocal converts the submitted text.
            if (!string.IsNullOrEmpty(requst["sfrq"]))
            {
                model.sfrq = (requst["sfrq"] == null || string.IsNullOrEmpty(requst["sfrq"])) ? model.sfrq : JString.GMTToLocal(requst["sfrq"]);
            }
            else if (!string.IsNullOrEmpty(requst["zdrq"]))
            {
                model.sfrq = (requst["zdrq"] == null || string.IsNullOrEmpty(requst["zdrq"])) ? model.sfrq : JString.GMTToLocal(requst["zdrq"]);
            }
            else
            {
                model.sfrq = DateTime.Now;
            }

            //计算产后天数
            TimeSpan ts = model.sfrq - fmsj;
            int days = ts.Days;
            model.sfsd = days.ToString();

            // Pattern for the string fields below: a missing key keeps the stored value, while a
            // key sent as an empty string overwrites it with empty.
            model.sffs = requst["sffs"] == null ? model.sffs : Convert.ToString(requst["sffs"]);
            // An empty visit type falls back to "复诊".
            if (string.IsNullOrEmpty(model.sffs))
            {
                model.sffs = "复诊";
            }
            // Boolean and number fields need a non-empty value to change; an unparsable value
            // throws a format exception that save turns into the message.
            model.cksf = (requst["cksf"] == null || string.IsNullOrEmpty(requst["cksf"])) ? model.cksf : Convert.ToBoolean(requst["cksf"]);

            model.tw = (requst["tw"] == null || string.IsNullOrEmpty(requst["tw"])) ? model.tw : Convert.ToDecimal(requst["tw"]);

            model.xy1 = (requst["xy1"] == null || string.IsNullOrEmpty(requst["xy1"])) ? model.xy1 : Convert.ToInt32(requst["xy1"]);
            model.xy2 = (requst["xy2"] == null || string.IsNullOrEmpty(requst["xy2"])) ? model.xy2 : Convert.ToInt32(requst["xy2"]);


            model.mb = (requst["mb"] == null || string.IsNullOrEmpty(requst["mb"])) ? model.mb : Convert.ToByte(requst["mb"]);

            model.rt = requst["rt"] == null ? model.rt : Convert.ToString(requst["rt"]);
            model.rz = requst["rz"] == null ? model.rz : Convert.ToString(requst["rz"]);
            model.rfhz = requst["rfhz"] == null ? model.rfhz : Convert.ToString(requst["rfhz"]);
            model.rf = requst["rf"] == null ? model.rf : Convert.ToString(requst["rf"]);
            model.rf_ycqk = requst["rf_ycqk"] == null ? model.rf_ycqk : Convert.ToString(requst["rf_ycqk"]);

            model.gg = (requst["gg"] == null || string.IsNullOrEmpty(requst["gg"])) ? model.gg : Convert.ToByte(requst["gg"]);

            model.zgfj = requst["zgfj"] == null ? model.zgfj : Convert.ToString(requst["zgfj"]);
            model.zgfj_ycqk = requst["zgfj_ycqk"] == null ? model.zgfj_ycqk : Convert.ToString(requst["zgfj_ycqk"]);

            model.hysk = requst["hysk"] == null ? model.hysk : Convert.ToString(requst["hysk"]);
            model.fbsk = requst["fbsk"] == null ? model.fbsk : Convert.ToString(requst["fbsk"]);
            model.gjsk = requst["gjsk"] == null ? model.gjsk : Convert.ToString(requst["gjsk"]);
            model.skbzsm = requst["skbzsm"] == null ? model.skbzsm : Convert.ToString(requst["skbzsm"]);

            model.el = requst["el"] == null ? model.el : Convert.ToString(requst["el"]);
            model.el_s = requst["el_s"] == null ? model.el_s : Convert.ToString(requst["el_s"]);
            model.el_liang = requst["el_liang"] == null ? model.el_liang : Convert.ToString(requst["el_liang"]);
            model.el_x = requst["el_x"] == null ? model.el_x : Convert.ToString(requst["el_x"]);
            model.el_ycqk = requst["el_ycqk"] == null ? model.el_ycqk : Convert.ToString(requst["el_ycqk"]);

            model.db = requst["db"] == null ? model.db : Convert.ToString(requst["db"]);
            model.xb = requst["xb"] == null ? model.xb : Convert.ToString(requst["xb"]);
            model.xlqk = requst["xlqk"] == null ? model.xlqk : Convert.ToString(requst["xlqk"]);

            StringBuilder jkqk = new StringBuilder();
            // Temperature bands: 39 or more adds the high-fever text, 37.3 up to below 39 adds the
            // low-fever text; for example 38.2 gives the low-fever text.
            if (model.tw >= Convert.ToDecimal(39))
            {
                jkqk.Append("有发热(高烧)症状，");
            }
            else if (model.tw >= Convert.ToDecimal(37.3))
            {
                jkqk.Append("有发热(低烧)症状，");
            }

            // Low blood pressure needs both xy1 below 90 and xy2 below 60, but high needs only
            // one, xy1 above 140 or xy2 above 90; for example 85/55 is low and 150/80 is high.
            if (model.xy1 < 90 && model.xy2 < 60)
            {
                jkqk.Append("低血压，");
            }
            else if (model.xy1 > 140 || model.xy2 > 90)
            {
                jkqk.Append("高血压，");
            }

            if (model.rfhz == "有")
            {
                jkqk.Append("乳房红肿，");
            }

            // Any of the three wounds marked "渗血" or "红肿" adds one shared wound text.
            if (model.hysk == "渗血" || model.hysk == "红肿" || model.fbsk == "渗血" || model.fbsk == "红肿" || model.gjsk == "渗血" || model.gjsk == "红肿")
            {
                jkqk.Append("伤口恢复欠佳，");
            }

            // When el is "有", el_s is appended as written unless it is "无", with no separator
            // after it.
            if (model.el == "有")
            {
                if (model.el_s != "无")
                {
                    jkqk.Append(model.el_s);
                }
            }

            // The built summary is used only when the request has no jkqk key; a sent jkqk, even
            // an empty one, replaces it.
            model.jkqk = requst["jkqk"] == null ? jkqk.ToString() : Convert.ToString(requst["jkqk"]);

            model.bqzd = requst["bqzd"] == null ? model.bqzd : Convert.ToString(requst["bqzd"]);
            // bjzd is read only when bqzd ends up empty.
            if (string.IsNullOrEmpty(model.bqzd))
            {
                model.bqzd = requst["bjzd"] == null ? model.bqzd : Convert.ToString(requst["bjzd"]);
            }

            model.yszd = requst["yszd"] == null ? model.yszd : Convert.ToString(requst["yszd"]);

            // Not kept from the stored model: any value other than exactly "是", including a
            // missing key, sets zz to false.
            model.zz = (requst["zz"] == "是" ? 1 : 0) == 1 ? true : false;

            model.zz_yy = requst["zz_yy"] == null ? model.zz_yy : Convert.ToString(requst["zz_yy"]);
            model.zz_jgmc = requst["zz_jgmc"] == null ? model.zz_jgmc : Convert.ToString(requst["zz_jgmc"]);
            model.zz_jgid = requst["zz_jgid"] == null ? model.zz_jgid : Convert.ToString(requst["zz_jgid"]);
            model.zz_ksmc = requst["zz_ksmc"] == null ? model.zz_ksmc : Convert.ToString(requst["zz_ksmc"]);
            model.zz_ksid = requst["zz_ksid"] == null ? model.zz_ksid : Convert.ToString(requst["zz_ksid"]);
            model.bzsm = requst["bzsm"] == null ? model.bzsm : Convert.ToString(requst["bzsm"]);

            model.fsyyid = requst["fsyyid"] == null ? model.fsyyid : Convert.ToString(requst["fsyyid"]);
            // An empty visiting hospital defaults to the operator's unit, and its name is then
            // copied from the unit lookup.
            if (string.IsNullOrEmpty(model.fsyyid))
            {
                model.fsyyid = Czy.dwid;
            }
            UnitCode fsyy = OrgUnitLogic.GetModel(Czy.yhid, model.fsyyid);
            if (fsyy != null)
            {
                model.fsyy = fsyy.mc;
            }

            model.fsysid = requst["fsysid"] == null ? model.fsysid : Convert.ToString(requst["fsysid"]);
            // When fsysid is empty it falls back to zdysid; the doctor's name is copied only if
            // the lookup finds a record.
            if (string.IsNullOrEmpty(model.fsysid))
            {
                model.fsysid = requst["zdysid"] == null ? model.fsysid : Convert.ToString(requst["zdysid"]);
            }

            StaffCode fsys = StaffCodeLogic.GetModel(Czy.yhid, model.fsysid);
            if (fsys != null)
            {
                model.fsys = fsys.xm;
            }

            model.yyrq = (requst["yyrq"] == null || string.IsNullOrEmpty(requst["yyrq"])) ? model.yyrq : JString.GMTToLocal(requst["yyrq"]);
            // yyrq_xqi is stored as the submitted text, not recomputed from yyrq.
            model.yyrq_xqi = requst["yyrq_xqi"] == null ? model.yyrq_xqi : Convert.ToString(requst["yyrq_xqi"]);

            // Stamped on every write, for both new and updated visits.
            model.last_modified = DateTime.Now;
        }

        /// <summary>
        /// 产妇访视删除
        /// </summary>
        public string chfsDeleteCallBack()
        {
            try
            {
                ArrayList List = new ArrayList();
                ArrayList ListRz = new ArrayList();

                // Requires the "delete" right on sj_ycf_chfs_cffs.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_chfs_cffs", "delete", ref strCode, ref strMsg))
                {
                    // Only the mother's visit fsid is needed; its newborn visits are found from it
                    // in chfsDelete.
                    PrenatalPrescriptionMode cffs = bSjycfchfscffs.GetModel(Czy.yhid, requst["fsid"]);
                    if (cffs == null)
                    {
                        strMsg = "没有找到对应的数据";
                    }
                    else
                    {
                        //孕妇模型
                        MaternityBasicRecord ycfModel = CaseFileRepository.GetModel(Czy.yhid, cffs.ycfid);
                        // The case record is found through the visit's ycfid; without it nothing
                        // is deleted.
                        if (ycfModel != null)
                        {
                            // The checks run in order, closed record, then author, then unit, and
                            // the first that fails sets the message and stops the delete.
                            if (ycfModel.ja)
                            {
                                strMsg = "已经结案的围产保健档案不允许进行数据删除操作";
                            }
                            else if (cffs.fsysid != Czy.ryid)
                            {
                                strMsg = "非录入人不能删除";
                            }
                            else if (cffs.fsyyid != Czy.dwid)
                            {
                                strMsg = "非本单位数据不能删除";
                            }
                            else
                            {
                                // Appends the statements for the mother's visit and its newborn
                                // visits to the same lists used below.
                                chfsDelete(cffs, List, ListRz);

                                #region
                                // Related entries are matched on the table name in dyb and the
                                // visit id in dybid, and each one is marked with zt 1 rather than
                                // removed.
                                List<VisitRecord> jzklist = bSjfybjjzjl.GetModelFilter(Czy.yhid, " and dyb='sj_ycf_chfs_cffs' and dybid='" + cffs.fsid + "'");
                                if (jzklist.Count > 0)
                                {
                                    foreach (VisitRecord jzk in jzklist)
                                    {
                                        ListRz.Add(bRzsjfybjjzjl.WrieteRzSql(jzk, Czy, "delete", "产后访视信息删除"));

                                        jzk.zt = 1;
                                        jzk.last_modified = DateTime.Now;
                                        List.Add(bSjfybjjzjl.UpdateSql(jzk));
                                    }
                                }

                                // The ExternalReport is looked up by the visit's fsid and is
                                // marked the same way.
                                ExternalReport jzkwy = bSjfybjjzjlwybg.GetModel(Czy.yhid, cffs.fsid);
                                if (jzkwy != null)
                                {
                                    ListRz.Add(bRzsjfybjjzjlwybg.WrieteRzSql(jzkwy, Czy, "delete", "产后访视信息删除"));

                                    jzkwy.zt = 1;
                                    jzkwy.last_modified = DateTime.Now;
                                    List.Add(bSjfybjjzjlwybg.UpdateSql(jzkwy));
                                }

                                #endregion

                                // All zt updates commit in one transaction; the log runs
                                // afterwards on its own background task.
                                DbHelper.ExecuteSqlTran(List);
                                strCode = StatusCode._200;
                                strMsg = "数据删除成功";

                                if (ListRz.Count > 0)
                                {
                                    Task task = new Task(() =>
                                    {
                                        try
                                        {
                                            DbHelper.ExecuteSqlTran(ListRz);
                                        }
                                        catch (Exception ex)
                                        {
                                            bRzexcption.WriteExcption("chfsDeleteCallBack", ex, Czy);
                                        }
                                    });
                                    task.Start();
                                }
                            }
                        }
                        else
                        {
                            strMsg = "没有找到对应的围产保健信息";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            //返回字符串
            string returnStr = JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
            return returnStr;
        }

        /// <summary>
        /// 产妇访视删除更改状态
        /// </summary>
        /// <param name="cffs"></param>
        /// <param name="List"></param>
        /// <param name="ListRz"></param>
        public void chfsDelete(PrenatalPrescriptionMode cffs, ArrayList List, ArrayList ListRz)
        {
            // The log statement is built before zt changes; the row itself stays in place and is
            // only marked with zt 1 through UpdateSql.
            ListRz.Add(bRzsjycfchfscffs.WrieteRzSql(cffs, Czy, "delete", "产后访视数据删除"));

            cffs.zt = 1;
            cffs.last_modified = DateTime.Now;
            List.Add(bSjycfchfscffs.UpdateSql(cffs));
            //修改子表信息
            List<FollowUpRecord> etfsList = bSjetxsechfs.GetModelFilter(Czy.yhid, " and mq_fsid='" + cffs.fsid + "'");
            if (etfsList.Count > 0)
            {
                foreach (FollowUpRecord etfs in etfsList)
                {
                    ListRz.Add(bRzsjetxsechfs.WrieteRzSql(etfs, Czy, "delete", "产后访视信息删除"));

                    etfs.zt = 1;
                    etfs.last_modified = DateTime.Now;
                    List.Add(bSjetxsechfs.UpdateSql(etfs));
                }
            }
        }

        /// <summary>
        /// 产后访视查询
        /// </summary>
        /// <returns></returns>
        public string chfsSearch()
        {
            //返回字符串
            try
            {

                // Requires the "browse" right; without it no query runs.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_chfs_cffs", "browse", ref strCode, ref strMsg))
                {
                    // Reads from the view vw_ycf_chfstz in the FreeServiceDatabase database.
                    string dbTable = DbHelper.FreeServiceDatabase + ".dbo.vw_ycf_chfstz";

                    //拼接搜索

                    StringBuilder csWhere = new StringBuilder();
                    //孕妇个人信息查询
                    if (!string.IsNullOrEmpty(requst["ycfbh"]))
                    {
                        csWhere.Append(" and ycfbh like '%" + EscapeSql(requst["ycfbh"]) + "%'");
                    }

                    if (!string.IsNullOrEmpty(requst["xm"]))
                    {
                        csWhere.Append(" and xm like '%" + EscapeSql(requst["xm"]) + "%'");
                    }

                    if (!string.IsNullOrEmpty(requst["sfz_hm"]))
                    {
                        csWhere.Append(" and sfz_hm like '%" + EscapeSql(requst["sfz_hm"]) + "%'");
                    }

                    if (!string.IsNullOrEmpty(requst["chfsStatus"]))
                    {
                        // chfsStatus is tested by substring, so one value can switch on several
                        // filters; for example "GWYCF,JC42" adds both gwycf='1' and ch42='1'.
                        if (requst["chfsStatus"].IndexOf("GWYCF") > -1)
                        {
                            csWhere.Append(" and gwycf='1'");
                        }
                        if (requst["chfsStatus"].IndexOf("WDJ") > -1)
                        {
                            csWhere.Append(" and jd='0'");
                        }
                        if (requst["chfsStatus"].IndexOf("JC42") > -1)
                        {
                            csWhere.Append(" and ch42='1'");
                        }
                    }

                    if (!string.IsNullOrEmpty(requst["sffs"]))
                    {
                        csWhere.Append(" and sffs ='" + EscapeSql(requst["sffs"]) + "'");
                    }

                    if (!string.IsNullOrEmpty(requst["fmfs"]))
                    {
                        csWhere.Append(" and fmfs ='" + EscapeSql(requst["fmfs"]) + "'");
                    }

                    //检索地区后台做判断
                    string dqid = EscapeSql(JString.ShorDqid(requst["dqid"]));
                    string dqlx = requst["dqlx"];
                    switch (dqlx)
                    {
                        case "hkdz":
                            csWhere.Append(" and hkdz_dqid like '" + dqid + "%'");
                            break;
                        case "jtzz":
                            csWhere.Append(" and jtzz_dqid like '" + dqid + "%'");
                            break;
                        case "xydz":
                            csWhere.Append(" and chxydz_dqid like '" + dqid + "%'");
                            break;
                        case "sfdz":
                            csWhere.Append(" and dqid like '" + dqid + "%'");
                            break;
                        case "or":
                            csWhere.Append(" and (dqid like '" + dqid + "%' or jtzz_dqid like '" + dqid + "%' or hkdz_dqid like '" + dqid + "%' or chxydz_dqid like '" + dqid + "%')");
                            break;
                        case "and":
                            csWhere.Append(" and (dqid like '" + dqid + "%' and jtzz_dqid like '" + dqid + "%' and hkdz_dqid like '" + dqid + "%' and chxydz_dqid like '" + dqid + "%')");
                            break;
                        default:
                            break;
                    }

                    if (!string.IsNullOrEmpty(requst["fmrq"]))
                    {
                        // fmrq is "start,end" with either side allowed to be empty; the end date
                        // is moved forward one day and compared with "<" so the whole end day is
                        // included.
                        string fmrq1 = requst["fmrq"].Split(',').Length >= 1 ? requst["fmrq"].Split(',')[0] : "";
                        string fmrq2 = requst["fmrq"].Split(',').Length >= 2 ? requst["fmrq"].Split(',')[1] : "";
                        if (!string.IsNullOrEmpty(fmrq1))
                        {
                            csWhere.Append(" and fmsj>='" + JString.GMTToLocal(fmrq1).ToString("yyyy-MM-dd") + "'");
                        }
                        if (!string.IsNullOrEmpty(fmrq2))
                        {
                            csWhere.Append(" and fmsj<'" + JString.GMTToLocal(fmrq2).AddDays(1).ToString("yyyy-MM-dd") + "'");
                        }
                    }

                    //分娩信息
                    if (!string.IsNullOrEmpty(requst["fmyz1"]))
                    {
                        // Bound values are compared as quoted literals against the view's columns.
                        csWhere.Append(" and fmyz2>='" + EscapeSql(requst["fmyz1"]) + "'");
                    }

                    if (!string.IsNullOrEmpty(requst["fmyz2"]))
                    {
                        csWhere.Append(" and fmyz2<='" + EscapeSql(requst["fmyz2"]) + "'");
                    }

                    if (!string.IsNullOrEmpty(requst["yc1"]))
                    {
                        csWhere.Append(" and yc>='" + EscapeSql(requst["yc1"]) + "'");
                    }

                    if (!string.IsNullOrEmpty(requst["yc2"]))
                    {
                        csWhere.Append(" and yc<='" + EscapeSql(requst["yc2"]) + "'");
                    }

                    if (!string.IsNullOrEmpty(requst["sfsd1"]))
                    {
                        csWhere.Append(" and sfsd>='" + EscapeSql(requst["sfsd1"]) + "'");
                    }

                    if (!string.IsNullOrEmpty(requst["sfsd2"]))
                    {
                        csWhere.Append(" and sfsd<='" + EscapeSql(requst["sfsd2"]) + "'");
                    }

                    if (!string.IsNullOrEmpty(requst["sfrq"]))
                    {
                        // Same "start,end" range handling as fmrq, applied to the visit date.
                        string sfrq1 = requst["sfrq"].Split(',').Length >= 1 ? requst["sfrq"].Split(',')[0] : "";
                        string sfrq2 = requst["sfrq"].Split(',').Length >= 2 ? requst["sfrq"].Split(',')[1] : "";
                        if (!string.IsNullOrEmpty(sfrq1))
                        {
                            csWhere.Append(" and sfrq>='" + JString.GMTToLocal(sfrq1).ToString("yyyy-MM-dd") + "'");
                        }
                        if (!string.IsNullOrEmpty(sfrq2))
                        {
                            csWhere.Append(" and sfrq<'" + JString.GMTToLocal(sfrq2).AddDays(1).ToString("yyyy-MM-dd") + "'");
                        }
                    }

                    // dwid narrows the results to visits made by that hospital through fsyyid.
                    if (!string.IsNullOrEmpty(requst["dwid"]))
                    {
                        csWhere.Append(" and fsyyid ='" + EscapeSql(requst["dwid"]) + "'");
                    }

                    // Newest visits first.
                    string strSql = "select * from " + dbTable + " where 1=1 " + csWhere.ToString() + " order by sfrq desc";

                    DataTable dt = DbHelper.Query(strSql).Tables[0];
                    dt.Dispose();

                    // Each row becomes a JObject so the newborn summary fields can be added to it.
                    JArray jaResult = JArray.Parse(JsonHelper.SerializeObject(dt));
                    //新生儿信息
                    foreach (JObject jo in jaResult)
                    {
                        string ycfid = jo["ycfid"].ToString();
                        string fsid = jo["fsid"].ToString();

                        // For every row the newborn visits are queried separately, matched on both
                        // the mother's record id and the visit id.
                        List<FollowUpRecord> etList = bSjetxsechfs.GetModelFilter(Czy.yhid, " and mq_daid='" + ycfid + "' and mq_fsid='" + fsid + "'");

                        string tz = string.Empty;
                        string sc = string.Empty;
                        string tw = string.Empty;
                        string hd = string.Empty;
                        string qx = string.Empty;
                        string ms = string.Empty;
                        string wyfs = string.Empty;
                        string zz = string.Empty;

                        foreach (FollowUpRecord et in etList)
                        {
                            // Values for several newborns are joined with "/", and the last slash
                            // is trimmed; for example two newborns give "3.2/3.4", and no newborns
                            // give an empty string.
                            tz += et.tz.ToString() + "/";
                            sc += et.sc.ToString() + "/";
                            tw += et.tw.ToString() + "/";
                            hd += et.hd.ToString() + "/";
                            qx += et.qx.ToString() + "/";
                            ms += et.ms.ToString() + "/";
                            wyfs += et.wyfs.ToString() + "/";
                            // zz is shown as "有" or "无" here, unlike the 是/否 used by the form.
                            zz += (et.zz ? "有" : "无") + "/";
                        }

                        jo.Add("xse_tz", tz.TrimEnd('/'));
                        jo.Add("xse_sc", sc.TrimEnd('/'));
                        jo.Add("xse_tw", tw.TrimEnd('/'));
                        jo.Add("xse_hd", hd.TrimEnd('/'));
                        jo.Add("xse_qx", qx.TrimEnd('/'));
                        jo.Add("xse_ms", ms.TrimEnd('/'));
                        jo.Add("xse_wyfs", wyfs.TrimEnd('/'));
                        jo.Add("xse_zz", zz.TrimEnd('/'));

                    }

                    //声明对象
                    JObject obj = new JObject();
                    // total is the number of rows returned, since the query has no paging.
                    obj.Add("total", jaResult.Count);
                    obj.Add("rows", jaResult);

                    _json.Append(JsonHelper.SerializeObject(obj));
                    strCode = StatusCode._200;
                    strMsg = "数据获取成功";
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            //返回字符串
            string returnStr = JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
            return returnStr;
        }


    }
}
