/*
 * Serves the obstetric inpatient workflow over HTTP. Each public method reads its parameters from
 * the shared HttpRequest, checks the operator's rights where needed and reads or builds records
 * through the DataAccess layer. It then returns one JSON envelope made by JString.CallBackCode
 * from strCode, strMsg and the _json buffer. Writes are collected as SQL statements in an
 * ArrayList and run in a single ExecuteSqlTran call only after every check has left strMsg empty;
 * audit statements go to a second list that runs later in a background Task. Admission, bed change
 * and discharge all move bed rows between the states "空闲", "已分配" and "已入住".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections;
using System.Data;
using System.Threading.Tasks;
using JGeneral;
namespace AppYcf
{
    /// <summary>
    /// 住院登记表
    /// </summary>
    public class AdmissionController
    {
        /// <summary>
        /// Operator whose yhid, dwid, ksid and ryid scope every query and stamp every record. It is
        /// set once in the constructor, and only ckblLoad replaces it, when it is still null.
        /// </summary>
        private Data2.loginCzy Czy;
        /// <summary>
        /// Every method reads its parameters from here. An absent key yields null, which most
        /// assignments treat as keep the current value, while an empty string still overwrites.
        /// </summary>
        private HttpRequest requst;
        /// <summary>
        /// Starts as StatusCode._400 and is moved to _200 only on a success path. Any early exit,
        /// failed check or caught exception therefore answers with the initial code.
        /// </summary>
        private string strCode = string.Empty;
        /// <summary>
        /// Holds either the success text or the first failure found. Several methods test its
        /// emptiness to decide whether the database write may run, so any assignment to it blocks
        /// the transaction that follows.
        /// </summary>
        private string strMsg = string.Empty;
        /// <summary>
        /// Response body buffer shared by all methods. Fragments end in a comma that is trimmed at
        /// return, and nothing clears the buffer, so two calls on one instance would return both
        /// results joined.
        /// </summary>
        private StringBuilder _json = new StringBuilder();
        /// <summary>
        /// Binds the request and resolves the operator. A passed-in object is cast to
        /// Data2.loginCzy, which throws InvalidCastException for any other type; when none is
        /// given, the operator is loaded from the request.
        /// </summary>
        public AdmissionController(HttpRequest res, object _Czy)
        {
            requst = res;
            strCode = JGeneral.StatusCode._400;
            strMsg = String.Empty;
            if (_Czy != null)
            {
                Czy = (Data2.loginCzy)_Czy;
            }
            else
            {
                // Uses the czyid and czy_ksid request values as they arrive, including null when
                // either key is absent.
                Czy = DataAccess.bLoginCzy.LoadCzy(requst["czyid"],requst["czy_ksid"]);
            }
        }

        /// <summary>
        /// 分页初始值
        /// </summary>
        private int _pageCurrent = 1, _pageSize = 15;
        /// <summary>
        /// _ym1 and _ym2 are the first and last row numbers, 1-based and inclusive, that ckGztList
        /// requests from JGetDataSet. The defaults match page 1 with 15 rows, and both are
        /// recomputed from _pageCurrent and _pageSize.
        /// </summary>
        private int _ym1 = 1, _ym2 = 15;

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlText(string value)
        {
            // Doubles each single quote so the value can sit inside a '...' literal, so "a'b"
            // becomes "a''b". A null value passes through as null instead of throwing.
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// 判断入院登记记录是否存在
        /// </summary>
        /// <param name="grid">个人id</param>
        /// <returns></returns>
        public bool rydjExsit(string grid)
        {
            // Looks for an open record (zt=0 and cy=0) for this person within the operator's yhid
            // and dwid. The method returns false when at least one such record exists and true
            // when none does.
            List<Data2.AdmissionRecord> listrydj = DataAccess.AdmissionRecordLogic.GetModelFilter(Czy.yhid," and zt=0"
                + " and yhid='" + Czy.yhid + "' and dwid='" + Czy.dwid + "'"
                + " and grid='" + SqlText(grid) + "'"
                + " and cy=0");
            if (listrydj.Count > 0)
            {
                return false;
            }
            else 
            {
                return true;
            }
        }

        /// <summary>
        /// 住院登记提交
        /// </summary>
        /// <returns></returns>
        public string rydjSaveCallBack()
        {
            // Two paths share this method. With sjid it accepts an existing referral; without sjid
            // it creates the referral and the admission together from the form. Either way, SQL
            // goes into list and audit rows into ListRz, and nothing runs until the shared checks
            // near the end leave strMsg empty.
            try
            {
                ArrayList list = new ArrayList();
                ArrayList ListRz = new ArrayList();
                string sjid = requst["sjid"];
                string grid = requst["grid"];
                string patientid = requst["patientid"];
                string sfz_hm = requst["sfz_hm"];
                // Requires the permit right on sj_ycf_ck_rydj. strCode and strMsg are passed by
                // ref so the check can fill them, and a failed check skips straight to the final
                // envelope.
                if (DataAccess.bLoginCzy.AppCheckOperator(Czy, "sj_ycf_ck_rydj", "permit", ref strCode, ref strMsg))
                {
                    Data2.ReferralRecord _zzjl = new Data2.ReferralRecord();
                    Data2.AdmissionRecord _ryjl = new Data2.AdmissionRecord();

                    if (!String.IsNullOrEmpty(sjid))
                    {
                        // Accepting path: the referral must exist, must not be accepted already
                        // (js) and must not be ended (zz). Each failure only sets strMsg, which
                        // also stops the later checks and the write.
                        _zzjl = DataAccess.bSjfybjzzjl.GetModel(Czy.yhid, sjid);
                        if (_zzjl != null)
                        {
                            // The person record is loaded here so its name can go into the notice
                            // text at the end of this branch.
                            Data2.PatientInfo _grxx = DataAccess.PersonRecordRepository.GetModel(Czy.yhid,_zzjl.grid);
                            if (_zzjl.js)
                            {
                                strMsg = "已接收入院，不能重复接收";
                            }
                            else if (_zzjl.zz)
                            {
                                strMsg = "入院办理已终止";
                            }
                            else
                            {
                                // The referral's audit row is queued before any of its fields are
                                // changed below.
                                ListRz.Add(DataAccess.bRzsjfybjzzjl.WrieteRzSql(_zzjl, Czy, "edit", "入院接收"));
                                // rydjSave builds the admission from this referral plus the
                                // request fields, using the empty string as the ckid lookup key.
                                _ryjl = rydjSave(_zzjl, "");
                                _ryjl.brly = _zzjl.sq_brly;
                                list.Add(DataAccess.AdmissionRecordLogic.AddSql(_ryjl));
                                ListRz.Add(DataAccess.bRzsjycfckrydj.WrieteRzSql(_ryjl, Czy, "add", "入院接收"));
                                //病床处理,从空闲改为已入住
                                Data2.dm_xtgl_dw_bcxx _bcxxent = DataAccess.bDmxtgldwbcxx.GetModel(Czy.yhid, _zzjl.js_bcid);
                                // Compares the bed chosen in the form (ry_bcid) with the bed
                                // reserved on the referral (js_bcid). If they differ, the chosen
                                // bed must be "空闲": the reserved bed goes back to "空闲", the chosen
                                // one becomes "已入住", and the referral's js_bcid, js_bfh and js_bch
                                // move to it. If they match, the reserved bed goes straight to
                                // "已入住".
                                if (_ryjl.ry_bcid != _zzjl.js_bcid)
                                {
                                    //变更床号
                                    Data2.dm_xtgl_dw_bcxx _bcxxry = DataAccess.bDmxtgldwbcxx.GetModel(Czy.yhid, _ryjl.ry_bcid);
                                    if (_bcxxry != null)
                                    {
                                        // An occupied target bed only sets strMsg. Statements
                                        // already queued stay in list but never run, because the
                                        // final check sees the message.
                                        if (_bcxxry.bczt != "空闲")
                                        {
                                            strMsg = "当前病床已分配";
                                        }
                                        else
                                        {
                                            if (_bcxxent != null)
                                            {
                                                ListRz.Add(DataAccess.bRzdmxtgldwbcxx.WrieteRzSql(_bcxxent, Czy, "edit", "病人办理住院,病床更换"));
                                                _bcxxent.bczt = "空闲";
                                                list.Add(DataAccess.bDmxtgldwbcxx.UpdateSql(_bcxxent));
                                            }
                                            _zzjl.js_bcid = _bcxxry.sjid;
                                            _zzjl.js_bfh = _bcxxry.bfh;
                                            _zzjl.js_bch = _bcxxry.bch;
                                            ListRz.Add(DataAccess.bRzdmxtgldwbcxx.WrieteRzSql(_bcxxry, Czy, "edit", "病人办理住院"));
                                            _bcxxry.bczt = "已入住";
                                            // rz_rq and rz_sm record when and by whom occupancy
                                            // was confirmed; the matching-bed path below applies
                                            // the same stamp.
                                            _bcxxry.rz_rq = System.DateTime.Now;
                                            _bcxxry.rz_sm = Czy.xm + "确认病人入住";
                                            list.Add(DataAccess.bDmxtgldwbcxx.UpdateSql(_bcxxry));
                                        }
                                    }
                                }
                                else if (_bcxxent != null)
                                {
                                    ListRz.Add(DataAccess.bRzdmxtgldwbcxx.WrieteRzSql(_bcxxent, Czy, "edit", "病人办理住院"));
                                    _bcxxent.bczt = "已入住";
                                    _bcxxent.rz_rq = System.DateTime.Now;
                                    _bcxxent.rz_sm = Czy.xm + "确认病人入住";
                                    list.Add(DataAccess.bDmxtgldwbcxx.UpdateSql(_bcxxent));
                                }

                                // zffs keeps the referral's value unless the request sends one,
                                // and an empty result falls back to "自费".
                                _zzjl.zffs = requst["zffs"] == null ? _zzjl.zffs : requst["zffs"];
                                if (string.IsNullOrEmpty(_zzjl.zffs))
                                {
                                    _zzjl.zffs = "自费";
                                }
                                // Linking dyb and dybid to the new admission and setting js marks
                                // the referral as accepted, which is what the js check rejects on
                                // a second submit.
                                _zzjl.dyb = "sj_ycf_ck_rydj";
                                _zzjl.dybid = _ryjl.ckid;
                                _zzjl.js = true;
                                // js_rq takes the admission's ryrq, which rydjWriteModel already
                                // defaulted to now when the request carried no date.
                                _zzjl.js_rq = _ryjl.ryrq;
                                // The receiving doctor id comes from js_ysid when sent. The
                                // doctor's name is looked up from that id and stays unchanged if
                                // no staff record matches.
                                _zzjl.js_jsysid = requst["js_ysid"] == null ? _zzjl.js_jsysid : System.Convert.ToString(requst["js_ysid"]);
                                Data2.StaffCode _ryxx = DataAccess.StaffCodeLogic.GetModel(Czy.yhid, _zzjl.js_jsysid);
                                if (_ryxx != null)
                                {
                                    _zzjl.js_jsys = _ryxx.xm;
                                }
                                list.Add(DataAccess.bSjfybjzzjl.UpdateSql(_zzjl));

                                // The notice goes to the active staff records of this unit whose
                                // ryid equals the referral's requesting doctor sq_ysid.
                                List<Data2.StaffCode> listRyxx = DataAccess.StaffCodeLogic.GetModelFilter(Czy.yhid, " and dwid='" + Czy.dwid + "' and ryid='" + _zzjl.sq_ysid + "' and zt=0");
                                // list and ListRz are passed in, so any statements tzxxSave
                                // appends to them run in this transaction and audit batch. This
                                // call comes before the validation below, so a failed check
                                // discards them along with the rest.
                                DataAccess.bSjfybjtzxx.tzxxSave(Czy, "tips", "sj_fybj_zzjl", _zzjl.sjid, "入院接收通知", _grxx.xm + "于" + _zzjl.js_rq.ToString()
                                   + "有" + _zzjl.js_jsys + "确认入院", listRyxx, list, ListRz);

                            }
                        }
                        else
                        {
                            strMsg = "没有找到入院办理记录";
                        }
                    }
                    else
                    {
                        // Direct-registration path: sfz_hm is required, and the person is looked
                        // up by it before any record is built.
                        if (string.IsNullOrEmpty(sfz_hm))
                        {
                            strMsg = "身份证号码不能为空";
                        }
                        else
                        {
                            Data2.PatientInfo _grxxent = new Data2.PatientInfo();
                            if (!String.IsNullOrEmpty(sfz_hm))
                            {
                                // Finds an active person record with this identity number within
                                // the operator's yhid. If none exists, PersonRecordService builds
                                // one from the request, and issave decides whether an insert and
                                // its audit row are queued.
                                object grid_obj = JDBGeneral.DbHelper.GetSingle("select grid from " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.sj_fybj_grxx where zt=0 and sfz_hm='" + SqlText(sfz_hm) + "' and yhid='" + Czy.yhid + "' and zt=0");
                                if (grid_obj != null)
                                {
                                    _grxxent = DataAccess.PersonRecordRepository.GetModel(Czy.yhid, grid_obj.ToString());
                                }
                                else
                                {
                                    PersonRecordService g = new PersonRecordService(requst, Czy);
                                    bool issave = false;
                                    // grxxSave returns the person record built from the request;
                                    // its grid is copied onto the new referral.
                                    _grxxent = g.grxxSave(out issave);
                                    _zzjl.grid = _grxxent.grid;
                                    _zzjl.daid = "未建档";
                                    if (issave)
                                    {
                                        list.Add(DataAccess.PersonRecordRepository.AddSql(_grxxent));
                                        ListRz.Add(DataAccess.bRzsjfybjgrxx.WrieteRzSql(_grxxent, Czy, "add", "入院登记新建"));
                                    }
                                }
                            }
                            // The referral is created here from scratch. It gets a new sjid from
                            // GetTableid, mkid "204", daid "未建档", zt 0, and is marked as neither
                            // ended nor discharged.
                            _zzjl.yhid = Czy.yhid;
                            _zzjl.sjid = JDBGeneral.JImportData.GetTableid(Czy.dwid);
                            _zzjl.mkid = "204";
                            _zzjl.grid = _grxxent.grid;
                            _zzjl.patientid = patientid;
                            _zzjl.daid = "未建档";
                            _zzjl.dwid = Czy.dwid;
                            _zzjl.zt = 0;
                            _zzjl.zz = false;
                            _zzjl.zz_cy = false;
                            //生成住院号
                            string ty = _zzjl.mkid + System.DateTime.Now.ToString("yyMMdd");
                            // Admission number: ty is mkid followed by today's date as yyMMdd, and
                            // the largest existing zyh of this unit and module that starts with ty
                            // is incremented. If the current maximum is ty followed by "005", the
                            // next number is ty followed by "006". When the lookup returns null,
                            // the first number of the day is ty plus "001". convert(bigint, zyh)
                            // needs every matching zyh to be all digits.
                            object objzyh = JDBGeneral.DbHelper.GetSingle("select max(convert(bigint,zyh)) from " + JDBGeneral.DbHelper.FreeServiceDatabase 
                                + ".dbo.sj_fybj_zzjl where dwid='" + Czy.dwid + "' and mkid='"+_zzjl.mkid+"' and zyh like '" + ty + "%'");
                            if (objzyh != null)
                            {
                                long num = Convert.ToInt64(objzyh);
                                num += 1;
                                _zzjl.zyh = num.ToString();
                            }
                            else
                            {
                                _zzjl.zyh = ty + "001";
                            }

                            // Optional form fields: a null value keeps what the new referral
                            // already holds. Phone numbers also lose their spaces, so "12 34"
                            // becomes "1234".
                            _zzjl.jzkh = requst["jzkh"] == null ? _zzjl.jzkh : System.Convert.ToString(requst["jzkh"]);
                            _zzjl.lxdh = requst["lxdh"] == null ? _zzjl.lxdh : System.Convert.ToString(requst["lxdh"]).Replace(" ", "");
                            _zzjl.hyqk = requst["hyqk"] == null ? _zzjl.hyqk : System.Convert.ToString(requst["hyqk"]);
                            _zzjl.lxr_xm = requst["lxr_xm"] == null ? _zzjl.lxr_xm : System.Convert.ToString(requst["lxr_xm"]);
                            _zzjl.lxr_gx = requst["lxr_gx"] == null ? _zzjl.lxr_gx : System.Convert.ToString(requst["lxr_gx"]);
                            _zzjl.lxr_lxdh = requst["lxr_lxdh"] == null ? _zzjl.lxr_lxdh : System.Convert.ToString(requst["lxr_lxdh"]).Replace(" ", "");
                            // sq_ksid falls back to the operator's ksid. The department name is
                            // then resolved for that id within the operator's dwid, and stays
                            // empty if nothing is found.
                            _zzjl.sq_ksid = requst["ryksid"] == null ? _zzjl.sq_ksid : System.Convert.ToString(requst["ryksid"]);
                            if (string.IsNullOrEmpty(_zzjl.sq_ksid))
                            {
                                _zzjl.sq_ksid = Czy.ksid;
                            }
                            Data2.Department _ksEnt = DataAccess.bDmxtgldwdmbmks.GetModel(Czy.yhid, _zzjl.sq_ksid, Czy.dwid);
                            if (_ksEnt != null)
                            {
                                _zzjl.sq_ksmc = _ksEnt.mc;
                            }
                            // The requesting doctor comes from js_ysid, the same key later read
                            // for the receiving doctor, and defaults to the operator's ryid.
                            _zzjl.sq_ysid = requst["js_ysid"] == null ? _zzjl.sq_ysid : System.Convert.ToString(requst["js_ysid"]);
                            if (string.IsNullOrEmpty(_zzjl.sq_ysid))
                            {
                                _zzjl.sq_ysid = Czy.ryid;
                            }
                            Data2.StaffCode _ryxx = DataAccess.StaffCodeLogic.GetModel(Czy.yhid, _zzjl.sq_ysid);
                            if (_ryxx != null)
                            {
                                _zzjl.sq_ys = _ryxx.xm;
                            }
                            // Direct registration is accepted at once, so the receiving department
                            // and doctor copy the requesting ones.
                            _zzjl.js = true;
                            _zzjl.js_ksid = _zzjl.sq_ksid;
                            _zzjl.js_ksmc = _zzjl.sq_ksmc;
                            _zzjl.js_jsysid = _zzjl.sq_ysid;
                            _zzjl.js_jsys = _zzjl.sq_ys;
                            // sq_rq is ryrq converted by GMTToLocal, or now when ryrq is absent or
                            // empty. The same key also sets the admission's ryrq in
                            // rydjWriteModel.
                            _zzjl.sq_rq = (requst["ryrq"] != null && !string.IsNullOrEmpty(requst["ryrq"])) ? JGeneral.JString.GMTToLocal(requst["ryrq"]) : System.DateTime.Now;
                            _zzjl.sq_yszd = requst["ry_zd"] == null ? _zzjl.sq_yszd : System.Convert.ToString(requst["ry_zd"]);
                            _zzjl.sq_wjqk = requst["sq_wjqk"] == null ? _zzjl.sq_wjqk : System.Convert.ToString(requst["sq_wjqk"]);
                            _zzjl.sq_brly = requst["sq_brly"] == null ? _zzjl.sq_brly : System.Convert.ToString(requst["sq_brly"]);
                            _zzjl.zffs = requst["zffs"] == null ? _zzjl.zffs : System.Convert.ToString(requst["zffs"]);
                            // yjje goes through Convert.ToDecimal, so non-numeric text throws
                            // FormatException, which the outer catch turns into strMsg.
                            _zzjl.yjje = (requst["yjje"] != null && !string.IsNullOrEmpty(requst["yjje"])) ? System.Convert.ToDecimal(requst["yjje"]) : _zzjl.yjje;
                            //病床处理,从空闲改为已分配
                            Data2.dm_xtgl_dw_bcxx _bcxxent = DataAccess.bDmxtgldwbcxx.GetModel(Czy.yhid, requst["ry_bcid"]);
                            // On this path a free bed moves to "已分配", not to "已入住" as on the
                            // accepting path. A bed in any other state sets strMsg. An unknown or
                            // absent ry_bcid leaves the referral's bed fields unset.
                            if (_bcxxent != null && _bcxxent.bczt != "空闲")
                            {
                                strMsg = "当前病床已分配";
                            }
                            else if (_bcxxent != null)
                            {
                                _zzjl.js_bcid = _bcxxent.sjid;
                                _zzjl.js_bfh = _bcxxent.bfh;
                                _zzjl.js_bch = _bcxxent.bch;
                                ListRz.Add(DataAccess.bRzdmxtgldwbcxx.WrieteRzSql(_bcxxent, Czy, "edit", "病人办理住院"));
                                _bcxxent.bczt = "已分配";
                                list.Add(DataAccess.bDmxtgldwbcxx.UpdateSql(_bcxxent));
                            }
                            _zzjl.last_modified = System.DateTime.Now;
                            // rydjSave reads the referral fields set just above, so this call must
                            // come after them. patientid and brly are then copied from the
                            // referral onto the admission.
                            _ryjl = rydjSave(_zzjl, "");
                            _ryjl.patientid = _zzjl.patientid;
                            _ryjl.brly = _zzjl.sq_brly;
                            list.Add(DataAccess.AdmissionRecordLogic.AddSql(_ryjl));
                            ListRz.Add(DataAccess.bRzsjycfckrydj.WrieteRzSql(_ryjl, Czy, "add", "新建入院登记"));

                            //直接办理入院
                            _zzjl.dyb = "sj_ycf_ck_rydj";
                            // The referral points back to the new admission through dyb and dybid.
                            // This mirrors the admission's own link to the referral, which
                            // rydjSave sets.
                            _zzjl.dybid = _ryjl.ckid;
                            _zzjl.js = true;
                            _zzjl.js_rq = _ryjl.ryrq;
                            // Here js_jsysid falls back to the operator's ryid when js_ysid is
                            // absent, replacing the copy of sq_ysid made earlier.
                            _zzjl.js_jsysid = requst["js_ysid"] == null ? Czy.ryid : System.Convert.ToString(requst["js_ysid"]);
                            Data2.StaffCode _ryxx2 = DataAccess.StaffCodeLogic.GetModel(Czy.yhid, _zzjl.js_jsysid);
                            if (_ryxx2 != null)
                            {
                                _zzjl.js_jsys = _ryxx2.xm;
                            }
                            // On this path the referral is inserted with AddSql; the accepting
                            // path updates an existing referral instead.
                            list.Add(DataAccess.bSjfybjzzjl.AddSql(_zzjl));
                            ListRz.Add(DataAccess.bRzsjfybjzzjl.WrieteRzSql(_zzjl, Czy, "add", "新建入院登记"));
                        }
                    }

                    //核对入院信息(已有接收办理的消息时不再核对)
                    if (String.IsNullOrEmpty(strMsg))
                    if (string.IsNullOrEmpty(_ryjl.ry_zd))
                    {
                        // These checks run only when no earlier step has set strMsg; the else-if
                        // chain belongs to the inner if. They reject an empty diagnosis, bed
                        // doctor or responsible nurse, an admission time in the future, and an
                        // admission department that differs from the referral's receiving
                        // department js_ksid.
                        strMsg = "入院诊断不能为空";
                    }
                    else if (string.IsNullOrEmpty(_ryjl.cwys))
                    {
                        strMsg = "床位医生不能为空";
                    }
                    else if (string.IsNullOrEmpty(_ryjl.zrhs))
                    {
                        strMsg = "责任护士不能为空";
                    }
                    else if (DateTime.Compare(_ryjl.ryrq, System.DateTime.Now) > 0)
                    {
                        strMsg = "入院时间不能大于当前时间";
                    }
                    else if (_ryjl.ryksid != _zzjl.js_ksid)
                    {
                        // On the direct path, js_ksid was copied from sq_ksid. sq_ksid used the
                        // same ryksid key and operator fallback as ryksid itself, so the two match
                        // there.
                        strMsg = "非办理入院科室不能接收";
                    }

                    if (String.IsNullOrEmpty(strMsg))
                    {
                        //提交数据库
                        JDBGeneral.DbHelper.ExecuteSqlTran(list);
                        strCode = JGeneral.StatusCode._200;
                        strMsg = "数据提交成功";
                        // Returns the referral sjid and the new admission ckid as one object. The
                        // trailing comma is removed by the final TrimEnd.
                        _json.AppendFormat("{{\"sjid\":\"{0}\",\"ckid\":\"{1}\"}},", _zzjl.sjid, _ryjl.ckid);
                    }
                    //写日志
                    Task WriteRzTask = new Task(() =>
                    {
                        // Audit rows run on a background task in their own transaction, separate
                        // from the main write. Failures are recorded through WriteExcption and
                        // never reach the response.
                        try
                        {
                            if (ListRz.Count > 0)
                            {
                                JDBGeneral.DbHelper.ExecuteSqlTran(ListRz);
                            }
                        }
                        catch (Exception e)
                        {
                            DataAccess.bRzexcption.WriteExcption("rydjSaveCallBack", e, Czy);
                        }
                    });
                    // The task is started but not awaited, so the response can go back before the
                    // audit rows are written.
                    WriteRzTask.Start();
                }
            }
            catch (Exception ex)
            {
                // Any exception thrown in the method ends here, including parse errors and
                // database failures. strCode keeps its last value, which is _400 unless success
                // was already set.
                strMsg = JGeneral.JString.ReplaceAll(ex.Message.ToString());
            }
            // TrimEnd removes the comma left after the last fragment in _json; with an empty
            // buffer, the data part is the empty string.
            string JsonStr = JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
            return JsonStr;
        }

        /// <summary>
        /// 住院登记
        /// </summary>
        /// <returns></returns>
        public Data2.AdmissionRecord rydjSave(Data2.ReferralRecord zzjl,string ckid)
        {
            // Returns the admission record for ckid or, when none is found, a new one. The new
            // record gets a fresh ckid, the referral's person, card number, daid and zyh, a link
            // back to the referral (dyb "sj_fybj_zzjl", dybid = sjid), cleared flags and process
            // "入院". Either way, rydjWriteModel then overlays the request fields. Nothing is
            // written here; the caller queues the result.
            Data2.AdmissionRecord _ryjlEnt = DataAccess.AdmissionRecordLogic.GetModel(Czy.yhid, ckid);
            Data2.MaternityBasicRecord _jbzlEnt = new Data2.MaternityBasicRecord();
            if (_ryjlEnt == null)
            {
                _ryjlEnt = new Data2.AdmissionRecord();
                _ryjlEnt.yhid = Czy.yhid;
                _ryjlEnt.ckid = JDBGeneral.JImportData.GetTableid(Czy.dwid);
                _ryjlEnt.grid = zzjl.grid;
                _ryjlEnt.jzkh = zzjl.jzkh;
                _ryjlEnt.daid = zzjl.daid;
                // When the referral has a daid, the maternity record with that id supplies mcyj
                // and the sbsc screening fields, and it is also passed on to rydjWriteModel.
                if (!string.IsNullOrEmpty(_ryjlEnt.daid))
                {
                    //关联产科建卡情况
                    _jbzlEnt = DataAccess.CaseFileRepository.GetModel(Czy.yhid, _ryjlEnt.daid);
                    if (_jbzlEnt != null)
                    {
                        _ryjlEnt.mcyj = _jbzlEnt.mcyj;
                        _ryjlEnt.sbsc = _jbzlEnt.sbsc;
                        _ryjlEnt.sbsc_yz = _jbzlEnt.sbsc_yz;
                        _ryjlEnt.sbsc_yz2 = _jbzlEnt.sbsc_yz2;
                        _ryjlEnt.sbsc_scsd = _jbzlEnt.sbsc_scsd;
                        _ryjlEnt.sbsc_scrq = _jbzlEnt.sbsc_scrq;
                        _ryjlEnt.sbsc_scdwid = _jbzlEnt.sbsc_scdwid;
                        _ryjlEnt.sbsc_scdwmc = _jbzlEnt.sbsc_scdwmc;
                        _ryjlEnt.sbsc_hiv_jg = _jbzlEnt.sbsc_hiv_jg;
                        _ryjlEnt.sbsc_hiv_yxqz = _jbzlEnt.sbsc_hiv_yxqz;
                        _ryjlEnt.sbsc_tp_jg = _jbzlEnt.sbsc_tp_jg;
                        _ryjlEnt.sbsc_tp_yxqz = _jbzlEnt.sbsc_tp_yxqz;
                        _ryjlEnt.sbsc_hbsag = _jbzlEnt.sbsc_hbsag;
                        _ryjlEnt.sbsc_hbsab = _jbzlEnt.sbsc_hbsab;
                        _ryjlEnt.sbsc_hbeag = _jbzlEnt.sbsc_hbeag;
                        _ryjlEnt.sbsc_hbeab = _jbzlEnt.sbsc_hbeab;
                        _ryjlEnt.sbsc_hbcab = _jbzlEnt.sbsc_hbcab;
                        _ryjlEnt.sbsc_yg_yxqz = _jbzlEnt.sbsc_yg_yxqz;
                    }
                }
                _ryjlEnt.ry_zyh = zzjl.zyh;
                _ryjlEnt.dyb = "sj_fybj_zzjl";
                _ryjlEnt.dybid = zzjl.sjid;
                _ryjlEnt.dwid = Czy.dwid;
                _ryjlEnt.zt = 0;
                _ryjlEnt.ry_yc_gw = false;
                _ryjlEnt.cy = false;
                _ryjlEnt.hlpg = false;
                _ryjlEnt.fmdj = false;
                //产科流程进度
                _ryjlEnt.process = "入院";
            }
            // Runs for both found and new records, so request values always override what was
            // loaded or defaulted.
            this.rydjWriteModel(_ryjlEnt, zzjl, _jbzlEnt);
            return _ryjlEnt;
        }

        /// <summary>
        /// 将获取的数据赋值于model进行初始化
        /// </summary>
        /// <param name="model"></param>
        public void rydjWriteModel(Data2.AdmissionRecord model,Data2.ReferralRecord zzjl,Data2.MaternityBasicRecord _jbzl)
        {
            // Copies form fields onto model using one convention: a key absent from the request
            // keeps the model's value and an empty string replaces it, while dates and decimals
            // treat empty like absent. Ids for department, bed doctor, nurse and bed are resolved
            // to names or bed numbers; a lookup that finds nothing leaves those fields untouched.
            model.brly = requst["brly"] == null ? model.brly : System.Convert.ToString(requst["brly"]);
            // ryrq always gets a value: the converted request date or now. A converted value equal
            // to DefaultValueForNullDate is also replaced by now, so ryrq never holds the
            // null-date marker.
            model.ryrq = (requst["ryrq"] != null && !string.IsNullOrEmpty(requst["ryrq"])) ? JGeneral.JString.GMTToLocal(requst["ryrq"]) : System.DateTime.Now;
            if (model.ryrq == eroStandComm.DefaultValue.DefaultValueForNullDate)
            {
                model.ryrq = System.DateTime.Now;
            }
            model.ryfs = requst["ryfs"] == null ? model.ryfs : System.Convert.ToString(requst["ryfs"]);
            // ryksid falls back to the operator's ksid when it ends up null or empty.
            model.ryksid = requst["ryksid"] == null ? model.ryksid : System.Convert.ToString(requst["ryksid"]);
            if (string.IsNullOrEmpty(model.ryksid))
            {
                model.ryksid = Czy.ksid;
            }
            Data2.Department _ksEnt = DataAccess.bDmxtgldwdmbmks.GetModel(Czy.yhid, model.ryksid, Czy.dwid);
            if (_ksEnt != null)
            {
                model.ryksmc = _ksEnt.mc;
            }
            // ry_zd falls back to the referral's sq_yszd; rydjSaveCallBack then requires the
            // result to be non-empty.
            model.ry_zd = requst["ry_zd"] == null ? model.ry_zd : System.Convert.ToString(requst["ry_zd"]);
            if (string.IsNullOrEmpty(model.ry_zd))
            {
                model.ry_zd = zzjl.sq_yszd;
            }
            // Only the bed id comes from the request. bfh and bch are copied from the bed row
            // below, and bed status changes are left to the callers.
            model.ry_bcid = requst["ry_bcid"] == null ? model.ry_bcid : System.Convert.ToString(requst["ry_bcid"]);
            model.cwysid = requst["cwysid"] == null ? model.cwysid : System.Convert.ToString(requst["cwysid"]);
            Data2.StaffCode _ryxx = DataAccess.StaffCodeLogic.GetModel(Czy.yhid, model.cwysid);
            if (_ryxx != null)
            {
                model.cwys = _ryxx.xm;
            }
            model.zrhsid = requst["zrhsid"] == null ? model.zrhsid : System.Convert.ToString(requst["zrhsid"]);
            _ryxx = DataAccess.StaffCodeLogic.GetModel(Czy.yhid, model.zrhsid);
            if (_ryxx != null)
            {
                model.zrhs = _ryxx.xm;
            }
            //冗余病床信息,原定入院病床
            Data2.dm_xtgl_dw_bcxx _bcxxent = DataAccess.bDmxtgldwbcxx.GetModel(Czy.yhid, model.ry_bcid);
            if (_bcxxent != null)
            {
                model.ry_bfh = _bcxxent.bfh;
                model.ry_bch = _bcxxent.bch;
            }
            // The tgcl_* measurements go through Convert.ToDecimal, so a non-numeric value throws
            // FormatException to the caller's catch.
            model.tgcl_sc = (requst["tgcl_sc"] != null && !string.IsNullOrEmpty(requst["tgcl_sc"])) ? System.Convert.ToDecimal(requst["tgcl_sc"]) : model.tgcl_sc;
            model.tgcl_tz = (requst["tgcl_tz"] != null && !string.IsNullOrEmpty(requst["tgcl_tz"])) ? System.Convert.ToDecimal(requst["tgcl_tz"]) : model.tgcl_tz;
            model.tgcl_xy1 = (requst["tgcl_xy1"] != null && !string.IsNullOrEmpty(requst["tgcl_xy1"])) ? System.Convert.ToDecimal(requst["tgcl_xy1"]) : model.tgcl_xy1;
            model.tgcl_xy2 = (requst["tgcl_xy2"] != null && !string.IsNullOrEmpty(requst["tgcl_xy2"])) ? System.Convert.ToDecimal(requst["tgcl_xy2"]) : model.tgcl_xy2;
            model.tgcl_xl = (requst["tgcl_xl"] != null && !string.IsNullOrEmpty(requst["tgcl_xl"])) ? System.Convert.ToDecimal(requst["tgcl_xl"]) : model.tgcl_xl;
            model.tgcl_tw = (requst["tgcl_tw"] != null && !string.IsNullOrEmpty(requst["tgcl_tw"])) ? System.Convert.ToDecimal(requst["tgcl_tw"]) : model.tgcl_tw;
            model.last_modified = System.DateTime.Now;
            // cy_rq is set to now whenever the request has no date, so every saved admission
            // carries a cy_rq value. Discharge itself is marked by cy, which rydjSave sets to
            // false.
            model.cy_rq = (requst["cy_rq"] != null && !string.IsNullOrEmpty(requst["cy_rq"])) ? JGeneral.JString.GMTToLocal(requst["cy_rq"]) : System.DateTime.Now;
            model.cy_zd = requst["cy_zd"] == null ? model.cy_zd : System.Convert.ToString(requst["cy_zd"]);

            //获取关联的建卡内容,这里不做保存
            if (_jbzl != null)
            {
                // mcyj comes from the maternity record whenever one is passed in; that record is
                // not saved here.
                model.mcyj = _jbzl.mcyj;
            }
        }

        /// <summary>
        /// 二级权限-初始化,取个人互助卡信息
        /// </summary>
        /// <returns></returns>
        public string rydjInit()
        {
            // Builds the admission-form defaults as one JObject. A referral found by sjid is
            // serialized and merged with its person and any linked admission. Otherwise, when mkid
            // is "204", the first non-empty of daid, grid, sfz_hm, patientid and jzkh picks the
            // source, and fixed defaults are added last. count is 1 when a source record was
            // found.
            try
            {
                JObject jo = new JObject();
                string grid = requst["grid"];
                string daid = requst["daid"];
                string patientid = requst["patientid"];
                string sjid = requst["sjid"];
                // mkid defaults to "204"; any other value skips every lookup and returns only the
                // fixed defaults.
                string mkid = string.IsNullOrEmpty(requst["mkid"]) ? "204" : requst["mkid"];
                string jzkh = requst["jzkh"];
                string sfz_hm = requst["sfz_hm"];
                int isHave = 0;
                string csrq = string.Empty;
                int nl = 0;
                string yz = string.Empty;
                string yl = string.Empty;

                Data2.ReferralRecord _zzjlEnt = DataAccess.bSjfybjzzjl.GetModel(Czy.yhid, sjid);
                if (_zzjlEnt != null)
                {
                    _zzjlEnt.zffs = string.IsNullOrEmpty(_zzjlEnt.zffs) ? "自费" : _zzjlEnt.zffs;
                    // The referral is serialized first, so same-named fields of the person merged
                    // in next override it, because JObject.Merge replaces existing primitive
                    // values.
                    jo = JObject.Parse(JsonHelper.SerializeObject(_zzjlEnt));
                    Data2.PatientInfo _grxxEnt = DataAccess.PersonRecordRepository.GetModel(Czy.yhid,_zzjlEnt.grid);
                    JObject jo_grxxEnt = JObject.Parse(JsonHelper.SerializeObject(_grxxEnt));
                    // Only the text result csrq is used, stored under the key "nl"; the nl and yl
                    // outputs are discarded.
                    JGeneral.JString.GetYzNlYl("nl", _grxxEnt.csrq, System.DateTime.Now,out csrq,out nl,out yl);
                    // JObject.Add throws ArgumentException when the name already exists, so every
                    // Add in this method needs a name not yet present; a clash ends in the catch
                    // as the error message.
                    jo.Add("nl", csrq);
                    if (!string.IsNullOrEmpty(_zzjlEnt.sq_yszd))
                    {
                        jo.Add("ry_zd", _zzjlEnt.sq_yszd);
                    }
                    jo.Merge(jo_grxxEnt);
                    // A referral already linked to an admission through dyb "sj_ycf_ck_rydj" pulls
                    // that admission in, overriding same-named fields. An unlinked referral gets
                    // ryfs "步行", now as ryrq, and the operator's doctor and department.
                    if (!string.IsNullOrEmpty(_zzjlEnt.dybid))
                    {
                        if (_zzjlEnt.dyb == "sj_ycf_ck_rydj")
                        {
                            JObject jo_ryjlEnt = new JObject();
                            Data2.AdmissionRecord _ryjlEnt = DataAccess.AdmissionRecordLogic.GetModel(Czy.yhid, _zzjlEnt.dybid);
                            if (_ryjlEnt != null)
                            {
                                jo_ryjlEnt = JObject.Parse(JsonHelper.SerializeObject(_ryjlEnt));
                                jo.Merge(jo_ryjlEnt);
                            }
                        }
                    }
                    else
                    {
                        jo.Add("ryfs", "步行");
                        jo.Add("ryrq", System.DateTime.Now);
                        jo.Add("js_ysid", Czy.ryid);
                        jo.Add("ryksid", Czy.ksid);
                    }
                    isHave = 1;
                }
                else
                {
                    if (mkid == "204")
                    {
                        if (!string.IsNullOrEmpty(daid))
                        {
                            // daid source: the maternity record fills identity, address and
                            // personal fields. Contact details and height come from the
                            // basic-condition record when one exists, and today's body
                            // measurements from the latest PhysicalExamRecord. isHave becomes 1
                            // only when the maternity record exists.
                            Data2.MaternityBasicRecord _jbzlEnt = DataAccess.CaseFileRepository.GetModel(Czy.yhid, daid);
                            Data2.BasicConditionRecord _jbqkEnt = DataAccess.bSjycfjbqk.GetModel(Czy.yhid, daid);
                            if(_jbzlEnt != null)
                            { 
                                jo.Add("hkdz_arrdqid", _jbzlEnt.hkdz_arrdqid);
                                jo.Add("jtzz_arrdqid", _jbzlEnt.jtzz_arrdqid);
                                jo.Add("sfz_hm", _jbzlEnt.sfz_hm);
                                jo.Add("xm", _jbzlEnt.xm);
                                JGeneral.JString.GetYzNlYl("nl",_jbzlEnt.csrq, System.DateTime.Now, out csrq, out nl, out yl);
                                jo.Add("nl", csrq);
                                jo.Add("csrq", _jbzlEnt.csrq);
                                jo.Add("hyqk", _jbzlEnt.hyzk);
                                jo.Add("lxdh", _jbzlEnt.lxdh);
                                jo.Add("gj", _jbzlEnt.gj);
                                jo.Add("mz", _jbzlEnt.mz);
                                jo.Add("ycfid", _jbzlEnt.ycfid);
                                jo.Add("grid", _jbzlEnt.grid);
                                if (_jbqkEnt != null)
                                {
                                    jo.Add("lxr_xm", _jbqkEnt.lxr);
                                    jo.Add("lxr_gx", _jbqkEnt.lxr_gx);
                                    jo.Add("lxr_lxdh", _jbqkEnt.lxr_lxdh);
                                    jo.Add("tgcl_sc", JGeneral.JString.DefulteValue(_jbqkEnt.tgjc_sc));
                                }
                                // The clrq window runs from today's date up to the next date, both
                                // as yyyy-MM-dd, newest first, so index 0 is the latest
                                // measurement of the day.
                                List<Data2.PhysicalExamRecord> _listTgcl = DataAccess.bSjycftgcl.GetModelFilter(Czy.yhid, " and ycfid='" + _jbzlEnt.ycfid + "' and clrq>='" + System.DateTime.Now.ToString("yyyy-MM-dd") + "' and clrq<'" + System.DateTime.Now.AddDays(1).ToString("yyyy-MM-dd") + "' order by clrq desc");
                                if (_listTgcl.Count > 0)
                                {
                                    jo.Add("tgcl_tz", JGeneral.JString.DefulteValue(_listTgcl[0].tgjc_tz));
                                    jo.Add("tgcl_xy1", JGeneral.JString.DefulteValue(_listTgcl[0].tgjc_xy1));
                                    jo.Add("tgcl_xy2", JGeneral.JString.DefulteValue(_listTgcl[0].tgjc_xy2));
                                    jo.Add("tgcl_xl", JGeneral.JString.DefulteValue(_listTgcl[0].tgjc_xl));
                                    jo.Add("tgcl_tw", JGeneral.JString.DefulteValue(_listTgcl[0].tgjc_tw));
                                }

                                // Gestational weeks are computed from mcyj as of now into yz,
                                // giving a suggested diagnosis of "孕", then yz, then "周,入院待产".
                                JGeneral.JString.GetYzNlYl("yz",_jbzlEnt.mcyj, System.DateTime.Now, out yz, out nl, out yl);
                                jo.Add("sq_yszd", "孕" + yz + "周,入院待产");
                                isHave = 1;
                            }
                        }
                        else if (!string.IsNullOrEmpty(grid))
                        {
                            Data2.PatientInfo _grxxEnt = DataAccess.PersonRecordRepository.GetModel(Czy.yhid, grid);
                            if (_grxxEnt != null)
                            {
                                jo.Add("hkdz_arrdqid", _grxxEnt.hkdz_arrdqid);
                                jo.Add("jtzz_arrdqid", _grxxEnt.jtzz_arrdqid);
                                jo.Add("xm", _grxxEnt.xm);
                                jo.Add("sfz_hm", _grxxEnt.sfz_hm);
                                jo.Add("gj", _grxxEnt.gj);
                                jo.Add("mz", _grxxEnt.mz);
                                JGeneral.JString.GetYzNlYl("nl", _grxxEnt.csrq, System.DateTime.Now, out csrq, out nl, out yl);
                                jo.Add("nl", csrq);
                                jo.Add("csrq", _grxxEnt.csrq);
                                jo.Add("grid", _grxxEnt.grid);
                                isHave = 1;
                            }
                            // The contact is the first linked person whose fn_gx is "妻子" or "夫妻",
                            // offered with relation "配偶".
                            List<Data2.PartnerPersonalInfo> ar = DataAccess.bSjfybjgrxxar.GetModelFilter(Czy.yhid,
                                " and fn_grid='" + _grxxEnt.grid + "' and (fn_gx='妻子' or fn_gx='夫妻')");
                            if (ar.Count > 0)
                            {
                                jo.Add("lxr_xm",ar[0].xm);
                                jo.Add("lxr_gx", "配偶");
                            }
                        }
                        else if (!string.IsNullOrEmpty(sfz_hm))
                        {
                            // sfz_hm source: the first person record with this identity number,
                            // followed by the same partner lookup used for grid.
                            List<Data2.PatientInfo> list = DataAccess.PersonRecordRepository.GetModelFilter(Czy.yhid, " and sfz_hm='" + SqlText(sfz_hm) + "'");
                            if (list.Count > 0)
                            {
                                Data2.PatientInfo _grxxEnt = list[0];
                                jo.Add("hkdz_arrdqid", _grxxEnt.hkdz_arrdqid);
                                jo.Add("jtzz_arrdqid", _grxxEnt.jtzz_arrdqid);
                                jo.Add("xm", _grxxEnt.xm);
                                jo.Add("sfz_hm", _grxxEnt.sfz_hm);
                                jo.Add("gj", _grxxEnt.gj);
                                jo.Add("mz", _grxxEnt.mz);
                                JGeneral.JString.GetYzNlYl("nl", _grxxEnt.csrq, System.DateTime.Now, out csrq, out nl, out yl);
                                jo.Add("nl", csrq);
                                jo.Add("csrq", _grxxEnt.csrq);
                                jo.Add("grid", _grxxEnt.grid);
                                isHave = 1;

                                List<Data2.PartnerPersonalInfo> ar = DataAccess.bSjfybjgrxxar.GetModelFilter(Czy.yhid,
                                   " and fn_grid='" + _grxxEnt.grid + "' and (fn_gx='妻子' or fn_gx='夫妻')");
                                if (ar.Count > 0)
                                {
                                    jo.Add("lxr_xm", ar[0].xm);
                                    jo.Add("lxr_gx", "配偶");
                                }
                            }
                        }
                        else if (!string.IsNullOrEmpty(patientid))
                        {
                            //HIS病人信息
                            System.Data.DataTable his = JDBGeneral.DbHelper.Query("select * from " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.vw_his_patient where patientid='" + SqlText(patientid) + "'").Tables[0];
                            his.Dispose();
                            // patientid source: a row from vw_his_patient. The home region is
                            // resolved in three steps. First, XzdqDistance matches hkdz_dqfhmc and
                            // yields pdqdm. If that fails, the first six characters of sfz_hm are
                            // used as the region code, and an identity number shorter than six
                            // characters throws. If still nothing is found, the operator's dqid is
                            // used. The same region fills both address fields.
                            if (his.Rows.Count > 0)
                            {
                                System.Data.DataRow dr = his.Rows[0];
                                string dqfhmc = dr["hkdz_dqfhmc"].ToString();
                                string dqid = string.Empty;
                                string pdqdm = string.Empty;
                                string mdqdm = string.Empty;
                                string fdqdm = string.Empty;
                                //核对地区代码
                                bool out_xzdq = JDBGeneral.JImportData.strCompare.XzdqDistance(dqfhmc, Czy.yhid, ref dqid, ref pdqdm, ref mdqdm, ref fdqdm);
                                Data2.AdminRegion _xzdqEnt = new Data2.AdminRegion();
                                if (!out_xzdq)
                                {
                                    _xzdqEnt = DataAccess.AdminRegionLogic.GetModel(Czy.yhid, dr["sfz_hm"].ToString().Substring(0, 6));

                                }
                                else
                                {
                                    _xzdqEnt = DataAccess.AdminRegionLogic.GetModel(Czy.yhid, pdqdm);
                                }
                                //获取分院地区
                                if (_xzdqEnt == null)
                                {
                                    _xzdqEnt = DataAccess.AdminRegionLogic.GetModel(Czy.yhid, Czy.dqid);
                                }

                                jo.Add("hkdz_arrdqid", _xzdqEnt.arrdqid);
                                jo.Add("jtzz_arrdqid", _xzdqEnt.arrdqid);
                                jo.Add("xm", dr["xm"].ToString());
                                jo.Add("sfz_hm", dr["sfz_hm"].ToString());
                                // A DBNull birth date becomes now, so the age text is computed
                                // from now to now.
                                DateTime csrqObj = (dr["csrq"] is DBNull) ? System.DateTime.Now : System.Convert.ToDateTime(dr["csrq"]);
                                JGeneral.JString.GetYzNlYl("nl", csrqObj, System.DateTime.Now, out csrq, out nl, out yl);
                                jo.Add("nl", csrq);
                                jo.Add("lxdh", dr["lxdh"].ToString());
                                jo.Add("csrq", csrqObj);
                                jo.Add("gj", dr["gj"].ToString());
                                jo.Add("mz", dr["mz"].ToString());
                                jo.Add("patientid", (string)dr["patientid"].ToString());
                                isHave = 1;
                            }
                        }
                        else if (!string.IsNullOrEmpty(jzkh))
                        {
                            // jzkh source: the newest active visit (by jzrq) with this card at the
                            // operator's unit leads to its person. Otherwise, the HIS view is
                            // searched by card, and if that also fails, only the operator's region
                            // is filled. Every jzkh path sets hyzk to "已婚".
                            object jzidobj = JDBGeneral.DbHelper.GetSingle("select top 1 jzid from " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.sj_fybj_jzjl where jzkh='" + SqlText(jzkh) + "' and zt=0 and jzyyid='"+Czy.dwid+"' order by jzrq desc");
                            if (jzidobj != null)
                            {
                                Data2.VisitRecord _jzjlEnt = DataAccess.bSjfybjjzjl.GetModel(Czy.yhid, jzidobj.ToString());
                                Data2.PatientInfo _grxxEnt = DataAccess.PersonRecordRepository.GetModel(Czy.yhid, _jzjlEnt.grid);
                                jo.Add("hkdz_arrdqid", _grxxEnt.hkdz_arrdqid);
                                jo.Add("jtzz_arrdqid", _grxxEnt.jtzz_arrdqid);
                                jo.Add("xm", _grxxEnt.xm);
                                jo.Add("sfz_hm", _grxxEnt.sfz_hm);
                                jo.Add("grid", _grxxEnt.grid);
                                JGeneral.JString.GetYzNlYl("nl",_grxxEnt.csrq, System.DateTime.Now, out csrq, out nl, out yl);
                                jo.Add("nl", csrq);
                                jo.Add("csrq", _grxxEnt.csrq);
                                jo.Add("gj", _grxxEnt.gj);
                                List<Data2.PartnerPersonalInfo> ar = DataAccess.bSjfybjgrxxar.GetModelFilter(Czy.yhid,
                                    " and fn_grid='" + _grxxEnt.grid + "' and (fn_gx='妻子' or fn_gx='夫妻')");
                                if (ar.Count > 0)
                                {
                                    jo.Add("lxr_xm", ar[0].xm);
                                    jo.Add("lxr_gx", "配偶");
                                }
                                isHave = 1;
                            }
                            else
                            {
                                //HIS病人信息
                                System.Data.DataTable his = JDBGeneral.DbHelper.Query("select * from " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.vw_his_patient where jzkh='" + SqlText(jzkh) + "'").Tables[0];
                                his.Dispose();
                                if (his.Rows.Count > 0)
                                {
                                    System.Data.DataRow dr = his.Rows[0];
                                    string dqfhmc = dr["hkdz_dqfhmc"].ToString();
                                    string dqid = string.Empty;
                                    string pdqdm = string.Empty;
                                    string mdqdm = string.Empty;
                                    string fdqdm = string.Empty;
                                    //核对地区代码
                                    bool out_xzdq = JDBGeneral.JImportData.strCompare.XzdqDistance(dqfhmc, Czy.yhid, ref dqid, ref pdqdm, ref mdqdm, ref fdqdm);
                                    Data2.AdminRegion _xzdqEnt = new Data2.AdminRegion();
                                    if (!out_xzdq)
                                    {
                                        _xzdqEnt = DataAccess.AdminRegionLogic.GetModel(Czy.yhid, dr["sfz_hm"].ToString().Substring(0, 6));
                                    }
                                    else
                                    {
                                        _xzdqEnt = DataAccess.AdminRegionLogic.GetModel(Czy.yhid, pdqdm);
                                    }
                                    //获取分院地区
                                    if (_xzdqEnt == null)
                                    {
                                        _xzdqEnt = DataAccess.AdminRegionLogic.GetModel(Czy.yhid, Czy.dqid);
                                    }

                                    jo.Add("hkdz_arrdqid", _xzdqEnt.arrdqid);
                                    jo.Add("jtzz_arrdqid", _xzdqEnt.arrdqid);
                                    jo.Add("xm", dr["xm"].ToString());
                                    jo.Add("sfz_hm", dr["sfz_hm"].ToString());
                                    DateTime csrqObj = (dr["csrq"] is DBNull) ? System.DateTime.Now : System.Convert.ToDateTime(dr["csrq"]);
                                    JGeneral.JString.GetYzNlYl("nl", csrqObj, System.DateTime.Now, out csrq, out nl, out yl);
                                    jo.Add("nl", csrq);
                                    jo.Add("lxdh", dr["lxdh"].ToString());
                                    jo.Add("csrq", csrqObj);
                                    jo.Add("gj", dr["gj"].ToString());
                                    jo.Add("mz", dr["mz"].ToString());
                                    jo.Add("patientid", (string)dr["patientid"].ToString());
                                    isHave = 1;
                                }
                                else
                                {
                                    Data2.AdminRegion _xzdqEnt = DataAccess.AdminRegionLogic.GetModel(Czy.yhid, Czy.dqid);
                                    if (_xzdqEnt != null)
                                    {
                                        jo.Add("hkdz_arrdqid", _xzdqEnt.arrdqid);
                                        jo.Add("jtzz_arrdqid", _xzdqEnt.arrdqid);
                                    }
                                }
                            }
                            jo.Add("hyzk", "已婚");
                        }
                        else
                        {
                            // With no identifier at all, only the operator's region is offered,
                            // and count stays 0.
                            Data2.AdminRegion _xzdqEnt = DataAccess.AdminRegionLogic.GetModel(Czy.yhid, Czy.dqid);
                            if (_xzdqEnt != null)
                            {
                                jo.Add("hkdz_arrdqid", _xzdqEnt.arrdqid);
                                jo.Add("jtzz_arrdqid", _xzdqEnt.arrdqid);
                            }
                        }
                    }
                    // These defaults are added on every non-referral path: the card from the
                    // request, the operator's department and doctor, now as both dates, "一般",
                    // "门诊", "步行" and "自费". Because Add rejects duplicates, no branch above may add
                    // any of these names.
                    jo.Add("jzkh", jzkh);
                    jo.Add("sq_ksid", Czy.ksid);
                    jo.Add("sq_rq", System.DateTime.Now);
                    jo.Add("sq_ysid", Czy.ryid);
                    jo.Add("sq_wjqk", "一般");
                    jo.Add("sq_brly","门诊");
                    jo.Add("ryfs", "步行");
                    jo.Add("zffs", "自费");
                    jo.Add("ryrq", System.DateTime.Now);
                    jo.Add("js_ysid", Czy.ryid);
                    jo.Add("ryksid", Czy.ksid);
                }
                // count tells the client whether a source record was found (1) or the form starts
                // empty (0).
                jo.Add("count",isHave);
                _json.Append(JsonHelper.SerializeObject(jo));
                strCode = JGeneral.StatusCode._200;
                strMsg = "数据获取成功";
            }
            catch (Exception ex)
            {
                strMsg = JGeneral.JString.ReplaceAll(ex.Message.ToString());
            }
            string JsonStr = JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
            return JsonStr;
        }

        /// <summary>
        ///产科-住院管理-待入院
        /// </summary>
        /// <returns></returns>
        public string ckGztList()
        {
            // Returns one page of rows from vw_ycf_ckgzt_hs. Rows are limited to the operator's
            // department, the request's search fields and an optional type condition, and sorted
            // by a validated column and direction.
            try
            {
                // Listing needs the browse right on sj_ycf_ck_zygzt.
                if (DataAccess.bLoginCzy.AppCheckOperator(Czy, "sj_ycf_ck_zygzt", "browse", ref strCode, ref strMsg))
                {
                    string fld = string.Empty;
                    string tbl = string.Empty;
                    string sord = "desc";
                    string sidx = "ryrq";
                    // page and pageSize come from the request; sortOrder and sortName are read
                    // only when pageSize is also sent.
                    if (!string.IsNullOrEmpty(requst["page"]))
                    {
                        _pageCurrent = Convert.ToInt32(requst["page"]);
                    }
                    if (!string.IsNullOrEmpty(requst["pageSize"]))
                    {
                        _pageSize = Convert.ToInt32(requst["pageSize"]);
                        // A pageSize below 1 falls back to 15. A non-numeric page or pageSize
                        // throws in Convert.ToInt32 and ends in the catch.
                        if (_pageSize < 1)
                        {
                            _pageSize = 15;
                        }
                        if (!string.IsNullOrEmpty(requst["sortOrder"]))
                        {
                            sord = requst["sortOrder"];
                            sidx = requst["sortName"];
                        }
                    }
                    // The sort direction must be letters only, and the sort column letters, digits
                    // or underscores, because both are passed as text to the paging query. Any
                    // other value falls back to desc on ryrq.
                    if (!System.Text.RegularExpressions.Regex.IsMatch(sord, "^[A-Za-z]+$"))
                    {
                        sord = "desc";
                    }
                    if (string.IsNullOrEmpty(sidx) || !System.Text.RegularExpressions.Regex.IsMatch(sidx, "^[A-Za-z0-9_]+$"))
                    {
                        sidx = "ryrq";
                    }

                    // Row range for the page: page 3 with 15 rows gives _ym1 = 31 and _ym2 = 45. A
                    // page of 0 or less keeps the defaults of 1 to 15.
                    if (_pageCurrent > 0)
                    {
                        _ym1 = (_pageCurrent - 1) * _pageSize + 1;
                        _ym2 = _pageCurrent * _pageSize;
                    }
                    // The base filter comes from ckGztStrWhere; each type value below adds its
                    // condition on top.
                    string where = ckGztStrWhere();

                    string type = requst["type"];
                    switch (type)
                    {
                        // "hl" lists patients still in hospital who either have no nursing record
                        // (hlcs=0) more than a day after ryrq, or whose last_hlsj_yy is at most
                        // two hours away or already past. With last_hlsj_yy at 14:00, the row
                        // appears from 12:00.
                        case "hl":
                            where += " and cy=0 and ((hlcs=0 and dateadd(day,1,ryrq)<getdate()) or (last_hlsj_yy is not null and DATEADD(HOUR,-2,last_hlsj_yy)<=getdate()))";
                            break;
                        // "yz" needs dzxyz>0, "pg" hlpg=0, "yszd" a null zdid with hlpg=1, "hljh"
                        // a zdid with hlpg=1 and hljh=0, "zg" only cy=0, and "fxpg" zl_fxpg=0 with
                        // hlpg=1. An unknown or absent type adds nothing.
                        case "yz":
                            where += " and cy=0 and dzxyz>0 ";
                            break;
                        case "pg":
                            where += " and cy=0 and hlpg=0 ";
                            break;
                        case "yszd"://待诊断
                            where += " and cy=0 and zdid is null and hlpg=1 ";
                            break;
                        case "hljh"://待计划
                            where += " and cy=0 and zdid is not null and hlpg=1 and hljh=0 ";
                            break;
                        case "zg":
                            where += " and cy=0 ";
                            break;
                        // "lc" writes its literals with doubled quotes, like the base filter, and
                        // does not test cy, so rows with that process value appear whether or not
                        // cy is set.
                        case "lc":
                            where += " and (process=''临产'' or process=''第一产程'')";
                            break;
                        case "fxpg":
                            where += " and cy=0 and zl_fxpg=0 and hlpg=1 ";
                            break;
                    }
                    fld = "*";
                    // All columns of vw_ycf_ckgzt_hs are read, keyed by ckid for paging.
                    tbl = JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.vw_ycf_ckgzt_hs ";
                    //执行分页查询
                    DataSet ds = JDBGeneral.JImportData.JGetDataSet("ckid", tbl, fld, _ym1, _ym2, sidx, sord, where);
                    ds.Dispose();
                    _json.Append(JGeneral.JString.DataSetToDataGrid(ds));
                    strCode = JGeneral.StatusCode._200;
                    strMsg = "数据获取成功";
                }
            }
            catch (Exception ex)
            {
                strMsg = JGeneral.JString.ReplaceAll(ex.Message.ToString());
            }
            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
        }
        /// <summary>
        /// 产科住院题条件
        /// </summary>
        /// <returns></returns>
        private string ckGztStrWhere()
        {
            // Builds the condition text for the paging query. Every literal is written with
            // doubled quotes ('') and every request value goes through SqlText twice, so one quote
            // in the input becomes four: "a'b" turns into "a''''b". Any new condition, here or
            // among the type filters, must follow the same convention.
            StringBuilder SbWhere = new StringBuilder();
            // Always restricts to the operator's yhid, department ksid and unit dwid.
            SbWhere.Append(" and yhid=''" + Czy.yhid + "'' and ryksid=''" + Czy.ksid + "'' and dwid=''" + Czy.dwid + "''");
            if (!string.IsNullOrEmpty(requst["searchValue"]))
            {
                // searchValue matches either the card number or the identity number as a
                // substring.
                SbWhere.Append(" and (jzkh like ''%" + SqlText(SqlText(requst["searchValue"])) + "%'' or sfz_hm like ''%" + SqlText(SqlText(requst["searchValue"])) + "%'')");
            }
            if (!string.IsNullOrEmpty(requst["jzkh"]))
            {
                SbWhere.Append(" and jzkh like ''%" + SqlText(SqlText(requst["jzkh"])) + "%''");
            }
            if (!string.IsNullOrEmpty(requst["ry_zyh"]))
            {
                SbWhere.Append(" and ry_zyh like ''%" + SqlText(SqlText(requst["ry_zyh"])) + "%''");
            }
            if (!string.IsNullOrEmpty(requst["ry_bfh"]))
            {
                SbWhere.Append(" and ry_bfh like ''%" + SqlText(SqlText(requst["ry_bfh"])) + "%''");
            }
            if (!string.IsNullOrEmpty(requst["ry_bch"]))
            {
                SbWhere.Append(" and ry_bch like ''%" + SqlText(SqlText(requst["ry_bch"])) + "%''");
            }
            if (!string.IsNullOrEmpty(requst["ry_zd"]))
            {
                SbWhere.Append(" and ry_zd like ''%" + SqlText(SqlText(requst["ry_zd"])) + "%''");
            }
            if (!string.IsNullOrEmpty(requst["bqdj"]))
            {
                SbWhere.Append(" and bqdj=''" + SqlText(SqlText(requst["bqdj"])) + "''");
            }
            if (!string.IsNullOrEmpty(requst["hljb"]))
            {
                SbWhere.Append(" and hljb=''" + SqlText(SqlText(requst["hljb"])) + "''");
            }
            if (!string.IsNullOrEmpty(requst["process"]))
            {
                SbWhere.Append(" and process=''" + SqlText(SqlText(requst["process"])) + "''");
            }
            if (!string.IsNullOrEmpty(requst["xm"]))
            {
                SbWhere.Append(" and xm like ''%" + SqlText(SqlText(requst["xm"])) + "%''");
            }
            if (!string.IsNullOrEmpty(requst["sfz_hm"]))
            {
                SbWhere.Append(" and sfz_hm like ''%" + SqlText(SqlText(requst["sfz_hm"])) + "%''");
            }
            if (!string.IsNullOrEmpty(requst["ryfs"]))
            {
                SbWhere.Append(" and ryfs=''" + SqlText(SqlText(requst["ryfs"])) + "''");
            }
            if (!string.IsNullOrEmpty(requst["brly"]))
            {
                SbWhere.Append(" and brly =''" + SqlText(SqlText(requst["brly"])) + "''");
            }
            if (!string.IsNullOrEmpty(requst["ryrq1"]))
            {
                // ryrq1 is used as sent, as an inclusive lower bound.
                SbWhere.Append(" and ryrq>=''" + SqlText(SqlText(requst["ryrq1"])) + "''");
            }
            if (!string.IsNullOrEmpty(requst["ryrq2"]))
            {
                // ryrq2 is parsed and moved one day on, so the exclusive upper bound covers the
                // whole named day. The DateTime is written in its default text form, and an
                // unparsable value throws.
                SbWhere.Append(" and ryrq<''" + System.Convert.ToDateTime(requst["ryrq2"]).AddDays(1) + "''");
            }
           
            if (!string.IsNullOrEmpty(requst["wdbr"]))
            {
                // wdbr must parse as a boolean, or Convert.ToBoolean throws. When it is true, only
                // patients whose zrhsid or cwysid is the operator are kept.
                if (System.Convert.ToBoolean(requst["wdbr"]) == true)
                {
                    SbWhere.Append(" and (zrhsid =''"+Czy.ryid+"'' or cwysid=''" + Czy.ryid + "'')");
                }
            }
            return SbWhere.ToString();
        }

        /// <summary>
        /// 二级权限-初始化,床位变更
        /// </summary>
        /// <returns></returns>
        public string cwbgInit()
        {
            // Prefills the bed-change form with the name, admission number, bed and care staff for
            // ckid. If no admission is found, strMsg is set and strCode stays _400.
            try
            {
                string ckid = requst["ckid"];
                JObject jo = new JObject();
                Data2.AdmissionRecord _ryjlEnt = DataAccess.AdmissionRecordLogic.GetModel(Czy.yhid, ckid);
                if (_ryjlEnt != null)
                {
                    Data2.PatientInfo _grxxEnt = DataAccess.PersonRecordRepository.GetModel(Czy.yhid, _ryjlEnt.grid);
                    jo.Add("xm", _grxxEnt.xm);
                    jo.Add("ckid", _ryjlEnt.ckid);
                    jo.Add("zyh", _ryjlEnt.ry_zyh);
                    jo.Add("bfh", _ryjlEnt.ry_bfh);
                    jo.Add("bch", _ryjlEnt.ry_bch);
                    jo.Add("zrhs", _ryjlEnt.zrhs);
                    jo.Add("cwys", _ryjlEnt.cwys);
                    strCode = JGeneral.StatusCode._200;
                    strMsg = "数据获取成功";
                    _json.Append(JsonHelper.SerializeObject(jo));
                }
                else
                {
                    strMsg = "没有找到入院记录";
                }
            }
            catch (Exception ex)
            {
                strMsg = JGeneral.JString.ReplaceAll(ex.Message.ToString());
            }
            string JsonStr = JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
            return JsonStr;
        }

        /// <summary>
        /// 二级权限,床位变更提交
        /// </summary>
        /// <returns></returns>
        public string cwbgSaveCallBack()
        {
            try
            {
                // Bed change needs the edit right. Checks run in order: the target bed exists and
                // is "空闲"; the admission exists, is not discharged and belongs to the operator's
                // department; and the operator is its zrhsid. Statements are built only after all
                // of these pass.
                if (DataAccess.bLoginCzy.AppCheckOperator(Czy, "sj_ycf_ck_rydj", "edit", ref strCode, ref strMsg))
                {
                    Data2.dm_xtgl_dw_bcxx _bcxxEntNew = DataAccess.bDmxtgldwbcxx.GetModel(Czy.yhid, requst["ry_bcid"]);
                    if (_bcxxEntNew != null)
                    {
                        if (_bcxxEntNew.bczt == "空闲")
                        {
                            Data2.AdmissionRecord _ryjlEnt = DataAccess.AdmissionRecordLogic.GetModel(Czy.yhid, requst["ckid"]);
                            if (_ryjlEnt != null)
                            {
                                if (_ryjlEnt.cy)
                                {
                                    strMsg = "病人已出院";
                                }
                                else if (_ryjlEnt.ryksid != Czy.ksid)
                                {
                                    strMsg = "非本科室病人不能变更";
                                }
                                else if (_ryjlEnt.zrhsid != Czy.ryid)
                                {
                                    strMsg = "非责任护士不能变更";
                                }
                                else
                                {
                                    ArrayList list = new ArrayList();
                                    ArrayList ListRz = new ArrayList();
                                    //变更前病床状态
                                    Data2.dm_xtgl_dw_bcxx _bcxxEntOld = DataAccess.bDmxtgldwbcxx.GetModel(Czy.yhid, _ryjlEnt.ry_bcid);
                                    // The previous bed, if found, goes back to "空闲"; the new one
                                    // becomes "已入住" with time and operator name. Both edits and
                                    // the admission update run in one transaction.
                                    if (_bcxxEntOld != null)
                                    {
                                        ListRz.Add(DataAccess.bRzdmxtgldwbcxx.WrieteRzSql(_bcxxEntOld, Czy, "edit", "病床更换"));
                                        _bcxxEntOld.bczt = "空闲";
                                        list.Add(DataAccess.bDmxtgldwbcxx.UpdateSql(_bcxxEntOld));
                                    }
                                    //变更后病床状态
                                    ListRz.Add(DataAccess.bRzdmxtgldwbcxx.WrieteRzSql(_bcxxEntNew, Czy, "edit", "更换病人床位"));
                                    _bcxxEntNew.bczt = "已入住";
                                    _bcxxEntNew.rz_rq = System.DateTime.Now;
                                    _bcxxEntNew.rz_sm = Czy.xm + "更换病人床位";
                                    list.Add(DataAccess.bDmxtgldwbcxx.UpdateSql(_bcxxEntNew));

                                    //住院记录变更
                                    ListRz.Add(DataAccess.bRzsjycfckrydj.WrieteRzSql(_ryjlEnt, Czy, "edit", "更换病人床位"));
                                    _ryjlEnt.ry_bfh = _bcxxEntNew.bfh;
                                    _ryjlEnt.ry_bch = _bcxxEntNew.bch;
                                    _ryjlEnt.ry_bcid = _bcxxEntNew.sjid;
                                    // Bed doctor and nurse can change in the same submit. Each
                                    // name is refreshed only when a staff record for the new id is
                                    // found.
                                    _ryjlEnt.cwysid = requst["cwysid"] == null ? _ryjlEnt.cwysid : System.Convert.ToString(requst["cwysid"]);
                                    Data2.StaffCode _ryxx = DataAccess.StaffCodeLogic.GetModel(Czy.yhid, _ryjlEnt.cwysid);
                                    if (_ryxx != null)
                                    {
                                        _ryjlEnt.cwys = _ryxx.xm;
                                    }
                                    _ryjlEnt.zrhsid = requst["zrhsid"] == null ? _ryjlEnt.zrhsid : System.Convert.ToString(requst["zrhsid"]);
                                    _ryxx = DataAccess.StaffCodeLogic.GetModel(Czy.yhid, _ryjlEnt.zrhsid);
                                    if (_ryxx != null)
                                    {
                                        _ryjlEnt.zrhs = _ryxx.xm;
                                    }
                                    list.Add(DataAccess.AdmissionRecordLogic.UpdateSql(_ryjlEnt));
                                    //提交数据库
                                    if (list.Count > 0)
                                    {
                                        // At this point list always holds at least the admission
                                        // update, so the transaction always runs and success is
                                        // reported.
                                        JDBGeneral.DbHelper.ExecuteSqlTran(list);
                                        strCode = JGeneral.StatusCode._200;
                                        strMsg = "床位变更成功";
                                    }
                                    //写日志
                                    Task WriteRzTask = new Task(() =>
                                    {
                                        try
                                        {
                                            if (ListRz.Count > 0)
                                            {
                                                JDBGeneral.DbHelper.ExecuteSqlTran(ListRz);
                                            }
                                        }
                                        catch (Exception e)
                                        {
                                            DataAccess.bRzexcption.WriteExcption("cwbgSaveCallBack", e, Czy);
                                        }
                                    });
                                    WriteRzTask.Start();
                                }
                            }
                            else
                            {
                                strMsg = "没有找到对应的入院信息";
                            }
                        }
                        else
                        {
                            // A bed in any state other than "空闲" reports that state after "病床".
                            strMsg = "病床" + _bcxxEntNew.bczt;
                        }
                    }
                    else
                    {
                        strMsg = "没有找到对应的病床信息";
                    }
                }
            }
            catch (Exception ex)
            {
                strMsg = JGeneral.JString.ReplaceAll(ex.Message.ToString());
            }
            string JsonStr = JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
            return JsonStr;
        }
        /// <summary>
        /// 二级权限出院登记初始化
        /// </summary>
        /// <returns></returns>
        public string cydjInit()
        {
            try
            {
                // Prefills the discharge form with the admission's identifiers and bed, and the
                // delivery details from the delivery record keyed by ckid when one exists. It also
                // adds the person's home region as the postpartum address, now as the discharge
                // date, the operator as doctor and a fixed advice text.
                JObject jo = new JObject();
                Data2.AdmissionRecord _ryjlEnt = DataAccess.AdmissionRecordLogic.GetModel(Czy.yhid, requst["ckid"]);
                if (_ryjlEnt != null)
                {
                    Data2.DeliveryRecord _fmjlEnt = DataAccess.bSjycfckfmdj.GetModel(Czy.yhid, _ryjlEnt.ckid);
                    Data2.PatientInfo _grxxEnt = DataAccess.PersonRecordRepository.GetModel(Czy.yhid,_ryjlEnt.grid);
                    jo.Add("xm", _grxxEnt.xm);
                    jo.Add("ckid", _ryjlEnt.ckid);
                    jo.Add("fmdj", _ryjlEnt.fmdj);
                    jo.Add("zyh",_ryjlEnt.ry_zyh);
                    jo.Add("bfh", _ryjlEnt.ry_bfh);
                    jo.Add("bch", _ryjlEnt.ry_bch);
                    if (_fmjlEnt != null)
                    {
                        jo.Add("fmsj", _fmjlEnt.fmsj);
                        jo.Add("fmfs", _fmjlEnt.fmfs);
                        jo.Add("ts", _fmjlEnt.ts);
                    }
                    jo.Add("chxydz_arrdqid", _grxxEnt.jtzz_arrdqid);
                    jo.Add("cy_rq", System.DateTime.Now);
                    jo.Add("cy_djysid", Czy.ryid);
                    jo.Add("cy_yz", "产后42天到门诊检查, 禁房事42天,按产假休息,不适随诊");
                    _json.Append(JsonHelper.SerializeObject(jo));
                    strCode = JGeneral.StatusCode._200;
                    strMsg = "数据读取成功";
                }
                else
                {
                    strMsg = "没有找到对应的入院登记信息";
                }
            }
            catch (Exception ex)
            {
                strMsg = JGeneral.JString.ReplaceAll(ex.Message.ToString());
            }
            string JsonStr = JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
            return JsonStr;
        }
        /// <summary>
        /// 三级权限-初始化-出院提交
        /// </summary>
        /// <returns></returns>
        public string cydjCallBack()
        {
            try
            {
                // Discharge needs the permit right. For a patient with fmdj set, the method also
                // makes sure a maternity record exists, creating the card, record and links when
                // needed, then sets the postpartum address and schedules follow-ups. For any other
                // patient it only marks the referral. All of this is queued first and runs only if
                // the discharge fields pass the checks near the end.
                if (DataAccess.bLoginCzy.AppCheckOperator(Czy, "sj_ycf_ck_rydj", "permit", ref strCode, ref strMsg))
                {
                    ArrayList list = new ArrayList();
                    ArrayList ListRz = new ArrayList();
                    Data2.AdmissionRecord _ryjlEnt = DataAccess.AdmissionRecordLogic.GetModel(Czy.yhid, requst["ckid"]);
                    if (_ryjlEnt != null)
                    {
                        // The referral is found through the admission's dybid. It may be null, and
                        // each later use checks for that.
                        Data2.ReferralRecord _zzjlEnt = DataAccess.bSjfybjzzjl.GetModel(Czy.yhid, _ryjlEnt.dybid);
                        if (_ryjlEnt.cy)
                        {
                            strMsg = "已出院病人不能重复登记";
                        }
                        else if (_ryjlEnt.ryksid != Czy.ksid)
                        {
                            strMsg = "非本科室病人不能登记出院";
                        }
                        else if (_ryjlEnt.cwysid != Czy.ryid && _ryjlEnt.zrhsid != Czy.ryid)
                        {
                            // The operator must be either the admission's cwysid or its zrhsid.
                            strMsg = "非责任医生/护士不能登记出院";
                        }
                        else
                        {
                            // The admission's audit row is queued before any of its discharge
                            // fields change.
                            ListRz.Add(DataAccess.bRzsjycfckrydj.WrieteRzSql(_ryjlEnt, Czy, "edit", "出院登记数据提交"));

                            _ryjlEnt.cy = true;
                            //产科流程进度
                            _ryjlEnt.process = "出院";
                            // cy_rq defaults to now and is rejected later if it lies in the
                            // future.
                            _ryjlEnt.cy_rq = (requst["cy_rq"] != null && !string.IsNullOrEmpty(requst["cy_rq"])) ? JGeneral.JString.GMTToLocal(requst["cy_rq"]) : System.DateTime.Now;
                            _ryjlEnt.cy_zd = requst["cy_zd"] == null ? _ryjlEnt.cy_zd : System.Convert.ToString(requst["cy_zd"]);
                            _ryjlEnt.cy_yz = requst["cy_yz"] == null ? _ryjlEnt.cy_yz : System.Convert.ToString(requst["cy_yz"]);
                            _ryjlEnt.cy_djksmc = Czy.ksmc;
                            _ryjlEnt.cy_djksid = Czy.ksid;
                            _ryjlEnt.cy_djysid = requst["cy_djysid"] == null ? Czy.ryid : System.Convert.ToString(requst["cy_djysid"]);
                            Data2.StaffCode _rydmEnt = DataAccess.StaffCodeLogic.GetModel(Czy.yhid, _ryjlEnt.cy_djysid);
                            if (_rydmEnt != null)
                            {
                                _ryjlEnt.cy_djys = _rydmEnt.xm;
                            }
                            _ryjlEnt.zlxg = requst["zlxg"] == null ? _ryjlEnt.zlxg : System.Convert.ToString(requst["zlxg"]);
                            _ryjlEnt.bzsm = requst["bzsm"] == null ? _ryjlEnt.bzsm : System.Convert.ToString(requst["bzsm"]);
                            //关联产科建卡情况
                            Data2.MaternityBasicRecord _jbzl = new Data2.MaternityBasicRecord();
                            // Only admissions with fmdj set go through the maternity-record steps.
                            if (_ryjlEnt.fmdj)
                            {
                                _jbzl = DataAccess.CaseFileRepository.GetModel(Czy.yhid, _ryjlEnt.daid);
                                Data2.PatientInfo _grxxEnt = DataAccess.PersonRecordRepository.GetModel(Czy.yhid, _ryjlEnt.grid);
                                bool isWd = false;
                                // No maternity record for daid: a card record (rylb "ycf", klx
                                // "jzk", number from jzkh) and a new maternity record are built
                                // from the admission, the person and the referral.
                                if (_jbzl == null)
                                {
                                    //没有建卡信息-新建档案
                                    MaternalBasicInfo zl = new MaternalBasicInfo(requst,Czy);
                                    isWd = true;
                                    Data2.MaternalBasicInfo kxEnt = new Data2.MaternalBasicInfo();
                                    kxEnt.yhid = Czy.yhid;
                                    kxEnt.kxxid = JDBGeneral.JImportData.GetTableid(Czy.dwid);
                                    kxEnt.grid = _ryjlEnt.grid;
                                    kxEnt.patientid = _ryjlEnt.patientid;
                                    kxEnt.rylb = "ycf";
                                    kxEnt.klx = "jzk";
                                    kxEnt.kh = _ryjlEnt.jzkh;
                                    kxEnt.fkdwid = Czy.dwid;
                                    kxEnt.fkdwmc = Czy.dwmc;
                                    kxEnt.fkrq = System.DateTime.Now;
                                    kxEnt.fkr = Czy.xm;
                                    kxEnt.zxk = false;
                                    kxEnt.zt = 0;
                                    kxEnt.dwid = Czy.dwid;
                                    kxEnt.last_modified = System.DateTime.Now;
                                    list.Add(DataAccess.bSjfybjkxx.AddSql(kxEnt));
                                    ListRz.Add(DataAccess.bRzsjfybjkxx.WrieteRzSql(kxEnt, Czy, "add", "产后出院登记"));
                                    _jbzl = new Data2.MaternityBasicRecord();
                                    _jbzl.yhid = Czy.yhid;
                                    _jbzl.grid = _ryjlEnt.grid;
                                    _jbzl.ycfid = JDBGeneral.JImportData.GetTableid(Czy.dwid);
                                    _jbzl.zt = 0;
                                    _jbzl.dwid = Czy.dwid;
                                    _jbzl.jd = false;
                                    // ycfbh is "99" followed by the admission's ry_zyh.
                                    _jbzl.ycfbh = "99" + _ryjlEnt.ry_zyh;
                                    _jbzl.kxxid = kxEnt.kxxid;
                                    _jbzl.kh = _ryjlEnt.jzkh;
                                    _jbzl.xm = _grxxEnt.xm;
                                    // Without a referral, lxdh gets the fixed filler "00000000000"
                                    // and hyzk is empty.
                                    _jbzl.lxdh = (_zzjlEnt != null) ? _zzjlEnt.lxdh : "00000000000";
                                    _jbzl.yc = _grxxEnt.ycs_yc;
                                    // cc is the person's ycs_cc minus one when ycs_cc is positive,
                                    // otherwise 1. So ycs_cc 2 gives 1, and 0 also gives 1.
                                    _jbzl.cc = _grxxEnt.ycs_cc > 0 ? Convert.ToByte(Convert.ToInt32(_grxxEnt.ycs_cc) - 1) : Convert.ToByte(1);
                                    _jbzl.sfz_lx = _grxxEnt.sfz_lx;
                                    _jbzl.sfz_hm = _grxxEnt.sfz_hm;
                                    //默认居民身份证
                                    if (string.IsNullOrEmpty(_jbzl.sfz_lx) && !string.IsNullOrEmpty(_jbzl.sfz_hm))
                                    {
                                        // An identity number with no type is treated as "居民身份证".
                                        _jbzl.sfz_lx = "居民身份证";
                                    }
                                    _jbzl.csrq = _grxxEnt.csrq;
                                    string nl = string.Empty;
                                    int ageday = 0;
                                    string yl = string.Empty;
                                    // nl takes ageday, the integer output of GetYzNlYl from birth
                                    // date to admission date. Convert.ToByte throws for values
                                    // above 255.
                                    JGeneral.JString.GetYzNlYl("nl", _jbzl.csrq, _ryjlEnt.ryrq, out nl, out ageday, out yl);
                                    _jbzl.nl = Convert.ToByte(ageday);
                                    _jbzl.mz = _grxxEnt.mz;
                                    _jbzl.whcd = _grxxEnt.whcd;
                                    _jbzl.hyzk = (_zzjlEnt != null) ? _zzjlEnt.hyqk : "";
                                    _jbzl.gj = _grxxEnt.gj;
                                    _jbzl.rsfs = "自然妊娠";
                                    _jbzl.mcyj = _ryjlEnt.mcyj;
                                    _jbzl.ycq = _ryjlEnt.fmrq;
                                    _jbzl.jdrq = _ryjlEnt.ryrq;
                                    // jdyz is the text output of the "yz" mode from mcyj to
                                    // admission. jdyz2 keeps the part before '+', so "38+2" gives
                                    // 38.
                                    JGeneral.JString.GetYzNlYl("yz", _ryjlEnt.mcyj, _ryjlEnt.ryrq, out nl, out ageday, out yl);
                                    _jbzl.jdyz = nl;
                                    if (!string.IsNullOrEmpty(_jbzl.jdyz))
                                    {
                                        _jbzl.jdyz2 = Convert.ToInt32(_jbzl.jdyz.Split('+')[0]);
                                    }
                                    // jdyyid takes the admission's unit, and its name is read
                                    // through OrgUnitLogic. Only an empty unit id falls back to
                                    // the operator's unit id and name.
                                    _jbzl.jdyyid = _ryjlEnt.dwid;
                                    if (string.IsNullOrEmpty(_jbzl.jdyyid))
                                    {
                                        _jbzl.jdyyid = Czy.dwid;
                                        _jbzl.jdyy = Czy.dwmc;
                                    }
                                    else
                                    {
                                        _jbzl.jdyy = string.IsNullOrEmpty(_jbzl.jdyyid) ? Czy.dwmc : DataAccess.OrgUnitLogic.GetModel(Czy.yhid, _ryjlEnt.dwid).mc;
                                    }
                                    // The presence of the jdysid key in the request, whatever its
                                    // value, sets the operator as jdysid and jdys.
                                    if (requst["jdysid"] != null)
                                    {
                                        _jbzl.jdysid = Czy.ryid;
                                        _jbzl.jdys = Czy.xm;
                                    }
                                    //取登记地区
                                    _jbzl.hkdz_arrdqid = _grxxEnt.hkdz_arrdqid;
                                    _jbzl.hkdz_dqid = _grxxEnt.hkdz_dqid;
                                    _jbzl.hkdz_dqfhmc = _grxxEnt.hkdz_dqfhmc;
                                    _jbzl.hkdz_mx = _grxxEnt.hkdz_mx;
                                    _jbzl.jtzz_arrdqid = _grxxEnt.jtzz_arrdqid;
                                    _jbzl.jtzz_dqid = _grxxEnt.jtzz_dqid;
                                    _jbzl.jtzz_dqfhmc = _grxxEnt.jtzz_dqfhmc;
                                    _jbzl.jtzz_mx = _grxxEnt.jtzz_mx;
                                    // jbzlGsdWrite is called after the address fields are copied
                                    // onto the record.
                                    DataAccess.CaseFileRepository.jbzlGsdWrite(_jbzl, Czy);//调用组件-归属地分析
                                    _jbzl.zz = false;
                                    _jbzl.sbsc = _ryjlEnt.sbsc;
                                    _jbzl.mcyj = _ryjlEnt.mcyj;
                                    _jbzl.sbsc = _ryjlEnt.sbsc;
                                    _jbzl.sbsc_yz = _ryjlEnt.sbsc_yz;
                                    _jbzl.sbsc_yz2 = _ryjlEnt.sbsc_yz2;
                                    _jbzl.sbsc_scsd = _ryjlEnt.sbsc_scsd;
                                    _jbzl.sbsc_scrq = _ryjlEnt.sbsc_scrq;
                                    _jbzl.sbsc_scdwid = _ryjlEnt.sbsc_scdwid;
                                    _jbzl.sbsc_scdwmc = _ryjlEnt.sbsc_scdwmc;
                                    _jbzl.sbsc_hiv_jg = _ryjlEnt.sbsc_hiv_jg;
                                    _jbzl.sbsc_hiv_yxqz = _ryjlEnt.sbsc_hiv_yxqz;
                                    _jbzl.sbsc_tp_jg = _ryjlEnt.sbsc_tp_jg;
                                    _jbzl.sbsc_tp_yxqz = _ryjlEnt.sbsc_tp_yxqz;
                                    _jbzl.sbsc_hbsag = _ryjlEnt.sbsc_hbsag;
                                    _jbzl.sbsc_hbsab = _ryjlEnt.sbsc_hbsab;
                                    _jbzl.sbsc_hbeag = _ryjlEnt.sbsc_hbeag;
                                    _jbzl.sbsc_hbeab = _ryjlEnt.sbsc_hbeab;
                                    _jbzl.sbsc_hbcab = _ryjlEnt.sbsc_hbcab;
                                    _jbzl.sbsc_yg_yxqz = _ryjlEnt.sbsc_yg_yxqz;
                                    _jbzl.gwycf = false;
                                    _jbzl.ckdj = _ryjlEnt.fmdj;
                                    _jbzl.ckdj_fmrq = _ryjlEnt.fmrq;
                                    _jbzl.zzrc = false;
                                    _jbzl.ycfsw = false;
                                    _jbzl.ja = false;
                                    _jbzl.bz = "未建档产妇出院自动建立档案";
                                    _jbzl.last_modified = System.DateTime.Now;
                                    //个人取证信息
                                    Data2.BasicConditionRecord _jbqk = new Data2.BasicConditionRecord();
                                    // The basic-condition record is queued only when a referral
                                    // exists. Its contact comes from the referral, and a relation
                                    // of "丈夫" or "夫妻" also fills ar_xm and ar_lxdh.
                                    _jbqk.yhid = Czy.yhid;
                                    _jbqk.ycfid = _jbzl.ycfid;
                                    _jbqk.dwid = Czy.dwid;
                                    _jbqk.zt = 0;
                                    _jbqk.bbh = System.DateTime.Now;
                                    _jbqk.last_modified = System.DateTime.Now;
                                    //绑定交互式表单
                                    if (_zzjlEnt != null)
                                    {
                                        _jbqk.lxr = _zzjlEnt.lxr_xm;
                                        _jbqk.lxr_gx = _zzjlEnt.lxr_gx;
                                        _jbqk.lxr_lxdh = _zzjlEnt.lxr_lxdh;
                                        if (_jbqk.lxr_gx == "丈夫" || _jbqk.lxr_gx == "夫妻")
                                        {
                                            _jbqk.ar_xm = _zzjlEnt.lxr_xm;
                                            _jbqk.ar_lxdh = _zzjlEnt.lxr_lxdh;
                                        }
                                        list.Add(DataAccess.bSjycfjbqk.AddSql(_jbqk));
                                        //写日志
                                        ListRz.Add(DataAccess.bRzsjycfjbqk.WrieteRzSql(_jbqk, Czy, "edit", "产后出院登记"));
                                    }
                                    //绑定产后访视情况
                                    List<Data2.PrenatalPrescriptionMode> listChfsCffs = DataAccess.bSjycfchfscffs.GetModelFilter(Czy.yhid, " and ckid='" + _ryjlEnt.ckid + "'");
                                    // Postpartum visit rows and newborn visit rows linked to this
                                    // admission by ckid are re-pointed to the new ycfid, each
                                    // after its own audit row.
                                    if (listChfsCffs.Count > 0)
                                    {
                                        foreach (Data2.PrenatalPrescriptionMode _chfs_cffsEnt in listChfsCffs)
                                        {
                                            ListRz.Add(DataAccess.bRzsjycfchfscffs.WrieteRzSql(_chfs_cffsEnt, Czy, "edit", "产后出院的登记"));
                                            _chfs_cffsEnt.ycfid = _jbzl.ycfid;
                                            list.Add(DataAccess.bSjycfchfscffs.UpdateSql(_chfs_cffsEnt));
                                        }
                                    }
                                    //绑定产后访视新生儿
                                    List<Data2.FollowUpRecord> listChfs = DataAccess.bSjetxsechfs.GetModelFilter(Czy.yhid, " and mq_ckid='" + _ryjlEnt.ckid + "'");
                                    foreach (Data2.FollowUpRecord _chfsEnt in listChfs)
                                    {
                                        ListRz.Add(DataAccess.bRzsjetxsechfs.WrieteRzSql(_chfsEnt, Czy, "edit", "产后出院的登记"));
                                        _chfsEnt.mq_daid = _jbzl.ycfid;
                                        list.Add(DataAccess.bSjetxsechfs.UpdateSql(_chfsEnt));
                                    }
                                }
                                else
                                {
                                    // An existing maternity record gets only an audit row here;
                                    // its UpdateSql is queued further down, after the address and
                                    // appointment steps.
                                    ListRz.Add(DataAccess.bRzsjycfjbzl.WrieteRzSql(_jbzl, Czy, "edit", "产后出院登记"));
                                }
                                //------检查回第归属地信息--------/
                                string chxydz_arrdqid = requst["chxydz_arrdqid"] == null ? _grxxEnt.jtzz_arrdqid : Convert.ToString(requst["chxydz_arrdqid"]);
                                // The postpartum address comes from chxydz_arrdqid or the person's
                                // home region, and GetDqid turns it into a region id. The chxydz
                                // fields, including chxydz_mx from the request, are set only when
                                // that region is found.
                                string xzdqid = DataAccess.AdminRegionLogic.GetDqid(chxydz_arrdqid);
                                Data2.AdminRegion _xzdqEnt = DataAccess.AdminRegionLogic.GetModel(Czy.yhid, xzdqid);
                                if (_xzdqEnt != null)
                                {
                                    _jbzl.chxydz_arrdqid = _xzdqEnt.arrdqid;
                                    _jbzl.chxydz_dqid = _xzdqEnt.dqid;
                                    _jbzl.chxydz_dqfhmc = _xzdqEnt.dqfhmc;
                                    _jbzl.chxydz_mx = requst["chxydz_mx"];
                                }
                                // The visiting unit is the first active entry with pqyylb '1' for
                                // chxydz_dqid. It is set only when the unit record itself is
                                // found.
                                List<Data2.dm_xtgl_xzdq_pqyy> pqyyList = DataAccess.bDmxtglxzdqpqyy.GetModelFilter(Czy.yhid, " and pqyylb='1' and xzdqid='" + _jbzl.chxydz_dqid + "' and zt=0");
                                if (pqyyList.Count > 0)
                                {
                                    Data2.UnitCode _dw = DataAccess.OrgUnitLogic.GetModel(Czy.yhid, pqyyList[0].dwid);
                                    if (_dw != null)
                                    {
                                        _jbzl.chxydz_fsyyid = _dw.dwid;
                                        _jbzl.chxydz_fsyymc = _dw.mc;
                                    }
                                }

                                //生成回访预约
                                Data2.AppointmentNotice _tzxx = new Data2.AppointmentNotice();
                                _tzxx.yhid = Czy.yhid;
                                _tzxx.yyid = JDBGeneral.JImportData.GetTableid(Czy.dwid);
                                _tzxx.dyb = "sj_ycf_jbzl";
                                _tzxx.dybid = _jbzl.ycfid;
                                _tzxx.yyfl = "产后42天检查";
                                _tzxx.daid = _jbzl.ycfid;
                                _tzxx.yd = false;
                                _tzxx.gb = false;
                                _tzxx.send = false;
                                _tzxx.gq = false;
                                _tzxx.dwid = Czy.dwid;
                                _tzxx.zt = 0;
                                // The 42-day visit is dated from ckdj_fmrq, so a delivery date
                                // plus 42 days. yyrq_xqi stores DayOfWeek as a number from 0 for
                                // Sunday to 6 for Saturday; the try guards only that conversion.
                                _tzxx.yyrq = (_jbzl.ckdj_fmrq).AddDays(42);
                                _tzxx.yyrq_sj = "上午";
                                try
                                {
                                    _tzxx.yyrq_xqi = Convert.ToByte(((int)_tzxx.yyrq.DayOfWeek).ToString("d"));
                                }
                                catch (Exception)
                                {
                                    // ignored
                                }
                                _tzxx.yyrq_sd = "产后";
                                _tzxx.yyrq_sd_value = "42";
                                _tzxx.yyrq_sd_unit = "天";
                                _tzxx.yyrq_jgts = 42;
                                _tzxx.wxts = "";
                                _tzxx.xxtx = true;
                                // The message text embeds the name, the date in yyyy年MM月dd日 form
                                // and the operator's unit name.
                                _tzxx.yylr = _jbzl.xm + "您好!为了您和宝宝健康，请您于" + _tzxx.yyrq.ToString("yyyy年MM月dd日") + "到" + Czy.dwmc + "产科门诊进行产后42天检查。";
                                _tzxx.last_modified = System.DateTime.Now;
                                list.Add(DataAccess.bSjfybjyytz.AddSql(_tzxx));
                                //写产后42天随访信息
                                ListRz.Add(DataAccess.bRzsjfybjyytz.WrieteRzSql(_tzxx, Czy, "add", "出院登记生成产后42天预约"));

                                //生成回访预约,产前诊断
                                //婴儿信息
                                List<Data2.PrenatalMeasurement> _cszEnt = DataAccess.bSjycfcscz.GetModelFilter(Czy.yhid, " and ycfid='" + _jbzl.ycfid + "' and zdlb='产前诊断'");
                                // A second appointment, three months after ckdj_fmrq, is added
                                // only when the record has entries with zdlb "产前诊断".
                                if (_cszEnt.Count > 0)
                                {
                                    _tzxx = new Data2.AppointmentNotice();
                                    _tzxx.yhid = Czy.yhid;
                                    _tzxx.yyid = JDBGeneral.JImportData.GetTableid(Czy.dwid);
                                    _tzxx.dyb = "sj_ycf_jbzl";
                                    _tzxx.dybid = _jbzl.ycfid;
                                    _tzxx.yyfl = "产筛产诊随访";
                                    _tzxx.daid = _jbzl.ycfid;
                                    _tzxx.yd = false;
                                    _tzxx.gb = false;
                                    _tzxx.send = false;
                                    _tzxx.gq = false;
                                    _tzxx.dwid = Czy.dwid;
                                    _tzxx.zt = 0;
                                    _tzxx.yyrq = (_jbzl.ckdj_fmrq).AddMonths(3);
                                    _tzxx.yyrq_sj = "上午";
                                    try
                                    {
                                        _tzxx.yyrq_xqi = Convert.ToByte(((int)_tzxx.yyrq.DayOfWeek).ToString("d"));
                                    }
                                    catch (Exception)
                                    {
                                        // ignored
                                    }
                                    _tzxx.yyrq_sd = "产后";
                                    _tzxx.yyrq_sd_value = "180";
                                    _tzxx.yyrq_sd_unit = "天";
                                    _tzxx.wxts = "";
                                    _tzxx.xxtx = true;
                                    _tzxx.yylr = _jbzl.xm + "您好!宝宝出生半年内，近期我们会对您的宝宝的健康情况进行电话随访，打扰之处敬请原谅并保持电话畅通，谢谢合作。";
                                    _tzxx.last_modified = System.DateTime.Now;
                                    list.Add(DataAccess.bSjfybjyytz.AddSql(_tzxx));
                                    //写产后产前诊断随访信息
                                    ListRz.Add(DataAccess.bRzsjfybjyytz.WrieteRzSql(_tzxx, Czy, "add", "出院登记生成产后产前诊断随访"));
                                }
                                //写新建档案日志
                                if (isWd)
                                {
                                    // A new maternity record is inserted, and the admission's daid
                                    // is set to its ycfid before the admission update is queued
                                    // below. The referral, if any, is marked zz_cy and given the
                                    // same daid.
                                    list.Add(DataAccess.CaseFileRepository.AddSql(_jbzl));
                                    _ryjlEnt.daid = _jbzl.ycfid;
                                    if (_zzjlEnt != null)
                                    {
                                        ListRz.Add(DataAccess.bRzsjfybjzzjl.WrieteRzSql(_zzjlEnt, Czy, "edit", "未建档产后出院登记"));
                                        _zzjlEnt.zz_cy = true;
                                        _zzjlEnt.last_modified = System.DateTime.Now;
                                        _zzjlEnt.daid = _jbzl.ycfid;
                                        list.Add(DataAccess.bSjfybjzzjl.UpdateSql(_zzjlEnt));
                                    }
                                }
                                else
                                {
                                    // An existing maternity record is updated with the postpartum
                                    // address and visiting unit set above.
                                    list.Add(DataAccess.CaseFileRepository.UpdateSql(_jbzl));
                                }
                            }
                            else
                            {
                                // Without fmdj, the referral, if any, is only marked zz_cy.
                                if (_zzjlEnt != null)
                                {
                                    ListRz.Add(DataAccess.bRzsjfybjzzjl.WrieteRzSql(_zzjlEnt, Czy, "edit", "出院登记数据提交"));
                                    _zzjlEnt.zz_cy = true;
                                    _zzjlEnt.last_modified = System.DateTime.Now;
                                    list.Add(DataAccess.bSjfybjzzjl.UpdateSql(_zzjlEnt));
                                }
                            }
                            // These checks run after every statement has been queued. Any failure
                            // leaves list unrun, including the maternity and appointment rows.
                            if (string.IsNullOrEmpty(_ryjlEnt.zlxg))
                            {
                                strMsg = "治疗效果不能为空";
                            }
                            else if (string.IsNullOrEmpty(_ryjlEnt.cy_yz))
                            {
                                strMsg = "出院医嘱不能为空";
                            }
                            else if (DateTime.Compare(_ryjlEnt.cy_rq, System.DateTime.Now) > 0)
                            {
                                strMsg = "出院日期不能大于当前日期";
                            }
                            if (String.IsNullOrEmpty(strMsg))
                            {
                                //修改入院登记
                                list.Add(DataAccess.AdmissionRecordLogic.UpdateSql(_ryjlEnt));
                                //恢复病床状态
                                Data2.dm_xtgl_dw_bcxx _bcxxEnt = DataAccess.bDmxtgldwbcxx.GetModel(Czy.yhid, _ryjlEnt.ry_bcid);
                                // The admission's bed goes back to "空闲" in the same transaction.
                                if (_bcxxEnt != null)
                                {
                                    ListRz.Add(DataAccess.bRzdmxtgldwbcxx.WrieteRzSql(_bcxxEnt, Czy, "edit", "出院办理病床状态恢复"));
                                    _bcxxEnt.bczt = "空闲";
                                    list.Add(DataAccess.bDmxtgldwbcxx.UpdateSql(_bcxxEnt));
                                }
                                //提交数据库
                                JDBGeneral.DbHelper.ExecuteSqlTran(list);
                                strCode = JGeneral.StatusCode._200;
                                strMsg = "数据提交成功";
                                //写日志
                                Task WriteRzTask = new Task(() =>
                                {
                                    // On this method, audit rows are written only on the success
                                    // path, in a background task.
                                    try
                                    {
                                        if (ListRz.Count > 0)
                                        {
                                            JDBGeneral.DbHelper.ExecuteSqlTran(ListRz);
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        DataAccess.bRzexcption.WriteExcption("cydjCallBack", e, Czy);
                                    }
                                });
                                WriteRzTask.Start();
                                // When fmdj is set and any of sbsc_hiv_yxqz, sbsc_tp_yxqz or
                                // sbsc_yg_yxqz is true, myzdJbzlSave runs in a separate background
                                // task after the commit. Its errors go to WriteExcption under a
                                // tagged name.
                                if (_ryjlEnt.fmdj)
                                {
                                    //三病检查
                                    if (_jbzl.sbsc_hiv_yxqz == true || _jbzl.sbsc_tp_yxqz == true || _jbzl.sbsc_yg_yxqz == true)
                                    {
                                        Task wirteThread = new Task(() =>
                                        {
                                            try
                                            {
                                                DataAccess.bSjmyzdjbzl.myzdJbzlSave(_jbzl, Czy);
                                            }
                                            catch (Exception e)
                                            {
                                                DataAccess.bRzexcption.WriteExcption("cydjCallBack[三病病人出院]", e, Czy);
                                            }
                                        });
                                        wirteThread.Start();
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        strMsg = "没有找到对应的入院登记信息";
                    }
                }
            }
            catch (Exception ex)
            {
                strMsg = JGeneral.JString.ReplaceAll(ex.Message.ToString());
            }
            string JsonStr = JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
            return JsonStr;
        }

        /// <summary>
        /// 当前住院数据工作台,统计工作
        /// </summary>
        /// <returns></returns>
        public string zyzxDataLoad()
        {
            // Runs proc_ycf_zyzx with the type, the operator's unit, department and ryid, and an
            // optional date range, then shapes the result by type. Any exception leaves strCode at
            // _400 with the message.
            try
            {
                string type = requst["type"];
                string dwid = Czy.dwid;
                string rq1 = string.Empty;
                string rq2 = string.Empty;
                if (!string.IsNullOrEmpty(requst["rq1"]))
                {
                    rq1 = requst["rq1"];
                }
                if (!string.IsNullOrEmpty(requst["rq2"]))
                {
                    // rq2 is parsed and moved one day on as yyyy-MM-dd, so the end date covers the
                    // whole day; rq1 goes through as sent.
                    rq2 = Convert.ToDateTime(requst["rq2"]).AddDays(1).ToString("yyyy-MM-dd");
                }
                System.Data.DataSet ds = JDBGeneral.DbHelper.Query("exec " + JDBGeneral.DbHelper.FreeServiceDatabase + 
                    ".dbo.proc_ycf_zyzx '" + SqlText(type) + "','" + dwid + "','"+Czy.ksid+"','"+SqlText(rq1)+"','"+rq2+"','"+Czy.ryid+"'");
                ds.Dispose();
                StringBuilder sbsupplement = new StringBuilder();
                switch (type)
                {
                    // "datatatol" returns eight counters from the first row, or all zeros when
                    // there are no rows. The fragments are wrapped in braces after the trailing
                    // comma is trimmed.
                    case "datatatol":
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            sbsupplement.Append(JGeneral.JString.ModelToJson("pg_zs", ds.Tables[0].Rows[0]["pg_zs"].ToString()));
                            sbsupplement.Append(JGeneral.JString.ModelToJson("pg_zs_wz", ds.Tables[0].Rows[0]["pg_zs_wz"].ToString()));
                            sbsupplement.Append(JGeneral.JString.ModelToJson("hl_zs", ds.Tables[0].Rows[0]["hl_zs"].ToString()));
                            sbsupplement.Append(JGeneral.JString.ModelToJson("hl_zs_wz", ds.Tables[0].Rows[0]["hl_zs_wz"].ToString()));
                            sbsupplement.Append(JGeneral.JString.ModelToJson("fm_zs", ds.Tables[0].Rows[0]["fm_zs"].ToString()));
                            sbsupplement.Append(JGeneral.JString.ModelToJson("fm_zs_gw", ds.Tables[0].Rows[0]["fm_zs_gw"].ToString()));
                            sbsupplement.Append(JGeneral.JString.ModelToJson("yzzx_zs", ds.Tables[0].Rows[0]["yzzx_zs"].ToString()));
                            sbsupplement.Append(JGeneral.JString.ModelToJson("yzzx_zs_wz", ds.Tables[0].Rows[0]["yzzx_zs_wz"].ToString()));
                        }
                        else
                        {
                            sbsupplement.Append(JGeneral.JString.ModelToJson("pg_zs", "0"));
                            sbsupplement.Append(JGeneral.JString.ModelToJson("pg_zs_wz", "0"));
                            sbsupplement.Append(JGeneral.JString.ModelToJson("hl_zs", "0"));
                            sbsupplement.Append(JGeneral.JString.ModelToJson("hl_zs_wz", "0"));
                            sbsupplement.Append(JGeneral.JString.ModelToJson("fm_zs", "0"));
                            sbsupplement.Append(JGeneral.JString.ModelToJson("fm_zs_gw", "0"));
                            sbsupplement.Append(JGeneral.JString.ModelToJson("yzzx_zs", "0"));
                            sbsupplement.Append(JGeneral.JString.ModelToJson("yzzx_zs_wz", "0"));
                        }
                        _json.Append("{" + sbsupplement.ToString().TrimEnd(new char[] { ',' }) + "},");
                        break;
                    // "linechart" emits seven line points per month row, labelled with yf plus
                    // "月". It also sums thirteen columns over all rows into four pie series: with
                    // two rows of ry_rs 3 and 5, the first pie shows 8. Values are written
                    // unquoted, so they must be numeric.
                    case "linechart"://住院统计图
                        int ry_rs = 0, cy_rs = 0, bq_1_rs = 0, bq_2_rs = 0, bq_3_rs = 0, bq_4_rs = 0;
                        int hl_1_rs = 0, hl_2_rs = 0, hl_3_rs = 0, hl_4_rs = 0;
                        int ts_1_rs = 0, ts_2_rs = 0, ts_3_rs = 0;
                        StringBuilder sbpieone = new StringBuilder();
                        StringBuilder sbpietwo = new StringBuilder();
                        StringBuilder sbpiethree = new StringBuilder();
                        StringBuilder sbpiefour = new StringBuilder();
                        foreach (System.Data.DataRow dr in ds.Tables[0].Rows)
                        {
                            sbsupplement.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2},\"stroke\":\"{3}\"}},", dr["yf"] + "月", "入院人数", dr["ry_rs"],"#ff223c");
                            sbsupplement.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", dr["yf"] + "月", "出院人数", dr["cy_rs"]);
                            sbsupplement.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", dr["yf"] + "月", "分娩人数", dr["fm_rs"]);
                            sbsupplement.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", dr["yf"] + "月", "病情一级人数", dr["bq_1_rs"]);
                            sbsupplement.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", dr["yf"] + "月", "病情二级人数", dr["bq_2_rs"]);
                            sbsupplement.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", dr["yf"] + "月", "高危压疮人数", dr["yc_rs"]);
                            sbsupplement.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", dr["yf"] + "月", "新生儿数", dr["xse_rs"]);
                            ry_rs += Convert.ToInt32(dr["ry_rs"]);
                            cy_rs += Convert.ToInt32(dr["cy_rs"]);
                            bq_1_rs += Convert.ToInt32(dr["bq_1_rs"]);
                            bq_2_rs += Convert.ToInt32(dr["bq_2_rs"]);
                            bq_3_rs += Convert.ToInt32(dr["bq_3_rs"]);
                            bq_4_rs += Convert.ToInt32(dr["bq_4_rs"]);
                            hl_1_rs += Convert.ToInt32(dr["hl_1_rs"]);
                            hl_2_rs += Convert.ToInt32(dr["hl_2_rs"]);
                            hl_3_rs += Convert.ToInt32(dr["hl_3_rs"]);
                            hl_4_rs += Convert.ToInt32(dr["hl_4_rs"]);
                            ts_1_rs += Convert.ToInt32(dr["ts_1_rs"]);
                            ts_2_rs += Convert.ToInt32(dr["ts_2_rs"]);
                            ts_3_rs += Convert.ToInt32(dr["ts_3_rs"]);
                        }
                        sbpieone.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "入院人数", ry_rs);
                        sbpieone.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "出院人数", cy_rs);
                        sbpietwo.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "病情一级", bq_1_rs);
                        sbpietwo.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "病情二级", bq_2_rs);
                        sbpietwo.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "病情三级", bq_3_rs);
                        sbpietwo.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "病情四级", bq_4_rs);
                        sbpiethree.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "特级护理", hl_1_rs);
                        sbpiethree.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "一级护理", hl_2_rs);
                        sbpiethree.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "二级护理", hl_3_rs);
                        sbpiethree.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "三级护理", hl_4_rs);
                        sbpiefour.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "单胎", ts_1_rs);
                        sbpiefour.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "双胎", ts_2_rs);
                        sbpiefour.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "多胎", ts_3_rs);
                        _json.AppendFormat("{{\"linedata\":{0},\"pieone\":{1},\"pietwo\":{2},\"piethree\":{3},\"piefour\":{4}}},",
                        "[" + sbsupplement.ToString().TrimEnd(new char[] { ',' }) + "]", "[" + sbpieone.ToString().TrimEnd(new char[] { ',' }) + "]",
                        "[" + sbpietwo.ToString().TrimEnd(new char[] { ',' }) + "]", "[" + sbpiethree.ToString().TrimEnd(new char[] { ',' }) + "]",
                        "[" + sbpiefour.ToString().TrimEnd(new char[] { ',' }) + "]");
                        break;
                    // "tzxxdata" needs two result tables; each becomes a JSON array, or "[]" when
                    // it is empty.
                    case "tzxxdata":
                        StringBuilder sbtips = new StringBuilder();
                        StringBuilder sbmsg = new StringBuilder();
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            sbtips.Append(JGeneral.JsonHelper.SerializeObject(ds.Tables[0]));
                        }
                        else
                        {
                            sbtips.Append("[]");
                        }
                        if (ds.Tables[1].Rows.Count > 0)
                        {
                            sbmsg.Append(JGeneral.JsonHelper.SerializeObject(ds.Tables[1]));
                        }
                        else
                        {
                            sbmsg.Append("[]");
                        }
                        _json.AppendFormat("{{\"tipsdata\":{0},\"msgdata\":{1}}},", sbtips.ToString().TrimEnd(new char[] { ',' }), sbmsg.ToString().TrimEnd(new char[] { ',' }));
                        break;
                    // Any other type returns the first table as grid JSON.
                    default:
                        _json.Append(JGeneral.JString.DataTableToDataGrid(ds.Tables[0]));
                        break;
                }
                strCode = JGeneral.StatusCode._200;
                strMsg = "数据获取成功";
            }
            catch (Exception ex)
            {
                strMsg = JGeneral.JString.ReplaceAll(ex.Message.ToString());
            }
            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
        }
        /// <summary>
        /// 产科病历模板读取
        /// </summary>
        /// <returns></returns>
        public string ckblLoad()
        {
            // Loads one section of an obstetric inpatient record for ckid, chosen by type.
            // proc_ycf_ckbl returns the base rows, and each case adds related records before one
            // JObject is serialized. The unit, the age text at admission and ucTime are computed
            // first for all cases.
            try
            {
                JObject jo = new JObject();
                JArray ja = new JArray();
                System.Data.DataTable dt = new System.Data.DataTable();
                JArray gwja = new JArray();
                string type = requst["type"];
                string ckid = requst["ckid"];

                // When no operator was resolved, a minimal one is built from yhid and dwid in the
                // request, so the lookups below still have their keys.
                if (Czy == null)
                {
                    Czy = new Data2.loginCzy();
                    Czy.ksmc = "产科住院";
                    Czy.yhid = requst["yhid"];
                    Czy.dwid = requst["dwid"];
                }
                Data2.AdmissionRecord ryEnt = DataAccess.AdmissionRecordLogic.GetModel(Czy.yhid, ckid);
                if (ryEnt != null)
                {
                    Data2.UnitCode _dwEnt = DataAccess.OrgUnitLogic.GetModel(Czy.yhid, ryEnt.dwid);
                    // ucTime is the earliest nursing record for this admission with gs "规律";
                    // without one, it is six hours before fmrq. It anchors the labour chart and
                    // its total time.
                    object thlsj = JDBGeneral.DbHelper.GetSingle("select top 1 hlsj from " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_ck_hljl where gs='规律' and ckid='" + ryEnt.ckid + "' order by hlsj asc");
                    string ucTime = string.Empty;
                    if (thlsj != null)
                    {
                        ucTime = thlsj.ToString();
                    }
                    else
                    { 
                        ucTime = ryEnt.fmrq.AddHours(-6).ToString();
                    }
                    Data2.PatientInfo _grEnt = DataAccess.PersonRecordRepository.GetModel(Czy.yhid, ryEnt.grid);
                    string csrq = string.Empty;
                    int nl = 0;
                    string yl = string.Empty;
                    // Only the age text csrq is used, computed from the birth date to the
                    // admission date.
                    JGeneral.JString.GetYzNlYl("nl",_grEnt.csrq,ryEnt.ryrq, out csrq, out nl, out yl);

                    dt = JDBGeneral.DbHelper.Query("exec " 
                        + JDBGeneral.DbHelper.FreeServiceDatabase 
                        + ".dbo.proc_ycf_ckbl '" + SqlText(Czy.yhid) + "','" + SqlText(ckid) + "','" + SqlText(type) + "',''").Tables[0];
                    ja = JArray.Parse(JsonHelper.SerializeObject(dt));

                    switch (type)
                    {
                        // The first row becomes dasy. When its gwycf is true, the newest open
                        // high-risk case for daid gives up to four distinct fxyz2 values in
                        // ascending order, each with its gwys names joined by ';'.
                        case "ckbl_dasy"://产科病历-接收-档案概要
                            JArray ja_gwys = new JArray();
                            if (ja.Count > 0)
                            {
                                jo = JObject.Parse(JsonHelper.SerializeObject(ja[0]));
                                bool gwycf = Convert.ToBoolean(jo["gwycf"]);
                                string daid = ((string)jo["daid"]).ToString();
                                if (gwycf)
                                {
                                    object gj_obj = JDBGeneral.DbHelper.GetSingle("select gwycfid from " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_gwycf where zt=0 and gwja=0 and gwzg=0 and ycfid='" + daid + "' order by gwjdrq desc");
                                    if (gj_obj != null)
                                    {
                                        System.Data.DataTable dtables = JDBGeneral.DbHelper.Query("select top 4 a.fxyz2 from (select distinct fxyz2 from " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_gwycf_gwys where zt=0 and zg=0 and gwycfid='" + gj_obj?.ToString() + "') a order by a.fxyz2 asc").Tables[0];
                                        dtables.Dispose();
                                        foreach (System.Data.DataRow drables in dtables.Rows)
                                        {
                                            JObject jo_gwys = new JObject();
                                            List<Data2.RiskFactor> list_gwys = DataAccess.bSjycfgwycfgwys.GetModelFilter(Czy.yhid, " and fxyz2='" + drables["fxyz2"].ToString() + "' and gwycfid='" + gj_obj?.ToString() + "'");
                                            string gwystr = string.Empty;
                                            foreach (Data2.RiskFactor gwysEnt in list_gwys)
                                            {
                                                gwystr += gwysEnt.gwys + ";";
                                            }
                                            string fxyz = drables["fxyz2"].ToString();
                                            jo_gwys.Add("key", fxyz);
                                            jo_gwys.Add("fxyz", fxyz);
                                            jo_gwys.Add("gwys", gwystr.TrimEnd(new char[] { ';' }));
                                            ja_gwys.Add(jo_gwys);
                                        }
                                    }
                                }
                            }
                            _json.AppendFormat("{{\"dasy\":{0},\"gwys\":{1}}},", JsonHelper.SerializeObject(jo), JsonHelper.SerializeObject(ja_gwys));
                            break;
                        // Every row gets the name, ycs_yc, ycs_cc and mcyj, and the first row is
                        // tagged "green" and the rest "blue". Each pgid adds its risk rows. Then
                        // either the postpartum assessment is added, with newborn assessments
                        // merged onto newborn records, or, when there is none, the zkpg assessment
                        // with its fetal findings.
                        case "ckbl_hlpg"://产科病历-护理评估
                            int isOne=0;
                            foreach (JObject jorow in ja)
                            {
                                jorow.Add("xm", (string)_grEnt.xm);
                                jorow.Add("process", isOne == 0 ? "green" : "blue");
                                jorow.Add("yc", (int)_grEnt.ycs_yc);
                                jorow.Add("cc", (int)_grEnt.ycs_cc);
                                jorow.Add("mcyj", JGeneral.JString.DefulteValue(ryEnt.mcyj));
                                string pgid = ((string)jorow["pgid"]).ToString();
                                //风险评估
                                System.Data.DataTable dt_fxpg = JDBGeneral.DbHelper.Query("exec " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.proc_ycf_ckbl '" + SqlText(Czy.yhid) + "','" + SqlText(ckid) + "','ckbl_fxpg','" + pgid + "'").Tables[0];
                                dt_fxpg.Dispose();
                                JArray ja_fxpg = new JArray();
                                if (dt_fxpg.Rows.Count > 0)
                                {
                                    ja_fxpg = JArray.Parse(JsonHelper.SerializeObject(dt_fxpg));
                                }
                                jorow.Add("fxdataSource", ja_fxpg);
                                //查出血情况
                                Data2.InspectionAssessmentModel chpg = DataAccess.AssessmentService.GetModel(Czy.yhid, pgid);

                                //各评估不会同步保存，只取有的信息
                                if (chpg != null)
                                {
                                    jorow.Add("chpg", true);
                                    JObject jo_chpg = JObject.Parse(JsonHelper.SerializeObject(chpg));
                                    // Merge lets fields of the assessment overwrite same-named
                                    // fields of the row.
                                    jorow.Merge(jo_chpg);
                                    List<Data2.XsepgModel> list_xse = DataAccess.bSjycfckhlpgxsepg.GetModelFilter(Czy.yhid, " and pgid='" + chpg.pgid + "'");
                                    if (list_xse.Count > 0)
                                    {
                                        JArray xsepgja = new JArray();
                                        foreach (Data2.XsepgModel xsepg in list_xse)
                                        {
                                            Data2.NewbornRecord etEnt = DataAccess.bSjycfckxsedj.GetModel(Czy.yhid, xsepg.etid);
                                            if (etEnt != null)
                                            {
                                                JObject jo_et = JObject.Parse(JsonHelper.SerializeObject(etEnt));
                                                JObject jo_pg = JObject.Parse(JsonHelper.SerializeObject(xsepg));
                                                jo_et.Merge(jo_pg);
                                                xsepgja.Add(jo_et);
                                            }
                                        }
                                        jorow.Add("xsedata", xsepgja);
                                    }
                                }
                                else
                                {
                                    //中孕各孕周评估
                                    Data2.ZkpgModel zkpg = DataAccess.bSjycfckhlpgzkpg.GetModel(Czy.yhid, pgid);
                                    if (zkpg != null)
                                    {
                                        jorow.Add("zkpg", true);
                                        jorow.Merge(JObject.Parse(JsonHelper.SerializeObject(zkpg)));
                                        JArray teja = new JArray();
                                        List<Data2.ExamSpecialItem> teqk = DataAccess.FetusConditionRepository.GetModelFilter(Czy.yhid, " and dyb='sj_ycf_ck_hlpg_zkpg' and dybid='" + zkpg.pgid + "'");
                                        if (teqk.Count > 0)
                                        {
                                            teja = JArray.Parse(JsonHelper.SerializeObject(teqk));
                                        }
                                        jorow.Add("tedataSource", teja);
                                    }
                                }
                                isOne += 1;
                            }
                            jo.Add("xm", (string)_grEnt.xm);
                            jo.Add("ry_bch", (string)ryEnt.ry_bch);
                            jo.Add("ry_zyh", (string)ryEnt.ry_zyh);
                            jo.Add("dataSource", ja);
                            _json.Append(JsonHelper.SerializeObject(jo));
                            break;
                        case "ckbl_hljh"://产科病历-护理计划
                            jo.Add("xm", (string)_grEnt.xm);
                            jo.Add("ry_bch", (string)ryEnt.ry_bch);
                            jo.Add("ry_zyh", (string)ryEnt.ry_zyh);
                            jo.Add("dataSource", ja);
                            _json.Append(JsonHelper.SerializeObject(jo));
                            break;
                        // For each hlid: intake/output rows, drainage rows and fetal findings.
                        // When fmdj is set and the note is at or after fmrq, each newborn is
                        // added, merged with its latest nursing entry for that note. crl, dg and
                        // xsehl say whether those lists were non-empty, and hljl is always true.
                        case "ckbl_hljl"://产科病历-护理记录
                            jo.Add("xm", (string)_grEnt.xm);
                            jo.Add("ry_bch", (string)ryEnt.ry_bch);
                            jo.Add("ry_zyh", (string)ryEnt.ry_zyh);
                            foreach (JObject jorow in ja)
                            {
                                bool hljl = false;
                                bool crl = false;
                                bool dg = false;
                                bool xsehl = false;
                                string hlid = ((string)jorow["hlid"]).ToString();
                                DateTime hlsj = System.Convert.ToDateTime((object)jorow["hlsj"]);

                                hljl = true;
                                JArray crllist = new JArray();
                                List<Data2.IntakeOutputEntity> crllist_ = DataAccess.IntakeRecordLogic.GetModelFilter(Czy.yhid, " and ckid='" + ckid + "' and hlid='" + hlid + "' order by jlsj desc");
                                if (crllist_.Count > 0)
                                {
                                    crl = true;
                                    crllist = JArray.Parse(JsonHelper.SerializeObject(crllist_));
                                }
                                jorow.Add("crllist", crllist);
                                JArray dglist = new JArray();
                                List<Data2.CatheterEntity> dglist_ = DataAccess.DrainageRecordLogic.GetModelFilter(Czy.yhid, " and ckid='" + ckid + "' and hlid='" + hlid + "' order by jlsj desc");
                                if (dglist_.Count > 0)
                                {
                                    dg = true;
                                    dglist = JArray.Parse(JsonHelper.SerializeObject(dglist_));
                                }
                                jorow.Add("dglist", dglist);
                                //孕后计算孕后时间
                                JArray xselist = new JArray();
                                if (ryEnt.fmdj)
                                {
                                    if (DateTime.Compare(hlsj, ryEnt.fmrq) >= 0)
                                    {
                                        List<Data2.NewbornRecord> list_et = DataAccess.bSjycfckxsedj.GetModelFilter(Czy.yhid, " and ckid='" + ckid + "'");
                                        foreach (Data2.NewbornRecord _etEnt in list_et)
                                        {
                                            JObject jo_et = JObject.Parse(JsonHelper.SerializeObject(_etEnt));
                                            JObject jo_hl = new JObject();

                                            List<Data2.NewbornNursingRecordEntity> list_hl = DataAccess.bSjycfckhljlxsehl.GetModelFilter(Czy.yhid, " and dyb='sj_ycf_ck_hljl' and dybid='" + hlid + "' and etid='" + _etEnt.etid + "' order by hlsj desc");
                                            if (list_hl.Count > 0)
                                            {
                                                xsehl = true;
                                                jo_hl = JObject.Parse(JsonHelper.SerializeObject(list_hl[0]));
                                            }
                                            jo_et.Merge(jo_hl);
                                            xselist.Add(jo_et);
                                        }
                                    }
                                }
                                jorow.Add("xselist", xselist);
                                
                                JArray teqklist = new JArray();
                                List<Data2.ExamSpecialItem> teqk = DataAccess.FetusConditionRepository.GetModelFilter(Czy.yhid, " and dyb='sj_ycf_ck_hljl' and dybid='" + hlid + "'");
                                if (teqk.Count > 0)
                                {
                                    teqklist = JArray.Parse(JsonHelper.SerializeObject(teqk));
                                }
                                jorow.Add("teqklist", teqklist);

                                jorow.Add("hljl", hljl);
                                jorow.Add("crl", crl);
                                jorow.Add("dg", dg);
                                jorow.Add("xsehl", xsehl);
                            }
                            jo.Add("dataSource", ja);
                            _json.Append(JsonHelper.SerializeObject(jo));
                            break;
                        case "ckbl_hlcf"://产科病历-护理出房
                            jo.Add("xm", (string)_grEnt.xm);
                            jo.Add("ry_bch", (string)ryEnt.ry_bch);
                            jo.Add("ry_zyh", (string)ryEnt.ry_zyh);
                            jo.Add("dataSource", ja);
                            _json.Append(JsonHelper.SerializeObject(jo));
                            break;
                        // Each zdid finds its newest visit record, whose jzid drives the report
                        // object, the active order count and the external report. Without a visit,
                        // an empty VisitRecord and an empty jzid are used.
                        case "ckbl_yszd"://产科病历-医生诊断
                            jo.Add("xm", (string)_grEnt.xm);
                            jo.Add("ry_bch", (string)ryEnt.ry_bch);
                            jo.Add("ry_zyh", (string)ryEnt.ry_zyh);
                            foreach (JObject jorow in ja)
                            {
                                string zdid = ((string)jorow["zdid"]).ToString();
                                List<Data2.VisitRecord> list_jzjl = DataAccess.bSjfybjjzjl.GetModelFilter(Czy.yhid, " and dyb='sj_ycf_ck_yszd' and dybid='" + zdid + "' and yhid='" + SqlText(Czy.yhid) + "' order by jzrq desc");
                                Data2.VisitRecord jzjlEnt = new Data2.VisitRecord();
                                string jzid = string.Empty;
                                string jzkh = string.Empty;
                                if (list_jzjl.Count > 0)
                                {
                                    jzjlEnt = list_jzjl[0];
                                    jzid = jzjlEnt.jzid;
                                }
                                jorow.Add("process", jzkh);
                                //绑定报告单
                                JObject jo_bgd = OrderRecordController.yzBgdObj(Czy, _grEnt, jzjlEnt, "jzid", jzid, jzjlEnt.jzkh);
                                jorow.Merge(jo_bgd);
                                object objgscount = JDBGeneral.DbHelper.GetSingle("select count(*) from " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.sj_fybj_yzjl where zt=0 and jzid='" + jzid + "'");
                                jorow.Add("bgdCount", objgscount==null ? "0" : objgscount.ToString());

                                //检查文本
                                JObject wybg = new JObject();
                                ExternalReportHandler wnet = new ExternalReportHandler(requst,Czy);
                                wybg = wnet.BuildExternalReportObject(_grEnt, jzjlEnt, jzid, jzjlEnt.jzkh);
                                jorow.Add("wybg", wybg);
                                jorow.Add("xm", (string)_grEnt.xm);
                            }
                            jo.Add("dataSource", ja);
                            _json.Append(JsonHelper.SerializeObject(jo));
                            break;
                        // Fetal findings per ccid are joined with '/', so two findings with tx 140
                        // and 145 give "140/145". ysqk is ysqk_q for "第二产程" and ysqk_h for any
                        // stage other than "第一产程". It is absent for the first stage or when there
                        // is no delivery record.
                        case "ckbl_ccjl"://产科病历-产程记录
                            jo.Add("xm", (string)_grEnt.xm);
                            jo.Add("ry_bch", (string)ryEnt.ry_bch);
                            jo.Add("ry_zyh", (string)ryEnt.ry_zyh);
                            foreach (JObject jorow in ja)
                            {
                                string ccid = ((string)jorow["ccid"]).ToString();
                                string ccmc= ((string)jorow["ccmc"]).ToString();
                                List<Data2.ExamSpecialItem> teqk = DataAccess.FetusConditionRepository.GetModelFilter(Czy.yhid, " and dyb='sj_ycf_ck_ccjl' and dybid='" + ccid + "'");
                                string tfw = string.Empty;
                                string tx = string.Empty;
                                string xl = string.Empty;
                                if (teqk.Count > 0)
                                {
                                    foreach (Data2.ExamSpecialItem teqkEnt in teqk)
                                    {
                                        tfw += teqkEnt.tfw + "/";
                                        tx += teqkEnt.tx + "/";
                                        xl += teqkEnt.xl + "/";
                                    }
                                }
                                jorow.Add("tfw", tfw.TrimEnd(new char[] { '/' }));
                                jorow.Add("tx", tx.TrimEnd(new char[] { '/' }));
                                jorow.Add("xl", xl.TrimEnd(new char[] { '/' }));
                                //孕妇情况
                                Data2.DeliveryRecord _fmdjEnt = DataAccess.bSjycfckfmdj.GetModel(Czy.yhid, ckid);
                                if (_fmdjEnt != null)
                                {
                                    if (ccmc == "第二产程")
                                    {
                                        jorow.Add("ysqk", _fmdjEnt.ysqk_q);
                                    }
                                    else if (ccmc!="第一产程")
                                    {
                                        jorow.Add("ysqk", _fmdjEnt.ysqk_h);
                                    }
                                }
                            }
                            jo.Add("dataSource", ja);
                            _json.Append(JsonHelper.SerializeObject(jo));
                            break;
                        // The first row gets the first-stage start and membrane fields and the
                        // second-stage start, plus the duration of each stage and the total.
                        case "ckbl_fmdj"://产科病历-分娩登记
                            JObject jo_fmdj = new JObject();
                            if (ja.Count > 0)
                            {
                                jo_fmdj = JObject.Parse(JsonHelper.SerializeObject(ja[0]));
                                List<Data2.LaborProgressEntity> ccjl = DataAccess.bSjycfckccjl.GetModelFilter(Czy.yhid, " and ckid='" + ckid + "' and ccmc='第一产程' order by kssj asc");
                                if (ccjl.Count > 0)
                                {
                                    jo_fmdj.Add("lcsj", ccjl[0].kssj);
                                    jo_fmdj.Add("tm", ccjl[0].tm);
                                    jo_fmdj.Add("tm_pmsj", ccjl[0].tm_pmsj);
                                    jo_fmdj.Add("tm_pmfs", ccjl[0].tm_pmfs);
                                }
                                ccjl = DataAccess.bSjycfckccjl.GetModelFilter(Czy.yhid, " and ckid='" + ckid + "' and ccmc='第二产程' order by kssj asc");
                                if (ccjl.Count > 0)
                                {
                                    jo_fmdj.Add("kqsj", ccjl[0].kssj);
                                }
                                //计算各产程的耗时
                                ccjl = DataAccess.bSjycfckccjl.GetModelFilter(Czy.yhid, " and ckid='" + ckid + "' order by kssj asc");
                                DateTime ccs1=eroStandComm.DefaultValue.DefaultValueForNullDate;
                                DateTime ccs2 = eroStandComm.DefaultValue.DefaultValueForNullDate;
                                DateTime ccs3 = eroStandComm.DefaultValue.DefaultValueForNullDate;
                                DateTime ccs4 = eroStandComm.DefaultValue.DefaultValueForNullDate;
                                DateTime ccs5 = eroStandComm.DefaultValue.DefaultValueForNullDate;
                                int ii = 0;
                                // Records come sorted by kssj, so the first record of each stage
                                // gives its start. ccs5 is set only when the very last record
                                // belongs to "第四产程".
                                foreach (Data2.LaborProgressEntity ccEnt in ccjl)
                                {
                                    if (ccEnt.ccmc == "第一产程")
                                    {
                                        if (ccs1 == eroStandComm.DefaultValue.DefaultValueForNullDate)
                                        {
                                            ccs1 = ccEnt.kssj;
                                        }
                                    }
                                    else if (ccEnt.ccmc == "第二产程")
                                    {
                                        if (ccs2 == eroStandComm.DefaultValue.DefaultValueForNullDate)
                                        {
                                            ccs2 = ccEnt.kssj;
                                        }
                                    }
                                    else if (ccEnt.ccmc == "第三产程")
                                    {
                                        if (ccs3 == eroStandComm.DefaultValue.DefaultValueForNullDate)
                                        {
                                            ccs3 = ccEnt.kssj;
                                        }
                                    }
                                    else if (ccEnt.ccmc == "第四产程")
                                    {
                                        if (ccs4 == eroStandComm.DefaultValue.DefaultValueForNullDate)
                                        {
                                            ccs4 = ccEnt.kssj;
                                        }
                                        if (ii == ccjl.Count - 1)
                                        {
                                            ccs5 = ccEnt.kssj;
                                        }
                                    }
                                    ii += 1;
                                }
                                // Each duration is the gap between two successive stage starts, in
                                // whole minutes shown as hours and minutes: 135 minutes gives
                                // "2时15分", and 120 gives "2时". A missing start skips that stage,
                                // and zcc sums only the stages that could be measured.
                                int totalmniute = 0;
                                if (ccs1 != eroStandComm.DefaultValue.DefaultValueForNullDate && ccs2 != eroStandComm.DefaultValue.DefaultValueForNullDate)
                                {
                                    TimeSpan ts = ccs2.Subtract(ccs1);
                                    int minutes = (int)ts.TotalMinutes;
                                    totalmniute += minutes;
                                    int p = minutes / 60;
                                    int q = minutes % 60;
                                    if (minutes % 60 == 0)
                                    {
                                        jo_fmdj.Add("cc1", (p.ToString() + "时"));
                                    }
                                    else
                                    {
                                        jo_fmdj.Add("cc1", (p.ToString() + "时" + q.ToString("0") + "分"));
                                    }
                                }
                                if (ccs2 != eroStandComm.DefaultValue.DefaultValueForNullDate && ccs3 != eroStandComm.DefaultValue.DefaultValueForNullDate)
                                {
                                    TimeSpan ts = ccs3.Subtract(ccs2);
                                    int minutes = (int)ts.TotalMinutes;
                                    totalmniute += minutes;
                                    int p = minutes / 60;
                                    int q = minutes % 60;
                                    if (minutes % 60 == 0)
                                    {
                                        jo_fmdj.Add("cc2", (p.ToString() + "时"));
                                    }
                                    else
                                    {
                                        jo_fmdj.Add("cc2", (p.ToString() + "时" + q.ToString("0") + "分"));
                                    }
                                }
                                if (ccs3 != eroStandComm.DefaultValue.DefaultValueForNullDate && ccs4 != eroStandComm.DefaultValue.DefaultValueForNullDate)
                                {
                                    TimeSpan ts = ccs4.Subtract(ccs3);
                                    int minutes = (int)ts.TotalMinutes;
                                    totalmniute += minutes;
                                    int p = minutes / 60;
                                    int q = minutes % 60;
                                    if (minutes % 60 == 0)
                                    {
                                        jo_fmdj.Add("cc3", (p.ToString() + "时"));
                                    }
                                    else
                                    {
                                        jo_fmdj.Add("cc3", (p.ToString() + "时" + q.ToString("0") + "分"));
                                    }
                                }
                                if (ccs4 != eroStandComm.DefaultValue.DefaultValueForNullDate && ccs5 != eroStandComm.DefaultValue.DefaultValueForNullDate)
                                {
                                    TimeSpan ts = ccs5.Subtract(ccs4);
                                    int minutes = (int)ts.TotalMinutes;
                                    totalmniute += minutes;
                                    int p = minutes / 60;
                                    int q = minutes % 60;
                                    if (minutes % 60 == 0)
                                    {
                                        jo_fmdj.Add("cc4", (p.ToString() + "时"));
                                    }
                                    else
                                    {
                                        jo_fmdj.Add("cc4", (p.ToString() + "时" + q.ToString("0") + "分"));
                                    }
                                }
                                //总产程时间
                                int totalh = totalmniute / 60;
                                // With no measurable stage, totalmniute is 0 and zcc is "0时".
                                int totalhm = totalmniute % 60;
                                if (totalmniute % 60 == 0)
                                {
                                    jo_fmdj.Add("zcc", (totalh.ToString() + "时"));
                                }
                                else
                                {
                                    jo_fmdj.Add("zcc", (totalh.ToString() + "时" + totalhm.ToString("0") + "分"));
                                }
                            }
                            // Newborns are listed in tc order. Each gets its scores in pfsj order
                            // and copies of the delivery fields from jo_fmdj.
                            JArray xse = new JArray();
                            List<Data2.NewbornRecord> listxse = DataAccess.bSjycfckxsedj.GetModelFilter(Czy.yhid, " and ckid='" + ckid + "' order by tc asc");
                            if (listxse.Count > 0)
                            {
                                xse = JArray.Parse(JsonHelper.SerializeObject(listxse));
                                //遍历新生儿的评分
                                foreach(JObject joxse in xse)
                                {
                                    string etid = ((string)joxse["etid"]).ToString();
                                    JArray _aspflist = new JArray();
                                    List<Data2.NewbornAssessment> listaspflist = DataAccess.bSjycfckxsedjaspf.GetModelFilter(
                                        Czy.yhid, " and etid='" + etid + "' order by pfsj asc");
                                    _aspflist = JArray.Parse(JsonHelper.SerializeObject(listaspflist));
                                    joxse.Add("aspflist",_aspflist);

                                    joxse.Add("jsys", jo_fmdj["jsys"]);
                                    joxse.Add("zdys", jo_fmdj["zdys"]);
                                    joxse.Add("mq_xm", jo_fmdj["xm"]);
                                    joxse.Add("ry_zyh", jo_fmdj["ry_zyh"]);
                                    joxse.Add("ry_bch", jo_fmdj["ry_bch"]);
                                    joxse.Add("fmfs", jo_fmdj["fmfs"]);
                                    joxse.Add("ysqk_q", jo_fmdj["ysqk_q"]);
                                    joxse.Add("ysqk_q_liang", jo_fmdj["ysqk_q_liang"]);
                                    joxse.Add("ycs_yc", jo_fmdj["ycs_yc"]);
                                    joxse.Add("ycs_cc", jo_fmdj["ycs_cc"]);
                                    joxse.Add("gwys", jo_fmdj["gwys"]);
                                    joxse.Add("ts", jo_fmdj["ts"]);
                                }
                            }
                            jo_fmdj.Add("xselist", xse);

                            jo.Add("fmdj", jo_fmdj);
                            jo.Add("xsedj", xse);
                            _json.Append(JsonHelper.SerializeObject(jo));
                            break;
                        // Each fsid gets this admission's newborn visit rows, joined to newborn
                        // name and sex. The rows go under cffs, and ycfbh carries the admission
                        // number.
                        case "ckbl_chfs"://产后病历-产后访视
                            foreach (JObject row in ja)
                            {
                                row.Add("xm", (string)_grEnt.xm);
                                string fsid = ((string)row["fsid"]).ToString();
                                dt = JDBGeneral.DbHelper.Query("select xsedj.xm,xsedj.xb,chfs.* from " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.sj_et_xse_chfs chfs inner join " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_ck_xsedj xsedj on chfs.etid=xsedj.etid where xsedj.zt=0 and chfs.zt=0  and chfs.mq_fsid='" + fsid + "' and chfs.mq_ckid='" + ryEnt.ckid + "'").Tables[0];
                                JArray xsefs = new JArray();
                                if (dt.Rows.Count > 0)
                                {
                                    xsefs = JArray.Parse(JsonHelper.SerializeObject(dt));
                                }
                                row.Add("xsefs", xsefs);
                            }
                            jo.Add("cffs", ja);
                            jo.Add("xm", (string)_grEnt.xm);
                            jo.Add("ycfbh", (string)ryEnt.ry_zyh);
                            _json.Append(JsonHelper.SerializeObject(jo));
                            break;
                        // Each hcid gets the first record of each of its three checklist parts, or
                        // an empty object for a part that has none.
                        case "ckbl_sshcd"://手术核查单
                            foreach (JObject row in ja)
                            {
                                JObject _mzhcd = new JObject();
                                JObject  _sqhcd= new JObject();
                                JObject _shhcd = new JObject();
                                List<Data2.sj_ycf_ck_sshcd_mz> mzlist = DataAccess.bSjycfcksshcdmz.GetModelFilter(Czy.yhid, " and hcid='" + (string)row["hcid"]?.ToString() + "'");
                                List<Data2.sj_ycf_ck_sshcd_sq> sqlist = DataAccess.bSjycfcksshcdsq.GetModelFilter(Czy.yhid, " and hcid='" + (string)row["hcid"]?.ToString() + "'");
                                List<Data2.sj_ycf_ck_sshcd_sh> shlist = DataAccess.bSjycfcksshcdsh.GetModelFilter(Czy.yhid, " and hcid='" + (string)row["hcid"]?.ToString() + "'");
                                if (mzlist.Count > 0)
                                {
                                    _mzhcd = JObject.Parse(JsonHelper.SerializeObject(mzlist[0]));
                                }
                                if (sqlist.Count > 0)
                                {
                                    _sqhcd = JObject.Parse(JsonHelper.SerializeObject(sqlist[0]));
                                }
                                if (shlist.Count > 0)
                                {
                                    _shhcd = JObject.Parse(JsonHelper.SerializeObject(shlist[0]));
                                }
                                row.Add("mzhcd", _mzhcd);
                                row.Add("sqhcd", _sqhcd);
                                row.Add("shhcd", _shhcd);
                            }
                            jo.Add("xm", (string)_grEnt.xm);
                            jo.Add("ry_bch", (string)ryEnt.ry_bch);
                            jo.Add("ry_zyh", (string)ryEnt.ry_zyh);
                            jo.Add("dataSource", ja);
                            _json.Append(JsonHelper.SerializeObject(jo));
                            break;
                        // One entry per hlsj day row. A day is typed "入院" or "分娩" when its text
                        // equals the admission or delivery date as yyyy-MM-dd. Day counts come
                        // from the "day" mode of GetYzNlYl, counted from admission, and, when fmdj
                        // is set, also from delivery on days at or after fmrq.
                        case "ckbl_twt":// 体温单
                            string allergyHistory = string.Empty;
                            List<Data2.AllergyRecord> list_gms = DataAccess.SelectionRecordRepository.GetModelFilter(Czy.yhid, " and yhid='" + ryEnt.yhid + "' and grid='" + ryEnt.grid + "'");
                            foreach (Data2.AllergyRecord _gmEnt in list_gms)
                            {
                                allergyHistory += _gmEnt.mc + ";";
                            }
                            foreach (JObject row in ja)
                            {
                                JObject peritivaldata = new JObject();
                                peritivaldata.Add("date", row["hlsj"]);
                                string dayType = (row["hlsj"].ToString() == ryEnt.ryrq.ToString("yyyy-MM-dd")) ? "入院" : (row["hlsj"].ToString() == ryEnt.fmrq.ToString("yyyy-MM-dd") ? "分娩" : "");
                                string typetime = dayType == "入院" ? ryEnt.ryrq.ToString("HH:mm") : (dayType == "分娩" ? ryEnt.fmrq.ToString("HH:mm") : "");
                                peritivaldata.Add("type", dayType);
                                peritivaldata.Add("typeTime", typetime);
                                string day = string.Empty;
                                int nl1 = 0;
                                string yl1 = string.Empty;
                                JGeneral.JString.GetYzNlYl("day",ryEnt.ryrq, System.Convert.ToDateTime((object)row["hlsj"]), out day, out nl1, out yl1);
                                peritivaldata.Add("day",day);
                                string dayAfterOperation = string.Empty;
                                if (ryEnt.fmdj)
                                {
                                    if (DateTime.Compare(System.Convert.ToDateTime((object)row["hlsj"]), ryEnt.fmrq) > -1)
                                    {
                                        JGeneral.JString.GetYzNlYl("day",ryEnt.fmrq, System.Convert.ToDateTime((object)row["hlsj"]), out day, out nl1, out yl1);
                                        dayAfterOperation = day;
                                    }
                                }
                                peritivaldata.Add("dayAfterOperation", dayAfterOperation);
                                List<Data2.NursingRecordEntity> list_hl = DataAccess.NursingRecordRepository.GetModelFilter(Czy.yhid, " and hlsj>='" + row["hlsj"]?.ToString() + "' and hlsj<'" + System.Convert.ToDateTime((object)row["hlsj"]).AddDays(1) + "' and ckid='" + ryEnt.ckid + "'");
                                string bloodPressureAm = string.Empty;
                                string bloodPressurePm = string.Empty;
                                JArray timeInterval = new JArray();
                                // painScore is the day's highest tt_pgzf, or the admission's
                                // tt_fxpg_zf when the day has none. The same value goes on every
                                // time point of that day.
                                object objtt = JDBGeneral.DbHelper.GetSingle("select top 1 tt_pgzf from " + JDBGeneral.DbHelper.FreeServiceDatabase +
                                    ".dbo.sj_ycf_ck_pgb_tt where tt_pgrq>='" + row["hlsj"]?.ToString() + "' and tt_pgrq<'" + System.Convert.ToDateTime((object)row["hlsj"]).AddDays(1) + "' and ckid='" + ryEnt.ckid + "' order by tt_pgzf desc");
                                int painScore = ryEnt.tt_fxpg_zf;
                                if (objtt != null)
                                {
                                    painScore = Convert.ToInt32(objtt);
                                }
                                // The morning and afternoon blood pressures each take the first
                                // record in that half of the day, split at 12:00, in which neither
                                // reading equals DefaultValueForDecimal. Each is written in whole
                                // numbers, such as "120/80".
                                foreach (Data2.NursingRecordEntity _hlEnt in list_hl)
                                {
                                    if (_hlEnt.hlsj.Hour < 12 && String.IsNullOrEmpty(bloodPressureAm)
                                        && _hlEnt.xy1 != eroStandComm.DefaultValue.DefaultValueForDecimal
                                        && _hlEnt.xy2 != eroStandComm.DefaultValue.DefaultValueForDecimal)
                                    {
                                        bloodPressureAm = _hlEnt.xy1.ToString("0") + "/" + _hlEnt.xy2.ToString("0");
                                    }
                                    else if (_hlEnt.hlsj.Hour >= 12 && String.IsNullOrEmpty(bloodPressurePm)
                                        && _hlEnt.xy1 != eroStandComm.DefaultValue.DefaultValueForDecimal
                                        && _hlEnt.xy2 != eroStandComm.DefaultValue.DefaultValueForDecimal)
                                    {
                                        bloodPressurePm = _hlEnt.xy1.ToString("0") + "/" + _hlEnt.xy2.ToString("0");
                                    }
                                    JObject _timeInterval = new JObject();
                                    _timeInterval.Add("time", _hlEnt.hlsj.ToString("HH:mm"));
                                    _timeInterval.Add("breath", _hlEnt.tz_hx);
                                    _timeInterval.Add("pulse", _hlEnt.tz_mb);
                                    _timeInterval.Add("temperature", _hlEnt.tz_tw);
                                    _timeInterval.Add("painScore", painScore);
                                    timeInterval.Add(_timeInterval);
                                }
                                // Day totals of stool count, urine, intake, and output (cl_wy plus
                                // cl_yl_z plus cl_yl_y) over active nursing and intake rows. SUM
                                // over no rows yields DBNull, which becomes an empty string.
                                DataTable out_dt = JDBGeneral.DbHelper.Query("select SUM(ISNULL(cl_db,0)) as stoolFrequency,sum(isnull(cl_ny,0)) as urineOutput,sum(isnull(rl_liang,0)) as input,SUM(ISNULL(cl_wy,0))+SUM(ISNULL(cl_yl_z,0))+SUM(ISNULL(cl_yl_y,0)) as output from " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_ck_hljl hljl inner join " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_ck_hljl_crl crl on hljl.hlid=crl.hlid where hljl.zt=0 and crl.zt=0 and hljl.ckid='"+ryEnt.ckid+"' and hljl.hlsj>='" + row["hlsj"]?.ToString() + "' and hljl.hlsj<'" + System.Convert.ToDateTime((object)row["hlsj"]).AddDays(1) + "'").Tables[0];
                                string stoolFrequency = string.Empty;
                                string urineOutput = string.Empty;
                                string input = string.Empty;
                                string output = string.Empty;
                                if (out_dt.Rows.Count > 0)
                                {
                                    stoolFrequency = out_dt.Rows[0]["stoolFrequency"].ToString();
                                    urineOutput = out_dt.Rows[0]["urineOutput"].ToString();
                                    input = out_dt.Rows[0]["input"].ToString();
                                    output = out_dt.Rows[0]["output"].ToString();
                                }
                                peritivaldata.Add("stoolFrequency", stoolFrequency);
                                peritivaldata.Add("bloodPressureAm", bloodPressureAm);
                                peritivaldata.Add("bloodPressurePm", bloodPressurePm);
                                peritivaldata.Add("urineOutput", urineOutput);
                                peritivaldata.Add("input", input);
                                peritivaldata.Add("output", output);
                                peritivaldata.Add("high", JGeneral.JString.DefulteValue(ryEnt.tgcl_sc));
                                peritivaldata.Add("weight", JGeneral.JString.DefulteValue(ryEnt.tgcl_tz));
                                peritivaldata.Add("allergyHistory", allergyHistory.TrimEnd(new char[] { ';' }));
                                peritivaldata.Add("timeInterval", timeInterval);
                                gwja.Add(peritivaldata);
                            }
                            // Header: unit name, "G" plus ycs_yc and "P" plus ycs_cc (for example
                            // "G2P1"), ucTime, age text, sex, department, bed, admission number
                            // and admission date.
                            jo.Add("hospitalName", (String)_dwEnt.mc);
                            jo.Add("ycc", "G" + (int)_grEnt.ycs_yc + "P" + (int)_grEnt.ycs_cc);
                            jo.Add("ucTime", ucTime);
                            jo.Add("name", (string)_grEnt.xm);
                            jo.Add("age", csrq);
                            jo.Add("sex", (string)_grEnt.xb);
                            jo.Add("department", (string)ryEnt.ryksmc);
                            jo.Add("bed", (string)ryEnt.ry_bch);
                            jo.Add("medicalNo", (string)ryEnt.ry_zyh);
                            jo.Add("beHospitalizedDate", ryEnt.ryrq);
                            jo.Add("dataSource", gwja);
                            _json.Append(JsonHelper.SerializeObject(jo));
                            break;
                        // Base rows are labour records. ccs is the first row's inspectTime, and
                        // each row's hour is its offset from ccs in whole hours, truncated toward
                        // zero.
                        case "ckbl_cct"://产程图
                            JArray cctjarray = new JArray();
                            string strProc = string.Empty;
                            DateTime ccs = eroStandComm.DefaultValue.DefaultValueForNullDate;
                            DateTime fmrqTime = eroStandComm.DefaultValue.DefaultValueForNullDate;
                            if (ja.Count > 0)
                            {
                                foreach (JObject row in ja)
                                {
                                    if (ccs == eroStandComm.DefaultValue.DefaultValueForNullDate)
                                    {
                                        ccs = System.Convert.ToDateTime((object)row["inspectTime"]);
                                    }
                                    int inspectTime = (int)(System.Convert.ToDateTime((object)row["inspectTime"]) - ccs).TotalHours;
                                    row.Add("hour", inspectTime);
                                    List<Data2.ExamSpecialItem> teqk = DataAccess.FetusConditionRepository.GetModelFilter(Czy.yhid, " and dyb='sj_ycf_ck_ccjl' and dybid='" + (string)row["ccid"]?.ToString() + "'");
                                    string fetalHeart = string.Empty;
                                    foreach (Data2.ExamSpecialItem teqkEnt in teqk)
                                    {
                                        if (!string.IsNullOrEmpty(teqkEnt.tx))
                                        {
                                            fetalHeart += teqkEnt.tx + ";";
                                        }
                                    }
                                    row.Add("fetalHeart", fetalHeart.TrimEnd(new char[] { ';' }));
                                    // fmrqTime ends up as the last row's inspectTime.
                                    fmrqTime= System.Convert.ToDateTime((object)row["inspectTime"]);
                                }
                                //查诊疗记录中的数据
                                StringBuilder sbsql = new StringBuilder();
                                // Nursing records from ucTime up to ccs become earlier points with
                                // negative hours; one 90 minutes before ccs gets -1.
                                sbsql.Append("select hljl.hlid,hljl.hlsj as inspectTime,hljl.gkkd as gjkd,hljl.gg as ttxj,hljl.xy1 as systolicPressure,hljl.xy2 as diastolicPressure,hljl.gsjxsj as contractionsTime,hljl.gscxsj as contractionsTimes,hljl.hlxg as processRecord,hljl.hlhs as autograph from ");
                                sbsql.Append(JDBGeneral.DbHelper.FreeServiceDatabase);
                                sbsql.Append(".dbo.sj_ycf_ck_hljl hljl where ckid='" + ryEnt.ckid + "' and hlsj >= '" + ucTime + "' and hlsj<'" + ccs.ToString() + "' and zt = 0 ");
                                sbsql.Append(" order by hlsj asc");
                                DataTable dt_hljl = JDBGeneral.DbHelper.Query(sbsql.ToString()).Tables[0];
                                dt_hljl.Dispose();
                                if (dt_hljl.Rows.Count > 0)
                                {
                                    cctjarray= JArray.Parse(JsonHelper.SerializeObject(dt_hljl));
                                    foreach (JObject row in cctjarray)
                                    {
                                        int inspectTime = (int)(System.Convert.ToDateTime((object)row["inspectTime"]) - ccs).TotalHours;
                                        row.Add("hour", inspectTime);
                                        List<Data2.ExamSpecialItem> teqk = DataAccess.FetusConditionRepository.GetModelFilter(Czy.yhid, " and dyb='sj_ycf_ck_hljl' and dybid='" + (string)row["hlid"]?.ToString() + "'");
                                        string fetalHeart = string.Empty;
                                        foreach (Data2.ExamSpecialItem teqkEnt in teqk)
                                        {
                                            if (!string.IsNullOrEmpty(teqkEnt.tx))
                                            {
                                                fetalHeart += teqkEnt.tx + ";";
                                            }
                                        }
                                        row.Add("fetalHeart", fetalHeart.TrimEnd(new char[] { ';' }));
                                    }
                                }
                                // By default, JArray.Merge appends the labour rows after the
                                // nursing rows.
                                cctjarray.Merge(ja);
                                // totalProc is fmrqTime minus ucTime in whole hours plus the
                                // remaining minutes, so 200 minutes gives "3时20分".
                                int t1 = (int)(fmrqTime - System.Convert.ToDateTime(ucTime)).TotalHours;
                                int tt1 = (int)(fmrqTime - System.Convert.ToDateTime(ucTime)).TotalMinutes;
                                int t2 = tt1 - t1 * 60;
                                strProc = t1 + "时" + t2 + "分";
                            }
                            jo.Add("name", (string)_grEnt.xm);
                            jo.Add("totalProc", strProc);
                            jo.Add("hospitalName", (String)_dwEnt.mc);
                            jo.Add("ycc", "G" + (int)_grEnt.ycs_yc + "P" + (int)_grEnt.ycs_cc);
                            jo.Add("ucTime", ucTime);
                            jo.Add("age", csrq);
                            jo.Add("sex", (string)_grEnt.xb);
                            jo.Add("department", (string)ryEnt.ryksmc);
                            jo.Add("bed", (string)ryEnt.ry_bch);
                            jo.Add("medicalNo", (string)ryEnt.ry_zyh);
                            jo.Add("beHospitalizedDate", ryEnt.ryrq);
                            jo.Add("dataSource", cctjarray);
                            _json.Append(JsonHelper.SerializeObject(jo));
                            break;
                        // Any other type returns the procedure rows with the name, bed and
                        // admission number.
                        default:
                            jo.Add("xm", (string)_grEnt.xm);
                            jo.Add("ry_bch", (string)ryEnt.ry_bch);
                            jo.Add("ry_zyh", (string)ryEnt.ry_zyh);
                            jo.Add("dataSource", ja);
                            _json.Append(JsonHelper.SerializeObject(jo));
                            break;
                    }

                    dt.Dispose();
                    strCode = JGeneral.StatusCode._200;
                    strMsg = "数据获取成功";
                }
                else
                {
                    // Without an admission record for ckid, strCode stays _400.
                    strMsg = "没有找到门诊病历";
                }
            }
            catch (Exception ex)
            {
                strMsg = JGeneral.JString.ReplaceAll(ex.Message.ToString());
            }
            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
        }

        /// <summary>
        /// 播放语音提醒
        /// </summary>
        /// <returns></returns>
        public string ckblPlay()
        {
            // Builds a spoken summary for ckid from its view row: name, age, admission date and
            // diagnosis. Next come delivery details when fmdj is set, or days in hospital
            // otherwise. Then each optional column that is neither DBNull nor empty is added, and
            // finally bqzd from the diagnosis with the latest zdrq.
            try
            {
                JObject jo = new JObject();
                string ckid = requst["ckid"];
                string gwys = requst["gwys"];
                string gwtopcolor = requst["gwtopcolor"];
                Data2.AdmissionRecord _ryEnt = DataAccess.AdmissionRecordLogic.GetModel(Czy.yhid, ckid);
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                if (_ryEnt != null)
                {
                    DataTable dt=JDBGeneral.DbHelper.Query("select * from " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.vw_ycf_ckgzt_hs where ckid='"+_ryEnt.ckid+"'").Tables[0];
                    if (dt.Rows.Count > 0)
                    {
                        DataRow row = dt.Rows[0];
                        sb.Append(" 病人" + row["xm"]?.ToString());
                        sb.Append(",年龄" + row["sznl"]?.ToString());
                        sb.Append(",于" + Convert.ToDateTime(row["ryrq"]).ToString("yyyy年MM月dd日") + "因" + row["ry_zd"]?.ToString() + "入院");
                        if (_ryEnt.fmdj)
                        {
                            sb.Append("," + row["fmsj"]?.ToString() + "(孕" + row["fmyz"]?.ToString() + "周)经" + row["fmfs"]?.ToString() + "(" + row["ts"]?.ToString() + ")。");
                        }
                        else
                        {
                            sb.Append(",已入院" + row["ryts"]?.ToString() + "天");
                        }
                        if (!(row["gwys"] is DBNull))
                        {
                            if (!string.IsNullOrEmpty(row["gwys"].ToString()))
                            {
                                sb.Append(",高危情况：" + row["gwys"]?.ToString());
                            }
                        }
                        if (!(row["wjqk_zz"] is DBNull))
                        {
                            if (!string.IsNullOrEmpty(row["wjqk_zz"].ToString()))
                            {
                                sb.Append(",分娩时因" + row["wjqk_zz"]?.ToString() + "出现" + row["wjqk"]?.ToString() + "情况。");
                            }
                        }
                        if (!(row["gmpq"] is DBNull))
                        {
                            if (!string.IsNullOrEmpty(row["gmpq"].ToString()))
                            {
                                sb.Append("肛门" + row["gmpq"]?.ToString() + "排气；");
                            }
                        }
                        if (!(row["jsqk"] is DBNull))
                        {
                            if (!string.IsNullOrEmpty(row["jsqk"].ToString()))
                            {
                                sb.Append("进食情况" + row["jsqk"]?.ToString() + "；");
                            }
                        }
                        if (!(row["zl_fxpg_dj"] is DBNull))
                        {
                            if (!string.IsNullOrEmpty(row["zl_fxpg_dj"].ToString()))
                            {
                                sb.Append("自理" + row["zl_fxpg_dj"]?.ToString() + "；");
                            }
                        }
                        if (!(row["dd_fxpg_dj"] is DBNull))
                        {
                            if (!string.IsNullOrEmpty(row["dd_fxpg_dj"].ToString()))
                            {
                                sb.Append("跌倒" + row["dd_fxpg_dj"]?.ToString() + "；");
                            }
                        }
                        if (!(row["yc_fxpg_dj"] is DBNull))
                        {
                            if (!string.IsNullOrEmpty(row["yc_fxpg_dj"].ToString()))
                            {
                                sb.Append("压疮" + row["yc_fxpg_dj"]?.ToString() + "；");
                            }
                        }
                        List<Data2.DoctorDiagnosis> listyszd = DataAccess.bSjycfckyszd.GetModelFilter(Czy.yhid, " and ckid='" + _ryEnt.ckid + "' order by zdrq desc");
                        if (listyszd.Count > 0)
                        {
                            sb.Append("末次诊断：" + listyszd[0].bqzd);
                        }
                    }
                }
                jo.Add("msg", sb.ToString());
                strMsg = "数据获取完成";
                strCode = JGeneral.StatusCode._200;
                _json.Append(JsonHelper.SerializeObject(jo));
            }
            catch (Exception ex)
            {
                strMsg = JGeneral.JString.ReplaceAll(ex.Message.ToString());
            }
            // An admission with no view row still returns success, with an empty msg.
            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().Trim(new char[] { ',' }));

        }

        /// <summary>
        /// 重症住院登记表检索
        /// </summary>
        /// <returns></returns>
        public string ckzyDjbSearch()
        {
            // Only datatype "crydjb" loads data; any other value returns an empty grid with status
            // _200.
            try
            {
                JArray ja_json = new JArray();
                string type = requst["datatype"];
                if (type == "crydjb")
                {
                    ja_json = crydjbLoad();
                }
                strCode = JGeneral.StatusCode._200;
                strMsg = "数据获取成功";
                _json.Append(JGeneral.JString.JarrayToDataGrid(ja_json));
            }
            catch (Exception ex)
            {
                strMsg = JGeneral.JString.ReplaceAll(ex.Message.ToString());
            }
            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
        }

        /// <summary>
        /// 入院登记表
        /// </summary>
        /// <returns></returns>
        private JArray crydjbLoad()
        {
            // Lists admissions from vw_ycf_ck_crydjb for the operator's unit and a department
            // (request ryksid, or the operator's), ascending by ryrq. Date filters arrive as
            // "start,end": the start is inclusive from its date and the end exclusive at the next
            // day. Each side goes through GMTToLocal and yyyy-MM-dd, and either side may be empty,
            // as in ",end".
            JArray ja_json =new JArray();
            StringBuilder sbwhere = new StringBuilder();
            string ryksid = string.IsNullOrEmpty(requst["ryksid"]) ? Czy.ksid : requst["ryksid"];
            sbwhere.Append(" and yhid='" + Czy.yhid + "' and dwid='" + Czy.dwid + "' and ryksid='" + SqlText(ryksid) + "'");
            if (!string.IsNullOrEmpty(requst["ryrq"]))
            {
                // Split always returns at least one element, so the first test always passes; a
                // value without a comma sets only the start.
                string ryrq1 = requst["ryrq"].Split(',').Length>0?requst["ryrq"].Split(',')[0]:"";
                string ryrq2= requst["ryrq"].Split(',').Length > 1 ? requst["ryrq"].Split(',')[1] : "";
                if (!string.IsNullOrEmpty(ryrq1))
                {
                    sbwhere.Append(" and ryrq>='" + JGeneral.JString.GMTToLocal(ryrq1).ToString("yyyy-MM-dd")+"'");
                }
                if (!string.IsNullOrEmpty(ryrq2))
                {
                    sbwhere.Append(" and ryrq<'" + JGeneral.JString.GMTToLocal(ryrq2).AddDays(1).ToString("yyyy-MM-dd") + "'");
                }
            }
            if (!string.IsNullOrEmpty(requst["cy_rq"]))
            {
                string cyrq1 = requst["cy_rq"].Split(',').Length > 0 ? requst["cy_rq"].Split(',')[0] : "";
                string cyrq2 = requst["cy_rq"].Split(',').Length > 1 ? requst["cy_rq"].Split(',')[1] : "";
                if (!string.IsNullOrEmpty(cyrq1))
                {
                    sbwhere.Append(" and cy_rq>='" + JGeneral.JString.GMTToLocal(cyrq1).ToString("yyyy-MM-dd") + "'");
                }
                if (!string.IsNullOrEmpty(cyrq2))
                {
                    sbwhere.Append(" and cy_rq<'" + JGeneral.JString.GMTToLocal(cyrq2).AddDays(1).ToString("yyyy-MM-dd") + "'");
                }
            }
            // "1=1" lets every appended condition begin with " and ".
            string sql = "select * from " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.vw_ycf_ck_crydjb where 1=1 " + sbwhere.ToString()
                + " order by ryrq asc";
            DataTable dt = JDBGeneral.DbHelper.Query(sql).Tables[0];
            dt.Dispose();
            if (dt.Rows.Count > 0)
            {
                ja_json =JArray.Parse(JsonHelper.SerializeObject(dt));
            }
            return ja_json;
        }
    }
}
