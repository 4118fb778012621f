/*
 * Handles the server side of outpatient visit records (VisitRecord) in a maternity care workflow,
 * plus postnatal follow-up, postnatal rehabilitation plans and treatments, and several read and
 * initialisation endpoints that return JSON. Each public endpoint reads its parameters from the
 * HttpRequest given to the constructor. Most save and delete endpoints first pass a permission
 * check through bLoginCzy.AppCheckOperator, then collect data SQL into one ArrayList and log SQL
 * into another. They run the data list through DbHelper.ExecuteSqlTran only when strMsg is still
 * empty, and most then write the log list on a background Task. Several VisitRecord builders
 * (jzjlSave, SaveVisitFrom*, jzjlSaveByLasc) share one pattern: they reuse or create a record,
 * give a new one a jzdh, fill its fields and return it for the caller to persist. Responses always
 * go through JString.CallBackCode with the per-instance strCode, strMsg and _json.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Text;
using System.Data;
using JGeneral;
using JDBGeneral;

using Data2;
using DataAccess;
using AppInterFace;
using eroStandComm;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using AppPhoto;
using AppSocket;
using AppEtbj;


namespace AppYcf
{
    /// <summary>
    /// 就诊记录信息
    /// </summary>
    public class VisitRecordHandler : BzInterFace
    {
        /// <summary>
        /// The operator for this request. It is set once in the constructor, and most methods use
        /// its yhid, dwid, ryid, ksid and names for defaults, ownership checks and lookups.
        /// </summary>
        private loginCzy Czy;
        private HttpRequest requst;
        /// <summary>
        /// Static, so the static jzjlHisLoad can read it. The constructor only ever sets it to true
        /// and nothing in this class sets it back. Once any instance sees the setting enabled, it
        /// stays true for every later instance in the same process, including calls from the static
        /// SaveVisitFromPrenatalCheck.
        /// </summary>
        private static bool _hisIo = false;
        private string strCode = string.Empty;
        /// <summary>
        /// strCode and strMsg are per instance. strMsg is also the validation flag: most save paths
        /// set it when a check fails and execute their SQL only while it is still empty.
        /// </summary>
        private string strMsg = string.Empty;
        /// <summary>
        /// Holds the JSON payload of the response. Every endpoint trims trailing commas from it and
        /// passes it to JString.CallBackCode as the "data" value; jzjlReadByKhCallBack appends an
        /// object ending in a comma, which is why the trim exists.
        /// </summary>
        private StringBuilder _json = new StringBuilder();
        private int _pageCurrent = 1; //当前页数
        private int _pageSize = 15; //分页参数
        private int _ym1 = 1;
        private int _ym2 = 15;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="res"></param>
        public VisitRecordHandler(HttpRequest res, object _Czy)
        {
            // The request is kept for the instance's lifetime. Every method reads parameters from
            // it by name, so one handler instance serves a single request.
            requst = res;
            // Failure is the default status. Any path that returns without reaching an explicit
            // StatusCode._200 assignment reports 400, together with whatever strMsg holds.
            strCode = JGeneral.StatusCode._400;
            strMsg = string.Empty;

            // An operator object supplied by the caller is cast straight to loginCzy, so another
            // type would throw InvalidCastException here. Without one, the operator is loaded from
            // the request's czyid and czy_ksid parameters.
            if (_Czy != null)
            {
                Czy = (loginCzy)_Czy;
            }
            else
            {
                Czy = bLoginCzy.LoadCzy(requst["czyid"], requst["czy_ksid"]);
            }
            // Reads local setting "109025" for the operator's yhid and dwid. Only the exact
            // strings "True" or "true" switch _hisIo on; any other value, null included, leaves
            // the static flag as it was.
            string _temp = LocalSettingsLogic.getDqz(Czy.yhid, Czy.dwid, "109025");
            if (_temp == "True" || _temp == "true")
            {
                _hisIo = true;
            }
        }

        /// <summary>
        /// SQL字符串值转义
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlValue(string value)
        {
            // Doubles every single quote so a value can sit inside a quoted SQL literal. For
            // example, a'b becomes a''b, and null stays null. Several filters below wrap request
            // values with it before concatenating them into SQL.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 保存就诊信息
        /// </summary>
        /// <returns></returns>
        public string jzjlSaveCallBack()
        {
            // Saves a visit from the request together with its person record and any submitted
            // orders. It builds the person record, then the visit (jzSave), then the orders,
            // validates, and only then queues the statements. The statement order is orders,
            // person record, then visit, all run in one ExecuteSqlTran call. Log SQL goes to
            // ListRz and is written afterwards on a background task.
            try
            {
                // A missing visit for the requested jzid means a new visit. JString.boolToCzfs
                // turns this into the permission action checked below. b is later overwritten by
                // jzjlSave, which repeats the same lookup.
                bool b = bSjfybjjzjl.GetModel(Czy.yhid, requst["jzid"]) == null;
                
                ArrayList list = new ArrayList();
                ArrayList ListRz = new ArrayList();
                string czfs = JString.boolToCzfs(b);
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_jzjl", czfs, ref strCode, ref strMsg))
                {
                    // Both helper handlers receive the same request and operator, so they read
                    // their own fields from the same posted form as this method.
                    PersonRecordService ksj_fybj_grxx = new PersonRecordService(requst, Czy);
                    OrderRecordController ksj_fybj_yzjl = new OrderRecordController(requst, Czy);
                    VisitRecord jzjl = new VisitRecord();
                    VisitRecord jzjlRz = null;
                    PatientInfo grxx = new PatientInfo();
                    PatientInfo grxxRz = null;
                    bool checkGrxx = false;
                    // grxxSave reports through checkGrxx whether the person record is new. For an
                    // existing person, the stored copy is read before anything is written, so the
                    // edit log holds the values as they were before this save.
                    grxx = ksj_fybj_grxx.grxxSave(out checkGrxx);
                    if (!checkGrxx)
                    {
                        grxxRz = DataAccess.PersonRecordRepository.GetModel(Czy.yhid, grxx.grid);
                    }

                    // dyb defaults to "sj_fybj_grxx". daid takes the request's daid, then ycfid,
                    // then the text "未建档". For example, with no daid but ycfid "x", daid is "x";
                    // with neither, it is "未建档".
                    string dyb = string.IsNullOrEmpty(requst["dyb"]) ? "sj_fybj_grxx" : requst["dyb"];
                    string daid = !string.IsNullOrEmpty(requst["daid"]) ? requst["daid"] : (!string.IsNullOrEmpty(requst["ycfid"]) ? requst["ycfid"] : "未建档");
                    string dybid = string.Empty;
                    // Only a person-record binding uses grid as dybid; any other dyb uses the daid
                    // chosen above.
                    if (dyb == "sj_fybj_grxx")
                    {
                        dybid = grxx.grid;
                    }
                    else
                    {
                        dybid = daid;
                    }
                    // Reuses or creates the visit for the request's jzid and applies the request
                    // fields. The out flag now decides insert versus update for the rest of the
                    // method.
                    jzjl = jzjlSave(dyb, dybid, grxx.grid, daid, out b);
                    // When the static HIS flag is on and the visit has no ghid, this may fill ghid
                    // and patientid from the patient lookup before the record is saved.
                    jzjlHisLoad(jzjl, grxx.grid);
                    // The process value is captured before the override below. The completed-visit
                    // check further down must see the stored state, not the one this save is about
                    // to assign.
                    string zljlRzProcess = jzjl.process;
                    // daid is never empty here because of the "未建档" default above, so only that
                    // text triggers the override. An unfiled visit becomes "已完成" once zdjl has a
                    // value and "检查中" while it is empty.
                    if (string.IsNullOrEmpty(daid) || daid == "未建档")
                    {
                        if (string.IsNullOrEmpty(jzjl.zdjl))
                        {
                            jzjl.process = "检查中";
                        }
                        else
                        {
                            jzjl.process = "已完成";
                        }
                    }
                    // An existing visit is re-read so the edit log records the pre-save values. A
                    // new visit gets its jzdh here, before the orders are built, because yzjlSave
                    // receives that number.
                    if (!b)
                    {
                        jzjlRz = DataAccess.bSjfybjjzjl.GetModel(Czy.yhid, requst["jzid"]);
                    }
                    else
                    {
                        // The number is a date prefix plus a four-digit running count, and this
                        // method always uses the fixed prefix 204 rather than jzjl.mkid. For
                        // example, if the highest matching live number ends in 0041, the next ends
                        // in 0042; with no match for today's prefix, the count starts at 0001.
                        string jzdhPost = "204" + DateTime.Now.ToString("yyMMdd");
                        object jzdhCheck = DbHelper.GetSingle("select MAX(CONVERT(bigint,jzdh)) as num from " + DbHelper.FreeServiceDatabase + ".dbo.sj_fybj_jzjl where zt=0 and jzdh like '" + jzdhPost + "%'");
                        if (jzdhCheck != null)
                        {
                            long jzdhId = Convert.ToInt64(jzdhCheck);
                            jzdhId++;
                            jzjl.jzdh = jzdhId.ToString();
                        }
                        else
                        {
                            jzjl.jzdh = jzdhPost + "0001";
                        }
                    }

                    List<OrderRecord> listYzjl = new List<OrderRecord>();
                    List<OrderRecord> listYzjlRz = new List<OrderRecord>();
                    // Orders are built only when a "list" parameter is posted. listYzjlRz receives
                    // the extra order snapshots that the background log task writes later.
                    if (!string.IsNullOrEmpty(requst["list"]))
                    {
                        listYzjl = ksj_fybj_yzjl.yzjlSave(jzjl.jzid, jzjl.jzdh, requst["list"], requst["yz_zxsj"], out listYzjlRz);
                    }
                    // Only the first failing check sets the message. No statement has run yet, so
                    // a failure here leaves the database untouched even though the visit, person
                    // and orders were already built in memory.
                    if (string.IsNullOrEmpty(jzjl.jzkh))
                    {
                        strMsg = "就诊卡号不能为空";
                    }
                    else if (string.IsNullOrEmpty(grxx.xm))
                    {
                        strMsg = "姓名不能为空";
                    }
                    else if (string.IsNullOrEmpty(jzjl.jzlb))
                    {
                        strMsg = "就诊类别不能为空";
                    }
                    else if (string.IsNullOrEmpty(jzjl.zssm))
                    {
                        strMsg = "主诉不能为空";
                    }
                    else if (string.IsNullOrEmpty(jzjl.bssm))
                    {
                        strMsg = "当前病史不能为空";
                    }
                    else if (jzjl.dwid != Czy.dwid)
                    {
                        strMsg = "非单位数据不能修改";
                    }
                    else if (DateTime.Compare(jzjl.jzrq, DateTime.Now) > 0)
                    {
                        strMsg = "就诊日期不能大于当前日期";
                    }
                    else if (jzjl.jzysid != Czy.ryid)
                    {
                        strMsg = "非本人就诊数据不能修改";
                    }
                    // For an existing visit that was already "已完成" before this save, a submission
                    // with no orders is refused. This message replaces any message set by the
                    // chain above.
                    if (!b)
                    {
                        if (zljlRzProcess == "已完成" && listYzjl.Count < 1)
                        {
                            strMsg = "当前就诊进度已完成,不能修改";
                        }
                    }
                    if (string.IsNullOrEmpty(strMsg))
                    {
                        // Every order built from the request gets an insert-or-update statement
                        // and an "add" log entry, queued ahead of the person and visit statements.
                        foreach (OrderRecord yzjl in listYzjl)
                        {
                            bool check = true;
                            if (check)
                            {
                                list.Add(bSjfybjyzjl.InsertUpdateSqlForValue(yzjl));
                                ListRz.Add(bRzsjfybjyzjl.WrieteRzSql(yzjl, Czy, "add", "就诊记录提交"));
                            }
                        }
                    }
                    if (string.IsNullOrEmpty(strMsg))
                    {
                        // A new person is inserted and logged with its new values. An existing
                        // person is updated and logged with the copy read before the save.
                        if (checkGrxx)
                        {
                            list.Add(PersonRecordRepository.AddSql(grxx));
                            ListRz.Add(bRzsjfybjgrxx.WrieteRzSql(grxx, Czy, "add", "就诊记录数据提交"));
                        }
                        else
                        {
                            list.Add(PersonRecordRepository.UpdateSql(grxx));
                            ListRz.Add(bRzsjfybjgrxx.WrieteRzSql(grxxRz, Czy, "edit", "就诊记录数据提交"));
                        }
                        // The same split applies to the visit: inserts log the new record, and
                        // updates log the snapshot loaded in the branch above.
                        if (b)
                        {
                            list.Add(bSjfybjjzjl.AddSql(jzjl));
                            ListRz.Add(bRzsjfybjjzjl.WrieteRzSql(jzjl, Czy, "add", "就诊记录数据提交"));
                        }
                        else
                        {
                            list.Add(bSjfybjjzjl.UpdateSql(jzjl));
                            ListRz.Add(bRzsjfybjjzjl.WrieteRzSql(jzjlRz, Czy, "edit", "就诊记录数据提交"));
                        }
                        // All queued data statements run together. The response then carries the
                        // serialized visit, including the generated jzid and jzdh.
                        DbHelper.ExecuteSqlTran(list);
                        strCode = StatusCode._200;
                        strMsg = "数据提交成功";
                        _json.Append(JsonHelper.SerializeObject(jzjl));

                        // The satisfaction survey record is saved through its own handler after
                        // the main statements have run, so it is not part of that list.
                        SatisfactionSurveyHandler zljl_myddc = new SatisfactionSurveyHandler(requst);
                        zljl_myddc.myddcSave(Czy, jzjl.yhid, jzjl.grid, jzjl.mkid, "sj_fybj_jzjl", jzjl.jzid);

                        list = new ArrayList();
                        // Log SQL runs on a thread-pool task so the response does not wait for it.
                        // Any failure there is only recorded through bRzexcption.WriteExcption and
                        // does not reach the caller.
                        Task task = new Task(() =>
                        {
                            try
                            {
                                if (listYzjlRz.Count > 0)
                                {
                                    foreach (OrderRecord yzjl in listYzjlRz)
                                    {
                                        ListRz.Add(bRzsjfybjyzjl.WrieteRzSql(yzjl, Czy, "add", "就诊记录提交"));
                                    }
                                }
                                if (ListRz.Count > 0)
                                {
                                    DbHelper.ExecuteSqlTran(ListRz);
                                }
                            }
                            catch (Exception ex)
                            {
                                bRzexcption.WriteExcption("jzjlSaveCallBack", ex, Czy);
                            }
                        });
                        task.Start();
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception anywhere in the method ends up here. Its message, passed through
                // JString.ReplaceAll, becomes strMsg, while strCode keeps whatever value it had
                // reached.
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            // Every exit path, including permission failure and validation failure, builds the
            // response here from strCode, strMsg and _json.
            string js = JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
            return js;
        }

        /// <summary>
        /// 诊断存储
        /// </summary>
        /// <param name="dyb"></param>
        /// <param name="dybid"></param>
        /// <param name="grid"></param>
        /// <param name="daid"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public VisitRecord jzjlSave(string dyb, string dybid, string grid, string daid, out bool b)
        {
            // Returns the visit for the request's jzid, creating a new one when none exists, and
            // sets b to true only for a new one. It writes nothing to the database; the caller
            // queues the insert or update.
            b = false;
            VisitRecord jzjl = bSjfybjjzjl.GetModel(Czy.yhid, requst["jzid"]);
            if (jzjl == null)
            {
                jzjl = new VisitRecord();
                jzjl.yhid = Czy.yhid;
                jzjl.jzid = JImportData.GetTableid(Czy.dwid);
                jzjl.dwid = Czy.dwid;
                jzjl.zt = 0;
                jzjl.dyb = dyb;
                jzjl.dybid = dybid;
                jzjl.grid = grid;
                jzjl.patientid = requst["patientid"];
                jzjl.ghid = requst["ghid"];
                // A missing mkid parameter gives "204", while an empty string from the request is
                // kept as it is.
                jzjl.mkid = requst["mkid"] == null ? "204" : requst["mkid"];
                // An explicit process parameter wins. Otherwise a new record, whose process starts
                // empty, becomes "就诊中".
                jzjl.process = requst["process"] == null ? (string.IsNullOrEmpty(jzjl.process) ? "就诊中" : jzjl.process) : Convert.ToString(requst["process"]);
                b = true;
            }
            // Whichever branch runs, daid ends equal to the argument: a differing value is
            // replaced, and an equal one stays.
            if (jzjl.daid != daid || jzjl.daid == "未建档")
            {
                jzjl.daid = daid;
            }
            // Request fields are applied before the HIS lookup so that the lookup sees the final
            // jzksid for its department parameter.
            jzjlWriteModel(jzjl);
            jzjlHisLoad(jzjl, grid);
            return jzjl;
        }

        /// <summary>
        /// 产前检查生成就诊数据
        /// </summary>
        /// <param name="cqjc"></param>
        /// <param name="jzid"></param>
        /// <param name="grid"></param>
        /// <param name="daid"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static VisitRecord SaveVisitFromPrenatalCheck(PrenatalCheckup cqjc, string jzid, string grid, string daid, out bool b)
        {
            // Static version used from prenatal-check saving. It takes identity from cqjc instead
            // of the operator and returns the record without writing it. Existing values in most
            // descriptive fields are kept, and only empty ones are filled from the check.
            b = false;
            VisitRecord jzjl = bSjfybjjzjl.GetModel(cqjc.yhid, jzid);
            if (jzjl == null)
            {
                jzjl = new VisitRecord();
                jzjl.yhid = cqjc.yhid;
                jzjl.jzid = JImportData.GetTableid(cqjc.dwid);
                jzjl.dwid = cqjc.dwid;
                jzjl.zt = 0;
                jzjl.grid = grid;
                jzjl.patientid = cqjc.patientid;
                jzjl.ghid = cqjc.ghid;
                jzjl.mkid = "204";
                jzjl.daid = daid;
                string jzdhPost = jzjl.mkid + DateTime.Now.ToString("yyMMdd");
                // Same numbering as the other builders, with the prefix taken from mkid, which is
                // always "204" here.
                object jzdhCheck = DbHelper.GetSingle("select MAX(CONVERT(bigint,jzdh)) as num from " + DbHelper.FreeServiceDatabase + ".dbo.sj_fybj_jzjl where zt=0 and jzdh like '" + jzdhPost + "%'");
                if (jzdhCheck != null)
                {
                    long jzdhId = Convert.ToInt64(jzdhCheck);
                    jzdhId++;
                    jzjl.jzdh = jzdhId.ToString();
                }
                else
                {
                    jzjl.jzdh = jzdhPost + "0001";
                }
                b = true;
            }
            // An existing visit's daid is replaced only when the incoming daid is "未建档". A new
            // visit already got daid when it was created above.
            if (jzjl.daid != daid && daid == "未建档")
            {
                jzjl.daid = daid;
            }

            // Binding, process and visit date are always overwritten from the check. The fields
            // after them are filled only when they are empty.
            jzjl.dyb = "sj_ycf_cqjc";
            jzjl.dybid = cqjc.sjid;
            jzjl.process = "已完成";
            jzjl.jzkh = string.IsNullOrEmpty(jzjl.jzkh) ? cqjc.mzh : jzjl.jzkh;
            jzjl.jzrq = cqjc.jcrq;
            // Only an empty jzlb is filled: "首次产检" when cqjc.sz is true, otherwise "产前复检".
            jzjl.jzlb = string.IsNullOrEmpty(jzjl.jzlb) ? (cqjc.sz ? "首次产检" : "产前复检") : jzjl.jzlb;
            jzjl.jzyy = string.IsNullOrEmpty(jzjl.jzyy) ? cqjc.zdyy : jzjl.jzyy;
            jzjl.jzyyid = string.IsNullOrEmpty(jzjl.jzyyid) ? cqjc.zdyyid : jzjl.jzyyid;
            jzjl.jzysid = string.IsNullOrEmpty(jzjl.jzysid) ? cqjc.zdysid : jzjl.jzysid;
            jzjl.jzys = string.IsNullOrEmpty(jzjl.jzys) ? cqjc.zdys : jzjl.jzys;
            jzjl.jzksid = string.IsNullOrEmpty(jzjl.jzksid) ? cqjc.zdksid : jzjl.jzksid;
            jzjl.jzksmc = string.IsNullOrEmpty(jzjl.jzksmc) ? cqjc.zdksmc : jzjl.jzksmc;
            jzjl.zdysid = string.IsNullOrEmpty(jzjl.zdysid) ? cqjc.zdysid : jzjl.zdysid;
            jzjl.zdys = string.IsNullOrEmpty(jzjl.zdys) ? cqjc.zdys : jzjl.zdys;
            jzjl.zdksid = string.IsNullOrEmpty(jzjl.zdksid) ? cqjc.zdksid : jzjl.zdksid;
            jzjl.zdksmc = string.IsNullOrEmpty(jzjl.zdksmc) ? cqjc.zdksmc : jzjl.zdksmc;
            // An empty zssm is built from cqjc.yz. For example, yz "12" gives "孕12周正常妊娠医疗保健".
            jzjl.zssm = string.IsNullOrEmpty(jzjl.zssm) ? "孕" + cqjc.yz + "周正常妊娠医疗保健" : jzjl.zssm;
            jzjl.zdjl = string.IsNullOrEmpty(jzjl.zdjl) ? cqjc.yszd : jzjl.zdjl;
            // zdsj is treated as unset only when it equals DefaultValue.DefaultValueForNullDate.
            // Any other stored date is kept.
            jzjl.zdsj = (jzjl.zdsj == DefaultValue.DefaultValueForNullDate) ? cqjc.zdrq : jzjl.zdsj;
            jzjl.bssm = string.IsNullOrEmpty(jzjl.bssm) ? "无" : jzjl.bssm;
            jzjl.cbzd = string.IsNullOrEmpty(jzjl.cbzd) ? "正常妊娠医疗保健" : jzjl.cbzd;
            jzjl.wxyz = jzjl.wxyz;
            jzjl.wxcf = jzjl.wxcf;
            jzjl.last_modified = DateTime.Now;
            // The lookup depends on the static _hisIo flag, which some earlier constructor call
            // must have set.
            jzjlHisLoad(jzjl, grid);

            return jzjl;
        }

        /// <summary>
        /// 产后复诊生成就诊数据
        /// </summary>
        /// <param name="cffs"></param>
        /// <param name="jzid"></param>
        /// <param name="grid"></param>
        /// <param name="daid"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public VisitRecord SaveVisitFromPostnatalFollowUp(PrenatalPrescriptionMode cffs, string jzid, string grid, string daid, out bool b)
        {
            // Builds the visit for a postnatal follow-up record. Identity comes from the operator
            // and request, while content is filled mostly only where empty. Nothing is written
            // here; chfsSaveCallBack queues the insert or update using b.
            b = false;
            VisitRecord jzjl = bSjfybjjzjl.GetModel(Czy.yhid, jzid);
            if (jzjl == null)
            {
                jzjl = new VisitRecord();
                jzjl.yhid = Czy.yhid;
                jzjl.jzid = JImportData.GetTableid(Czy.dwid);
                jzjl.dwid = Czy.dwid;
                jzjl.zt = 0;
                jzjl.grid = grid;
                jzjl.patientid = requst["patientid"];
                jzjl.ghid = requst["ghid"];
                jzjl.mkid = requst["mkid"] == null ? "204" : requst["mkid"];
                string jzdhPost = jzjl.mkid + DateTime.Now.ToString("yyMMdd");
                // Same date-prefix numbering as in the save callback, but the prefix comes from
                // mkid, so a request mkid other than 204 starts its own sequence.
                object jzdhCheck = DbHelper.GetSingle("select MAX(CONVERT(bigint,jzdh)) as num from " + DbHelper.FreeServiceDatabase + ".dbo.sj_fybj_jzjl where zt=0 and jzdh like '" + SqlValue(jzdhPost) + "%'");
                if (jzdhCheck != null)
                {
                    long jzdhId = Convert.ToInt64(jzdhCheck);
                    jzdhId++;
                    jzjl.jzdh = jzdhId.ToString();
                }
                else
                {
                    jzjl.jzdh = jzdhPost + "0001";
                }
                b = true;
            }
            // As in jzjlSave, daid always ends equal to the argument.
            if (jzjl.daid != daid || jzjl.daid == "未建档")
            {
                jzjl.daid = daid;
            }

            jzjl.dyb = "sj_ycf_chfs_cffs";
            jzjl.dybid = cffs.fsid;
            jzjl.process = "已完成";
            // Only an empty jzkh is taken from the request. A visit that already has a card number
            // keeps it.
            jzjl.jzkh = string.IsNullOrEmpty(jzjl.jzkh) ? requst["jzkh"] : jzjl.jzkh;
            // The visit date is set from cffs.sfrq only while it still holds the null-date
            // sentinel, so later edits keep the first date.
            jzjl.jzrq = jzjl.jzrq == DefaultValue.DefaultValueForNullDate ? cffs.sfrq : jzjl.jzrq;
            // The category is always forced to "产后复诊", even for an existing visit.
            jzjl.jzlb = "产后复诊";
            jzjl.jzyy = string.IsNullOrEmpty(jzjl.jzyy) ? cffs.fsyy : jzjl.jzyy;
            jzjl.jzyyid = string.IsNullOrEmpty(jzjl.jzyyid) ? cffs.fsyyid : jzjl.jzyyid;
            jzjl.jzysid = string.IsNullOrEmpty(jzjl.jzysid) ? cffs.fsysid : jzjl.jzysid;
            jzjl.jzys = string.IsNullOrEmpty(jzjl.jzys) ? cffs.fsys : jzjl.jzys;
            // Department fields fall back to the operator's department, not to anything in the
            // follow-up record.
            jzjl.jzksid = string.IsNullOrEmpty(jzjl.jzksid) ? Czy.ksid : jzjl.jzksid;
            jzjl.jzksmc = string.IsNullOrEmpty(jzjl.jzksmc) ? Czy.ksmc : jzjl.jzksmc;
            jzjl.zdysid = string.IsNullOrEmpty(jzjl.zdysid) ? cffs.fsysid : jzjl.zdysid;
            jzjl.zdys = string.IsNullOrEmpty(jzjl.zdys) ? cffs.fsys : jzjl.zdys;
            jzjl.zdksid = string.IsNullOrEmpty(jzjl.zdksid) ? Czy.ksid : jzjl.zdksid;
            jzjl.zdksmc = string.IsNullOrEmpty(jzjl.zdksmc) ? Czy.ksmc : jzjl.zdksmc;
            // An empty zssm is built from cffs.sfsd. For example, sfsd 42 gives "产后42天产后医疗照顾和检查".
            jzjl.zssm = string.IsNullOrEmpty(jzjl.zssm) ? "产后" + cffs.sfsd + "天产后医疗照顾和检查" : jzjl.zssm;
            jzjl.zdjl = string.IsNullOrEmpty(jzjl.zdjl) ? cffs.yszd : jzjl.zdjl;
            jzjl.zdsj = (jzjl.zdsj == DefaultValue.DefaultValueForNullDate) ? cffs.sfrq : jzjl.zdsj;
            jzjl.bssm = string.IsNullOrEmpty(jzjl.bssm) ? "无" : jzjl.bssm;
            jzjl.cbzd = string.IsNullOrEmpty(jzjl.cbzd) ? "产后医疗照顾和检查" : jzjl.cbzd;
            jzjl.wxyz = jzjl.wxyz;
            jzjl.wxcf = jzjl.wxcf;
            jzjl.last_modified = DateTime.Now;
            jzjlHisLoad(jzjl, grid);

            return jzjl;
        }

        /// <summary>
        /// 两癌筛查生成就诊数据
        /// </summary>
        /// <param name="scdj"></param>
        /// <param name="ys"></param>
        /// <param name="ysid"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public VisitRecord jzjlSaveByLasc(sj_lasc_scdj scdj, string ys, string ysid, out bool b)
        {
            // Builds the visit for a screening registration. Unlike the other builders, the
            // existing visit is found by binding rather than by jzid, and most fields are
            // overwritten on every call rather than only when empty.
            b = false;
            VisitRecord jzjl = new VisitRecord();
            // Matches on dyb, dybid equal to scdj.djid, and jzyyid equal to the screening unit.
            // When several rows match, the first one returned is reused.
            List<VisitRecord> list = bSjfybjjzjl.GetModelFilter(Czy.yhid, " and dyb='sj_lasc_scdj' and dybid='" + SqlValue(scdj.djid) + "' and jzyyid='" + SqlValue(scdj.lasc_scdwid) + "'");
            if (list.Count == 0)
            {
                jzjl = new VisitRecord();
                jzjl.yhid = Czy.yhid;
                jzjl.jzid = JImportData.GetTableid(Czy.dwid);
                jzjl.dwid = Czy.dwid;
                jzjl.zt = 0;
                jzjl.grid = scdj.grid;
                jzjl.patientid = requst["patientid"];
                jzjl.ghid = requst["ghid"];
                // Without an mkid parameter this builder uses "212", so its jzdh values carry a
                // 212 prefix.
                jzjl.mkid = requst["mkid"] == null ? "212" : requst["mkid"];
                string jzdhPost = jzjl.mkid + DateTime.Now.ToString("yyMMdd");
                object jzdhCheck = DbHelper.GetSingle("select MAX(CONVERT(bigint,jzdh)) as num from " + DbHelper.FreeServiceDatabase + ".dbo.sj_fybj_jzjl where zt=0 and jzdh like '" + SqlValue(jzdhPost) + "%'");
                if (jzdhCheck != null)
                {
                    long jzdhId = Convert.ToInt64(jzdhCheck);
                    jzdhId++;
                    jzjl.jzdh = jzdhId.ToString();
                }
                else
                {
                    jzjl.jzdh = jzdhPost + "0001";
                }
                b = true;
            }
            else
            {
                jzjl = list[0];
            }
            // daid always ends equal to scdj.djid.
            if (jzjl.daid != scdj.djid || jzjl.daid == "未建档")
            {
                jzjl.daid = scdj.djid;
            }

            jzjl.dyb = "sj_lasc_scdj";
            jzjl.dybid = scdj.djid;
            jzjl.process = "已完成";
            // Only an empty jzkh is filled from scbh. The visit date is the screening date, or the
            // current time when that date holds the null-date sentinel.
            jzjl.jzkh = string.IsNullOrEmpty(jzjl.jzkh) ? scdj.scbh : jzjl.jzkh;
            jzjl.jzrq = scdj.lasc_rq == DefaultValue.DefaultValueForNullDate ? DateTime.Now : scdj.lasc_rq;
            jzjl.jzlb = "两癌筛查";
            // Unit, doctor, department, complaint and diagnosis text are replaced on each call. A
            // re-save therefore reflects the current operator and the ys and ysid arguments.
            jzjl.jzyy = Czy.dwmc;
            jzjl.jzyyid = Czy.dwid;
            jzjl.jzysid = ysid;
            jzjl.jzys = ys;
            jzjl.jzksid = Czy.ksid;
            jzjl.jzksmc = Czy.ksmc;
            jzjl.zdysid = ysid;
            jzjl.zdys = ys;
            jzjl.zdksid = Czy.ksid;
            jzjl.zdksmc = Czy.ksmc;
            jzjl.zssm = scdj.lasc_sm;
            jzjl.zdjl = "两癌筛查";
            jzjl.zdsj = DateTime.Now;
            jzjl.bssm = "无";
            jzjl.cbzd = "两癌筛查";
            jzjl.wxyz = jzjl.wxyz;
            jzjl.wxcf = jzjl.wxcf;
            jzjl.last_modified = DateTime.Now;
            jzjlHisLoad(jzjl, scdj.grid);

            return jzjl;
        }

        /// <summary>
        /// 产科住院生成就诊数据
        /// </summary>
        /// <param name="yszd"></param>
        /// <param name="rydj"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public VisitRecord SaveVisitFromLaborDiagnosis(DoctorDiagnosis yszd, AdmissionRecord rydj, out bool b)
        {
            // Builds the visit for an inpatient labor diagnosis. The record is found by binding
            // within the operator's unit, created when none matches, and then fully overwritten
            // from yszd and rydj. There is no HIS lookup in this builder.
            b = false;
            VisitRecord jzjl = new VisitRecord();
            // Matches rows on yhid, dwid, dyb "sj_ycf_ck_yszd" and dybid equal to yszd.zdid. The
            // first match is reused.
            List<VisitRecord> list = bSjfybjjzjl.GetModelFilter(Czy.yhid, " and yhid='" + Czy.yhid + "' and dwid='" + Czy.dwid + "' and dyb='sj_ycf_ck_yszd' and dybid='" + SqlValue(yszd.zdid) + "'");
            if (list.Count > 0)
            {
                jzjl = list[0];
                b = false;
            }
            else
            {
                b = true;
            }
            // Identity, numbering and links to the admission record are set only for a new visit.
            // An existing visit keeps its jzid and jzdh.
            if (b)
            {
                jzjl.yhid = Czy.yhid;
                jzjl.jzid = JImportData.GetTableid(Czy.dwid);
                jzjl.dwid = Czy.dwid;
                jzjl.zt = 0;
                jzjl.grid = rydj.grid;
                jzjl.daid = rydj.daid;
                jzjl.patientid = rydj.patientid;
                jzjl.ghid = rydj.ckid;
                jzjl.mkid = requst["mkid"] == null ? "204" : requst["mkid"];
                string jzdhPost = jzjl.mkid + DateTime.Now.ToString("yyMMdd");
                object jzdhCheck = DbHelper.GetSingle("select MAX(CONVERT(bigint,jzdh)) as num from " + DbHelper.FreeServiceDatabase + ".dbo.sj_fybj_jzjl where zt=0 and jzdh like '" + SqlValue(jzdhPost) + "%'");
                if (jzdhCheck != null)
                {
                    long jzdhId = Convert.ToInt64(jzdhCheck);
                    jzdhId++;
                    jzjl.jzdh = jzdhId.ToString();
                }
                else
                {
                    jzjl.jzdh = jzdhPost + "0001";
                }
                b = true;
            }

            jzjl.dyb = "sj_ycf_ck_yszd";
            jzjl.dybid = yszd.zdid;
            // A diagnosis with yszd.yz set goes to "待核对", otherwise to "已完成". wxyz below takes the
            // opposite of the same flag.
            jzjl.process = yszd.yz ? "待核对" : "已完成";
            jzjl.jzkh = rydj.jzkh;
            jzjl.jzrq = yszd.zdrq;
            jzjl.jzlb = "产时诊断";
            jzjl.jzyy = Czy.dwmc;
            jzjl.jzyyid = Czy.dwid;
            jzjl.jzysid = yszd.zdysid;
            jzjl.jzys = yszd.zdys;
            jzjl.jzksid = rydj.ryksid;
            jzjl.jzksmc = rydj.ryksmc;
            jzjl.zdysid = yszd.zdysid;
            jzjl.zdys = yszd.zdys;
            jzjl.zdksid = rydj.ryksid;
            jzjl.zdksmc = rydj.ryksmc;
            jzjl.zssm = yszd.zs;
            jzjl.zdjl = yszd.bqzd;
            jzjl.zdsj = yszd.zdrq;
            jzjl.bssm = yszd.bs;
            jzjl.cbzd = yszd.bqzd;
            jzjl.wxyz = !yszd.yz;
            jzjl.wxcf = true;
            jzjl.last_modified = DateTime.Now;

            // The record is returned without jzjlHisLoad, so ghid stays as rydj.ckid for new
            // visits.
            return jzjl;
        }

        /// <summary>
        /// 写就诊记录
        /// </summary>
        /// <param name="model"></param>
        public void jzjlWriteModel(VisitRecord model)
        {
            // For request fields, a parameter that is absent (null) keeps the model's value, while
            // one that is present but empty overwrites it with an empty string. Later lines follow
            // the same convention unless noted.
            model.jzkh = requst["jzkh"] == null ? model.jzkh : Convert.ToString(requst["jzkh"]);
            model.jzrq = requst["jzrq"] == null ? model.jzrq : JString.GMTToLocal(requst["jzrq"]);
            // A visit date still at the null-date sentinel after the request is applied becomes
            // the current time.
            if (model.jzrq == DefaultValue.DefaultValueForNullDate)
            {
                model.jzrq = DateTime.Now;
            }
            model.jzlb = requst["jzlb"] == null ? model.jzlb : Convert.ToString(requst["jzlb"]);
            // An empty category after the request is applied falls back to "普通就诊".
            if (string.IsNullOrEmpty(model.jzlb))
            {
                model.jzlb = "普通就诊";
            }
            // The visit unit is always the operator's unit, whatever the stored record held.
            model.jzyy = Czy.dwmc;
            model.jzyyid = Czy.dwid;
            // The doctor id comes from the request or the operator. The name comes from the staff
            // table, with the operator's own name as fallback when the id is not found there.
            model.jzysid = requst["jzysid"] == null ? Czy.ryid : Convert.ToString(requst["jzysid"]);
            StaffCode drydm = StaffCodeLogic.GetModel(Czy.yhid, model.jzysid);
            if (drydm != null)
            {
                model.jzys = drydm.xm;
            }
            else
            {
                model.jzys = Czy.xm;
            }
            // jzksid falls back in stages. An absent jzksid gives the operator's department, and a
            // present but empty one tries zdksid and then the operator's department. For example,
            // jzksid="" with zdksid "k2" gives "k2".
            model.jzksid = requst["jzksid"] == null ? Czy.ksid : Convert.ToString(requst["jzksid"]);
            if (string.IsNullOrEmpty(model.jzksid))
            {
                model.jzksid = requst["zdksid"] == null ? Czy.ksid : Convert.ToString(requst["zdksid"]);
            }
            // The department name is looked up within the operator's unit. An unknown id leaves
            // the operator's department name beside the posted id.
            Department dmks = bDmxtgldwdmbmks.GetModel(Czy.yhid, model.jzksid, Czy.dwid);
            if (dmks != null)
            {
                model.jzksmc = dmks.mc;
            }
            else
            {
                model.jzksmc = Czy.ksmc;
            }
            // Unlike most fields here, zdysid treats an empty parameter like an absent one. If the
            // result is still empty, it takes jzysid from the request, or else the operator.
            model.zdysid = string.IsNullOrEmpty(requst["zdysid"]) ? model.zdysid : requst["zdysid"];
            if (string.IsNullOrEmpty(model.zdysid))
            {
                model.zdysid = requst["jzysid"] == null ? Czy.ryid : Convert.ToString(requst["jzysid"]);
            }
            drydm = StaffCodeLogic.GetModel(Czy.yhid, model.zdysid);
            if (drydm != null)
            {
                model.zdys = drydm.xm;
            }
            else
            {
                model.zdys = Czy.xm;
            }
            // zdksid never keeps the stored value: it is the non-empty request value or the
            // operator's department.
            model.zdksid = string.IsNullOrEmpty(requst["zdksid"]) ? Czy.ksid : requst["zdksid"];
            dmks = bDmxtgldwdmbmks.GetModel(Czy.yhid, model.zdksid, Czy.dwid);
            if (dmks != null)
            {
                model.zdksmc = dmks.mc;
            }
            else
            {
                model.zdksmc = Czy.ksmc;
            }
            model.zssm = requst["zssm"] == null ? model.zssm : Convert.ToString(requst["zssm"]);
            // An absent bssm keeps the stored text, or "无" when that is empty. A posted value,
            // even empty, replaces it.
            model.bssm = requst["bssm"] == null ? (string.IsNullOrEmpty(model.bssm) ? "无" : model.bssm) : Convert.ToString(requst["bssm"]);
            model.cbzd = requst["cbzd"] == null ? model.cbzd : Convert.ToString(requst["cbzd"]);
            model.zdjl = requst["zdjl"] == null ? model.zdjl : Convert.ToString(requst["zdjl"]);
            // Both flags become true only when no "list" parameter (orders) was posted. For
            // example, list="[...]" gives false for both, and no list gives true.
            model.wxyz = (!string.IsNullOrEmpty(requst["list"]) ? 0 : 1) == 1;
            model.wxcf = (!string.IsNullOrEmpty(requst["list"]) ? 0 : 1) == 1;
            model.last_modified = DateTime.Now;
        }

        /// <summary>
        /// 写就诊记录
        /// </summary>
        /// <param name="model"></param>
        public void jzjlWriteModel(VisitRecord model, PrenatalCheckup cqjc, string grid, bool _zd)
        {
            // With _zd true, only the diagnosis fields are copied from the prenatal check. With
            // _zd false, the visit is bound to that check and gets header data and a new jzdh. The
            // second path always generates a number, so it is meant for visits that do not have
            // one yet.
            if (_zd)
            {
                model.zdjl = cqjc.yszd;
                model.zdsj = cqjc.zdrq;
                model.zdys = cqjc.zdys;
                model.zdysid = cqjc.zdysid;
                // zdksid comes straight from the request, even when null. Its name is updated only
                // when the department is found, so an unknown id keeps the previous zdksmc.
                model.zdksid = requst["zdksid"];
                Department dmks = bDmxtgldwdmbmks.GetModel(Czy.yhid, model.zdksid, Czy.dwid);
                if (dmks != null)
                {
                    model.zdksmc = dmks.mc;
                }
            }
            else
            {
                model.dyb = "sj_ycf_cqjc";
                model.dybid = cqjc.sjid;
                model.grid = grid;
                model.yhid = cqjc.yhid;
                model.daid = cqjc.ycfid;
                model.mkid = "204";
                // The numbering always uses the fixed prefix 204 here, matching the mkid set just
                // above.
                string jzdhPost = "204" + DateTime.Now.ToString("yyMMdd");
                object jzdhCheck = DbHelper.GetSingle("select MAX(CONVERT(bigint,jzdh)) as num from " + DbHelper.FreeServiceDatabase + ".dbo.sj_fybj_jzjl where zt=0 and jzdh like '" + jzdhPost + "%'");
                if (jzdhCheck != null)
                {
                    long jzdhId = Convert.ToInt64(jzdhCheck);
                    jzdhId++;
                    model.jzdh = jzdhId.ToString();
                }
                else
                {
                    model.jzdh = jzdhPost + "0001";
                }
                // An absent jzkh parameter takes the check's mzh value.
                model.jzkh = requst["jzkh"] == null ? cqjc.mzh : requst["jzkh"];
                model.jzrq = cqjc.jcrq;
                model.jzlb = cqjc.sz ? "首次产检" : "产前复检";
                // This branch does not set jzysid, so the name lookup uses whatever jzysid the
                // model already carries, and falls back to the operator's name.
                StaffCode drydm = StaffCodeLogic.GetModel(Czy.yhid, model.jzysid);
                if (drydm != null)
                {
                    model.jzys = drydm.xm;
                }
                else
                {
                    model.jzys = Czy.xm;
                }
                model.zssm = "孕" + cqjc.yz + "周产前检查";
                // Copies bssm from the most recent prenatal-check visit with mkid 204 and the same
                // daid. A null bssm in that row comes back as "无" through isnull, and no row at
                // all gives "无病史记录".
                object bsTemp = DbHelper.GetSingle("select top 1 isnull(bssm,'无') as bssm from " + DbHelper.FreeServiceDatabase + ".dbo.sj_fybj_jzjl where mkid='204' and daid='" + SqlValue(cqjc.ycfid) + "' and dyb='sj_ycf_cqjc' order by jzrq desc");
                if (bsTemp != null)
                {
                    model.bssm = bsTemp.ToString();
                }
                else
                {
                    model.bssm = "无病史记录";
                }
            }
            model.last_modified = DateTime.Now;

        }

        /// <summary>
        /// 写就诊记录
        /// </summary>
        /// <param name="model"></param>
        /// <param name="yszd"></param>
        public void jzjlWriteModel(VisitRecord model, DoctorDiagnosis yszd, string daid, string jzkh, bool _b)
        {
            // With _b true, the model is set up as a new visit bound to the diagnosis and given a
            // jzdh with the fixed 204 prefix. In both cases the complaint, history, diagnosis and
            // the two flags are then copied from yszd.
            if (_b)
            {
                model.yhid = yszd.yhid;
                model.jzid = JImportData.GetTableid(yszd.dwid);
                model.dwid = yszd.dwid;
                model.zt = 0;
                model.dyb = "sj_ycf_ck_yszd";
                model.dybid = yszd.zdid;
                model.grid = yszd.grid;
                model.daid = daid;
                model.mkid = "204";
                string jzdhPost = "204" + DateTime.Now.ToString("yyMMdd");
                object jzdhCheck = DbHelper.GetSingle("select MAX(CONVERT(bigint,jzdh)) as num from " + DbHelper.FreeServiceDatabase + ".dbo.sj_fybj_jzjl where zt=0 and jzdh like '" + jzdhPost + "%'");
                if (jzdhCheck != null)
                {
                    long jzdhId = Convert.ToInt64(jzdhCheck);
                    jzdhId++;
                    model.jzdh = jzdhId.ToString();
                }
                else
                {
                    model.jzdh = jzdhPost + "0001";
                }
                model.jzkh = jzkh;
                model.jzrq = yszd.zdrq;
                model.jzlb = "产科住院";
                model.jzyy = Czy.dwmc;
                model.jzyyid = Czy.dwid;
                model.jzysid = yszd.zdysid;
                model.jzys = yszd.zdys;
                model.jzksid = Czy.ksid;
                model.jzksmc = Czy.ksmc;
            }
            model.zssm = yszd.zs;
            model.bssm = yszd.bs;
            model.cbzd = yszd.bqzd;
            // Both flags copy yszd.yz directly.
            model.wxcf = yszd.yz;
            model.wxyz = yszd.yz;
            model.last_modified = DateTime.Now;
        }


        #region 就诊记录

        /// <summary>
        /// 删除就诊信息
        /// </summary>
        /// <returns></returns>
        public string jzjlDelete()
        {
            // Soft-deletes a visit and everything hanging from it: orders, lab records and their
            // items, imaging records and their files, plus the source record named by dyb. Rows
            // are marked zt = 1 rather than removed. All changes are queued first and run only if
            // no check has set strMsg.
            ArrayList list = new ArrayList();
            ArrayList ListRz = new ArrayList();
            // The visit comes from the request's jzid. When it is missing, only the message is set
            // and strCode stays 400.
            VisitRecord model = bSjfybjjzjl.GetModel(Czy.yhid, requst["jzid"]);
            if (model != null)
            {
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_jzjl", "delete", ref strCode, ref strMsg))
                {
                    // The case file for the visit's daid is loaded up front because the dyb switch
                    // below needs its ja flag.
                    MaternityBasicRecord jbzl = CaseFileRepository.GetModel(Czy.yhid, model.daid);
                    // The checks run in order and the first failure wins: other unit, other
                    // doctor, already "已完成", then age.
                    if (model.dwid != Czy.dwid)
                    {
                        strMsg = "非本单位数据不能删除";
                    }
                    else if (model.jzysid != Czy.ryid)
                    {
                        strMsg = "非本人提交的就诊信息不能删除";
                    }
                    else if (model.process == "已完成")
                    {
                        strMsg = "已完结就诊记录不能删除";
                    }
                    else if (DateTime.Compare(DateTime.Now, model.jzrq.AddDays(7)) > -1)
                    {
                        strMsg = "超过一周数据不能删除";
                    }
                    else
                    {
                        // The log snapshot is taken before zt and last_modified change, so it
                        // holds the live record.
                        ListRz.Add(bRzsjfybjjzjl.WrieteRzSql(model, Czy, "delete ", "就诊记录删除"));
                        model.zt = 1;
                        model.last_modified = DateTime.Now;
                        list.Add(bSjfybjjzjl.UpdateSql(model));

                        // Orders are found by jzid. Each gets a soft-delete update, and a group
                        // log entry is added for all of them.
                        List<OrderRecord> listYzjl = bSjfybjyzjl.GetModelFilter(Czy.yhid, " and jzid='" + SqlValue(model.jzid) + "'");
                        if (listYzjl.Count > 0)
                        {
                            JString.ArrayListConcat(ListRz, bRzsjfybjyzjl.WrieteRzTotalSql(listYzjl, Czy, "delete", "就诊记录删除"));
                            foreach (OrderRecord yzjl in listYzjl)
                            {
                                yzjl.zt = 1;
                                yzjl.last_modified = DateTime.Now;
                                list.Add(bSjfybjyzjl.UpdateSql(yzjl));
                                // An order already "已缴费" or "已完成" blocks the whole delete. The
                                // loop stops and, since strMsg is now set, none of the statements
                                // queued so far are executed.
                                if (yzjl.process == "已缴费" || yzjl.process == "已完成")
                                {
                                    strMsg = "本次就诊已有医嘱是" + yzjl.process + ",不能删除";
                                    break;
                                }

                                // Lab records and their items are matched by unit and jzid, with
                                // items matched further by hyid. Each is soft-deleted and logged
                                // in bulk through WrieteRzTotalSql.
                                List<LabOrderRecord> listHyjcRz = bSjfybjyzjlhyjc.GetModelFilter(Czy.yhid, " and dwid='" + SqlValue(yzjl.dwid) + "' and jzid='" + SqlValue(yzjl.jzid) + "'");
                                if (listHyjcRz.Count > 0)
                                {
                                    JString.ArrayListConcat(ListRz, bRzsjfybjyzjlhyjc.WrieteRzTotalSql(listHyjcRz, Czy, "delete", "就诊记录删除"));
                                    foreach (LabOrderRecord hyjc in listHyjcRz)
                                    {
                                        hyjc.zt = 1;
                                        hyjc.last_modified = DateTime.Now;
                                        list.Add(bSjfybjyzjlhyjc.UpdateSql(hyjc));

                                        List<LabOrderItem> listHyjcmxRz = bSjfybjyzjlhyjcmx.GetModelFilter(Czy.yhid, " and dwid='" + SqlValue(yzjl.dwid) + "' and jzid='" + SqlValue(yzjl.jzid) + "' and hyid='" + SqlValue(hyjc.hyid) + "'");
                                        if (listHyjcmxRz.Count > 0)
                                        {
                                            JString.ArrayListConcat(ListRz, bRzsjfybjyzjlhyjcmx.WrieteRzTotalSql(listHyjcmxRz, Czy, "delete", "就诊记录删除"));
                                            foreach (LabOrderItem hyjcmx in listHyjcmxRz)
                                            {
                                                hyjcmx.zt = 1;
                                                hyjcmx.last_modified = DateTime.Now;
                                                list.Add(bSjfybjyzjlhyjcmx.UpdateSql(hyjcmx));
                                            }
                                        }
                                    }
                                }

                                // Imaging records and their files are handled the same way, with
                                // files matched by yxid.
                                List<ExamResultRecord> listYxjc = bSjfybjyzjlyxjc.GetModelFilter(Czy.yhid, " and dwid='" + SqlValue(yzjl.dwid) + "' and jzid='" + SqlValue(yzjl.jzid) + "'");
                                if (listYxjc.Count > 0)
                                {
                                    JString.ArrayListConcat(ListRz, bRzsjfybjyzjlyxjc.WrieteRzTotalSql(listYxjc, Czy, "delete", "就诊记录删除"));
                                    foreach (ExamResultRecord yxjc in listYxjc)
                                    {
                                        yxjc.zt = 1;
                                        yxjc.last_modified = DateTime.Now;
                                        list.Add(bSjfybjyzjlyxjc.UpdateSql(yxjc));

                                        List<ImagingFile> listYxjcmx = bSjfybjyzjlyxjcyx.GetModelFilter(Czy.yhid, " and dwid='" + SqlValue(yzjl.dwid) + "' and jzid='" + SqlValue(yzjl.jzid) + "' and yxid='" + SqlValue(yxjc.yxid) + "'");
                                        if (listYxjcmx.Count > 0)
                                        {
                                            JString.ArrayListConcat(ListRz, bRzsjfybjyzjlyxjcyx.WrieteRzTotalSql(listYxjcmx, Czy, "delete", "就诊记录删除"));
                                            foreach (ImagingFile yxjcmx in listYxjcmx)
                                            {
                                                yxjcmx.zt = 1;
                                                yxjcmx.last_modified = DateTime.Now;
                                                list.Add(bSjfybjyzjlyxjcyx.UpdateSql(yxjcmx));
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }
                    // The source-record switch runs even when a check above has already failed. A
                    // break inside an if leaves the switch, and an unmatched dyb adds nothing.
                    switch (model.dyb)
                    {
                        case "sj_ycf_cqjc":
                            if (jbzl != null)
                            {
                                // When the case file has its ja flag set, deletion is refused for
                                // this dyb and the source record is left untouched.
                                if (jbzl.ja)
                                {
                                    strMsg = "围产保健已结案不能删除";
                                    break;
                                }
                                PrenatalCheckup cqjc = PrenatalCheckRepository.GetModel(Czy.yhid, model.dybid);
                                if (cqjc != null)
                                {
                                    ListRz.Add(bRzsjycfcqjc.WrieteRzSql(cqjc, Czy, "delete", "就诊记录删除"));
                                    cqjc.zt = 1;
                                    cqjc.last_modified = DateTime.Now;
                                    list.Add(PrenatalCheckRepository.UpdateSql(cqjc));
                                }
                            }
                            break;
                        case "sj_ycf_ck_yszd":
                            DoctorDiagnosis ck_yszd = bSjycfckyszd.GetModel(Czy.yhid, model.dybid);
                            if (ck_yszd != null)
                            {
                                ListRz.Add(bRzsjycfckyszd.WrieteRzSql(ck_yszd, Czy, "delete", "就诊记录删除"));
                                ck_yszd.zt = 1;
                                ck_yszd.last_modified = DateTime.Now;
                                list.Add(bSjycfckyszd.UpdateSql(ck_yszd));
                            }
                            break;
                        case "sj_ycf_jbzl_nt":
                            if (jbzl != null)
                            {
                                if (jbzl.ja)
                                {
                                    strMsg = "围产保健已结案不能删除";
                                    break;
                                }
                                BasicConditionRecord jbqk = bSjycfjbqk.GetModel(Czy.yhid, model.daid);
                                if (jbqk != null)
                                {
                                    // The delete helpers receive the same two lists, so their
                                    // statements join this delete's batch and its background log
                                    // write.
                                    BasicInfoHandler jbqkPost = new BasicInfoHandler(requst, Czy);
                                    jbqkPost.ntDeleteMethod(jbqk, list, ListRz);
                                }

                            }
                            break;
                        case "sj_ycf_ccsz_cs":
                            if (jbzl != null)
                            {
                                if (jbzl.ja)
                                {
                                    strMsg = "围产保健已结案不能删除";
                                    break;
                                }
                                PrenatalMeasurement cscz = bSjycfcscz.GetModel(Czy.yhid, model.dybid);
                                if (cscz != null)
                                {
                                    ScreeningHandler cscjPost = new ScreeningHandler(requst, Czy);
                                    cscjPost.csczDeleteMethod(cscz, list, ListRz);
                                }
                            }
                            break;
                        case "sj_ycf_ccsz_cz":
                            if (jbzl != null)
                            {
                                if (jbzl.ja)
                                {
                                    strMsg = "围产保健已结案不能删除";
                                    break;
                                }
                                PrenatalMeasurement csczCz = bSjycfcscz.GetModel(Czy.yhid, model.dybid);
                                if (csczCz != null)
                                {
                                    ScreeningHandler cscjPostCz = new ScreeningHandler(requst, Czy);
                                    cscjPostCz.csczDeleteMethod(csczCz, list, ListRz);
                                }
                            }
                            break;
                        case "sj_ycf_chfs_cffs":
                            PrenatalPrescriptionMode chfscffs = bSjycfchfscffs.GetModel(Czy.yhid, model.dybid);
                            if (chfscffs != null)
                            {
                                ListRz.Add(bRzsjycfchfscffs.WrieteRzSql(chfscffs, Czy, "delete", "就诊记录删除"));
                                chfscffs.zt = 1;
                                chfscffs.last_modified = DateTime.Now;
                                list.Add(bSjycfchfscffs.UpdateSql(chfscffs));
                            }
                            break;
                    }
                    // Only a clean run executes the data statements. The log statements follow on
                    // a background task whose failures are recorded by WriteExcption.
                    if (string.IsNullOrEmpty(strMsg))
                    {

                        DbHelper.ExecuteSqlTran(list);
                        strCode = StatusCode._200;
                        strMsg = "数据删除成功";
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
                                bRzexcption.WriteExcption("jzjlDelete", ex, Czy);
                            }
                        });
                        task.Start();
                    }
                }
            }
            else
            {
                strMsg = "没有找到对应的就诊记录";
            }
            // The response is built the same way for success, refusal and not-found. There is no
            // try block in this method, so exceptions propagate to the caller.
            string js = JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));

            return js;
        }


        #endregion

        #region 产后访视保存

        /// <summary>
        /// 访视保存回调
        /// </summary>
        /// <returns></returns>
        public string chfsSaveCallBack()
        {
            // Saves a postnatal follow-up with its newborn visits, reminder updates, visit record,
            // optional rehabilitation record and automatic case closure. Everything is queued
            // first, validated, and then run in one ExecuteSqlTran call. Log SQL follows on a
            // background task.
            try
            {
                // The permission checked is "browse" on "sj_ycf_cqjc", not an action on the
                // follow-up table.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_cqjc", "browse", ref strCode, ref strMsg))
                {
                    ArrayList list = new ArrayList();
                    ArrayList ListRz = new ArrayList();
                    string ycfid = requst["ycfid"];
                    string ckid = requst["ckid"];
                    string jzid = requst["jzid"];
                    string fsid = requst["fsid"];
                    string clid = requst["clid"];
                    string patientid = requst["patientid"];
                    bool b = true;
                    PostnatalVisitHandler chfs = new PostnatalVisitHandler(requst, Czy);
                    AdmissionRecord ck_rydj = AdmissionRecordLogic.GetModel(Czy.yhid, ckid);
                    MaternityBasicRecord jbzl = CaseFileRepository.GetModel(Czy.yhid, ycfid);
                    BasicConditionRecord jbqk = bSjycfjbqk.GetModel(Czy.yhid, ycfid);
                    // The delivery date comes from the admission record when ckid finds one,
                    // otherwise from the case file's ckdj_fmrq.
                    DateTime fmrq = ck_rydj == null ? jbzl.ckdj_fmrq : ck_rydj.fmrq;
                    // chfsSave builds the follow-up record and reports through b whether it is
                    // new. b then also decides the reminder update and the chkf flag in the
                    // response.
                    PrenatalPrescriptionMode chfsPost = chfs.chfsSave(jbzl.grid, ckid, jbzl.ycfid, fmrq, fsid, out b);
                    if (b)
                    {
                        list.Add(bSjycfchfscffs.AddSql(chfsPost));
                        ListRz.Add(bRzsjycfchfscffs.WrieteRzSql(chfsPost, Czy, "add", "产后门诊就诊新增"));
                    }
                    else
                    {
                        list.Add(bSjycfchfscffs.UpdateSql(chfsPost));

                        // An edit log is added only when the stored follow-up is found again.
                        PrenatalPrescriptionMode chfsrzpost = bSjycfchfscffs.GetModel(Czy.yhid, chfsPost.fsid);
                        if (chfsrzpost != null)
                        {
                            ListRz.Add(bRzsjycfchfscffs.WrieteRzSql(chfsPost, Czy, "edit", "产后门诊就诊修改"));
                        }
                    }
                    string objEtid = requst["objEtid"];
                    // objEtid is a comma-separated list of newborn ids, and a trailing comma is
                    // trimmed first. For example, "a,b," yields ids a and b. Ids with no newborn
                    // record are skipped.
                    if (!string.IsNullOrEmpty(objEtid))
                    {
                        FollowUpRecordHandler etChfs = new FollowUpRecordHandler(requst, Czy);
                        string[] strEt = objEtid.TrimEnd(new char[] { ',' }).Split(new char[] { ',' });
                        foreach (string _etctid in strEt)
                        {
                            NewbornRecord xsedj = bSjycfckxsedj.GetModel(Czy.yhid, _etctid);
                            if (xsedj != null)
                            {
                                bool _b = false;
                                // Each newborn reads its own visit id from a request field named
                                // "fsid" plus its id, such as "fsida" for id a. The new
                                // follow-up's fsid is passed along to link the two.
                                FollowUpRecord etChfsPost = etChfs.chfsSave(requst["fsid" + _etctid], xsedj, ck_rydj, chfsPost.fsid, out _b);
                                if (_b)
                                {
                                    list.Add(bSjetxsechfs.AddSql(etChfsPost));
                                    ListRz.Add(bRzsjetxsechfs.WrieteRzSql(etChfsPost, Czy, "add", "新建新生儿访视"));
                                }
                                else
                                {
                                    list.Add(bSjetxsechfs.UpdateSql(etChfsPost));

                                    FollowUpRecord etChfsRzPost = bSjetxsechfs.GetModel(Czy.yhid, etChfsPost.fsid);
                                    if (etChfsRzPost != null)
                                    {
                                        ListRz.Add(bRzsjetxsechfs.WrieteRzSql(etChfsPost, Czy, "edit", "新生儿访视修改"));
                                    }
                                }
                            }
                        }
                    }
                    // Only a new follow-up marks reminders as read. Matching reminders are live
                    // and unread ones of this unit and case with dyb "sj_ycf_chfs_cffs", dated
                    // before the day after sfrq.
                    if (b)
                    {
                        List<AppointmentNotice> listYytz = bSjfybjyytz.GetModelFilter(Czy.yhid, " and zt=0 and yhid='" + Czy.yhid + "' and dwid='" + Czy.dwid + "' and daid='" + SqlValue(chfsPost.ycfid) + "' and dyb='sj_ycf_chfs_cffs' and yyrq<'" + chfsPost.sfrq.AddDays(1).ToString() + "' and yd=0 and gb=0 and gq=0");
                        foreach (AppointmentNotice yytz in listYytz)
                        {
                            ListRz.Add(bRzsjfybjyytz.WrieteRzSql(yytz, Czy, "update", "新建产前检查"));
                            yytz.yd = true;
                            yytz.last_modified = DateTime.Now;
                            list.Add(bSjfybjyytz.UpdateSql(yytz));
                        }
                    }
                    bool bJzjl = false;
                    // The visit record is built from the follow-up and inserted or updated
                    // according to bJzjl. For an update, the stored row is logged first when it
                    // exists.
                    VisitRecord jzjlPost = SaveVisitFromPostnatalFollowUp(chfsPost, jzid, chfsPost.grid, ycfid, out bJzjl);
                    if (!bJzjl)
                    {
                        VisitRecord jzjlRz = bSjfybjjzjl.GetModel(Czy.yhid, jzid);
                        if (jzjlRz != null)
                        {
                            ListRz.Add(bRzsjfybjjzjl.WrieteRzSql(jzjlRz, Czy, "edit", "产后复诊数据提交"));
                        }
                        list.Add(bSjfybjjzjl.UpdateSql(jzjlPost));
                    }
                    else
                    {
                        list.Add(bSjfybjjzjl.AddSql(jzjlPost));
                        ListRz.Add(bRzsjfybjjzjl.WrieteRzSql(jzjlPost, Czy, "add", "产后复诊提交产生就诊数据"));
                    }
                    bool chkf = false;
                    // Any kfzl_state other than "无需治疗" or "拒绝治疗" counts as needing treatment,
                    // including an absent one.
                    if (requst["kfzl_state"] != "无需治疗" && requst["kfzl_state"] != "拒绝治疗")
                    {
                        #region 产后康复信息提交

                        // A rehabilitation record is added only when no open one already points at
                        // this visit, case and diagnosing unit, so repeated saves do not create
                        // duplicates.
                        List<PrenatalExamRecord> listKfzl = bSjycfchkfzl.GetModelFilter(jzjlPost.yhid, " and kfzl_zd_dyb='sj_fybj_jzjl' and kfzl_zd_dybid='" + SqlValue(jzjlPost.jzid) + "' and ycfid='" + SqlValue(ycfid) + "' and kfzl=1 and kfzl_js=0 and kfzl_zddwid='" + SqlValue(jzjlPost.jzyyid) + "'");
                        if (listKfzl.Count == 0)
                        {
                            PrenatalExamRecord kfzl = new PrenatalExamRecord();
                            kfzl.yhid = jzjlPost.yhid;
                            kfzl.ycfid = ycfid;
                            kfzl.zdrq = jzjlPost.jzrq;
                            if (requst["kfzl_state"] == "无需治疗" || requst["kfzl_state"] == "拒绝治疗")
                            {
                                kfzl.kfzl = false;
                            }
                            else
                            {
                                kfzl.kfzl = true;
                            }
                            kfzl.kfzl_state = requst["kfzl_state"] == null ? kfzl.kfzl_state : Convert.ToString(requst["kfzl_state"]);
                            kfzl.kfzl_zddwid = jzjlPost.jzyyid;
                            kfzl.kfzl_zddwmc = jzjlPost.jzyy;
                            kfzl.kfzl_zdys = jzjlPost.jzys;
                            kfzl.kfzl_zdysid = jzjlPost.jzysid;
                            kfzl.kfzl_zd_dyb = "sj_fybj_jzjl";
                            kfzl.kfzl_zd_dybid = jzjlPost.jzid;
                            kfzl.kfzl_js = false;
                            if (requst["kfzl_state"] == "拒绝治疗")
                            {
                                kfzl.kfzl_bzsm = jzjlPost.jzrq.ToString("yyyy-MM-dd") + "病人就诊时告知需要做产后康复治疗，病人拒绝治疗。";
                            }
                            kfzl.dwid = jzjlPost.dwid;
                            kfzl.zt = 0;
                            kfzl.last_modified = DateTime.Now;
                            ListRz.Add(bRzsjycfchkfzl.WrieteRzSql(kfzl, Czy, "add", "新建产后康复信息"));
                            list.Add(bSjycfchkfzl.AddSql(kfzl));
                        }
                        // chkf is set even when the rehabilitation record already existed. It
                        // suppresses the closure below and feeds the response flag.
                        chkf = true;
                        #endregion
                    }
                    //产后42天锁定
                    try
                    {
                        // Follow-ups at 42 days or more (sfsd above 41) close the case when no
                        // rehabilitation is pending. For example, sfsd "42" closes it and "41"
                        // does not. A conversion failure on sfsd is swallowed here, and the save
                        // continues without closing.
                        if (Convert.ToInt32(chfsPost.sfsd) > 41 && !chkf)
                        {
                            if (jbzl != null)
                            {
                                ListRz.Add(bRzsjycfjbzl.WrieteRzSql(jbzl, Czy, "edit", "产后42天复诊自动结案"));
                                jbzl.ja = true;
                                jbzl.ja_sj = DateTime.Now;
                                list.Add(CaseFileRepository.UpdateSql(jbzl));
                            }

                            if (jbqk != null)
                            {
                                ListRz.Add(bRzsjycfjbqk.WrieteRzSql(jbqk, Czy, "edit", "产后42天复诊自动结案"));
                                jbqk.ja_djczyid = Czy.czyid;
                                jbqk.ja_djczyxm = Czy.xm;
                                jbqk.ja_djdwid = Czy.dwid;
                                jbqk.ja_djdwmc = Czy.dwmc;
                                jbqk.ja_sm = "产后42天复诊";
                                jbqk.ja_yy = "产后42天复诊自动结案";
                                list.Add(bSjycfjbqk.UpdateSql(jbqk));
                            }
                        }
                    }
                    catch (Exception)
                    { }
                    // Validation runs only after everything is queued. The first failure wins, and
                    // none of the queued statements run.
                    if (chfsPost.dwid != Czy.dwid)
                    {
                        strMsg = "非本单位数据不能操作";
                    }
                    else if (chfsPost.fsysid != Czy.ryid)
                    {
                        strMsg = "非诊断医生不能操作";
                    }
                    else if (string.IsNullOrEmpty(chfsPost.yszd))
                    {
                        strMsg = "诊断不能为空";
                    }
                    else if (DateTime.Compare(chfsPost.sfrq, DateTime.Now) > 0)
                    {
                        strMsg = "诊断时间不能大于当前时间";
                    }
                    if (string.IsNullOrEmpty(strMsg))
                    {
                        // Posted fileList images are parsed into statements added to the same
                        // list, so they run with the follow-up.
                        if (!string.IsNullOrEmpty(requst["fileList"]))//过程影像提交
                        {
                            AppPhoto.sj_photo_img pimgPost = new AppPhoto.sj_photo_img(requst, Czy);
                            pimgPost.sfdjImageParse("CHFS", chfsPost.yhid, chfsPost.dwid, "sj_ycf_chfs", chfsPost.fsid, JArray.Parse(requst["fileList"]), Czy.xm, Czy.ryid, list);
                        }

                        // Free-form service data is queued the same way, labelled with the day
                        // count, e.g. "产后42天".
                        if (!string.IsNullOrEmpty(requst["freeData"]))//过程自由项
                        {
                            FreeServiceRecordLogic.GmsfwSave(Czy, chfsPost.ycfid, "sj_ycf_chfs_cffs", chfsPost.fsid, chfsPost.sfrq, chfsPost.fsyyid, chfsPost.fsysid, "产后" + chfsPost.sfsd + "天", Convert.ToInt32(chfsPost.sfsd), requst["freeData"], list);
                        }
                        DbHelper.ExecuteSqlTran(list);
                        strCode = StatusCode._200;
                        strMsg = "数据提交成功";
                        JObject json = new JObject();
                        json.Add("fsid", chfsPost.fsid);
                        json.Add("jzid", jzjlPost.jzid);
                        // chkf in the response is true only for a new follow-up that needs
                        // rehabilitation, because it is b AND chkf.
                        json.Add("chkf", b & chkf);
                        _json.Append(JsonConvert.SerializeObject(json));

                        SatisfactionSurveyHandler zljl_myddc = new SatisfactionSurveyHandler(requst);
                        zljl_myddc.myddcSave(Czy, jzjlPost.yhid, jzjlPost.grid, jzjlPost.mkid, "sj_fybj_jzjl", jzjlPost.jzid);

                        // The whole log list is written on a background task; failures are
                        // recorded by WriteExcption.
                        Task task = new Task(() =>
                        {
                            try
                            {
                                DbHelper.ExecuteSqlTran(ListRz);
                            }
                            catch (Exception ex)
                            {
                                bRzexcption.WriteExcption("chfsSaveCallBack", ex, Czy);
                            }
                        });
                        task.Start();
                    }
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            string js = JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
            return js;
        }

        #endregion

        #region 产后康复

        #region 康复治疗

        /// <summary>
        /// 检索产后康复
        /// </summary>
        /// <returns></returns>
        public string chkfSearch()
        {
            // Searches rehabilitation plans in the vw_ycf_chkfzl_zljh view using optional request
            // filters. No permission check is made here.
            try
            {
                StringBuilder wheresql = new StringBuilder();
                if (!string.IsNullOrEmpty(requst["ycfid"]))
                {
                    wheresql.Append(" and ycfid='" + SqlValue(requst["ycfid"]) + "'");
                }
                if (!string.IsNullOrEmpty(requst["jhrq"]))
                {
                    // A range parameter is "start,end" and either side may be empty. The end is
                    // exclusive after adding one day. For example, "d1,d2" gives jhrq >= d1 and
                    // jhrq < d2+1 day, "d1" alone gives only the lower bound, and ",d2" only the
                    // upper.
                    string jhrqks = requst["jhrq"].Split(new char[] { ',' }).Length > 0 ? requst["jhrq"].Split(new char[] { ',' })[0] : "";
                    string jhrqjs = requst["jhrq"].Split(new char[] { ',' }).Length > 1 ? requst["jhrq"].Split(new char[] { ',' })[1] : "";
                    if (!string.IsNullOrEmpty(jhrqks))
                    {
                        wheresql.Append(" and jhrq>='" + JString.GMTToLocal(jhrqks).ToString("yyyy-MM-dd") + "'");
                    }
                    if (!string.IsNullOrEmpty(jhrqjs))
                    {
                        wheresql.Append(" and jhrq<'" + JString.GMTToLocal(jhrqjs).AddDays(1).ToString("yyyy-MM-dd") + "'");
                    }
                }
                if (!string.IsNullOrEmpty(requst["zdrq"]))
                {
                    string zdrqks = requst["zdrq"].Split(new char[] { ',' }).Length > 0 ? requst["zdrq"].Split(new char[] { ',' })[0] : "";
                    string zdrqjs = requst["zdrq"].Split(new char[] { ',' }).Length > 1 ? requst["zdrq"].Split(new char[] { ',' })[1] : "";
                    if (!string.IsNullOrEmpty(zdrqks))
                    {
                        wheresql.Append(" and zdrq>='" + JString.GMTToLocal(zdrqks).ToString("yyyy-MM-dd") + "'");
                    }
                    if (!string.IsNullOrEmpty(zdrqjs))
                    {
                        wheresql.Append(" and zdrq<'" + JString.GMTToLocal(zdrqjs).AddDays(1).ToString("yyyy-MM-dd") + "'");
                    }
                }
                if (!string.IsNullOrEmpty(requst["xm"]))
                {
                    wheresql.Append(" and xm like '%" + SqlValue(requst["xm"]) + "%'");
                }
                if (!string.IsNullOrEmpty(requst["kfysid"]))
                {
                    wheresql.Append(" and kfysid='" + SqlValue(requst["kfysid"]) + "'");
                }
                if (!string.IsNullOrEmpty(requst["kfzl_zddwid"]))
                {
                    wheresql.Append(" and kfzl_zddwid='" + SqlValue(requst["kfzl_zddwid"]) + "'");
                }
                // Results are newest plan first and are serialized as a JSON array.
                JArray jsonArr = DbHelper.QueryArr("select * from " + DbHelper.FreeServiceDatabase + ".dbo.vw_ycf_chkfzl_zljh where 1=1 " + wheresql.ToString() + " order by jhrq desc");
                _json.Append(JsonConvert.SerializeObject(jsonArr));
                strCode = StatusCode._200;
                strMsg = "数据读取成功";
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
        }

        /// <summary>
        /// 康复计划保存
        /// </summary>
        /// <returns></returns>
        public string chkfSave()
        {
            // Creates or updates a rehabilitation plan posted as JSON in the "data" parameter. Log
            // entries go into the same list as the data statements here, so they run together.
            try
            {
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_chkfzl_zljh", "permit", ref strCode, ref strMsg))
                {
                    ArrayList list = new ArrayList();
                    bool b = false;
                    sj_ycf_chkfzl_zljh model = JsonConvert.DeserializeObject<sj_ycf_chkfzl_zljh>(requst["data"]);
                    // A plan without jhid is new. It gets a new id, the current date, the
                    // operator's unit and zlwc false, whatever the client sent for those.
                    if (string.IsNullOrEmpty(model.jhid))
                    {
                        model.yhid = Czy.yhid;
                        model.jhid = JImportData.GetTableid(Czy.dwid);
                        model.jhrq = DateTime.Now;
                        model.dwid = Czy.dwid;
                        model.zt = 0;
                        model.last_modified = DateTime.Now;
                        model.zlwc = false;
                        b = true;
                    }
                    else
                    {
                        // For an existing plan, identity, date, status and zlwc are restored from
                        // the stored row, so the client cannot change them. A missing stored plan
                        // sets a message and nothing is written.
                        sj_ycf_chkfzl_zljh modelDb = bSjycfchkfzlzljh.GetModel(Czy.yhid, model.jhid, model.ycfid);
                        if (modelDb == null)
                        {
                            strMsg = "未找到对应的治疗计划";
                        }
                        else
                        {
                            // This message can be replaced by the validation chain below, but in
                            // that case the chain's own ownership check fails too, so the save is
                            // still refused.
                            if (modelDb.kfysid != Czy.ryid)
                            {
                                strMsg = "非康复医生不能操作";
                            }
                            model.yhid = modelDb.yhid;
                            model.dwid = modelDb.dwid;
                            model.jhrq = modelDb.jhrq;
                            model.zt = modelDb.zt;
                            model.zlwc = modelDb.zlwc;
                            list.Add(bRzsjycfchkfzlzljh.WrieteRzSql(modelDb,Czy,"edit","康复计划变更"));
                        }
                    }
                    // Department and doctor names are refreshed from their tables when found;
                    // otherwise the posted names remain.
                    Department bmks1 = bDmxtgldwdmbmks.GetModel(Czy.yhid, model.zlksid, Czy.dwid);
                    if (bmks1 != null)
                    {
                        model.zlksmc = bmks1.mc;
                    }
                    StaffCode kfysdm = StaffCodeLogic.GetModel(Czy.yhid, model.kfysid);
                    if (kfysdm != null)
                    {
                        model.kfys = kfysdm.xm;
                    }
                    // A finished plan is locked. The doctor must be set and must be the operator.
                    if (model.zlwc)
                    {
                        strMsg = "已治疗完成,不能操作";
                    }
                    else if (string.IsNullOrEmpty(model.kfysid))
                    {
                        strMsg = "康复医生不能为空";
                    }
                    else if (model.kfysid != Czy.ryid)
                    {
                        strMsg = "非康复医生不能操作";
                    }
                    if (string.IsNullOrEmpty(strMsg))
                    {
                        // New plans queue an insert plus an add log. Existing plans queue an
                        // update, with their edit log already queued above.
                        if (b)
                        {
                            list.Add(bSjycfchkfzlzljh.AddSql(model));
                            list.Add(bRzsjycfchkfzlzljh.WrieteRzSql(model, Czy, "add", "康复计划提交"));
                        }

                        else
                            list.Add(bSjycfchkfzlzljh.UpdateSql(model));
                        DbHelper.ExecuteSqlTran(list);
                        strCode = StatusCode._200;
                        strMsg = "计划提交成功";
                    }
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
        }

        /// <summary>
        /// 康复计划删除
        /// </summary>
        /// <returns></returns>
        public string chkfDelete()
        {
            // Soft-deletes a rehabilitation plan, identified by jhid and ycfid from the request.
            try
            {
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_chkfzl_zljh", "delete", ref strCode, ref strMsg))
                {
                    ArrayList list = new ArrayList();
                    ArrayList ListRz = new ArrayList();
                    string jzjhid = requst["jhid"];
                    string zljlid = requst["ycfid"];
                    sj_ycf_chkfzl_zljh model = bSjycfchkfzlzljh.GetModel(Czy.yhid, jzjhid, zljlid);
                    if (model != null)
                    {
                        // Any treatment record of this plan with zl = 1 blocks the delete.
                        List<sj_ycf_chkfzl_zljl> listzhiliao = bSjycfchkfzlzljl.GetModelFilter(Czy.yhid, " and ycfid='" + SqlValue(model.ycfid) + "' and jhid='" + SqlValue(model.jhid) + "' and zl=1");
                        if (listzhiliao.Count > 0)
                        {
                            strMsg = "已有治疗记录不能删除";
                        }
                        else if (model.kfysid != Czy.ryid)
                        {
                            strMsg = "非康复医生不能删除";
                        }
                        else
                        {
                            ListRz.Add(bRzsjycfchkfzlzljh.WrieteRzSql(model, Czy, "delete", "康复计划删除"));
                            // The plan is marked zt = 1 and run on its own. The log follows on a
                            // background task.
                            model.zt = 1;
                            list.Add(bSjycfchkfzlzljh.UpdateSql(model));
                            foreach (sj_ycf_chkfzl_zljl zljl in listzhiliao)
                            {
                                ListRz.Add(bRzsjycfchkfzlzljl.WrieteRzSql(zljl, Czy, "delete", "康复计划删除"));
                                zljl.zt = 1;
                                zljl.bzsm = "康复计划删除";
                                list.Add(bSjycfchkfzlzljl.UpdateSql(zljl));
                            }
                            DbHelper.ExecuteSqlTran(list);
                            strCode = StatusCode._200;
                            strMsg = "康复计划删除成功";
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
                                        bRzexcption.WriteExcption("chkfDelete", ex, Czy);
                                    }
                                });
                                task.Start();
                            }
                        }
                    }
                    else
                    {
                        strMsg = "未找到对应的治疗计划";
                    }
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            string js = JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
            return js;
        }

        /// <summary>
        /// 治疗初始化
        /// </summary>
        /// <returns></returns>
        public string chkfZljlInit()
        {
            // Returns a plan merged with one treatment record, for a form. With no sjid match it
            // supplies an unsaved default record. No permission check or write happens here.
            try
            {
                sj_ycf_chkfzl_zljh model = bSjycfchkfzlzljh.GetModel(Czy.yhid, requst["jhid"], requst["ycfid"]);
                if (model != null)
                {
                    JObject json = JObject.Parse(JsonConvert.SerializeObject(model));
                    sj_ycf_chkfzl_zljl zljl = bSjycfchkfzlzljl.GetModel(model.yhid, requst["sjid"]);
                    JObject zljlJson = new JObject();
                    // The next appointment defaults to three days from now. It is replaced by the
                    // newest reminder of an existing treatment record.
                    DateTime nextzl = DateTime.Now.AddDays(3);
                    // The default record is never saved and has no sjid. Its zllr template carries
                    // today's date and the plan title, with blanks left for the times.
                    if (zljl == null)
                    {
                        zljl = new sj_ycf_chkfzl_zljl();
                        zljl.jhid = model.jhid;
                        zljl.zl_state = "完成治疗";
                        zljl.zlksid = model.zlksid;
                        zljl.zlrid = Czy.ryid;
                        zljl.zlrq = DateTime.Now;
                        zljl.zlxm_id = model.kfzlxm;
                        zljl.brqk = "未发现有异常情况";
                        zljl.zllr = "病人于" + DateTime.Now.ToString("yyyy年MM月dd日") + " （）时（）分开始" + model.title + ",治疗时长（）分钟";
                    }
                    else
                    {
                        List<AppointmentNotice> listNext = bSjfybjyytz.GetModelFilter(model.yhid, " and daid='" + SqlValue(model.ycfid) + "' and dyb='sj_ycf_chkfzl_zljl' and dybid='" + SqlValue(zljl.sjid) + "' order by yyrq desc");
                        if (listNext.Count > 0)
                        {
                            nextzl = listNext[0].yyrq;
                        }
                    }

                    zljlJson = JObject.Parse(JsonConvert.SerializeObject(zljl));
                    // yzlcs counts the plan's other treatment records dated no later than this
                    // one. For a new record, whose sjid is empty, that is every record up to now.
                    List<sj_ycf_chkfzl_zljl> zljlPast = bSjycfchkfzlzljl.GetModelFilter(model.yhid, " and sjid<>'" + SqlValue(zljl.sjid) + "' and jhid='" + SqlValue(model.jhid) + "' and zlrq<='" + zljl.zlrq + "'");
                    zljlJson.Add("zlcs", model.zlcs);
                    zljlJson.Add("yzlcs", zljlPast.Count);
                    zljlJson.Add("yyrq", nextzl.ToString("yyyy-MM-dd"));
                    // Both objects are merged into one, and keys present in both take the
                    // treatment record's value.
                    json.Merge(zljlJson);
                    strCode = StatusCode._200;
                    strMsg = "数据读取成功";
                    _json.Append(JsonConvert.SerializeObject(json));
                }
                else
                {
                    strMsg = "请先建立产后康复计划";
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
        }

        /// <summary>
        /// 产后康复治疗保存
        /// </summary>
        /// <returns></returns>
        public string SaveRehabTreatmentRecord()
        {
            // Creates or updates a treatment record under a plan. Along the way it can set the
            // rehabilitation start time, complete the plan on its last session, mark reminders
            // read and add the next reminder. All statements are queued and run together only
            // after validation passes.
            try
            {
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_chkfzl_zljl", "permit", ref strCode, ref strMsg))
                {
                    sj_ycf_chkfzl_zljh jhid = bSjycfchkfzlzljh.GetModel(Czy.yhid, requst["jhid"], requst["ycfid"]);
                    if (jhid != null)
                    {
                        MaternityBasicRecord jbzl = CaseFileRepository.GetModel(jhid.yhid, jhid.ycfid);
                        PrenatalExamRecord chkfzl = bSjycfchkfzl.GetModel(Czy.yhid, jhid.ycfid);
                        ArrayList list = new ArrayList();
                        ArrayList RzList = new ArrayList();
                        bool b = false;
                        // A request sjid with no stored record means a new treatment. It gets a
                        // fresh sjid, the plan's ids, and the operator as recorder.
                        sj_ycf_chkfzl_zljl zljl = bSjycfchkfzlzljl.GetModel(Czy.yhid, requst["sjid"]);
                        if (zljl == null)
                        {
                            zljl = new sj_ycf_chkfzl_zljl();
                            zljl.yhid = jhid.yhid;
                            zljl.sjid = JImportData.GetTableid(Czy.dwid);
                            zljl.jhid = jhid.jhid;
                            zljl.ycfid = jhid.ycfid;
                            zljl.jlr = Czy.xm;
                            zljl.jlrid = Czy.ryid;
                            zljl.dwid = Czy.dwid;
                            zljl.zt = 0;
                            b = true;
                        }
                        else
                        {
                            RzList.Add(bRzsjycfchkfzlzljl.WrieteRzSql(zljl, Czy, "edit", "康复治疗记录修改"));
                        }
                        // The date is kept when the parameter is absent or empty; otherwise it is
                        // converted with JString.GMTToLocal.
                        zljl.zlrq = requst["zlrq"] == null || string.IsNullOrEmpty(requst["zlrq"]) ? zljl.zlrq : JString.GMTToLocal(requst["zlrq"]);

                        zljl.zlxm_id = requst["zlxm_id"] == null ? zljl.zlxm_id : Convert.ToString(requst["zlxm_id"]);
                        // zlxm_id is comma-separated. Ids found in dm_xtgl_ylfwxm contribute their
                        // names, and unknown ids are skipped. For example, "a,b" with only a found
                        // gives the name of a alone.
                        string[] zlxm = zljl.zlxm_id.Split(new char[] { ',' });
                        string _zlxm_mc = string.Empty;
                        dm_xtgl_ylfwxm ylfwxm = null;
                        foreach (string _temp in zlxm)
                        {
                            ylfwxm = bDmxtglylfwxm.GetModel(Czy.yhid, _temp);
                            if (ylfwxm != null)
                            {
                                _zlxm_mc += ylfwxm.mc + ",";
                            }
                        }
                        zljl.zlxm_mc = _zlxm_mc.TrimEnd(new char[] { ',' });
                        zljl.zllr = requst["zllr"] == null ? zljl.zllr : Convert.ToString(requst["zllr"]);
                        zljl.brqk = requst["brqk"] == null ? zljl.brqk : Convert.ToString(requst["brqk"]);
                        zljl.zlksid = requst["zlksid"] == null ? zljl.zlksid : Convert.ToString(requst["zlksid"]);
                        Department bmks = bDmxtgldwdmbmks.GetModel(zljl.yhid, zljl.zlksid, zljl.dwid);
                        if (bmks != null)
                        {
                            zljl.zlksmc = bmks.mc;
                        }
                        zljl.zlrid = requst["zlrid"] == null ? zljl.zlrid : Convert.ToString(requst["zlrid"]);
                        StaffCode ryxx = StaffCodeLogic.GetModel(Czy.yhid, zljl.zlrid);
                        if (ryxx != null)
                        {
                            zljl.zlr = ryxx.xm;
                        }
                        zljl.zl_state = requst["zl_state"] == null ? zljl.zl_state : Convert.ToString(requst["zl_state"]);
                        // Only "未治疗" marks the session as not given; any other state, empty
                        // included, sets zl true.
                        if (zljl.zl_state == "未治疗")
                        {
                            zljl.zl = false;
                        }
                        else
                        {
                            zljl.zl = true;
                        }
                        zljl.bzsm = requst["bzsm"] == null ? zljl.bzsm : Convert.ToString(requst["bzsm"]);
                        zljl.last_modified = DateTime.Now;

                        // The first treatment saved sets the rehabilitation record's start time to
                        // this session's date, while it still holds the null-date sentinel.
                        if (chkfzl.kfzl_kssj == DefaultValue.DefaultValueForNullDate)
                        {
                            RzList.Add(bRzsjycfchkfzl.WrieteRzSql(chkfzl, Czy, "edit", "康复治疗治疗记录"));
                            chkfzl.kfzl_kssj = zljl.zlrq;
                            list.Add(bSjycfchkfzl.UpdateSql(chkfzl));
                        }

                        // The plan completes when this new record reaches zlcs. For example, with
                        // zlcs 10 and 9 records already stored, this tenth one sets zlwc and
                        // zlwc_sj.
                        if (b)
                        {
                            List<sj_ycf_chkfzl_zljl> zlcszjl = bSjycfchkfzlzljl.GetModelFilter(Czy.yhid, " and jhid='" + SqlValue(jhid.jhid) + "' and ycfid='" + SqlValue(jhid.ycfid) + "'");
                            if (zlcszjl.Count + 1 == jhid.zlcs)
                            {
                                RzList.Add(bRzsjycfchkfzlzljh.WrieteRzSql(jhid, Czy, "edit", "康复治疗治疗次数变更"));
                                jhid.zlwc = true;
                                jhid.zlwc_sj = zljl.zlrq;
                                list.Add(bSjycfchkfzlzljh.UpdateSql(jhid));
                            }
                        }

                        // For a new treatment, open unread reminders of this case for treatments,
                        // dated before the day after the session, are marked read.
                        if (b)
                        {
                            List<AppointmentNotice> listYytz = bSjfybjyytz.GetModelFilter(Czy.yhid, " and zt=0 and yhid='" + Czy.yhid + "' and dwid='" + Czy.dwid + "' and daid='" + SqlValue(jhid.ycfid) + "' and dyb='sj_ycf_chkfzl_zljl' and yyrq<'" + zljl.zlrq.AddDays(1).ToString() + "' and yd=0 and gb=0 and gq=0");
                            foreach (AppointmentNotice yytz in listYytz)
                            {
                                RzList.Add(bRzsjfybjyytz.WrieteRzSql(yytz, Czy, "update", "产后康复预约"));
                                yytz.yd = true;
                                yytz.last_modified = DateTime.Now;
                                list.Add(bSjfybjyytz.UpdateSql(yytz));
                            }
                        }
                        // A posted yyrq adds a new reminder tied to this treatment, with fixed
                        // text fields and the patient's name from the case file.
                        if (!string.IsNullOrEmpty(requst["yyrq"]))
                        {
                            AppointmentNotice yytz = new AppointmentNotice();
                            yytz.yhid = Czy.yhid;
                            yytz.yyid = JImportData.GetTableid(Czy.dwid);
                            yytz.dyb = "sj_ycf_chkfzl_zljl";
                            yytz.dybid = zljl.sjid;
                            yytz.yyfl = "产后康复治疗";
                            yytz.daid = jhid.ycfid;
                            yytz.yd = false;
                            yytz.gb = false;
                            yytz.send = false;
                            yytz.gq = false;
                            yytz.dwid = Czy.dwid;
                            yytz.zt = 0;
                            yytz.yyrq = JString.GMTToLocal(requst["yyrq"]);
                            yytz.yyrq_sj = "全天";
                            try
                            {
                                // DayOfWeek formatted with "d" gives 0 for Sunday up to 6 for
                                // Saturday. A conversion failure is ignored and leaves yyrq_xqi
                                // unset.
                                yytz.yyrq_xqi = Convert.ToByte(yytz.yyrq.DayOfWeek.ToString("d"));
                            }
                            catch (Exception)
                            { }
                            yytz.yyrq_sd = "产后";
                            yytz.yyrq_sd_value = "42";
                            yytz.yyrq_sd_unit = "天";
                            yytz.yyrq_jgts = 3;
                            yytz.wxts = "";
                            yytz.xxtx = true;
                            yytz.yylr = jbzl.xm + "您好!已经为您预约了" + yytz.yyrq.ToString("yyyy-MM-dd") + "的产后康复治疗，为了保证治疗的延续性以及治疗效果，请按时进行治疗。";
                            yytz.last_modified = DateTime.Now;
                            list.Add(bSjfybjyytz.AddSql(yytz));
                            RzList.Add(bRzsjfybjyytz.WrieteRzSql(yytz, Czy, "add", "出院登记生成产后42天预约"));
                        }

                        // Only the recorder or the treating person may save.
                        if (zljl.jlrid != Czy.ryid && zljl.zlrid != Czy.ryid)
                        {
                            strMsg = "非记录入或治疗人不能操作";
                        }
                        else if (DateTime.Compare(zljl.zlrq, DateTime.Now) > -1)
                        {
                            strMsg = "治疗时间不能大于当前时间";
                        }
                        if (string.IsNullOrEmpty(strMsg))
                        {
                            // A new record is inserted and an existing one updated. On success the
                            // plan, possibly now completed, is returned.
                            if (b)
                            {
                                list.Add(bSjycfchkfzlzljl.AddSql(zljl));
                                RzList.Add(bRzsjycfchkfzlzljl.WrieteRzSql(zljl, Czy, "add", "康复治疗记录新增"));
                            }
                            else
                                list.Add(bSjycfchkfzlzljl.UpdateSql(zljl));

                            DbHelper.ExecuteSqlTran(list);
                            strCode = StatusCode._200;
                            strMsg = "数据提交成功";
                            _json.Append(JsonConvert.SerializeObject(jhid));
                        }
                    }
                    else
                    {
                        strMsg = "未找到对应的治疗计划";
                    }

                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
        }

        /// <summary>
        /// 治疗检索
        /// </summary>
        /// <returns></returns>
        public string chkfZljlSearch()
        {
            // Lists all treatment records of the plan identified by jhid and ycfid, without any
            // permission check.
            try
            {
                List<sj_ycf_chkfzl_zljl> list = bSjycfchkfzlzljl.GetModelFilter(Czy.yhid, " and jhid='" + SqlValue(requst["jhid"]) + "' and ycfid='" + SqlValue(requst["ycfid"]) + "'");
                strCode = StatusCode._200;
                strMsg = "数据读取成功";
                _json.Append(JsonConvert.SerializeObject(list));

            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
        }

        /// <summary>
        /// 康复完成评估初始化
        /// </summary>
        /// <returns></returns>
        public string chkfKfpgInit()
        {
            // Returns a plan for the assessment form. For a plan not yet complete, it pre-fills
            // state "治疗完成", the current time and the operator as assessor in the returned object
            // only; nothing is saved.
            try
            {
                sj_ycf_chkfzl_zljh jhid = bSjycfchkfzlzljh.GetModel(Czy.yhid, requst["jhid"], requst["ycfid"]);
                if (jhid != null)
                {
                    if (!jhid.zlwc)
                    {
                        jhid.zlwc_state = "治疗完成";
                        jhid.zlwc_kfpdsj = DateTime.Now;
                        jhid.zlwc_kfpdysid = Czy.ryid;
                    }
                    strCode = StatusCode._200;
                    strMsg = "数据读取成功";
                    _json.Append(JsonConvert.SerializeObject(jhid));
                }
                else
                {
                    strMsg = "未找到对应的治疗计划";
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
        }

        /// <summary>
        /// 康复评估保存
        /// </summary>
        /// <returns></returns>
        public string SaveRehabAssessment()
        {
            // Records the assessment of a completed plan. It may close the rehabilitation record
            // and, under the 42-day rule below, the case file, with all statements queued in one
            // list.
            try
            {
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_chkfzl_zljh", "permit", ref strCode, ref strMsg))
                {
                    sj_ycf_chkfzl_zljh jhid = bSjycfchkfzlzljh.GetModel(Czy.yhid, requst["jhid"], requst["ycfid"]);
                    if (jhid != null)
                    {
                        // The plan must be complete (zlwc) and not already assessed as "完成并结案" or
                        // "治疗完成", and the operator must be its doctor. A plan with zlwc true and
                        // any other state, empty included, may be assessed.
                        if (jhid.zlwc && (jhid.zlwc_state == "完成并结案" || jhid.zlwc_state == "治疗完成"))
                        {
                            strMsg = "当前产妇已治疗完成并结案,不能操作";
                        }
                        else if (jhid.kfysid != Czy.ryid)
                        {
                            strMsg = "非康复医生不能评估";
                        }
                        else if (!jhid.zlwc)
                        {
                            strMsg = "当前阶段治疗尚未完成";
                        }
                        else
                        {
                            ArrayList list = new ArrayList();
                            ArrayList ListRz = new ArrayList();
                            ListRz.Add(bRzsjycfchkfzlzljh.WrieteRzSql(jhid, Czy, "edit", "康复评估"));
                            // Absent parameters keep the stored values, and an empty assessment
                            // time keeps the stored time.
                            jhid.zlwc_state = requst["zlwc_state"] == null ? jhid.zlwc_state : Convert.ToString(requst["zlwc_state"]);
                            jhid.zlwc_kfpdsj = requst["zlwc_kfpdsj"] == null || string.IsNullOrEmpty(requst["zlwc_kfpdsj"]) ? jhid.zlwc_kfpdsj : JString.GMTToLocal(requst["zlwc_kfpdsj"]);
                            jhid.zlwc_lczd = requst["zlwc_lczd"] == null ? jhid.zlwc_lczd : Convert.ToString(requst["zlwc_lczd"]);
                            jhid.zlwc_kfpd = requst["zlwc_kfpd"] == null ? jhid.zlwc_kfpd : Convert.ToString(requst["zlwc_kfpd"]);
                            // The assessor is always the operator, whatever was posted.
                            jhid.zlwc_kfpdys = Czy.xm;
                            jhid.zlwc_kfpdysid = Czy.ryid;
                            jhid.zlwc_sm = requst["zlwc_sm"] == null ? jhid.zlwc_sm : Convert.ToString(requst["zlwc_sm"]);
                            list.Add(bSjycfchkfzlzljh.UpdateSql(jhid));
                            MaternityBasicRecord jbzl = null;
                            // Ending states close the rehabilitation record and copy the assessor,
                            // time and state into it.
                            if (jhid.zlwc_state == "治疗完成" || jhid.zlwc_state == "完成并结案")
                            {
                                PrenatalExamRecord kfzl = bSjycfchkfzl.GetModel(jhid.yhid, jhid.ycfid);
                                if (kfzl != null)
                                {
                                    ListRz.Add(bRzsjycfchkfzl.WrieteRzSql(kfzl, Czy, "edit", "康复评估提交"));
                                    kfzl.kfzl_js = true;
                                    kfzl.kfzl_jslx = jhid.zlwc_state;
                                    kfzl.kfzl_jsr = jhid.zlwc_kfpdys;
                                    kfzl.kfzl_jsrid = jhid.zlwc_kfpdysid;
                                    kfzl.kfzl_jssj = jhid.zlwc_kfpdsj;
                                    list.Add(bSjycfchkfzl.UpdateSql(kfzl));
                                }
                            }
                            // Only a case file with ckdj set and not yet closed is considered for
                            // closure.
                            jbzl = CaseFileRepository.GetModel(Czy.yhid, jhid.ycfid);
                            if (jbzl != null)
                            {
                                if (jbzl.ckdj && !jbzl.ja)
                                {
                                    string Yz;
                                    int Nl;
                                    string Yl;
                                    // In "day" mode, Nl comes from the delivery date to the
                                    // assessment time. "完成并结案" closes the case at any time, while
                                    // "治疗完成" or "拒绝治疗" close it only when Nl is 42 or more. For
                                    // example, Nl 40 with "治疗完成" leaves it open.
                                    JString.GetYzNlYl("day", jbzl.ckdj_fmrq, jhid.zlwc_kfpdsj, out Yz, out Nl, out Yl);
                                    if (jhid.zlwc_state == "完成并结案" || (Nl >= 42 && (jhid.zlwc_state == "治疗完成" || jhid.zlwc_state == "拒绝治疗")))
                                    {
                                        ListRz.Add(bRzsjycfjbzl.WrieteRzSql(jbzl, Czy, "edit", "产后康复治疗完成"));
                                        jbzl.ja = true;
                                        jbzl.ja_sj = DateTime.Now;
                                        list.Add(CaseFileRepository.UpdateSql(jbzl));
                                        BasicConditionRecord jbqk = bSjycfjbqk.GetModel(jbzl.yhid, jbzl.ycfid);
                                        if (jbqk != null)
                                        {
                                            ListRz.Add(bRzsjycfjbqk.WrieteRzSql(jbqk, Czy, "edit", "产后康复治疗完成"));
                                            jbqk.ja_djczyid = Czy.ryid;
                                            jbqk.ja_djczyxm = Czy.xm;
                                            jbqk.ja_djdwid = Czy.dwid;
                                            jbqk.ja_djdwmc = Czy.dwmc;
                                            jbqk.ja_yy = "产后康复治疗结束(" + jhid.zlwc_sm + ")";
                                            list.Add(bSjycfjbqk.UpdateSql(jbqk));
                                        }
                                    }
                                }
                            }
                            // The queued statements run together; this method has no background
                            // log task.
                            DbHelper.ExecuteSqlTran(list);
                            strCode = StatusCode._200;
                            strMsg = "数据提交成功";
                        }
                    }
                    else
                    {
                        strMsg = "未找到治疗计划";
                    }
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
        }
        #endregion

        #endregion

        #region 初始化建档操作
        /// <summary>
        /// 产科初始化建档操作
        /// </summary>
        /// <returns></returns>
        public string jzjlInit()
        {
            // Builds the initial JSON for a visit screen. It combines the order report object, the
            // external report object and default diagnosis values, taken from the visit when it
            // exists or from the operator otherwise.
            try
            {
                JObject json = new JObject();
                JObject wsJson = new JObject();
                JArray jsonArr = new JArray();
                JObject jsonBgArr = new JObject();
                string jzid = requst["jzid"];
                string grid = requst["grid"];
                string jzkh = requst["jzkh"];
                VisitRecord model = bSjfybjjzjl.GetModel(Czy.yhid, jzid);
                PatientInfo grxx = PersonRecordRepository.GetModel(Czy.yhid, grid);
                // yzBgdObj receives the visit and person objects even when either lookup found
                // nothing.
                JObject grkstr = OrderRecordController.yzBgdObj(Czy, grxx, model, "jzid", jzid, jzkh);
                json.Merge(grkstr);
                JObject wybgJson = new JObject();
                ExternalReportHandler sfjw = new ExternalReportHandler(requst, Czy);
                wybgJson = sfjw.BuildExternalReportObject(grxx, model, jzid, jzkh);
                json.Add("wybg", wybgJson);
                // An existing visit supplies its date, doctors, department and diagnosis text, and
                // a missing one gets the operator's ids and the current time. yz is always 0 and
                // mcyj always the current time.
                if (model != null)
                {
                    jsonBgArr.Add("zdrq", model.jzrq);
                    jsonBgArr.Add("yz", 0);
                    jsonBgArr.Add("zdysid", model.zdysid);
                    jsonBgArr.Add("zdksid", model.zdksid);
                    jsonBgArr.Add("yszd", model.zdjl);
                }
                else
                {
                    jsonBgArr.Add("zdrq", DateTime.Now);
                    jsonBgArr.Add("yz", 0);
                    jsonBgArr.Add("zdysid", Czy.ryid);
                    jsonBgArr.Add("zdksid", Czy.ksid);
                    jsonBgArr.Add("yszd", "");
                }
                jsonBgArr.Add("mcyj", DateTime.Now);
                json.Add("yszd", jsonBgArr);
                strCode = StatusCode._200;
                strMsg = "数据提交成功";
                _json.Append(JsonHelper.SerializeObject(json));
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
        }
        #endregion

        #region 健康信息管理电子病床查看就诊记录相关接口

        #region 就诊检索

        /// <summary>
        /// 就诊信息检索
        /// </summary>
        /// <returns></returns>
        public string jzjlSearch()
        {
            // Searches visits in the vw_ycf_mzjztz view, always limited to the operator's
            // department, with optional card, name, doctor, unit, category, region and date
            // filters.
            try
            {
                StringBuilder where = new StringBuilder();
                where.Append(" and jzksid ='" + Czy.ksid + "'");
                if (!string.IsNullOrEmpty(requst["jzkh"]))
                {
                    where.Append(" and zkh like '%" + SqlValue(requst["jzkh"]) + "%'");
                }
                if (!string.IsNullOrEmpty(requst["xm"]))
                {
                    where.Append(" and xm like '%" + SqlValue(requst["xm"]) + "%'");
                }
                if (!string.IsNullOrEmpty(requst["jzysid"]))
                {
                    where.Append(" and jzysid='" + SqlValue(requst["jzysid"]) + "'");
                }
                if (!string.IsNullOrEmpty(requst["jzyyid"]))
                {
                    where.Append(" and jzyyid='" + SqlValue(requst["jzyyid"]) + "'");
                }
                if (!string.IsNullOrEmpty(requst["jzlb"]))
                {
                    where.Append(" and jzlb='" + SqlValue(requst["jzlb"]) + "'");
                }
                // The region id is shortened by JString.ShorDqid, escaped, and used as a prefix
                // match.
                string sqlq = SqlValue(JString.ShorDqid(requst["dqid"]));
                string dqlx = requst["dqlx"];
                // dqlx picks which address columns must start with the prefix. "or" needs any of
                // the three, "and" needs all three, and an absent or unknown dqlx adds no region
                // filter.
                switch (dqlx)
                {
                    case "hkdz":
                        where.Append(" and hkdz_dqid like '" + sqlq + "%'");
                        break;
                    case "jtzz":
                        where.Append(" and jtzz_dqid like '" + sqlq + "%'");
                        break;
                    case "jzdz":
                        where.Append(" and dqid like '" + sqlq + "%'");
                        break;
                    case "or":
                        where.Append(" and (dqid like '" + sqlq + "%' or jtzz_dqid like '" + sqlq + "%' or hkdz_dqid like '" + sqlq + "%')");
                        break;
                    case "and":
                        where.Append(" and (dqid like '" + sqlq + "%' and jtzz_dqid like '" + sqlq + "%' and hkdz_dqid like '" + sqlq + "%')");
                        break;
                }
                if (!string.IsNullOrEmpty(requst["jzrq"]))
                {

                    // The same "start,end" range form as in chkfSearch, with the end made
                    // exclusive by adding one day.
                    string csrqks = requst["jzrq"].Split(new char[] { ',' }).Length > 0 ? requst["jzrq"].Split(new char[] { ',' })[0] : "";
                    string csrqjs = requst["jzrq"].Split(new char[] { ',' }).Length > 1 ? requst["jzrq"].Split(new char[] { ',' })[1] : "";
                    if (!string.IsNullOrEmpty(csrqks))
                    {
                        where.Append(" and jzrq>='" + JString.GMTToLocal(csrqks).ToString("yyyy-MM-dd") + "'");
                    }
                    if (!string.IsNullOrEmpty(csrqjs))
                    {
                        where.Append(" and jzrq<'" + JString.GMTToLocal(csrqjs).AddDays(1).ToString("yyyy-MM-dd") + "'");
                    }
                }
                // ROW_NUMBER adds xh as a running number in the same newest-first order as the
                // result rows.
                string sqlRealse = "select ROW_NUMBER() over(order by jzrq desc) as xh,* from " + DbHelper.FreeServiceDatabase + ".dbo.vw_ycf_mzjztz where 1=1 " + where.ToString() + "order by jzrq desc";
                DataTable dt = DbHelper.Query(sqlRealse).Tables[0];
                dt.Dispose();
                _json.Append(JString.DataTableToDataGrid(dt));
                strCode = StatusCode._200;
                strMsg = "数据读取成功";
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
        }
        #endregion

        #region 建档记录切换登记

        /// <summary>
        /// 检索历史建档记录
        /// </summary>
        /// <returns></returns>
        public string jzjlReadByKhCallBack()
        {
            // Finds the newest live visit with the posted card number in the operator's unit and
            // returns its case id, person id, name, age and card number.
            try
            {
                // Only the jzid of the newest match by jzrq is read, and the full visit is then
                // loaded by that id.
                object _tmpZid = DbHelper.GetSingle("select top 1 jzid from " + DbHelper.FreeServiceDatabase + ".dbo.sj_fybj_jzjl where jzkh='" + SqlValue(requst["jzkh"]) + "' and zt=0 and jzyyid='" + Czy.dwid + "' order by jzrq desc");
                if (_tmpZid != null)
                {
                    VisitRecord jzjl = bSjfybjjzjl.GetModel(Czy.yhid, _tmpZid.ToString());
                    PatientInfo grxx = PersonRecordRepository.GetModel(Czy.yhid, jzjl.grid);
                    StringBuilder jsonStr = new StringBuilder();
                    jsonStr.Append(JString.ModelToJson("ycfid", JString.DefulteValue(jzjl.daid), ""));
                    jsonStr.Append(JString.ModelToJson("grid", JString.DefulteValue(jzjl.grid), ""));
                    jsonStr.Append(JString.ModelToJson("xm", JString.DefulteValue(grxx.xm), ""));
                    string nl = string.Empty;
                    int yz = 0;
                    string yl = string.Empty;
                    // Age is computed by JString.GetYzNlYl in "nl" mode from the birth date to
                    // now. Only the string output is used.
                    JString.GetYzNlYl("nl", grxx.csrq, DateTime.Now, out nl, out yz, out yl);
                    jsonStr.Append(JString.ModelToJson("nl", JString.DefulteValue(nl), ""));
                    jsonStr.Append(JString.ModelToJson("jzkh", JString.DefulteValue(jzjl.jzkh), ""));
                    // The fragments are wrapped as one object with a trailing comma, which the
                    // response builder trims.
                    _json.Append("{" + jsonStr.ToString().TrimEnd(new char[] { ',' }) + "},");
                    strMsg = "数据获取成功";
                }
                else
                {
                    // No match still returns status 200, with the literal message "NULL", so
                    // callers must test the message.
                    strMsg = "NULL";
                }
                strCode = StatusCode._200;
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
        }

        #endregion

        #region 读取诊断信息

        /// <summary>
        /// 读取诊断信息
        /// </summary>
        public string yszdDataLoad()
        {
            // Returns one section of a visit chosen by type: the diagnosis source record,
            // reminders, physical exam, orders, prescriptions, external reports or rehabilitation
            // plans. When there is no visit, only the physical-exam section can still be produced.
            try
            {
                string jzid = requst["jzid"];
                string type = requst["type"];
                string ycfid = requst["ycfid"];
                VisitRecord model = bSjfybjjzjl.GetModel(Czy.yhid, jzid);
                JObject json = new JObject();
                JArray jsonList = new JArray();
                MaternityBasicRecord jbzl = CaseFileRepository.GetModel(Czy.yhid, ycfid);
                if (model != null)
                {
                    jsonList = new JArray();
                    PatientInfo gr = PersonRecordRepository.GetModel(Czy.yhid, model.grid);
                    // Most cases build one object. "kfzl" builds an array instead, and an unknown
                    // type returns the visit itself.
                    switch (type)
                    {
                        case "zdjl"://病历
                            // The diagnosis source depends on the visit's dyb. Prenatal checks and
                            // postnatal follow-ups are expanded, and any other source returns the
                            // visit record.
                            switch (model.dyb)
                            {
                                case "sj_ycf_cqjc":
                                    PrenatalCheckup cqjc = PrenatalCheckRepository.GetModel(Czy.yhid, model.dybid);
                                    if (cqjc != null)//诊断来源常规产检
                                    {
                                        // The check is merged with the body-condition record,
                                        // where keys from the latter take precedence. The fetal
                                        // rows for this check are added as dataSource.
                                        json = JObject.Parse(JsonHelper.SerializeObject(cqjc));
                                        json.Add("dqfl", string.IsNullOrEmpty(jbzl.dqfl) ? "是" : jbzl.dqfl);
                                        BodyConditionRecord stqk = bSjycfstqk.GetModel(Czy.yhid, ycfid);
                                        JObject stqkObj = new JObject();
                                        if (stqk != null)
                                        {
                                            stqkObj = JObject.Parse(JsonHelper.SerializeObject(stqk));
                                        }
                                        json.Merge(stqkObj);
                                        JArray te = new JArray();
                                        List<ExamSpecialItem> listTe = FetusConditionRepository.GetModelFilter(Czy.yhid, " and dyb='sj_ycf_cqjc' and dybid='" + SqlValue(model.dybid) + "'");
                                        if (listTe.Count > 0)
                                        {
                                            te = JArray.Parse(JsonHelper.SerializeObject(listTe));
                                        }
                                        json.Add("dataSource", te);
                                        json.Add("dyb", model.dyb);
                                        json.Add("jzid", model.jzid);
                                    }
                                    break;
                                case "sj_ycf_chfs_cffs": //诊断来源产后访视
                                    PrenatalPrescriptionMode chfs = bSjycfchfscffs.GetModel(Czy.yhid, model.dybid);
                                    if (chfs != null)
                                    {
                                        json = JObject.Parse(JsonConvert.SerializeObject(chfs));
                                        JObject jsonTemp = json;
                                        // A gg still at the byte sentinel is sent as an empty
                                        // string, otherwise as text. zz is sent as "是" or "否".
                                        jsonTemp["gg"] = chfs.gg == DefaultValue.DefaultValueForByte ? "" : chfs.gg.ToString();
                                        json.Add("chts", chfs.sfsd);
                                        json["zz"] = chfs.zz ? "是" : "否";
                                        json.Add("dyb", model.dyb);
                                        json.Add("jzid", model.jzid);
                                        json["yyrq_xqi"] = Convert.ToInt32(chfs.yyrq.DayOfWeek.ToString("d"));
                                        DateTime fmsj = jbzl.ckdj_fmrq;
                                        json.Add("fmsj", fmsj);

                                        json.Add("zdrq", model.jzrq);
                                        json.Add("bjzd", chfs.bqzd);
                                        json.Add("zdksid", model.zdksid);
                                        json.Add("zdysid", model.zdysid);
                                        // The rehabilitation state comes from the first record
                                        // that points at this visit, case and unit. With none, it
                                        // defaults to "无需治疗".
                                        List<PrenatalExamRecord> listKfzl = bSjycfchkfzl.GetModelFilter(model.yhid, " and kfzl_zd_dyb='sj_fybj_jzjl' and kfzl_zd_dybid='" + SqlValue(model.jzid) + "' and ycfid='" + SqlValue(ycfid) + "' and kfzl_zddwid='" + SqlValue(model.jzyyid) + "'");
                                        if (listKfzl.Count > 0)
                                        {
                                            json.Add("kfzl_state", listKfzl[0].kfzl_state);
                                        }
                                        else
                                        {
                                            json.Add("kfzl_state", "无需治疗");
                                        }
                                    }
                                    break;
                                // Other sources return the plain visit record.
                                default:
                                    json = JObject.Parse(JsonConvert.SerializeObject(model));
                                    break;
                            }
                            break;
                        case "yytz":
                            // When a reminder already exists for the visit's source record, the
                            // newest one is returned together with its item list from
                            // vw_fybj_yytz_yyqd.
                            List<AppointmentNotice> listYytz = bSjfybjyytz.GetModelFilter(Czy.yhid, " and dyb='" + SqlValue(model.dyb) + "' and dybid='" + SqlValue(model.dybid) + "' order by yyrq desc");
                            if (listYytz.Count > 0)
                            {
                                json = JObject.Parse(JsonConvert.SerializeObject(listYytz[0]));
                                DataTable dt1 = DbHelper.Query("select * from " + DbHelper.FreeServiceDatabase + ".dbo.vw_fybj_yytz_yyqd where yyid='" + SqlValue(listYytz[0].yyid) + "' order by yzfl asc").Tables[0];
                                if (dt1.Rows.Count > 0)
                                {
                                    jsonList = JArray.Parse(JsonConvert.SerializeObject(dt1));
                                }
                                json.Add("dataSource", jsonList);
                            }
                            else
                            {
                                // Without a reminder, a suggested next appointment is computed.
                                // The default is one month from now with no interval text.
                                int jgday = 0;
                                string jgts = "";
                                string Yz = string.Empty;
                                int Yl = 0;
                                DateTime yybjintervalDay = DateTime.Now.AddMonths(1);

                                string Yy;
                                if (model.dyb == "sj_fybj_jzjl")
                                {
                                    MaternityBasicRecord date = CaseFileRepository.GetModel(Czy.yhid, model.daid);
                                    if (date == null)
                                    {
                                        date = CaseFileRepository.GetModel(Czy.yhid, ycfid);
                                    }
                                    if (date != null)
                                    {
                                        // For a case file with ckdj set, the suggestion is 42 days
                                        // after the delivery date, with Yz "42" and Yl 42.
                                        if (date.ckdj)//产科住院病人出院转产后42天
                                        {
                                            yybjintervalDay = date.ckdj_fmrq;
                                            yybjintervalDay = yybjintervalDay.AddDays(42);
                                            Yz = string.Format("{0}", 42);
                                            Yl = 42;
                                        }
                                        else
                                        {
                                            JString.GetYzNlYl("yz", date.mcyj, model != null ? model.jzrq : DateTime.Now, out Yz, out Yl, out Yy);
                                            // Otherwise the interval follows Yl computed in "yz"
                                            // mode from mcyj to the visit date: under 29 gives 28
                                            // days, under 37 gives 14, and otherwise 7. For
                                            // example, Yl 30 gives the visit date plus 14 days and
                                            // "间隔二周".
                                            if (Yl < 29)
                                            {
                                                jgday = 28; jgts = "间隔四周";
                                            }
                                            else if (Yl < 37)
                                            {
                                                jgday = 14; jgts = "间隔二周";
                                            }
                                            else
                                            {
                                                jgday = 7; jgts = "间隔一周";
                                            }
                                            yybjintervalDay = model != null ? model.jzrq.AddDays(jgday) : DateTime.Now.AddDays(jgday);
                                            // Yz and Yl are recomputed at the suggested date, so
                                            // the label and the item list match the appointment
                                            // date rather than today.
                                            JString.GetYzNlYl("yz", date.mcyj, yybjintervalDay, out Yz, out Yl, out Yy);
                                        }
                                    }
                                    json.Add("yyrq_sd_value", Yz);
                                    string _fl = model.dyb == "sj_ycf_cqjc" ? "常规产检" : (model.dyb == "sj_ycf_chfs_cffs" ? "产后访视" : "常规就诊");
                                    // The stored procedure proc_pub_yysdqd returns the item list
                                    // for the category, the operator's unit and Yl.
                                    DataTable dt1 = DbHelper.Query("exec " + DbHelper.FreeServiceDatabase + ".dbo.proc_pub_yysdqd '" + _fl + "','" + Czy.dwid + "','" + Yl.ToString() + "','孕'").Tables[0];
                                    if (dt1.Rows.Count > 0)
                                    {
                                        jsonList = JArray.Parse(JsonHelper.SerializeObject(dt1));
                                    }
                                    dt1.Dispose();
                                }
                                json.Add("dataSource", jsonList);
                                json.Add("yyrq", yybjintervalDay);
                                json.Add("yyrq_sj", "上午");
                                // txh maps the DayOfWeek number to the same digit as text, so
                                // yyrq_xqi is "0" for Sunday through "6" for Saturday.
                                string[] txh = new string[7] { "0", "1", "2", "3", "4", "5", "6" };
                                string xqi = (txh[Convert.ToInt32(yybjintervalDay.DayOfWeek.ToString("d"))]).ToString();
                                json.Add("yyrq_xqi", xqi);
                                json.Add("yyrq_jgts", jgts);
                                json.Add("day", jgday);
                                json.Add("wxts", "按时产前,合理安排检查流程");
                                json.Add("xxtx", true);
                                json.Add("dyb", model.dyb);
                                json.Add("dybid", model.dybid);
                            }
                            break;
                        case "tgcl":
                            PregnancyPhysicalExam tgclPost = new PregnancyPhysicalExam(requst, Czy);
                            // The physical exam is first looked up by the visit's ghid and case.
                            List<PhysicalExamRecord> listTgcl = bSjycftgcl.GetModelFilter(Czy.yhid, " and ghid='" + SqlValue(model.ghid) + "' and ycfid='" + SqlValue(ycfid) + "' order by clrq desc");
                            //按挂号未找到体格检查时，按就诊日期前后一天查找
                            if (listTgcl.Count == 0)
                            {
                                // Without a match, it falls back to exams strictly within one day
                                // either side of the visit date, newest first.
                                listTgcl = bSjycftgcl.GetModelFilter(Czy.yhid, " and ycfid='" + SqlValue(ycfid) + "' and clrq>'" + model.jzrq.AddDays(-1) + "' and clrq<'" + model.jzrq.AddDays(1) + "' order by clrq desc");
                            }
                            if (listTgcl.Count > 0)
                            {
                                json = tgclPost.BuildRecordJson(ycfid, listTgcl[0]);
                            }
                            else
                            {
                                json = tgclPost.BuildRecordJson(ycfid, null);
                            }
                            break;
                        case "yzjl":
                            // The order report object is built for this visit and card number.
                            json = OrderRecordController.yzBgdObj(Czy, gr, model, "jzid", jzid, model.jzkh);
                            break;
                        case "cfjl":
                            // The prescription rows are built by PrescriptionPrinter from the
                            // visit.
                            PrescriptionPrinter yzjlCfd = new PrescriptionPrinter(requst, Czy);
                            JArray cfdJsonArr = yzjlCfd.cfdArray(model);
                            json.Add("dataSource", cfdJsonArr);
                            break;
                        case "wybg":
                            ExternalReportHandler sfjw = new ExternalReportHandler(requst, Czy);
                            json = sfjw.BuildExternalReportObject(gr, model, jzid, model.jzkh);
                            break;
                        // Every plan of the case is listed newest first, each with its treatment
                        // records attached.
                        case "kfzl":
                            PrenatalExamRecord kfzl = bSjycfchkfzl.GetModel(Czy.yhid, ycfid);
                            if (kfzl != null)
                            {
                                List<sj_ycf_chkfzl_zljh> listjh = bSjycfchkfzlzljh.GetModelFilter(model.yhid, " and ycfid='" + SqlValue(kfzl.ycfid) + "' order by jhrq desc");
                                foreach (sj_ycf_chkfzl_zljh zljh in listjh)
                                {
                                    JObject zljhobj = JObject.Parse(JsonConvert.SerializeObject(zljh));
                                    List<sj_ycf_chkfzl_zljl> listzhidaoli = bSjycfchkfzlzljl.GetModelFilter(model.yhid, " and ycfid='" + SqlValue(kfzl.ycfid) + "' and jhid='" + SqlValue(zljh.jhid) + "' order by zlrq desc");
                                    // process shows records done over sessions planned. For
                                    // example, 3 records under a plan with zlcs 10 give "3/10".
                                    zljhobj.Add("process", listzhidaoli.Count.ToString() + "/" + zljh.zlcs.ToString());
                                    JArray zhilijilu = JArray.Parse(JsonConvert.SerializeObject(listzhidaoli));
                                    zljhobj.Add("zljlList", zhilijilu);
                                    jsonList.Add(zljhobj);
                                }
                            }
                            break;
                        default:
                            json = JObject.Parse(JsonConvert.SerializeObject(model));
                            break;
                    }
                    // "kfzl" returns the bare array. Every other type adds mcyj from the case file
                    // before serializing.
                    if (type == "kfzl")
                    {
                        _json.Append(JsonHelper.SerializeObject(jsonList));
                    }
                    else
                    {
                        json.Add("mcyj", jbzl.mcyj);
                        _json.Append(JsonHelper.SerializeObject(json));
                    }

                    strCode = StatusCode._200;
                    strMsg = "数据读取成功";
                }
                else if (type == "tgcl")
                {
                    // With no visit but type "tgcl", the exam is taken from exams within one day
                    // of now, or an empty form is built.
                    PregnancyPhysicalExam tgclPostAlone = new PregnancyPhysicalExam(requst, Czy);
                    List<PhysicalExamRecord> lisTgclAlone = bSjycftgcl.GetModelFilter(Czy.yhid, " and ycfid='" + SqlValue(ycfid) + "' and clrq>'" + DateTime.Now.AddDays(-1) + "' and clrq<'" + DateTime.Now.AddDays(1) + "' order by clrq desc");
                    if (lisTgclAlone.Count > 0)
                    {
                        json = tgclPostAlone.BuildRecordJson(ycfid, lisTgclAlone[0]);
                    }
                    else
                    {
                        json = tgclPostAlone.BuildRecordJson(ycfid, null);
                    }
                    json.Add("mcyj", jbzl.mcyj);
                    strCode = StatusCode._200;
                    strMsg = "数据读取成功";
                    _json.Append(JsonHelper.SerializeObject(json));
                }
                else
                {
                    // Any other type without a visit only sets this message, and the status stays
                    // 400.
                    strMsg = "没有找到就诊数据";
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
        }

        /// <summary>
        /// 生成诊断等初始化默认值等
        /// </summary>
        /// <returns></returns>
        public string jzjlDataInit()
        {
            // Builds default form values by type: "cqjc" for a prenatal check, "chfs" for a
            // postnatal follow-up, "yszd" for a plain diagnosis. Nothing is saved.
            try
            {
                JObject json = new JObject();
                string ghid = requst["ghid"];
                string ycfid = requst["ycfid"];
                string ckid = requst["ckid"];
                string jzid = requst["jzid"];
                string sfid = requst["sfid"];
                string sjid = requst["sjid"];
                string type = requst["type"];
                MaternityBasicRecord ycfjbzl = CaseFileRepository.GetModel(Czy.yhid, ycfid);
                // The prenatal defaults start from the gestational week. Without a case file, mcyj
                // is taken as now.
                if (type == "cqjc")
                {
                    DateTime mcyj = ycfjbzl == null ? DateTime.Now : ycfjbzl.mcyj;
                    string Yz = string.Empty;
                    int Yl = 0;
                    string Yy = string.Empty;
                    // Yz (text) and Yl (number) come from JString.GetYzNlYl in "yz" mode, from
                    // mcyj to now.
                    JString.GetYzNlYl("yz", mcyj, DateTime.Now, out Yz, out Yl, out Yy);
                    PrenatalCheckup cqjc = new PrenatalCheckup();
                    cqjc.ycfid = ycfid;
                    cqjc.jcrq = DateTime.Now;
                    cqjc.zjzz_td = "有";
                    cqjc.zjzz_ft = "无";
                    cqjc.zjzz_pfsy = "无";
                    cqjc.ckjc_ydcx = "无";
                    cqjc.ckjc_ydyy = "无";

                    cqjc.zjzz_ty = "无";
                    cqjc.zjzz_yh = "无";
                    cqjc.zjzz_hxkn = "无";
                    cqjc.zjzz_fr = "无";
                    cqjc.zjzz_ex = "无";
                    cqjc.zjzz_ot = "无";
                    cqjc.zjzz_xj = "无";

                    // sz is true only when the case has no live check already marked sz.
                    List<PrenatalCheckup> listSz = PrenatalCheckRepository.GetModelFilter(Czy.yhid, " and zt=0 and sz=1 and ycfid='" + SqlValue(ycfid) + "' and yhid='" + Czy.yhid + "'");
                    cqjc.sz = listSz.Count > 0 ? false : true;
                    cqjc.yszd = "孕" + Yz + "周正常妊娠医疗保健";

                    // Default guidance lines are the entries in dm_xtgl_zdlr whose num equals Yl,
                    // in xh order.
                    List<dm_xtgl_zdlr> listZdlr = bDmxtglzdlr.GetModelFilter(Czy.yhid, " and mrx=1 and num='" + Yl + "' and mkid='204' and zt=0 order by xh asc");
                    StringBuilder sb = new StringBuilder();
                    if (listZdlr.Count > 0)
                    {

                        foreach (dm_xtgl_zdlr zdlr in listZdlr)
                        {
                            // Each guidance entry becomes its own line prefixed with "☆".
                            sb.AppendLine("☆" + zdlr.zdlr);
                        }
                    }
                    cqjc.bjzd = sb.ToString().TrimEnd(new char[] { ',' });
                    cqjc.yz = Yz;
                    cqjc.zdrq = DateTime.Now;
                    cqjc.zdysid = Czy.ryid;
                    cqjc.zdksid = Czy.ksid;
                    json = JObject.Parse(JsonHelper.SerializeObject(cqjc));
                    json.Add("mcyj", mcyj);
                    json.Add("ckid", ckid);
                    json.Add("dqfl", string.IsNullOrEmpty(ycfjbzl.dqfl) ? "是" : ycfjbzl.dqfl);
                    // Defaults come from the stored body-condition record, or from an empty one,
                    // so every field falls back to its default text.
                    BodyConditionRecord stqk = bSjycfstqk.GetModel(Czy.yhid, ycfid);
                    JObject stqkMerge = new JObject();
                    if (stqk == null)
                    {
                        stqk = new BodyConditionRecord();
                    }

                    stqkMerge.Add("tgjc_xin", string.IsNullOrEmpty(stqk.tgjc_xin) ? "心律齐" : stqk.tgjc_xin);
                    stqkMerge.Add("tgjc_gan", string.IsNullOrEmpty(stqk.tgjc_xin) ? "未见异常" : stqk.tgjc_gan);
                    stqkMerge.Add("tgjc_pi", string.IsNullOrEmpty(stqk.tgjc_xin) ? "未见异常" : stqk.tgjc_pi);
                    stqkMerge.Add("tgjc_fei", string.IsNullOrEmpty(stqk.tgjc_xin) ? "未见异常" : stqk.tgjc_fei);
                    stqkMerge.Add("tgjc_xk", string.IsNullOrEmpty(stqk.tgjc_xin) ? "未见异常" : stqk.tgjc_xk);
                    stqkMerge.Add("tgjc_jz", string.IsNullOrEmpty(stqk.tgjc_xin) ? "未见异常" : stqk.tgjc_jz);
                    stqkMerge.Add("tgjc_jzx", string.IsNullOrEmpty(stqk.tgjc_xin) ? "未见异常" : stqk.tgjc_jzx);
                    stqkMerge.Add("tgjc_kq", string.IsNullOrEmpty(stqk.tgjc_xin) ? "未见异常" : stqk.tgjc_kq);
                    stqkMerge.Add("tgjc_pf", string.IsNullOrEmpty(stqk.tgjc_xin) ? "未见异常" : stqk.tgjc_pf);
                    stqkMerge.Add("tgjc_sz", string.IsNullOrEmpty(stqk.tgjc_xin) ? "未见异常" : stqk.tgjc_sz);
                    stqkMerge.Add("tgjc_rf", string.IsNullOrEmpty(stqk.tgjc_xin) ? "未见异常" : stqk.tgjc_rf);
                    stqkMerge.Add("tgjc_rt", string.IsNullOrEmpty(stqk.tgjc_rt) ? "凸" : stqk.tgjc_rt);
                    stqkMerge.Add("tgjc_yan", string.IsNullOrEmpty(stqk.tgjc_xin) ? "未见异常" : stqk.tgjc_yan);
                    stqkMerge.Add("tgjc_hx", string.IsNullOrEmpty(stqk.tgjc_xin) ? "未见异常" : stqk.tgjc_hx);
                    stqkMerge.Add("tgjc_yyzk", string.IsNullOrEmpty(stqk.tgjc_xin) ? "良好" : stqk.tgjc_yyzk);
                    stqkMerge.Add("tgjc_fyzk", string.IsNullOrEmpty(stqk.tgjc_xin) ? "良好" : stqk.tgjc_fyzk);
                    stqkMerge.Add("tgjc_gmhr", string.IsNullOrEmpty(stqk.tgjc_xin) ? "无" : stqk.tgjc_gmhr);
                    stqkMerge.Add("ckjc_wy", string.IsNullOrEmpty(stqk.ckjc_wy) ? "未见异常" : stqk.ckjc_wy);
                    stqkMerge.Add("ckjc_yd", string.IsNullOrEmpty(stqk.ckjc_yd) ? "未见异常" : stqk.ckjc_yd);
                    stqkMerge.Add("ckjc_gj", string.IsNullOrEmpty(stqk.ckjc_gj) ? "未见异常" : stqk.ckjc_gj);
                    stqkMerge.Add("ckjc_gt", string.IsNullOrEmpty(stqk.ckjc_gt) ? "未见异常" : stqk.ckjc_gt);
                    stqkMerge.Add("ckjc_fj", string.IsNullOrEmpty(stqk.ckjc_fj) ? "未见异常" : stqk.ckjc_fj);
                    stqkMerge.Add("ckjc_tct", string.IsNullOrEmpty(stqk.ckjc_tct) ? "未见异常" : stqk.ckjc_tct);
                    json.Merge(stqkMerge);
                    json.Add("dyb", "sj_ycf_cqjc");
                }
                else if (type == "chfs")
                {
                    // For a follow-up, the suggested appointment is tomorrow while the admission
                    // is not discharged (cy false), and one month from now after discharge.
                    AdmissionRecord ydrydj = AdmissionRecordLogic.GetModel(Czy.yhid, ckid);
                    if (ydrydj != null)
                    {
                        DateTime yyDatetime = ydrydj.cy == false ? DateTime.Now.AddDays(1) : DateTime.Now.AddMonths(1);
                        json.Add("yyrq", yyDatetime);
                        json.Add("yyrq_xqi", Convert.ToInt32(yyDatetime.DayOfWeek.ToString("d")));
                    }
                    //解决产后随诊，访视日期与分娩日期相同
                    DeliveryRecord fmdj = bSjycfckfmdj.GetModel(Czy.yhid, ckid);
                    // The delivery time comes from the delivery record for ckid, otherwise from
                    // the case file.
                    DateTime fmsjPost = fmdj == null ? ycfjbzl.ckdj_fmrq : fmdj.fmsj;
                    json.Add("fmsj", fmsjPost);
                    TimeSpan nextfmtips = DateTime.Now - fmsjPost;
                    // chts counts whole days since delivery, since TimeSpan.Days truncates. More
                    // than 20 days gives sffs "复诊" and 20 or fewer gives "临床". For example, 25
                    // days gives "复诊".
                    int cyfssd = nextfmtips.Days;
                    json.Add("sffs", cyfssd > 20 ? "复诊" : "临床");
                    json.Add("sfrq", DateTime.Now);
                    json.Add("zdrq", DateTime.Now);
                    json.Add("zdysid", Czy.ryid);
                    json.Add("zdksid", Czy.ksid);
                    json.Add("fsyyid", Czy.dwid);
                    json.Add("fsysid", Czy.ryid);
                    json.Add("chts", cyfssd);
                    json.Add("rt", "凸");
                    json.Add("rz", "多");
                    json.Add("rfhz", "无");
                    json.Add("rf", "正常");
                    json.Add("zgfj", "佳");
                    // Wound defaults follow the delivery record: hyqk "完整" gives hysk "无伤口", an
                    // fmfs containing "剖宫产" gives fbsk "未见异常", and gjls "有" gives gjsk "未见异常".
                    // Without a delivery record, all three are "未见异常".
                    if (fmdj != null)
                    {
                        if (fmdj.hyqk == "完整")
                        {
                            json.Add("hysk", "无伤口");
                        }
                        else
                        {
                            json.Add("hysk", "未见异常");
                        }
                        if (fmdj.fmfs.IndexOf("剖宫产") > -1)
                        {
                            json.Add("fbsk", "未见异常");
                        }
                        else
                        {
                            json.Add("fbsk", "无伤口");
                        }
                        if (fmdj.gjls == "有")
                        {
                            json.Add("gjsk", "未见异常");
                        }
                        else
                        {
                            json.Add("gjsk", "无伤口");
                        }
                    }
                    else
                    {
                        json.Add("hysk", "未见异常");
                        json.Add("fbsk", "未见异常");
                        json.Add("gjsk", "未见异常");
                    }
                    json.Add("el", "无");
                    json.Add("db", "正常");
                    json.Add("xb", "正常");
                    json.Add("xlqk", "未见异常");
                    json.Add("kfzl_state", "无需治疗");

                    json.Add("yszd", "常规产后随诊");
                    json.Add("bzsm", "未见异常");
                    StringBuilder sb = new StringBuilder();

                    // Guidance lines are numbered in xh order, so two entries give "1、…" and "2、…"
                    // on separate lines.
                    List<dm_xtgl_zdlr> listZdlr = bDmxtglzdlr.GetModelFilter(Czy.yhid, " and mc='产后健康指导' and yz=1 and mrx=1 order by xh asc");
                    int lx = 1;
                    foreach (dm_xtgl_zdlr zdlr in listZdlr)
                    {
                        sb.AppendLine(lx + "、" + zdlr.zdlr);
                        lx++;
                    }
                    json.Add("bjzd", sb.ToString());
                    json.Add("zz", "否");
                    json.Add("ycfid", ycfid);
                    json.Add("ckid", ckid);
                    json.Add("dyb", "sj_ycf_chfs_cffs");
                    //如果默认当天有体格检查，带出
                    List<PhysicalExamRecord> listTgcl = bSjycftgcl.GetModelFilter(Czy.yhid, " and ycfid='" + SqlValue(ycfid) + "' and clrq>'" + DateTime.Now.AddDays(-1) + "' and clrq<'" + DateTime.Now.AddDays(1) + "' order by clrq desc");
                    // Temperature, blood pressure and pulse are pre-filled from an exam recorded
                    // within a day of now.
                    if (listTgcl.Count > 0)
                    {
                        json.Add("tw", listTgcl[0].tgjc_tw);
                        json.Add("xy1", listTgcl[0].tgjc_xy1);
                        json.Add("xy2", listTgcl[0].tgjc_xy2);
                        json.Add("mb", listTgcl[0].tgjc_xl);
                    }
                }
                else if (type == "yszd")
                {
                    // A plain diagnosis gets the current time, the operator's ids and an empty
                    // diagnosis, bound to "sj_ycf_grxx".
                    json.Add("zdrq", DateTime.Now);
                    json.Add("yz", 0);
                    json.Add("zdysid", Czy.ryid);
                    json.Add("zdksid", Czy.ksid);
                    json.Add("yszd", "");
                    json.Add("dyb", "sj_ycf_grxx");
                }
                // An unrecognised type still succeeds with an empty object.
                strCode = StatusCode._200;
                strMsg = "数据加载成功";
                _json.Append(JsonHelper.SerializeObject(json));
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
        }

        #endregion
        #endregion

        #region 写到his系统
        /// <summary>
        /// Fills ghid, and patientid when it is empty, from the patient list returned by
        /// BZ_IO_PatienList. It runs only when the static _hisIo flag is on, the person exists, the
        /// visit has no ghid, and setting "109041" is "True" or "true". It changes only the
        /// in-memory record passed in.
        /// </summary>
        private static void jzjlHisLoad(VisitRecord jzjl, string grid)
        {
            // A loginCzy built from the visit's yhid, dwid and unit name is passed to the lookup
            // and to the error log.
            loginCzy ClassName = new loginCzy()
            {
                yhid = jzjl.yhid,
                dwid = jzjl.dwid,
                dwmc = jzjl.jzyy,
            };
            if (_hisIo)
            {
                PatientInfo grxx = PersonRecordRepository.GetModel(jzjl.yhid, grid);
                if (grxx != null)
                {
                    try
                    {
                        // A visit that already has a ghid is never looked up again.
                        if (string.IsNullOrEmpty(jzjl.ghid))
                        {
                            string _dafan_iop = LocalSettingsLogic.getDqz(jzjl.yhid, jzjl.dwid, "109041");
                            if (_dafan_iop == "True" || _dafan_iop == "true")
                            {
                                // Query parameters are name/value pairs: patient type "门诊", the
                                // name, sfz_hm as ContactID, and the department name when jzksid
                                // is found within the visit's unit.
                                JArray ptarr = new JArray();
                                JObject sljson = new JObject();
                                sljson.Add("paramename", "PatientType");
                                sljson.Add("paramevalue", "门诊");
                                ptarr.Add(sljson);
                                sljson = new JObject();
                                sljson.Add("paramename", "Name");
                                sljson.Add("paramevalue", grxx.xm);
                                ptarr.Add(sljson);
                                sljson = new JObject();
                                sljson.Add("paramename", "ContactID");
                                sljson.Add("paramevalue", grxx.sfz_hm);
                                ptarr.Add(sljson);
                                Department bmks = bDmxtgldwdmbmks.GetModel(jzjl.yhid, jzjl.jzksid, jzjl.dwid);
                                if (bmks != null)
                                {
                                    sljson = new JObject();
                                    sljson.Add("paramename", "DepartmentsName");
                                    sljson.Add("paramevalue", bmks.mc);
                                    ptarr.Add(sljson);
                                }
                                List<I_Patiens> patientList = BZ_IO_PatienList(ClassName, ptarr);
                                // Only exactly one match is used; zero or several matches leave
                                // the record unchanged. patientid is kept when it already has a
                                // value.
                                if (patientList.Count == 1)
                                {
                                    jzjl.ghid = patientList[0].RegisterId;
                                    if (string.IsNullOrEmpty(jzjl.patientid))
                                    {
                                        jzjl.patientid = patientList[0].PatientID;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Lookup failures are logged with the visit's identity and not rethrown,
                        // so the save that called this continues.
                        bRzexcption.WriteExcption("jzjlHisLoad", ex, ClassName);
                    }
                }
            }
        }
        #endregion
    }
}
