/*
 * Serves the prenatal screening and diagnosis endpoints. Each public method reads its inputs from
 * the HttpRequest kept at construction, checks the operator and the maternity file, reads or
 * writes through the repository classes and DbHelper, and returns one string from
 * JString.CallBackCode. All methods share the strCode, strMsg and _json fields: the code stays 400
 * until a success sets 200, and _json collects the payload. Saves and deletes queue SQL in one
 * list that runs as a transaction, then run a second list of log statements on a background Task.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using DataAccess;
using JDBGeneral;
using JGeneral;
using Data2;
using Newtonsoft.Json;
using eroStandComm;

namespace AppYcf
{
    public class ScreeningHandler
    {
        /// <summary>
        /// The operator. Its yhid, dwid, ryid and name fields scope every query and stamp every row
        /// this handler writes.
        /// </summary>
        Data2.loginCzy Czy;
        HttpRequest requst;
        /// <summary>
        /// Set to 400 in the constructor. Any path that never reaches a success assignment returns
        /// 400, including a refused permission check and a caught exception.
        /// </summary>
        string strCode = string.Empty;
        string strMsg = string.Empty;
        /// <summary>
        /// Payload buffer shared by every method and never cleared, so a second call on the same
        /// instance returns both payloads together. Fragments usually end with a comma, which the
        /// final TrimEnd removes.
        /// </summary>
        StringBuilder _json = new StringBuilder();
        /// <summary>
        /// Paging defaults. Page 1 with size 1500 covers rows 1 to 1500, which is what _ym1 and
        /// _ym2 start at. The search methods recompute the bounds from the request.
        /// </summary>
        int _pageCurrent = 1;
        int _pageSize = 1500;
        int _ym1 = 1;
        int _ym2 = 1500;
        public ScreeningHandler(System.Web.HttpRequest res, Object _Czy)
        {
            requst = res;
            strCode = StatusCode._400;
            strMsg = string.Empty;
            // A non-null operator object is cast and reused. With null, the operator is loaded
            // from the czyid and czy_ksid request fields, so those fields must then be present.
            if (_Czy != null)
            {
                Czy = (Data2.loginCzy)_Czy;
            }
            else
            {
                Czy = bLoginCzy.LoadCzy(requst["czyid"], requst["czy_ksid"]);
            }
        }

        /// <summary>
        /// Doubles every single quote so a value can sit inside a quoted SQL literal built by
        /// concatenation: O'Neil becomes O''Neil. Null is returned unchanged.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #region 产筛产诊数据加载 csczInit
        /// <summary>
        /// 产筛产诊数据加载 csczInit
        /// </summary>
        /// <returns></returns>
        public string csczInit()
        {
            try
            {
                // Three objects build the response. _modelWZ is the outer object; _model becomes
                // its cscz member (the stored record or a blank template); _modelbg becomes its
                // bgd member (the linked report or a default report).
                JObject _modelWZ = new JObject();
                JObject _modelbg = new JObject();
                JObject _model = new JObject();
                string type = requst["type"];
                string csid = requst["csid"];
                string jzid = string.Empty;
                // ycfid must name an existing maternity file. Otherwise nothing is appended and
                // the response carries the not-found message with code 400.
                Data2.MaternityBasicRecord _jzModel = CaseFileRepository.GetModel(Czy.yhid, requst["ycfid"]);
                if (_jzModel != null)
                {
                    // The person record is only needed to build a lab-order report below. The file
                    // is looked up again by its own ycfid for the basic-condition record.
                    Data2.PatientInfo _grModel = PersonRecordRepository.GetModel(Czy.yhid, _jzModel.grid);
                    Data2.BasicConditionRecord _jbqkModel = bSjycfjbqk.GetModel(Czy.yhid, _jzModel.ycfid);
                    // Only type "cs" selects screening wording. Any other value, including a
                    // missing type, selects the diagnosis category 产前诊断 and its title.
                    string zdlb_TS = type == "cs" ? "产前筛查" : "产前诊断";
                    string typeTsTitle = type == "cs" ? "筛查" : "诊断";
                    _modelWZ.Add("title", typeTsTitle);
                    _modelWZ.Add("ycfid", _jzModel.ycfid);
                    //判断什么时候有值得时候只加载
                    PrenatalMeasurement _csczModel = bSjycfcscz.GetModel(Czy.yhid, csid);
                    if (_csczModel != null)
                    {
                        _modelWZ.Add("csid", _csczModel.csid);
                        _model = JObject.Parse(JsonHelper.SerializeObject(_csczModel));
                        // Finds the visit that the save path created for this record. Its dyb is
                        // sj_ycf_cscz_ plus the type, so type "cs" searches sj_ycf_cscz_cs. Only
                        // active visits (zt=0) count, and the newest by jzrq wins. Returning its
                        // jzid lets the next save reuse that visit instead of creating another.
                        List<VisitRecord> filterList = bSjfybjjzjl.GetModelFilter(Czy.yhid, " and dyb='sj_ycf_cscz_" + SqlText(type) + "' and dybid='" + _csczModel.csid + "' and zt=0 order by jzrq desc ");
                        if (filterList.Count > 0)
                        {
                            // With no matching visit, jzid stays empty and the client sends it
                            // back empty. The save path then builds a new visit.
                            jzid = filterList[0].jzid;
                        }
                        // A record linked to a lab order takes its report from that order's visit.
                        // Every other dyb value is treated as an external report.
                        if (_csczModel.dyb == "sj_fybj_jzjl_hyjc")
                        {
                            LabOrderRecord yzModel = bSjfybjyzjlhyjc.GetModel(Czy.yhid, _csczModel.dybid);
                            if (yzModel != null)
                            {
                                VisitRecord _jz = bSjfybjjzjl.GetModel(Czy.yhid, yzModel.jzid);
                                if (_jz != null)
                                {
                                    // The report object comes from OrderRecordController.yzBgdObj
                                    // using the visit's card number. If the order or its visit is
                                    // missing, bgd stays empty and no dyb member is added.
                                    _modelbg = OrderRecordController.yzBgdObj(Czy, _grModel, _jz, "yzid", yzModel.yzid, _jz.jzkh);
                                    _modelWZ.Add("dyb", _csczModel.dyb);
                                }
                            }
                        }
                        else
                        {
                            // dyb is set before the lookup, so the client is pointed at the
                            // external report table even when no report row exists and the default
                            // below is sent.
                            _modelWZ.Add("dyb", "sj_fybj_jzjl_wybg");
                            ExternalReport model = bSjfybjjzjlwybg.GetModel(Czy.yhid, _csczModel.dybid);
                            if (model != null)
                            {
                                _modelbg = JObject.Parse(JsonHelper.SerializeObject(model));
                            }
                            else
                            {//增加一个默认数据
                                // Default report values match the new-record template, so the form
                                // always has a report. The operator is recorded as uploader, and
                                // the time is now.
                                _modelbg.Add("bgmc", zdlb_TS);
                                _modelbg.Add("bglx", "化验");
                                _modelbg.Add("bgjg", "未见异常");
                                _modelbg.Add("zdjl", "妊娠子宫超声检查");
                                _modelbg.Add("scysid", Czy.ryid);
                                _modelbg.Add("scyyid", Czy.dwid);
                                _modelbg.Add("scrq", DateTime.Now);
                            }
                        }
                    }
                    else
                    {
                        // A new record is always paired with the external report table and gets no
                        // csid member. The save path then treats it as an insert.
                        _modelWZ.Add("dyb", "sj_fybj_jzjl_wybg");
                        _model.Add("zdlb", zdlb_TS);
                        _model.Add("scrq", DateTime.Now);
                        string scsd = string.Empty;
                        int gestationalAge = 0;
                        string gja = string.Empty;
                        // scsd is computed from the file's mcyj value measured against the current
                        // time. Of GetYzNlYl's three outputs, only the third (gja) is stored here.
                        JString.GetYzNlYl("yz", _jzModel.mcyj, DateTime.Now, out scsd, out gestationalAge, out gja);
                        _model.Add("scsd", gja);
                        _model.Add("ybzt", "合格");
                        // Reference-range texts are pre-filled for the five risk items. When a
                        // request omits one of these _h fields on save, csczWriteModel also falls
                        // back to a fixed text.
                        _model.Add("fxl_21_h", "低风险＜1:500，临界风险1:500-1:270，高风险≥1:270");
                        _model.Add("fxl_18_h", "低风险＜1:1000，临界风险1:350-1:1000，高风险≥1:350");
                        _model.Add("fxl_13_h", "低风险＜1:1000，临界风险1:350-1:1000，高风险≥1:350");
                        _model.Add("fxl_ntd_h", "低风险＜2.5，高风险≥2.5");
                        _model.Add("fxl_nlz_h", "＜35岁");
                        _modelbg.Add("bgmc", zdlb_TS);
                        _modelbg.Add("bglx", "化验");
                        _modelbg.Add("bgjg", "未见异常");
                        _modelbg.Add("zdjl", "妊娠子宫超声检查");
                        _modelbg.Add("scysid", Czy.ryid);
                        _modelbg.Add("scyyid", Czy.dwid);
                        _modelbg.Add("scrq", DateTime.Now);
                    }
                    // title is added after both branches, so cscz carries it whether _model came
                    // from a stored record or the template.
                    _model.Add("title", typeTsTitle);
                    _modelWZ.Add("cscz", _model);
                    _modelWZ.Add("bgd", _modelbg);
                    _modelWZ.Add("jzid", jzid);
                    // The whole object is serialized once, without a trailing comma. The Trim(',')
                    // below removes commas at either end of the buffer.
                    _json.Append(JsonHelper.SerializeObject(_modelWZ));
                    strCode = StatusCode._200; strMsg = "数据提交成功";
                }
                else { strMsg = "没有找到对应的围产保健信息"; }
            }
            catch (Exception ex) { strMsg = JString.ReplaceAll(ex.Message.ToString()); }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().Trim(','));
        }
        #endregion

        #region 产筛产诊数据提交 csczSaveCallBack
        /// <summary>
        /// 产筛产诊数据提交 csczSaveCallBack
        /// </summary>
        /// <returns></returns>
        public string csczSaveCallBack()
        {
            try
            {
                // List holds the data statements that run in one transaction. ListRz holds log
                // statements that run afterwards on a background task, so a failing log does not
                // undo saved data.
                ArrayList List = new ArrayList();
                ArrayList ListRz = new ArrayList();
                string jzid = requst["jzid"];
                Data2.MaternityBasicRecord _jzModel = CaseFileRepository.GetModel(Czy.yhid, requst["ycfid"]);
                // isInsert records whether the screening record is new. It decides the new
                // identifiers, which log is queued, and whether an insert or an update statement
                // is built at the end.
                bool isInsert = false;
                // Requires the permit right on sj_ycf_cscz. On refusal, AppCheckOperator fills
                // strCode and strMsg through its ref parameters and nothing else runs.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_cscz", "permit", ref strCode, ref strMsg))
                {
                    if (_jzModel != null)
                    {
                        // A closed file sets strMsg but does not leave the method. The transaction
                        // below runs only while strMsg is empty, so this message is what stops the
                        // save.
                        if (_jzModel.ja)
                        {
                            strMsg = "已结案不能操作";
                        }
                        // Only the file's own unit (dwid) or its managing unit (gsdwid) may
                        // submit. Any other operator unit gets a message, and nothing is queued.
                        if (_jzModel.dwid != Czy.dwid && _jzModel.gsdwid != Czy.dwid)
                        {
                            strMsg = "非管理单位不能手工提交";
                        }
                        else
                        {
                            string csId = string.Empty;
                            string csIdValur = string.Empty;
                            #region 产筛产诊
                            // For an existing record, csIdValur starts as its dybid, so an
                            // existing external report can be found and updated below. For a new
                            // record it stays empty.
                            PrenatalMeasurement _csczModel = bSjycfcscz.GetModel(Czy.yhid, requst["csid"]);
                            if (_csczModel == null)
                            {
                                isInsert = true;
                            }
                            else
                            {
                                csIdValur = _csczModel.dybid;
                            }
                            #endregion
                            #region 检查结果
                            bool isInsertjz = false;
                            // jzid from the request names the visit from an earlier save, as
                            // returned by csczInit. When it is empty or unknown, a new visit is
                            // built, and only in that case is an order entry considered.
                            Data2.VisitRecord _jzModeljz = bSjfybjjzjl.GetModel(Czy.yhid, jzid);
                            if (_jzModeljz == null)
                            {
                                isInsertjz = true;
                                _jzModeljz = new VisitRecord();
                                _jzModeljz.yhid = Czy.yhid;
                                // The new visit's id comes from JImportData.GetTableid for the
                                // operator's unit, the same source used for every new id in this
                                // method.
                                _jzModeljz.jzid = JImportData.GetTableid(Czy.dwid);
                                _jzModeljz.dwid = Czy.dwid;
                                _jzModeljz.zt = 0;
                                _jzModeljz.grid = _jzModel.grid;
                                _jzModeljz.daid = _jzModel.ycfid;
                                _jzModeljz.patientid = string.IsNullOrEmpty(requst["patientid"]) ? "" : requst["patientid"];
                                _jzModeljz.ghid = string.IsNullOrEmpty(requst["ghid"]) ? "" : requst["ghid"];
                                // mkid defaults to 204 when the request omits it. It becomes the
                                // prefix of the visit number.
                                _jzModeljz.mkid = string.IsNullOrEmpty(requst["mkid"]) ? "204" : requst["mkid"];
                                //插入关联模块编号
                                string jzmkid = _jzModeljz.mkid + DateTime.Now.ToString("yyMMdd");
                                // A visit number is the module id, then a yyMMdd stamp, then a
                                // four-digit counter. The highest numeric jzdh among active visits
                                // with today's prefix P is incremented: if it is P0007, the new
                                // one is P0008. When GetSingle returns null, the number is P0001.
                                object MaxCount = DbHelper.GetSingle("select MAX(CONVERT(bigint,jzdh)) as num from " + DbHelper.FreeServiceDatabase + ".dbo.sj_fybj_jzjl where zt=0 and jzdh like '" + SqlText(jzmkid) + "%'");
                                if (MaxCount != null)
                                {
                                    long num = Convert.ToInt64(MaxCount);
                                    num++;
                                    _jzModeljz.jzdh = num.ToString();
                                }
                                else
                                {
                                    _jzModeljz.jzdh = jzmkid + "0001";
                                }
                                _jzModeljz.process = "已完成";
                                // The visit card number is the file's kh, or its ycfbh when kh is
                                // empty.
                                _jzModeljz.jzkh = (string.IsNullOrEmpty(_jzModel.kh) ? _jzModel.ycfbh : _jzModel.kh);
                                _jzModeljz.jzrq = DateTime.Now;
                                // Category and clinical advice are taken from the request here.
                                // dyb, dybid and zdjl are set again from the written record just
                                // before the visit insert is queued.
                                _jzModeljz.jzlb = requst["zdlb"];
                                _jzModeljz.jzyy = Czy.dwmc;
                                _jzModeljz.jzyyid = Czy.dwid;
                                _jzModeljz.jzysid = Czy.ryid;
                                _jzModeljz.jzys = Czy.xm;
                                _jzModeljz.jzksid = Czy.ksid;
                                _jzModeljz.jzksmc = Czy.ksmc;
                                _jzModeljz.zdysid = Czy.ryid;
                                _jzModeljz.zdys = Czy.xm;
                                _jzModeljz.zdksid = Czy.ksid;
                                _jzModeljz.zdksmc = Czy.ksmc;
                                _jzModeljz.zssm = requst["zdlb"];
                                _jzModeljz.zdjl = requst["lcjy"];
                                _jzModeljz.zdsj = DateTime.Now;
                                _jzModeljz.bssm = "未询问";
                                _jzModeljz.cbzd = "产前筛查 NOS";
                                _jzModeljz.wxyz = true;
                                _jzModeljz.wxcf = true;
                                _jzModeljz.last_modified = DateTime.Now;


                                #region 增加医嘱用于分析
                                // An order entry is created only together with a new visit. When
                                // yzid names an existing order, nothing is queued for it.
                                OrderRecord _yz = bSjfybjyzjl.GetModel(Czy.yhid, requst["yzid"]);
                                if (_yz == null)
                                {
                                    _yz = new OrderRecord();
                                    _yz.yhid = Czy.yhid;
                                    // The fixed yzid and order name depend only on whether zdlb
                                    // equals 产前筛查. Any other value, including none, gets the
                                    // second pair.
                                    _yz.yzid = (requst["zdlb"] == "产前筛查" ? "5101070000119111609332298545" : "5101070000120032604150299964");
                                    _yz.yzmc = (requst["zdlb"] == "产前筛查" ? "血清学产前筛查" : "产前医学诊断");
                                    _yz.sjid = JImportData.GetTableid(Czy.dwid);
                                    _yz.jzid = _jzModeljz.jzid;
                                    _yz.yzdh = "000000";
                                    _yz.sl = 1;
                                    _yz.free = false;
                                    _yz.xh = 0;
                                    _yz.process = "已完成";
                                    _yz.zt = 0;
                                    _yz.lrr = Czy.xm;
                                    _yz.lrrid = Czy.ryid;
                                    _yz.lrsj = DateTime.Now;
                                    _yz.dwid = Czy.dwid;
                                    _yz.dy = false;
                                    _yz.last_modified = DateTime.Now;
                                    // The order's insert and its log are only queued here. They
                                    // run with the rest of List in the transaction and with ListRz
                                    // on the background task.
                                    List.Add(bSjfybjyzjl.AddSql(_yz));
                                    ListRz.Add(bRzsjfybjyzjl.WrieteRzSql(_yz, Czy, "add", "产前筛查与诊断"));
                                }
                                #endregion
                            }
                            //外院报告
                            string bgtxt = requst["imgstr"];
                            // An external report is saved only when imgstr is non-empty. The
                            // lookup uses csIdValur, which is empty for a new screening record, so
                            // a new record always gets a new report.
                            if (!string.IsNullOrEmpty(bgtxt))
                            {
                                ExternalReportHandler wybg = new ExternalReportHandler(requst, Czy);
                                ExternalReport _wybgModel = bSjfybjjzjlwybg.GetModel(Czy.yhid, csIdValur);
                                bool isInsertwybg = false;
                                if (_wybgModel == null)
                                {
                                    isInsertwybg = true;
                                    _wybgModel = new ExternalReport();
                                    _wybgModel.yhid = Czy.yhid;
                                    _wybgModel.sjid = JImportData.GetTableid(Czy.dwid);
                                    // A new report takes its jzid, daid and grid from the visit,
                                    // which is either the one loaded from jzid or the one just
                                    // built.
                                    _wybgModel.jzid = _jzModeljz.jzid;
                                    _wybgModel.daid = _jzModeljz.daid;
                                    _wybgModel.grid = _jzModeljz.grid;
                                }
                                else
                                {
                                    //写入日志
                                    ListRz.Add(bRzsjfybjjzjlwybg.WrieteRzSql(_wybgModel, Czy, "add", "外院报告提交"));
                                }
                                // wybgSave receives the visit and the report before the insert or
                                // update statement is built, so the statement carries whatever it
                                // set on the model.
                                wybg.wybgSave(_jzModeljz, _wybgModel);
                                if (isInsertwybg)
                                {
                                    List.Add(bSjfybjjzjlwybg.AddSql(_wybgModel));
                                    ListRz.Add(bRzsjfybjjzjlwybg.WrieteRzSql(_wybgModel, Czy, "add", "外院报告提交"));
                                }
                                else
                                {
                                    List.Add(bSjfybjjzjlwybg.UpdateSql(_wybgModel));
                                }
                                // After a report is saved, csId and csIdValur name the report
                                // table and the report's sjid. They are copied into the record
                                // only on insert, so an existing record keeps its link; a new
                                // record without imgstr gets empty dyb and dybid.
                                csId = "sj_fybj_jzjl_wybg";
                                csIdValur = _wybgModel.sjid;
                            }
                            if (isInsert)
                            {
                                // A new record gets a fresh csid and is tied to the visit (jzid),
                                // the file (ycfid) and the operator's unit. For an existing record
                                // only its edit log is queued.
                                _csczModel = new PrenatalMeasurement();
                                _csczModel.yhid = Czy.yhid;
                                _csczModel.csid = JImportData.GetTableid(Czy.dwid);
                                _csczModel.jzid = _jzModeljz.jzid;
                                _csczModel.ycfid = _jzModel.ycfid;
                                _csczModel.dyb = csId;
                                _csczModel.dybid = csIdValur;
                                _csczModel.dwid = Czy.dwid;
                                _csczModel.zt = 0;
                            }
                            else
                            {
                                ListRz.Add(bRzsjycfcscz.WrieteRzSql(_csczModel, Czy, "edit", "产筛产诊数据提交"));
                            }
                            // Request values are copied onto the record before anything reads zdlb
                            // or lcjy from it. This is why the visit's dyb and zdjl are set after
                            // this call.
                            csczWriteModel(_csczModel);
                            //创建业务编号
                            if (isInsert)
                            {
                                // The business number is 209, then a yyMMddHHmm stamp, then the
                                // output of JString.GetRandom(4). Only new records receive one.
                                _csczModel.scbh = "209" + DateTime.Now.ToString("yyMMddHHmm") + JString.GetRandom(4);
                            }
                            if (isInsertjz)
                            {
                                // The visit points back at the record: sj_ycf_cscz_cs for 产前筛查 and
                                // sj_ycf_cscz_cz for any other category. These are the values
                                // csczInit and csczDeleteMethod search for.
                                _jzModeljz.dyb = _csczModel.zdlb == "产前筛查" ? "sj_ycf_cscz_cs" : "sj_ycf_cscz_cz";
                                _jzModeljz.dybid = _csczModel.csid;
                                _jzModeljz.zdjl = _csczModel.lcjy;
                                List.Add(bSjfybjjzjl.AddSql(_jzModeljz));
                                // This visit's log statement goes into List, not ListRz, so it is
                                // written inside the main transaction together with the visit.
                                List.Add(bRzsjfybjjzjl.WrieteRzSql(_jzModeljz, Czy, "add", requst["zdlb"] + "数据提交"));
                            }
                            #endregion

                            //预约及预约日志
                            if (!string.IsNullOrEmpty(requst["yyrq"]))
                            {
                                // An appointment is handled only when yyrq is present.
                                // SaveAppointment returns the appointment model and sets isIns
                                // when it is new.
                                AppointmentNoticeHandler _yytz = new AppointmentNoticeHandler(requst, Czy);
                                bool isIns = false;
                                AppointmentNotice _yytzModel = _yytz.SaveAppointment("sj_ycf_cscz", _csczModel.csid, "中期筛查预约", _csczModel.ycfid, out isIns);

                                string yyrq_sd_value = string.Empty;
                                int gestationalAge = 0;
                                string gja = string.Empty;
                                // The appointment's gestational text is measured at the
                                // appointment date from the file's mcyj. Here the first output is
                                // stored, while csczInit stores the third.
                                JString.GetYzNlYl("yz", _jzModel.mcyj, _yytzModel.yyrq, out yyrq_sd_value, out gestationalAge, out gja);

                                _yytzModel.yyrq_sd_value = yyrq_sd_value;
                                var timeSpan = _yytzModel.yyrq - _csczModel.scrq;
                                // TimeSpan.Days counts whole days and drops the remainder. An
                                // appointment 28 days and 5 hours after scrq stores 28; one before
                                // scrq gives a negative number.
                                _yytzModel.yyrq_jgts = timeSpan.Days;

                                // The notice text contains the patient name, the result scjg, the
                                // appointment date in Chinese date format, 下午 when yyrq_sj is PM
                                // and 上午 otherwise, and the operator's unit name.
                                _yytzModel.yylr = _jzModel.xm + "您好!您的早唐筛查为" + _csczModel.scjg + ",为了宝宝的健康,请您于" + _yytzModel.yyrq.ToString("yyyy年MM月dd日") + (_yytzModel.yyrq_sj == "PM" ? "下午" : "上午") + "到" + Czy.dwmc + "进行中期唐筛筛查";

                                if (isIns)
                                {
                                    List.Add(bSjfybjyytz.AddSql(_yytzModel));
                                    ListRz.Add(bRzsjfybjyytz.WrieteRzSql(_yytzModel, Czy, "edit", "中期筛查预约"));
                                }
                                else
                                {
                                    List.Add(bSjfybjyytz.UpdateSql(_yytzModel));
                                    // The stored appointment is read while its update is only
                                    // queued. The log therefore captures the row as it was before
                                    // this save.
                                    AppointmentNotice _yytzModelLog = bSjfybjyytz.GetModel(Czy.yhid, _yytzModel.yyid);
                                    if (_yytzModelLog != null)
                                    {
                                        ListRz.Add(bRzsjfybjyytz.WrieteRzSql(_yytzModelLog, Czy, "edit", "中期筛查预约"));
                                    }
                                }
                            }

                            // An existing record from another unit sets strMsg and blocks the
                            // transaction. A new record always carries the operator's dwid, so it
                            // passes.
                            if (_csczModel.dwid != Czy.dwid)
                            {
                                strMsg = "非本单位数据不能操作";
                            }
                            // The queued statements run only when none of the checks above set a
                            // message. Otherwise both lists are dropped, and the response carries
                            // the message with the current strCode.
                            if (string.IsNullOrEmpty(strMsg))
                            {
                                if (isInsert)
                                {
                                    List.Add(bSjycfcscz.AddSql(_csczModel));
                                    ListRz.Add(bRzsjycfcscz.WrieteRzSql(_csczModel, Czy, "add", "产筛产诊数据提交"));
                                }
                                else
                                {
                                    List.Add(bSjycfcscz.UpdateSql(_csczModel));
                                }
                                //开启事务
                                DbHelper.ExecuteSqlTran(List);
                                strCode = StatusCode._200; strMsg = "数据提交成功";
                                // Logs run on a Task that is started and never awaited, so the
                                // response does not wait for them. A failure there is recorded
                                // through bRzexcption and never reaches the caller.
                                Task task = new Task(() =>
                                {
                                    try
                                    {
                                        if (ListRz.Count > 0)
                                        {
                                            DbHelper.ExecuteSqlTran(ListRz);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        bRzexcption.WriteExcption("csczSaveCallBack", ex, Czy);
                                    }
                                });
                                task.Start();
                            }
                        }
                    }
                    else { strMsg = "没有找到对应的围产保健档案信息"; }
                }
            }
            catch (Exception ex) { strMsg = JString.ReplaceAll(ex.Message.ToString()); }
            // TrimEnd drops the trailing comma. This method appends nothing to _json, so a
            // successful save returns empty data.
            string strReval = JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
            return strReval;
        }
        #endregion
        #region 产筛产诊数据赋值 csczWriteModel(Data2.PrenatalMeasurement model)
        /// <summary>
        /// 产筛产诊数据赋值 csczWriteModel(Data2.PrenatalMeasurement model)
        /// </summary>
        public void csczWriteModel(Data2.PrenatalMeasurement model)
        {
            // For a text field, a missing request key keeps the record's value, while a key sent
            // as an empty string overwrites it with empty text.
            model.zdlb = requst["zdlb"] == null ? model.zdlb : Convert.ToString(requst["zdlb"]);
            // A date changes only when the request value is non-empty, after conversion by
            // JString.GMTToLocal; otherwise the stored date is kept.
            model.scrq = (requst["scrq"] != null && !string.IsNullOrEmpty(requst["scrq"])) ? JString.GMTToLocal(requst["scrq"]) : model.scrq;
            model.scsd = requst["scsd"] == null ? model.scsd : Convert.ToString(requst["scsd"]);
            model.cysj = (requst["cysj"] != null && !string.IsNullOrEmpty(requst["cysj"])) ? JString.GMTToLocal(requst["cysj"]) : model.cysj;
            model.cyyz = requst["cyyz"] == null ? model.cyyz : Convert.ToString(requst["cyyz"]);
            if (!string.IsNullOrEmpty(model.cyyz))
            {
                // cyyz2 is the part before the first plus sign: 12+3 gives 12, and 12 alone also
                // gives 12. A part that is not a whole number from 0 to 255 makes Convert.ToByte
                // throw, and the caller's catch returns that message.
                model.cyyz2 = Convert.ToByte(model.cyyz.Split('+')[0]);
            }
            model.ybbh = requst["ybbh"] == null ? model.ybbh : Convert.ToString(requst["ybbh"]);
            model.ybzt = requst["ybzt"] == null ? model.ybzt : Convert.ToString(requst["ybzt"]);
            // Screening fields are written only when the category is 产前筛查. The category was just
            // taken from the request, or kept from the record when the request has none.
            if (model.zdlb == "产前筛查")
            {
                model.fxjs = requst["fxjs"] == null ? model.fxjs : Convert.ToString(requst["fxjs"]);
                model.scxm = requst["scxm"] == null ? model.scxm : Convert.ToString(requst["scxm"]);
                model.fxl_21_v = requst["fxl_21_v"] == null ? model.fxl_21_v : Convert.ToString(requst["fxl_21_v"]);
                // A missing reference text falls back to a fixed default rather than the stored
                // value, so omitting it on an edit replaces any custom text.
                model.fxl_21_h = requst["fxl_21_h"] == null ? "低风险＜1:500，临界风险1: 500 - 1:270，高风险≥1:270" : Convert.ToString(requst["fxl_21_h"]);
                model.fxl_21_l = requst["fxl_21_l"] == null ? model.fxl_21_l : Convert.ToString(requst["fxl_21_l"]);
                model.fxl_21_jg = requst["fxl_21_jg"] == null ? model.fxl_21_jg : Convert.ToString(requst["fxl_21_jg"]);
                model.fxl_18_v = requst["fxl_18_v"] == null ? model.fxl_18_v : Convert.ToString(requst["fxl_18_v"]);
                model.fxl_18_h = requst["fxl_18_h"] == null ? "低风险＜1:1000，临界风险1:350-1:1000，高风险≥1:350" : Convert.ToString(requst["fxl_18_h"]);
                model.fxl_18_l = requst["fxl_18_l"] == null ? model.fxl_18_l : Convert.ToString(requst["fxl_18_l"]);
                model.fxl_18_jg = requst["fxl_18_jg"] == null ? model.fxl_18_jg : Convert.ToString(requst["fxl_18_jg"]);
                model.fxl_13_v = requst["fxl_13_v"] == null ? model.fxl_13_v : Convert.ToString(requst["fxl_13_v"]);
                model.fxl_13_h = requst["fxl_13_h"] == null ? "低风险＜1:1000，临界风险1:350-1:1000，高风险≥1:350" : Convert.ToString(requst["fxl_13_h"]);
                model.fxl_13_l = requst["fxl_13_l"] == null ? model.fxl_13_l : Convert.ToString(requst["fxl_13_l"]);
                model.fxl_13_jg = requst["fxl_13_jg"] == null ? model.fxl_13_jg : Convert.ToString(requst["fxl_13_jg"]);
                model.fxl_ntd_v = requst["fxl_ntd_v"] == null ? model.fxl_ntd_v : Convert.ToString(requst["fxl_ntd_v"]);
                model.fxl_ntd_h = requst["fxl_ntd_h"] == null ? "低风险＜2.5，高风险≥2.5" : Convert.ToString(requst["fxl_ntd_h"]);
                model.fxl_ntd_l = requst["fxl_ntd_l"] == null ? model.fxl_ntd_l : Convert.ToString(requst["fxl_ntd_l"]);
                model.fxl_ntd_jg = requst["fxl_ntd_jg"] == null ? model.fxl_ntd_jg : Convert.ToString(requst["fxl_ntd_jg"]);
                model.fxl_nlz_v = requst["fxl_nlz_v"] == null ? model.fxl_nlz_v : Convert.ToString(requst["fxl_nlz_v"]);
                model.fxl_nlz_h = requst["fxl_nlz_h"] == null ? "＜35岁" : Convert.ToString(requst["fxl_nlz_h"]);
                model.fxl_nlz_l = requst["fxl_nlz_l"] == null ? model.fxl_nlz_l : Convert.ToString(requst["fxl_nlz_l"]);
                model.fxl_nlz_jg = requst["fxl_nlz_jg"] == null ? model.fxl_nlz_jg : Convert.ToString(requst["fxl_nlz_jg"]);
            }
            // Diagnosis fields are written only for 产前诊断. Any other category writes neither group.
            if (model.zdlb == "产前诊断")
            {
                model.cqzd_yy = requst["cqzd_yy"] == null ? model.cqzd_yy : Convert.ToString(requst["cqzd_yy"]);
                model.cqzd_zdfs = requst["cqzd_zdfs"] == null ? model.cqzd_zdfs : Convert.ToString(requst["cqzd_zdfs"]);
                model.xz = requst["xz"] == null ? model.xz : Convert.ToString(requst["xz"]);
                model.xdlx = requst["xdlx"] == null ? model.xdlx : Convert.ToString(requst["xdlx"]);
                model.rstzs = requst["rstzs"] == null ? model.rstzs : Convert.ToString(requst["rstzs"]);
                model.xbs = requst["xbs"] == null ? model.xbs : Convert.ToString(requst["xbs"]);
                model.rsthx = requst["rsthx"] == null ? model.rsthx : Convert.ToString(requst["rsthx"]);
            }
            model.scjg = requst["scjg"] == null ? model.scjg : Convert.ToString(requst["scjg"]);
            model.lcjy = requst["lcjy"] == null ? model.lcjy : Convert.ToString(requst["lcjy"]);
            model.jcyyid = requst["jcyyid"] == null ? model.jcyyid : Convert.ToString(requst["jcyyid"]);
            // The unit name jcyy is refreshed from jcyyid. When the lookup returns null, the
            // previous name stays on the record.
            Data2.UnitCode modeldw = OrgUnitLogic.GetModel(Czy.yhid, model.jcyyid);
            if (modeldw != null)
            {
                model.jcyy = modeldw.mc;
            }
            model.jcryid = requst["jcryid"] == null ? model.jcryid : Convert.ToString(requst["jcryid"]);
            // Staff names for jcryid and shryid are looked up the same way, reusing modelry. A
            // missing staff row leaves the old name in place.
            Data2.StaffCode modelry = StaffCodeLogic.GetModel(Czy.yhid, model.jcryid);
            if (modelry != null)
            {
                model.jcry = modelry.xm;
            }
            model.shryid = requst["shryid"] == null ? model.shryid : Convert.ToString(requst["shryid"]);
            modelry = StaffCodeLogic.GetModel(Czy.yhid, model.shryid);
            if (modelry != null)
            {
                model.shry = modelry.xm;
            }
            // Unlike the other dates, bgrq and yyrq fall back to the current time, not the stored
            // value. Every save without them resets both to now.
            model.bgrq = (requst["bgrq"] != null && !string.IsNullOrEmpty(requst["bgrq"])) ? JString.GMTToLocal(requst["bgrq"]) : DateTime.Now;
            model.yyrq = (requst["yyrq"] != null && !string.IsNullOrEmpty(requst["yyrq"])) ? JString.GMTToLocal(requst["yyrq"]) : DateTime.Now;
            // yyrq_xqi must fit in a byte. A non-numeric or out-of-range value throws.
            model.yyrq_xqi = (requst["yyrq_xqi"] != null && !string.IsNullOrEmpty(requst["yyrq_xqi"])) ? Convert.ToByte(requst["yyrq_xqi"]) : model.yyrq_xqi;
            model.yyrq_sd = requst["yyrq_sd"] == null ? model.yyrq_sd : Convert.ToString(requst["yyrq_sd"]);
            model.last_modified = DateTime.Now;
        }
        #endregion

        /**数据列表 查询修改删除-Start**/
        #region 产筛产诊数据删除 csczDelete
        /// <summary>
        /// 产筛产诊数据删除 csczDelete
        /// </summary>
        /// <returns></returns>
        public string csczDelete()
        {
            try
            {
                // Requires the delete right on sj_ycf_cscz. The file must exist and must not be
                // closed.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_cscz", "delete", ref strCode, ref strMsg))
                {
                    ArrayList List = new ArrayList();
                    ArrayList ListRz = new ArrayList();
                    Data2.MaternityBasicRecord _jzModel = CaseFileRepository.GetModel(Czy.yhid, requst["ycfid"]);
                    if (_jzModel != null)
                    {
                        if (_jzModel.ja)
                        {
                            strMsg = "已结案围产保健档案不能删除相关信息";
                        }
                        else
                        {
                            Data2.PrenatalMeasurement model = bSjycfcscz.GetModel(Czy.yhid, requst["csid"]);
                            if (model != null)
                            {
                                // The delete statements are built before the unit check, so for
                                // another unit's record they are discarded and nothing runs.
                                csczDeleteMethod(model, List, ListRz);
                                if (model.dwid != Czy.dwid)
                                {
                                    strMsg = "非本单位数不能删除";
                                }
                                else
                                {
                                    //开启事务
                                    DbHelper.ExecuteSqlTran(List);
                                    strMsg = "数据删除成功"; strCode = StatusCode._200;

                                    // Logs are written afterwards on an unawaited Task, as in the
                                    // save path. Their failures go to bRzexcption only.
                                    Task task = new Task(() =>
                                    {
                                        try
                                        {
                                            if (ListRz.Count > 0)
                                            {
                                                DbHelper.ExecuteSqlTran(ListRz);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            bRzexcption.WriteExcption("csczDelete", ex, Czy);
                                        }
                                    });
                                    task.Start();
                                }
                            }
                            else
                            {
                                strMsg = "没有找到需要删除的数据";
                            }
                        }
                    }
                    else { strMsg = "没有找到对应的围产保健档案资料"; }
                }
            }
            catch (Exception ex) { strMsg = JString.ReplaceAll(ex.Message.ToString()); }
            string strReval = JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
            return strReval;
        }
        #endregion
        #region 产筛产诊删除方法 csczDeleteMethod(Data2.PrenatalMeasurement _cscz, ArrayList List,ArrayList ListRz)
        /// <summary>
        /// 产筛产诊删除方法 csczDeleteMethod(Data2.PrenatalMeasurement _cscz, ArrayList List,ArrayList ListRz)
        /// </summary>
        /// <param name="_cscz"></param>
        /// <param name="List"></param>
        /// <param name="ListRz"></param>
        public void csczDeleteMethod(Data2.PrenatalMeasurement _cscz, ArrayList List, ArrayList ListRz)
        {
            // Deletion is soft: zt is set to 1 and the row is rewritten with an update. Each row's
            // log is queued before its zt changes. Statements are only queued; the caller decides
            // whether they run.
            ListRz.Add(bRzsjycfcscz.WrieteRzSql(_cscz, Czy, "delete", "筛查报告信息删除"));
            //删除对应的数据
            _cscz.zt = 1;
            _cscz.last_modified = DateTime.Now;
            List.Add(bSjycfcscz.UpdateSql(_cscz));


            #region 解析对应的就诊信息
            string _dyb = _cscz.zdlb == "产前筛查" ? "sj_ycf_cscz_cs" : "sj_ycf_cscz_cz";
            // Linked visits are found with the same dyb/dybid pair the save path writes, and any
            // category other than 产前筛查 maps to the cz suffix. There is no zt condition, so visits
            // already at zt 1 are updated again.
            List<VisitRecord> filterList = bSjfybjjzjl.GetModelFilter(Czy.yhid, " and dyb='" + _dyb + "' and dybid='" + _cscz.csid + "'");
            if (filterList.Count > 0)
            {
                foreach (VisitRecord _jzModel in filterList)
                {
                    ListRz.Add(bRzsjfybjjzjl.WrieteRzSql(_jzModel, Czy, "delete", "筛查报告信息删除"));
                    _jzModel.zt = 1;
                    _jzModel.last_modified = DateTime.Now;
                    List.Add(bSjfybjjzjl.UpdateSql(_jzModel));
                }
            }
            #endregion

            #region 解析外是报告数据
            // The report lookup uses dybid whatever dyb holds. A report is found only when dybid
            // holds an external report id.
            ExternalReport _wybgModel = bSjfybjjzjlwybg.GetModel(Czy.yhid, _cscz.dybid);
            if (_wybgModel != null)
            {
                ListRz.Add(bRzsjfybjjzjlwybg.WrieteRzSql(_wybgModel, Czy, "delete", "筛查报告信息删除"));
                _wybgModel.zt = 1;
                _wybgModel.last_modified = DateTime.Now;
                List.Add(bSjfybjjzjlwybg.UpdateSql(_wybgModel));
            }
            #endregion
        }
        #endregion
        /**数据列表 查询修改删除-End**/
        #region 产前查询 csczSearch
        /// <summary>
        /// 产前查询 csczSearch
        /// </summary>
        /// <returns></returns>
        public string csczSearch()
        {
            try
            {
                // Requires the browse right on sj_ycf_cscz.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_cscz", "browse", ref strCode, ref strMsg))
                {
                    string columns = string.Empty;
                    string tables = string.Empty;
                    string sortOrder = "desc";
                    string orderOneName = "scrq";
                    //自动分页
                    if (!string.IsNullOrEmpty(requst["page"]))
                    {
                        _pageCurrent = Convert.ToInt32(requst["page"]);
                    }
                    if (!string.IsNullOrEmpty(requst["pageSize"]))
                    {
                        _pageSize = Convert.ToInt32(requst["pageSize"]);
                        if (_pageSize < 1)
                        {
                            _pageSize = 1500;
                        }
                        if (!string.IsNullOrEmpty(requst["sortOrder"]))
                        {
                            sortOrder = requst["sortOrder"];
                            orderOneName = requst["sortName"];
                        }
                    }
                    // Page 3 with pageSize 20 gives _ym1 41 and _ym2 60. A pageSize below 1 resets
                    // to 1500, page 0 or less keeps the defaults, and sortOrder and sortName are
                    // read only when pageSize is sent.
                    if (_pageCurrent > 0)
                    {
                        _ym1 = (_pageCurrent - 1) * _pageSize + 1;
                        _ym2 = _pageCurrent * _pageSize;
                    }
                    string datatype = requst["datatype"];
                    StringBuilder _sbSelect = new StringBuilder();
                    // The identity number takes priority, then the file number. Only when neither
                    // is given do the name, date and unit conditions apply, so an identity or
                    // file-number search is not limited to the operator's unit.
                    if (!string.IsNullOrEmpty(requst["sfz_hm"]))
                    {
                        _sbSelect.Append(" and sfz_hm ='" + SqlText(requst["sfz_hm"]) + "'");
                    }
                    else if (!string.IsNullOrEmpty(requst["ycfbh"]))
                    {
                        _sbSelect.Append(" and ycfbh ='" + SqlText(requst["ycfbh"]) + "'");
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(requst["xm"]))
                        {
                            _sbSelect.Append(" and xm like '%" + SqlText(requst["xm"]) + "%'");
                        }
                        if (!string.IsNullOrEmpty(requst["rq"]))
                        {
                            // rq holds start and end separated by a comma, each converted by
                            // GMTToLocal. The end gets one day added and a strict less-than, so
                            // rows on the end day are included. A value without a comma sets only
                            // the lower bound.
                            string _rqq = requst["rq"].Split(',').Length > 0 ? requst["rq"].Split(',')[0] : "";
                            string _rqz = requst["rq"].Split(',').Length > 1 ? requst["rq"].Split(',')[1] : "";
                            if (!string.IsNullOrEmpty(_rqq))
                            {
                                _sbSelect.Append(" and scrq>='" + JString.GMTToLocal(_rqq).ToString("yyyy-MM-dd") + "'");
                            }
                            if (!string.IsNullOrEmpty(_rqz))
                            {
                                _sbSelect.Append(" and scrq<'" + JString.GMTToLocal(_rqz).AddDays(1).ToString("yyyy-MM-dd") + "'");
                            }
                        }

                        // Outside identity searches, a row must belong to the operator's unit,
                        // either as its owner (dwid) or as the examining unit (jcyyid).
                        _sbSelect.Append(" and (dwid='" + Czy.dwid + "' or jcyyid='" + Czy.dwid + "')");
                    }
                    // Each keyword found in zdjg adds its own like condition, joined with and. A
                    // zdjg containing both 21-三体 and NTD requires scjg to contain both texts.
                    if (!string.IsNullOrEmpty(requst["zdjg"]))
                    {
                        string zdjg = requst["zdjg"];
                        if (zdjg.IndexOf("21-三体") > -1)
                        {
                            _sbSelect.Append(" and scjg like '%21-三体%'");
                        }
                        if (zdjg.IndexOf("18-三体") > -1)
                        {
                            _sbSelect.Append(" and scjg like '%18-三体%'");
                        }
                        if (zdjg.IndexOf("NTD") > -1)
                        {
                            _sbSelect.Append(" and scjg like '%NTD%'");
                        }
                        if (zdjg.IndexOf("TZHZ") > -1)
                        {
                            _sbSelect.Append(" and scjg like '%TZHZ%'");
                        }
                        if (zdjg.IndexOf("正常") > -1)
                        {
                            _sbSelect.Append(" and scjg like '%正常%'");
                        }
                    }
                    // Each risk word found in scjg adds an equality condition scjg = that word,
                    // joined with and to the other conditions.
                    if (!string.IsNullOrEmpty(requst["scjg"]))
                    {
                        string scjg = requst["scjg"];
                        if (scjg.IndexOf("低风险") > -1)
                        {
                            _sbSelect.Append(" and scjg ='低风险'");
                        }
                        if (scjg.IndexOf("临界风险") > -1)
                        {
                            _sbSelect.Append(" and scjg ='临界风险'");
                        }
                        if (scjg.IndexOf("高风险") > -1)
                        {
                            _sbSelect.Append(" and scjg ='高风险'");
                        }
                    }
                    if (!string.IsNullOrEmpty(requst["zdlb"]))
                    {
                        _sbSelect.Append(" and zdlb='" + SqlText(requst["zdlb"]) + "'");
                    }
                    // datatype yytz keeps rows whose last_yyrq lies between one day before and
                    // three days after the database server's current time.
                    if (datatype == "yytz")
                    {
                        _sbSelect.Append(" and last_yyrq is not null and last_yyrq>dateadd(day,-1,getdate()) and last_yyrq<dateadd(day,3,getdate()) ");
                    }

                    #region V6版数据查询方式
                    columns = " *";
                    //定义under表名
                    tables = DbHelper.FreeServiceDatabase + ".dbo.vw_ycf_cscz_zhcx zhcx";
                    // Every fragment starts with and, which is why the query begins with where
                    // 1=1. The rows, newest scrq first, are serialized as grid JSON by
                    // JString.DataTableToDataGrid.
                    DataTable dt = DbHelper.Query("select " + columns + " from " + tables + " where 1=1 " + _sbSelect + " order by scrq desc").Tables[0]; dt.Dispose();
                    _json.Append(JString.DataTableToDataGrid(dt));
                    strCode = StatusCode._200;
                    strMsg = "数据获取成功";
                    #endregion
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString()); ;
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        #endregion

        /***报告单开始**/
        #region 产筛报告单 GetReportData
        /// <summary>
        /// 产筛报告单 GetReportData
        /// </summary>
        /// <returns></returns>
        public string GetReportData()
        {
            try
            {
                JObject _model = new JObject();
                JArray _jarray = new JArray();
                DataTable dt = new DataTable();
                JArray _jarry = new JArray();
                // type selects both the procedure's result set and the branch that shapes it.
                // ycfid must name an existing file, or the method returns 没有找到门诊病历.
                string sfType = requst["type"];
                string ycfid = requst["ycfid"];
                Data2.MaternityBasicRecord jz = CaseFileRepository.GetModel(Czy.yhid, ycfid);
                if (jz != null)
                {
                    Data2.PatientInfo gr = PersonRecordRepository.GetModel(Czy.yhid, jz.grid);
                    Data2.BasicConditionRecord jb = bSjycfjbqk.GetModel(Czy.yhid, ycfid);
                    OrderRecordController yz = new OrderRecordController(requst, Czy);
                    ExternalReportHandler wybg = new ExternalReportHandler(requst, Czy);
                    // proc_cscz_bgd receives yhid, ycfid and type. Its rows become a JArray so
                    // each branch can add members to every row before serializing.
                    dt = DbHelper.Query("exec " + DbHelper.FreeServiceDatabase + ".dbo.proc_cscz_bgd '" + Czy.yhid + "','" + SqlText(ycfid) + "','" + SqlText(sfType) + "'").Tables[0];
                    _jarry = JArray.Parse(JsonHelper.SerializeObject(dt));
                    switch (sfType)
                    {
                        case "cscz_dasy":
                            JArray _gwys = new JArray();
                            if (_jarry.Count > 0)
                            {
                                // Only the first row is used as the file summary. With no rows,
                                // dasy is an empty object and gwys an empty array.
                                _model = JObject.Parse(JsonHelper.SerializeObject(_jarry[0]));
                                bool gwycf = System.Convert.ToBoolean(_model["gwycf"]);
                                if (gwycf)
                                {
                                    // When the summary's gwycf is true, risk factors come from the
                                    // newest high-risk record by gwjdrq that is active (zt=0) with
                                    // gwja and gwzg both 0.
                                    object gwycfid = DbHelper.GetSingle("select gwycfid from " + DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_gwycf where zt=0 and gwja=0 and gwzg=0 and ycfid='" + SqlText(ycfid) + "' order by gwjdrq desc");
                                    if (gwycfid != null)
                                    {
                                        // At most four distinct fxyz2 levels are taken, in
                                        // ascending order. For each level the factor texts are
                                        // joined with semicolons: factors A and B give A;B.
                                        DataTable dt1 = DbHelper.Query("select top 4 a.fxyz2 from (select distinct fxyz2 from " + DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_gwycf_gwys where zt=0 and zg=0 and gwycfid='" + gwycfid + "') a order by a.fxyz2 asc").Tables[0]; dt1.Dispose();
                                        foreach (DataRow dr in dt1.Rows)
                                        {
                                            JObject objModel = new JObject();
                                            List<RiskFactor> gwysList = bSjycfgwycfgwys.GetModelFilter(Czy.yhid, " and fxyz2='" + dr["fxyz2"] + "' and gwycfid='" + gwycfid + "'");
                                            string strli = string.Empty;
                                            foreach (RiskFactor _gwysModel in gwysList)
                                            {
                                                strli += _gwysModel.gwys + ";";
                                            }
                                            string fxyz = dr["fxyz2"].ToString();
                                            objModel.Add(new JProperty("key", fxyz)); objModel.Add(new JProperty("fxyz", fxyz));
                                            objModel.Add(new JProperty("gwys", strli.TrimEnd(';')));
                                            _gwys.Add(objModel);
                                        }
                                    }
                                }
                            }
                            // The output has the shape {"dasy":...,"gwys":[...]} followed by a
                            // comma that the final TrimEnd removes.
                            _json.AppendFormat("{{\"dasy\":{0},\"gwys\":{1}}},", JsonHelper.SerializeObject(_model), JsonHelper.SerializeObject(_gwys));
                            break;
                        case "cqsc_sqd":
                            // Pregnancy history and medical history come from the person record,
                            // so every returned row gets the same values.
                            foreach (JObject _gjModel in _jarry)
                            {
                                string ycs = string.Empty;
                                #region 孕次史
                                // A count equal to DefaultValue.DefaultValueForByte is left out.
                                // One 人工流产 and two 早产 give 人工流产：1次；早产：2次 once the last full-width
                                // semicolon is trimmed.
                                if (gr.ycs_rglc != DefaultValue.DefaultValueForByte)
                                {
                                    ycs += "人工流产：" + gr.ycs_rglc.ToString() + "次；";
                                }
                                if (gr.ycs_zrlc != DefaultValue.DefaultValueForByte)
                                {
                                    ycs += "自然流产：" + gr.ycs_zrlc.ToString() + "次；";
                                }
                                if (gr.ycs_ywlc != DefaultValue.DefaultValueForByte)
                                {
                                    ycs += "药物流产：" + gr.ycs_ywlc.ToString() + "次；";
                                }
                                if (gr.ycs_gwy != DefaultValue.DefaultValueForByte)
                                {
                                    ycs += "宫外孕：" + gr.ycs_gwy.ToString() + "次；";
                                }
                                if (gr.ycs_nc != DefaultValue.DefaultValueForByte)
                                {
                                    ycs += "难产：" + gr.ycs_nc.ToString() + "次；";
                                }
                                if (gr.ycs_pgc != DefaultValue.DefaultValueForByte)
                                {
                                    ycs += "剖宫产：" + gr.ycs_pgc.ToString() + "次；";
                                }
                                if (gr.ycs_ptt != DefaultValue.DefaultValueForByte)
                                {
                                    ycs += "葡萄胎：" + gr.ycs_ptt.ToString() + "次；";
                                }
                                if (gr.ycs_zc != DefaultValue.DefaultValueForByte)
                                {
                                    ycs += "早产：" + gr.ycs_zc.ToString() + "次；";
                                }
                                if (gr.ycs_zqyc != DefaultValue.DefaultValueForByte)
                                {
                                    ycs += "中期引产：" + gr.ycs_zqyc.ToString() + "次；";
                                }
                                if (gr.ycs_st != DefaultValue.DefaultValueForByte)
                                {
                                    ycs += "死胎：" + gr.ycs_st.ToString() + "次；";
                                }
                                if (gr.ycs_sc != DefaultValue.DefaultValueForByte)
                                {
                                    ycs += "死产：" + gr.ycs_sc.ToString() + "次；";
                                }
                                if (gr.ycs_qxe_sl != DefaultValue.DefaultValueForByte)
                                {
                                    ycs += "缺陷儿：" + gr.ycs_qxe_sl.ToString() + "个；";
                                }
                                _gjModel.Add("ycs", ycs.TrimEnd('；'));
                                #endregion
                                JArray _bsJarray = new JArray();
                                // History entries are those linked by dyb sj_fybj_grxx to the
                                // person's grid. With none, bsdata is an empty array.
                                List<MedicalHistoryRecord> bsList = bSjfybjbsjl.GetModelFilter(Czy.yhid, " and dyb='sj_fybj_grxx' and dybid='" + gr.grid + "'");
                                if (bsList.Count > 0)
                                {
                                    _bsJarray = JArray.Parse(JsonHelper.SerializeObject(bsList));
                                }
                                _gjModel.Add("bsdata", _bsJarray);
                            }
                            _json.Append(JsonHelper.SerializeObject(_jarry));
                            break;
                        case "cqsc_bgd":
                            foreach (JObject _gjModel in _jarry)
                            {
                                string dyb = _gjModel["dyb"].ToString();
                                string dybid = _gjModel["dybid"].ToString();
                                JArray _fzjcJarray = new JArray();
                                // Only rows whose dyb is sj_fybj_yzjl_hyjc get lab detail lines,
                                // matched by hyid = dybid and ordered by xh. All other rows get an
                                // empty hyjcdata.
                                if (dyb == "sj_fybj_yzjl_hyjc")
                                {
                                    List<LabOrderItem> hyjcmxList = bSjfybjyzjlhyjcmx.GetModelFilter(Czy.yhid, " and hyid='" + dybid + "' order by xh asc");
                                    if (hyjcmxList.Count > 0)
                                    {
                                        _fzjcJarray = JArray.Parse(JsonHelper.SerializeObject(hyjcmxList));
                                    }
                                }
                                _gjModel.Add("hyjcdata", _fzjcJarray);
                            }
                            _json.Append(JsonHelper.SerializeObject(_jarry));
                            break;
                        case "cqzd_sqd":
                            foreach (JObject _gjModel in _jarry)
                            {
                                JArray _bsJarray = new JArray();
                                List<MedicalHistoryRecord> bsList = bSjfybjbsjl.GetModelFilter(Czy.yhid, " and dyb='sj_fybj_grxx' and dybid='" + gr.grid + "'");
                                if (bsList.Count > 0)
                                {
                                    _bsJarray = JArray.Parse(JsonHelper.SerializeObject(bsList));
                                }
                                _gjModel.Add("bsdata", _bsJarray);
                            }
                            _json.Append(JsonHelper.SerializeObject(_jarry));
                            break;
                        case "cqzd_bgd":
                            // Only the first row is returned, as a single object. With no rows the
                            // index throws, and the caught message is returned.
                            _json.Append(JsonHelper.SerializeObject(_jarry[0]));
                            break;
                        case "cqzd_sfb":
                            // The newest admission by ryrq gives ckid, and the newest delivery by
                            // fmsj under that ckid gives zg (as rsjj) and fmsj. Without an
                            // admission ckid is empty; without a delivery rsjj is empty and fmsj
                            // is the default DateTime.
                            List<AdmissionRecord> rydjList = AdmissionRecordLogic.GetModelFilter(Czy.yhid, " and daid='" + jz.ycfid + "' order by ryrq desc");
                            string ckid = string.Empty;
                            if (rydjList.Count > 0)
                            {
                                ckid = rydjList[0].ckid;
                            }
                            List<DeliveryRecord> fmdjList = bSjycfckfmdj.GetModelFilter(Czy.yhid, " and ckid='" + ckid + "' order by fmsj desc");
                            string fmfs = string.Empty; string rsjj = string.Empty; DateTime fmsj = new DateTime();
                            if (fmdjList.Count > 0)
                            {
                                fmfs = fmdjList[0].fmfs;
                                rsjj = fmdjList[0].zg;
                                fmsj = fmdjList[0].fmsj;
                            }
                            foreach (JObject _gjModel in _jarry)
                            {
                                _gjModel.Add("rsjj", rsjj);
                                _gjModel.Add("fmsj", fmsj);
                            }
                            _json.Append(JsonHelper.SerializeObject(_jarry));
                            break;
                    }
                    dt.Dispose();
                    // A type not listed appends nothing, so the response still has code 200, with
                    // empty data.
                    strCode = StatusCode._200;
                    strMsg = "数据获取成功";
                }
                else { strMsg = "没有找到门诊病历"; }
            }
            catch (Exception ex) { strMsg = JString.ReplaceAll(ex.Message.ToString()); }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        #endregion
        /***报告单结速**/

        #region 产筛产诊综合查询 QueryScreeningsComprehensive
        /// <summary>
        /// 产筛产诊综合查询 QueryScreeningsComprehensive
        /// </summary>
        /// <returns></returns>
        public string QueryScreeningsComprehensive()
        {
            try
            {
                // Same browse right and paging handling as csczSearch; the per-type filters
                // differ.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_cscz", "browse", ref strCode, ref strMsg))
                {
                    string columns = string.Empty;
                    string tables = string.Empty;
                    string sortOrder = "desc";
                    string orderOneName = "scrq";
                    //自动分页
                    if (!string.IsNullOrEmpty(requst["page"]))
                    {
                        _pageCurrent = Convert.ToInt32(requst["page"]);
                    }
                    if (!string.IsNullOrEmpty(requst["pageSize"]))
                    {
                        _pageSize = Convert.ToInt32(requst["pageSize"]);
                        if (_pageSize < 1)
                        {
                            _pageSize = 1500;
                        }
                        if (!string.IsNullOrEmpty(requst["sortOrder"]))
                        {
                            sortOrder = requst["sortOrder"];
                            orderOneName = requst["sortName"];
                        }
                    }
                    if (_pageCurrent > 0)
                    {
                        _ym1 = (_pageCurrent - 1) * _pageSize + 1;
                        _ym2 = _pageCurrent * _pageSize;
                    }
                    string type = requst["type"];
                    StringBuilder _sbSelect = new StringBuilder();
                    if (!string.IsNullOrEmpty(requst["sfz_hm"]))
                    {
                        _sbSelect.Append(" and sfz_hm ='" + SqlText(requst["sfz_hm"]) + "'");
                    }
                    else if (!string.IsNullOrEmpty(requst["ycfbh"]))
                    {
                        _sbSelect.Append(" and ycfbh ='" + SqlText(requst["ycfbh"]) + "'");
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(requst["xm"]))
                        {
                            _sbSelect.Append(" and xm like '%" + SqlText(requst["xm"]) + "%'");
                        }
                        if (!string.IsNullOrEmpty(requst["rq"]))
                        {
                            string _rqq = requst["rq"].Split(',').Length > 0 ? requst["rq"].Split(',')[0] : "";
                            string _rqz = requst["rq"].Split(',').Length > 1 ? requst["rq"].Split(',')[1] : "";
                            if (!string.IsNullOrEmpty(_rqq))
                            {
                                _sbSelect.Append(" and scrq>='" + JString.GMTToLocal(_rqq).ToString("yyyy-MM-dd") + "'");
                            }
                            if (!string.IsNullOrEmpty(_rqz))
                            {
                                _sbSelect.Append(" and scrq<'" + JString.GMTToLocal(_rqz).AddDays(1).ToString("yyyy-MM-dd") + "'");
                            }
                        }
                        // dqid is shortened by JString.ShorDqid and used as a like prefix. dqlx
                        // chooses the column: hkdz, jtzz, gsdz or scdz match one address column,
                        // or requires any of the four and and requires all four. Any other value
                        // adds no area filter.
                        string dqid = SqlText(JString.ShorDqid(requst["dqid"]));
                        string dqlx = requst["dqlx"];
                        switch (dqlx)
                        {
                            case "hkdz":
                                _sbSelect.Append(" and hkdz_dqid like '" + dqid + "%'");
                                break;
                            case "jtzz":
                                _sbSelect.Append(" and jtzz_dqid like '" + dqid + "%'");
                                break;
                            case "gsdz":
                                _sbSelect.Append(" and gsd_dqid like '" + dqid + "%'");
                                break;
                            case "scdz":
                                _sbSelect.Append(" and dqid like '" + dqid + "%'");
                                break;
                            case "or":
                                _sbSelect.Append(" and (dqid like '" + dqid + "%' or jtzz_dqid like '" + dqid + "%' or hkdz_dqid like '" + dqid + "%' or gsd_dqid like '" + dqid + "%')");
                                break;
                            case "and":
                                _sbSelect.Append(" and (dqid like '" + dqid + "%' and jtzz_dqid like '" + dqid + "%' and hkdz_dqid like '" + dqid + "%' and gsd_dqid like '" + dqid + "%')");
                                break;
                        }
                        if (!string.IsNullOrEmpty(requst["dwid"]))
                        {
                            // Unlike csczSearch, the unit comes from the request and is optional.
                            // Without dwid, no unit limit applies.
                            _sbSelect.Append(" and (dwid='" + SqlText(requst["dwid"]) + "' or jcyyid='" + SqlText(requst["dwid"]) + "')");
                        }
                        switch (type)
                        {
                            #region 产前筛查
                            // cqsc restricts to 产前筛查, with exact matches on each per-item result
                            // and a substring match on scjg. cqzd restricts to 产前诊断, with keyword
                            // conditions on scjg. Any other type adds no category filter.
                            case "cqsc":
                                _sbSelect.Append(" and zdlb ='产前筛查'");
                                if (!string.IsNullOrEmpty(requst["fxl_21_jg"]))
                                {
                                    _sbSelect.Append(" and fxl_21_jg ='" + SqlText(requst["fxl_21_jg"]) + "'");
                                }
                                if (!string.IsNullOrEmpty(requst["fxl_18_jg"]))
                                {
                                    _sbSelect.Append(" and fxl_18_jg ='" + SqlText(requst["fxl_18_jg"]) + "'");
                                }
                                if (!string.IsNullOrEmpty(requst["fxl_13_jg"]))
                                {
                                    _sbSelect.Append(" and fxl_13_jg ='" + SqlText(requst["fxl_13_jg"]) + "'");
                                }
                                if (!string.IsNullOrEmpty(requst["fxl_ntd_jg"]))
                                {
                                    _sbSelect.Append(" and fxl_ntd_jg ='" + SqlText(requst["fxl_ntd_jg"]) + "'");
                                }
                                if (!string.IsNullOrEmpty(requst["fxl_nlz_jg"]))
                                {
                                    _sbSelect.Append(" and fxl_nlz_jg ='" + SqlText(requst["fxl_nlz_jg"]) + "'");
                                }
                                if (!string.IsNullOrEmpty(requst["scjg"]))
                                {
                                    _sbSelect.Append(" and scjg like '%" + SqlText(requst["scjg"]) + "%'");
                                }
                                break;
                            #endregion
                            #region 产前诊断
                            case "cqzd":
                                _sbSelect.Append(" and zdlb ='产前诊断'");
                                if (!string.IsNullOrEmpty(requst["scjg"]))
                                {
                                    string scjg = requst["scjg"];
                                    if (scjg.IndexOf("21-三体") > -1)
                                    {
                                        _sbSelect.Append(" and scjg like '%21-三体%'");
                                    }
                                    if (scjg.IndexOf("18-三体") > -1)
                                    {
                                        _sbSelect.Append(" and scjg like '%18-三体%'");
                                    }
                                    if (scjg.IndexOf("NTD") > -1)
                                    {
                                        _sbSelect.Append(" and scjg like '%NTD%'");
                                    }
                                    if (scjg.IndexOf("TZHZ") > -1)
                                    {
                                        _sbSelect.Append(" and scjg like '%TZHZ%'");
                                    }
                                    if (scjg.IndexOf("正常") > -1)
                                    {
                                        _sbSelect.Append(" and scjg like '%正常%'");
                                    }
                                }
                                if (!string.IsNullOrEmpty(requst["cqzd_zdfs"]))
                                {
                                    _sbSelect.Append(" and cqzd_zdfs='" + SqlText(requst["cqzd_zdfs"]) + "'");
                                }
                                if (!string.IsNullOrEmpty(requst["cqzd_yy"]))
                                {
                                    _sbSelect.Append(" and cqzd_yy='" + SqlText(requst["cqzd_yy"]) + "'");
                                }
                                break;
                                #endregion
                        }
                    }

                    #region V6版数据查询方式
                    columns = " *";
                    //定义under表名
                    tables = DbHelper.FreeServiceDatabase + ".dbo.vw_ycf_cscz_zhcx zhcx";
                    // Runs over the same view as csczSearch, newest scrq first, and returns grid
                    // JSON.
                    DataTable dt = DbHelper.Query("select " + columns + " from " + tables + " where 1=1 " + _sbSelect + " order by scrq desc").Tables[0]; dt.Dispose();
                    _json.Append(JString.DataTableToDataGrid(dt));
                    strCode = StatusCode._200;
                    strMsg = "数据获取成功";
                    #endregion
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString()); ;
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        #endregion

        #region 产筛产诊统计分析 GetScreeningStatistics
        /// <summary>
        /// 产筛产诊统计分析 GetScreeningStatistics
        /// </summary>
        /// <returns></returns>
        public string GetScreeningStatistics()
        {
            try
            {
                // Requires the total right on sj_ycf_cscz.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_cscz", "total", ref strCode, ref strMsg))
                {
                    // Without dqid, the operator's dqid_xq is used, so the area limit applies
                    // whenever the operator has one.
                    string dqid = string.IsNullOrEmpty(requst["dqid"]) ? Czy.dqid_xq : requst["dqid"];
                    string dwid = requst["dwid"];
                    string rq = requst["rq"];
                    string tjlx = requst["tjlx"];//统计的分组类型

                    string sbzj = string.Empty;
                    string group = string.Empty;
                    string sborder = string.Empty;
                    string sqltextview = string.Empty;//查看数据
                    StringBuilder sbSelect = new StringBuilder();
                    if (!string.IsNullOrEmpty(rq))
                    {
                        string _rqq = requst["rq"].Split(',').Length > 0 ? requst["rq"].Split(',')[0] : "";
                        string _rqz = requst["rq"].Split(',').Length > 1 ? requst["rq"].Split(',')[1] : "";
                        if (!string.IsNullOrEmpty(_rqq))
                        {
                            // The date range on rq works as in the searches: the start is
                            // inclusive, and one day is added to the end under a strict less-than.
                            sbSelect.Append(" and rq>='" + JString.GMTToLocal(_rqq).ToString("yyyy-MM-dd") + "'");
                        }
                        if (!string.IsNullOrEmpty(_rqz))
                        {
                            sbSelect.Append(" and rq<'" + JString.GMTToLocal(_rqz).AddDays(1).ToString("yyyy-MM-dd") + "'");
                        }
                    }

                    if (!string.IsNullOrEmpty(dqid))
                    {
                        sbSelect.Append(" and dqid like '" + SqlText(JString.ShorDqid(dqid)) + "%'");
                    }
                    if (!string.IsNullOrEmpty(dwid))
                    {
                        sbSelect.Append(" and dwid='" + SqlText(dwid) + "'");
                    }
                    // tjlx 2 to 6 groups by the first 2, 4, 6, 9 or 12 characters of dqid; the 2-
                    // and 4-character keys are padded with zeros to six for the name lookup. 99
                    // groups by unit. Any other value leaves no grouping and returns one row of
                    // overall totals.
                    switch (tjlx)
                    {
                        case "2":
                            sbzj = DbHelper.DataModelDatabase + ".dbo.fun_pub_getdqmc(left(dqid,2)+'0000') as dqmc,";
                            group = " group by left(dqid,2)"; sborder = " order by left(dqid,2) asc";
                            // The length condition drops area codes too short to have the chosen
                            // prefix.
                            sbSelect.Append(" and len(dqid)>1");
                            break;
                        case "3":
                            sbzj = DbHelper.DataModelDatabase + ".dbo.fun_pub_getdqmc(left(dqid,4)+'00') as dqmc,";
                            group = " group by left(dqid,4)"; sborder = " order by left(dqid,4) asc";
                            sbSelect.Append(" and len(dqid)>3");
                            break;
                        case "4":
                            sbzj = DbHelper.DataModelDatabase + ".dbo.fun_pub_getdqmc(left(dqid,6)) as dqmc,";
                            group = " group by left(dqid,6)"; sborder = " order by left(dqid,6) asc";
                            sbSelect.Append(" and len(dqid)>5");
                            break;
                        case "5":
                            sbzj = DbHelper.DataModelDatabase + ".dbo.fun_pub_getdqmc(left(dqid,9)) as dqmc,";
                            group = " group by left(dqid,9)"; sborder = " order by left(dqid,9) asc";
                            sbSelect.Append(" and len(dqid)>8");
                            break;
                        case "6":
                            sbzj = DbHelper.DataModelDatabase + ".dbo.fun_pub_getdqmc(left(dqid,12)) as dqmc,";
                            group = " group by left(dqid,12)"; sborder = " order by left(dqid,12) asc";
                            sbSelect.Append(" and len(dqid)>11");
                            break;
                        case "99":
                            sbzj = DbHelper.DataModelDatabase + ".dbo.fun_pub_getdwmc(dwid) as dqmc,";
                            group = " group by dwid"; sborder = " order by dwid asc";
                            sbSelect.Append(" and dwid is not null ");
                            break;
                    }
                    #region  数据校验
                    // Each column counts distinct ycfid values, so a file counts once per group. A
                    // case that fails yields null, which COUNT ignores. A file with one 低风险 and
                    // one 高风险 screening row adds 1 to cqsc_zs, cqsc_dfx_zs and cqsc_gfx_zs each.
                    sqltextview = @"select " + sbzj + @" COUNT(distinct ycfid) as cqcz_zs ,
COUNT(distinct case when zdlb= '产前筛查' then ycfid end) as cqsc_zs ,
COUNT(distinct case when zdlb= '产前筛查' and scjg = '低风险' then ycfid end) as cqsc_dfx_zs ,
COUNT(distinct case when zdlb= '产前筛查' and scjg = '临界风险' then ycfid end) as cqsc_ljfx_zs ,
COUNT(distinct case when zdlb= '产前筛查' and scjg = '高风险' then ycfid end) as cqsc_gfx_zs ,
COUNT(distinct case when zdlb= '产前筛查' and fxl_21_jg = '低风险' then ycfid end) as cqsc_21_dfx_zs ,
COUNT(distinct case when zdlb= '产前筛查' and fxl_21_jg = '临界风险' then ycfid end) as cqsc_21_ljfx_zs ,
COUNT(distinct case when zdlb= '产前筛查' and fxl_21_jg = '高风险' then ycfid end) as cqsc_21_gfx_zs ,
COUNT(distinct case when zdlb= '产前筛查' and fxl_18_jg = '低风险' then ycfid end) as cqsc_18_dfx_zs ,
COUNT(distinct case when zdlb= '产前筛查' and fxl_18_jg = '临界风险' then ycfid end) as cqsc_18_ljfx_zs ,
COUNT(distinct case when zdlb= '产前筛查' and fxl_18_jg = '高风险' then ycfid end) as cqsc_18_gfx_zs ,
COUNT(distinct case when zdlb= '产前筛查' and fxl_ntd_jg = '低风险' then ycfid end) as cqsc_ntd_dfx_zs ,
COUNT(distinct case when zdlb= '产前筛查' and fxl_ntd_jg = '临界风险' then ycfid end) as cqsc_ntd_ljfx_zs ,
COUNT(distinct case when zdlb= '产前筛查' and fxl_ntd_jg = '高风险' then ycfid end) as cqsc_ntd_gfx_zs ,
COUNT(distinct case when zdlb= '产前筛查' and fxl_nlz_jg = '低风险' then ycfid end) as cqsc_nlz_dfx_zs ,
COUNT(distinct case when zdlb= '产前筛查' and fxl_nlz_jg = '临界风险' then ycfid end) as cqsc_nlz_ljfx_zs ,
COUNT(distinct case when zdlb= '产前筛查' and fxl_nlz_jg = '高风险' then ycfid end) as cqsc_nlz_gfx_zs ,
COUNT(distinct case when zdlb= '产前诊断' then ycfid end) as cqzd_zs ,
COUNT(distinct case when zdlb= '产前诊断' and cqzd_zdfs like '%羊膜腔穿刺%' then ycfid end) as cqzd_yc_zs ,
COUNT(distinct case when zdlb= '产前诊断' and cqzd_zdfs like '%绒毛取样%' then ycfid end) as cqzd_rm_zs ,
COUNT(distinct case when zdlb= '产前诊断' and cqzd_zdfs like '%脐血取样%' then ycfid end) as cqzd_jx_zs ,
COUNT(distinct case when zdlb= '产前诊断' and cqzd_zdfs like '%超声波检查%' then ycfid end) as cqzd_bc_zs ,
COUNT(distinct case when zdlb= '产前诊断' and cqzd_zdfs like '%母体外周血清标志物测定%' then ycfid end) as cqzd_xq_zs ,
COUNT(distinct case when zdlb= '产前诊断' and cqzd_zdfs like '%胎儿细胞检测%' then ycfid end) as cqzd_xb_zs ,
COUNT(distinct case when zdlb= '产前诊断' and scjg like '%正常%' then ycfid end) as cqzd_zc_zs ,
COUNT(distinct case when zdlb= '产前诊断' and scjg like '%21-三体%' then ycfid end) as cqzd_21_zs ,
COUNT(distinct case when zdlb= '产前诊断' and scjg like '%18-三体%' then ycfid end) as cqzd_18_zs ,
COUNT(distinct case when zdlb= '产前诊断' and scjg like '%NTD%' then ycfid end) as cqzd_ntd_zs ,
COUNT(distinct case when zdlb= '产前诊断' and scjg like '%TZHZ%' then ycfid end) as cqzd_tzhz_zs 
from " + DbHelper.FreeServiceDatabase + ".dbo.vw_ycf_cscz where 1=1 " + sbSelect + group + sborder + "";
                    #endregion
                    if (!string.IsNullOrEmpty(sqltextview.ToString()))
                    {
                        // The grouped rows are returned as grid JSON in area or unit order.
                        DataTable dt = DbHelper.Query(sqltextview.ToString()).Tables[0]; dt.Dispose();
                        strCode = StatusCode._200; strMsg = "数据获取成功";
                        _json.Append(JString.DataTableToDataGrid(dt));
                    }
                    else
                    {
                        strMsg = "没有对应的统计类型";
                    }
                }
            }
            catch (Exception ex) { strMsg = JString.ReplaceAll(ex.Message.ToString()); }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        #endregion

        /**首页监控-Start**/
        #region 产筛中心首页监控 cszxDataLoad
        /// <summary>
        /// 产筛中心首页监控 cszxDataLoad
        /// </summary>
        /// <returns></returns>
        public string cszxDataLoad()
        {
            try
            {
                // type selects both the result set produced by proc_ycf_cszx and the JSON shape
                // built below.
                string type = requst["type"];
                string dwid = Czy.dwid;
                string dqid = string.Empty;
                string dqid_xq = string.Empty;
                // rq1 is passed unchanged as the third procedure argument. rq2 is parsed as a
                // date, moved one day later and passed as yyyy-MM-dd, so an end on the 10th
                // becomes the 11th. An unparseable rq2 throws, and the caught message is returned.
                if (!string.IsNullOrEmpty(requst["rq1"]))
                {
                    dqid = requst["rq1"];
                }
                if (!string.IsNullOrEmpty(requst["rq2"]))
                {
                    DateTime date = System.Convert.ToDateTime(requst["rq2"]);
                    date = date.AddDays(1);
                    dqid_xq = date.ToString("yyyy-MM-dd");
                }
                // Procedure arguments, in order: type, the operator's unit, the rq1 value, the
                // shifted rq2 value and the operator's ryid.
                DataSet dsl = DbHelper.Query("exec " + DbHelper.FreeServiceDatabase + ".dbo.proc_ycf_cszx '" + SqlText(type) + "','" + dwid + "','" + SqlText(dqid) + "','" + dqid_xq + "','" + Czy.ryid + "'"); dsl.Dispose();
                StringBuilder sbJson = new StringBuilder();
                switch (type)
                {
                    case "datatatol":
                        // datatatol reads eight totals from the first row, or reports each as 0
                        // when there are no rows. The fragments are wrapped in braces after the
                        // trailing comma is trimmed.
                        if (dsl.Tables[0].Rows.Count>0)
                        {
                            #region 数据表格-Start
                            sbJson.Append(JString.ModelToJson("cqsc_yy_zs", dsl.Tables[0].Rows[0]["cqsc_yy_zs"].ToString(), ""));
                            sbJson.Append(JString.ModelToJson("cqsc_yy_zs_ljfx", dsl.Tables[0].Rows[0]["cqsc_yy_zs_ljfx"].ToString(), ""));
                            sbJson.Append(JString.ModelToJson("cqsc_yy_zs_gfx", dsl.Tables[0].Rows[0]["cqsc_yy_zs_gfx"].ToString(), ""));
                            sbJson.Append(JString.ModelToJson("yy_sf_zs", dsl.Tables[0].Rows[0]["yy_sf_zs"].ToString(), ""));
                            sbJson.Append(JString.ModelToJson("yy_sf_21_zs", dsl.Tables[0].Rows[0]["yy_sf_21_zs"].ToString(), ""));
                            sbJson.Append(JString.ModelToJson("yy_sf_18_zs", dsl.Tables[0].Rows[0]["yy_sf_18_zs"].ToString(), ""));
                            sbJson.Append(JString.ModelToJson("yy_sf_ntd_zs", dsl.Tables[0].Rows[0]["yy_sf_ntd_zs"].ToString(), ""));
                            sbJson.Append(JString.ModelToJson("yy_sf_tzhz_zs", dsl.Tables[0].Rows[0]["yy_sf_tzhz_zs"].ToString(), ""));
                            #endregion
                        }
                        else
                        {
                            sbJson.Append(JString.ModelToJson("cqsc_yy_zs", "0", ""));
                            sbJson.Append(JString.ModelToJson("cqsc_yy_zs_ljfx", "0", ""));
                            sbJson.Append(JString.ModelToJson("cqsc_yy_zs_gfx", "0", ""));
                            sbJson.Append(JString.ModelToJson("yy_sf_zs", "0", ""));
                            sbJson.Append(JString.ModelToJson("yy_sf_21_zs", "0", ""));
                            sbJson.Append(JString.ModelToJson("yy_sf_18_zs", "0", ""));
                            sbJson.Append(JString.ModelToJson("yy_sf_ntd_zs", "0", ""));
                            sbJson.Append(JString.ModelToJson("yy_sf_tzhz_zs", "0", ""));
                        }
                        _json.Append("{" + sbJson.ToString().TrimEnd(',') + "},");
                        break;
                    case "linechart":
                        StringBuilder sbybsl = new StringBuilder();
                        StringBuilder sbdfxrs = new StringBuilder();
                        StringBuilder sbzdrs = new StringBuilder();
                        // Each result row adds ten line-chart points labelled with its yf value
                        // plus 月, plus items to the three pie arrays. Pie items therefore repeat
                        // once per row instead of being summed: twelve rows give pieone 24 items.
                        foreach (DataRow dr in dsl.Tables[0].Rows)
                        {
                            sbJson.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2},\"stroke\":\"{3}\"}},", dr["yf"] + "月", "产筛人数", dr["cqsc_zs"], "#ff223c");
                            sbJson.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", dr["yf"] + "月", "早期产筛人数", dr["cqsc_1_zs"]);
                            sbJson.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", dr["yf"] + "月", "中期产筛人数", dr["cqsc_2_zs"]);
                            sbJson.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", dr["yf"] + "月", "产诊人数", dr["cqzd_zs"]);
                            sbJson.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", dr["yf"] + "月", "诊断正常人数", dr["cqzd_zc_zs"]);
                            sbJson.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", dr["yf"] + "月", "诊断21-三体人数", dr["cqzd_21_zs"]);
                            sbJson.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", dr["yf"] + "月", "诊断18-三体人数", dr["cqzd_18_zs"]);
                            sbJson.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", dr["yf"] + "月", "诊断NTD人数", dr["cqzd_ntd_zs"]);
                            sbJson.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", dr["yf"] + "月", "诊断TZHZ人数", dr["cqzd_tzhz_zs"]);
                            sbJson.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", dr["yf"] + "月", "随访人数", dr["cqzd_sf_zs"]);
                            sbybsl.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "早期筛查人数", dr["cqsc_1_zs"]);
                            sbybsl.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "中期筛查人数", dr["cqsc_2_zs"]);
                            sbdfxrs.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "低风险人数", dr["cqsc_dfx_zs"]);
                            sbdfxrs.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "临界风险人数", dr["cqsc_ljfx_zs"]);
                            sbdfxrs.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "高风险人数", dr["cqsc_gfx_zs"]);
                            sbzdrs.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "诊断正常人数", dr["cqzd_zc_zs"]);
                            sbzdrs.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "诊断21-三体人数", dr["cqzd_21_zs"]);
                            sbzdrs.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "诊断18-三体人数", dr["cqzd_18_zs"]);
                            sbzdrs.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "诊断NTD人数", dr["cqzd_ntd_zs"]);
                            sbzdrs.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "诊断TZHZ人数", dr["cqzd_tzhz_zs"]);
                        }
                        // Each array is wrapped in brackets after its trailing comma is removed.
                        // With no rows, all four are empty arrays.
                        _json.AppendFormat("{{\"linedata\":{0},\"pieone\":{1},\"pietwo\":{2},\"piethree\":{3}}},", "[" + sbJson.ToString().TrimEnd(',') + "]", "[" + sbybsl.ToString().TrimEnd(',') + "]", "[" + sbdfxrs.ToString().TrimEnd(',') + "]", "[" + sbzdrs.ToString().TrimEnd(',') + "]");
                        break;
                    case "tzxxdata":
                        StringBuilder _jsonTips = new StringBuilder();
                        StringBuilder _jsonMsg = new StringBuilder();
                        // tzxxdata expects two result sets. The first becomes tipsdata and the
                        // second msgdata, each sent as an empty array when it has no rows.
                        if (dsl.Tables[0].Rows.Count > 0)
                        {
                            _jsonTips.Append(JsonHelper.SerializeObject(dsl.Tables[0]));
                        }
                        else
                        {
                            _jsonTips.Append("[]");
                        }
                        if (dsl.Tables[1].Rows.Count > 0)
                        {
                            _jsonMsg.Append(JsonHelper.SerializeObject(dsl.Tables[1]));
                        }
                        else
                        {
                            _jsonMsg.Append("[]");
                        }
                        _json.AppendFormat("{{\"tipsdata\":{0},\"msgdata\":{1}}},", _jsonTips.ToString().TrimEnd(','), _jsonMsg.ToString().TrimEnd(','));
                        break;
                    default:
                        // Any other type returns the first result set as grid JSON.
                        _json.Append(JString.DataTableToDataGrid(dsl.Tables[0]));
                        break;
                }
                // Success is reported for every type, including unknown ones, once the procedure
                // has run without throwing.
                strCode = StatusCode._200;
                strMsg = "数据获取成功";
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        #endregion
        /**首页监控/**/
    }
}
