/*
 * Handles medical order records (yzjl) for one web request: each instance binds an HttpRequest and
 * an operator (Czy), and its public methods read request values, check unit, owner and
 * process-state rules, build statements through the b* business classes, and return
 * JString.CallBackCode built from the shared strCode, strMsg and _json fields. Write paths collect
 * statements into an ArrayList run by one DbHelper.ExecuteSqlTran call, then run the matching log
 * statements (ListRz) on a started Task whose errors go to bRzexcption. Print and grid methods
 * reshape query rows into JObject/JArray payloads. Because the status fields and _json live on the
 * instance, a second call on the same instance appends to the earlier payload and starts from the
 * earlier status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using JGeneral;
using System.Collections;
using System.Data;
using JDBGeneral;
using System.Web;
using DataAccess;
using Data2;
using AppPhoto;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AppOpenIFS;

namespace AppYcf
{
    public class OrderRecordController
    {
        /// <summary>
        /// Operator context: its yhid scopes every lookup, dwid, ryid and ksid drive the ownership
        /// checks, and xm/ryid are stamped into lrr, lrrid, zxys and similar fields.
        /// </summary>
        loginCzy Czy;
        HttpRequest requst;
        /// <summary>
        /// Response status and message. strCode starts at _400 and is set to _200 only on success
        /// branches, and AppCheckOperator may also write both through ref, so a failed permission
        /// check returns whatever it set.
        /// </summary>
        string strCode = string.Empty, strMsg = string.Empty;
        /// <summary>
        /// Payload text appended by the read methods; every return passes it through TrimEnd(',')
        /// before handing it to JString.CallBackCode.
        /// </summary>
        StringBuilder _json = new StringBuilder();
        /// <summary>
        /// A non-null _Czy is cast to loginCzy, so any other type throws InvalidCastException here;
        /// with null, the operator is loaded from the czyid and czy_ksid request values instead.
        /// </summary>
        public OrderRecordController(HttpRequest res, object _Czy)
        {
            requst = res;
            // Defaulting to _400 makes every path that never reaches a success assignment,
            // including caught exceptions, report failure.
            strCode = StatusCode._400;
            strMsg = string.Empty;
            if (_Czy != null)
            {
                Czy = (loginCzy)_Czy;
            }
            else
            {
                Czy = bLoginCzy.LoadCzy(requst["czyid"], requst["czy_ksid"]);
            }
        }

        /// <summary>
        /// 医嘱保存，
        /// 第一步new出一个医嘱信息集合
        /// 根据单号(yzdh)是否为0来判断这条数据是修改还是新增
        /// 第二步执行save操作
        /// </summary>
        /// <param name="jzid">就诊id</param>
        /// <param name="jzdh">就诊单号</param>
        /// <param name="yzJson">手工选择的医嘱信息</param>
        /// <param name="_yz_zxsj">自定义执行时间</param>
        /// <returns></returns>
        public List<OrderRecord> yzjlSave(string jzid, string jzdh, string yzJson, string _yz_zxsj, out List<OrderRecord> yzjlRzlist)
        {
            // Receives each existing record that passes the edit rule below; it holds the same
            // object that the following lines then update, not a separate copy.
            yzjlRzlist = new List<OrderRecord>();
            var yzjlList = new List<OrderRecord>();
            // Each parsed item carries key (sjid of an existing record, if any), yzid (catalog
            // entry), sl, free and an optional yz_zxsj string.
            List<yzJson> yzlist = JsonHelper.DeserializeJsonToList<yzJson>(yzJson);
            // Seed for new order numbers: jzdh with "00" appended, e.g. jzdh "2301" gives 230100,
            // and the increment before first use makes the first new yzdh 230101; a non-numeric
            // jzdh makes Convert throw here.
            long _jzdh = Convert.ToInt64(jzdh + "00");
            // When the visit already has records, the numeric maximum of their yzdh replaces the
            // seed, so new numbers continue from it, e.g. a stored maximum of 230103 makes the
            // next new record 230104.
            object _obj = DbHelper.GetSingle("select MAX(CONVERT(bigint,yzdh)) as num from " + DbHelper.FreeServiceDatabase + ".dbo.sj_fybj_yzjl where jzid='" + SqlValue(jzid) + "'");
            if (_obj != null)
            {
                _jzdh = Convert.ToInt64(_obj);
            }
            // Sequence number for new records. It advances once per item, and an edited record
            // resets it to that record's own xh, so items [new, existing with xh 5, new] get xh 1,
            // 5 (kept) and 6.
            int xh = 1;
            foreach (var item in yzlist)
            {
                var yzjl = new OrderRecord();
                var yzjldm = new OrderCatalogItem();
                // Routing: a found record plus a found catalog entry means edit, no record plus a
                // found catalog entry means insert, and a missing catalog entry skips the item
                // entirely (xh still advances).
                yzjl = bSjfybjyzjl.GetModel(Czy.yhid, item.key);//是否修改还是新增
                yzjldm = bDmxtglyzdm.GetModel(Czy.yhid, item.yzid);
                if (yzjl != null && yzjldm != null)//修改
                {
                    xh = yzjl.xh;
                    string _process = yzjl.process;
                    // An edit is accepted only while a non-free record is still 待缴费 or a free one
                    // is still 待完成, in the operator's unit, entered by this operator, and with dy
                    // false; any other existing record is skipped silently and is left out of both
                    // lists.
                    if (((!yzjl.free && _process == "待缴费") || (yzjl.free && _process == "待完成")) && yzjl.dwid == Czy.dwid && yzjl.lrrid == Czy.ryid && !yzjl.dy)
                    {
                        yzjlRzlist.Add(yzjl);
                        yzjl.sl = item.sl;
                        yzjl.free = item.free;
                        // An empty item time becomes DefaultValueForNullDate, the sentinel the
                        // rest of the class treats as "no time"; a non-empty unparsable value
                        // makes Convert.ToDateTime throw out of the method.
                        yzjl.yz_zxsj = string.IsNullOrEmpty(item.yz_zxsj) ? eroStandComm.DefaultValue.DefaultValueForNullDate : Convert.ToDateTime(item.yz_zxsj);
                        // The method-level _yz_zxsj is used only when the item gave no time; a
                        // parse failure is swallowed and leaves the sentinel in place.
                        if (yzjl.yz_zxsj == eroStandComm.DefaultValue.DefaultValueForNullDate && !string.IsNullOrEmpty(_yz_zxsj))
                        {
                            try
                            {
                                yzjl.yz_zxsj = Convert.ToDateTime(_yz_zxsj);
                            }
                            catch (Exception)
                            {
                            }
                        }
                        // State is recomputed from the final time: still the sentinel gives 待完成
                        // for free records and 待缴费 otherwise, any real time gives 待执行.
                        if (yzjl.yz_zxsj == eroStandComm.DefaultValue.DefaultValueForNullDate)
                        {
                            yzjl.process = yzjl.free ? "待完成" : "待缴费";
                        }
                        else
                        {
                            yzjl.process = "待执行";
                        }
                        yzjl.last_modified = DateTime.Now;
                        yzjlList.Add(yzjl);
                    }
                }
                else if (yzjldm != null)
                {
                    // The counter advances before use, so each inserted record gets a number one
                    // above the previous one in this call.
                    _jzdh++;
                    yzjl = new OrderRecord();
                    yzjl.yhid = Czy.yhid;
                    yzjl.yzid = yzjldm.yzid;
                    yzjl.yzmc = yzjldm.mc;
                    yzjl.yzfl = yzjldm.yzfl;
                    yzjl.sjid = JDBGeneral.JImportData.GetTableid(Czy.dwid);
                    yzjl.jzid = jzid;
                    yzjl.yzdh = _jzdh.ToString();
                    yzjl.sl = item.sl;
                    yzjl.free = item.free;
                    yzjl.xh = xh;
                    yzjl.yz_zxsj = string.IsNullOrEmpty(item.yz_zxsj) ? eroStandComm.DefaultValue.DefaultValueForNullDate : Convert.ToDateTime(item.yz_zxsj);
                    // A non-empty process request value overrides the computed state, but only for
                    // new records; the edit branch above never reads it.
                    if (!string.IsNullOrEmpty(requst["process"]))
                    {
                        yzjl.process = requst["process"];
                    }
                    else if (yzjl.yz_zxsj == eroStandComm.DefaultValue.DefaultValueForNullDate)
                    {
                        yzjl.process = yzjl.free ? "待完成" : "待缴费";
                    }
                    else
                    {
                        yzjl.process = "待执行";
                    }
                    yzjl.zt = (byte)iZt.acquiescent;
                    yzjl.lrr = Czy.xm;
                    yzjl.lrrid = Czy.ryid;
                    yzjl.lrsj = DateTime.Now;
                    yzjl.dwid = Czy.dwid;
                    yzjl.dy = false;
                    yzjl.last_modified = DateTime.Now;
                    yzjlList.Add(yzjl);
                }
                // Runs for every item, including skipped ones, so a skipped item still consumes a
                // sequence number.
                xh++;
            }
            // Distinct uses OrderRecord's equality; the records are only built here, and nothing
            // is written to the database, so the caller must persist both returned lists.
            yzjlList = yzjlList.Distinct().ToList();
            return yzjlList;
        }

        /// <summary>
        /// 医嘱删除-回调
        /// </summary>
        /// <returns></returns>
        public string yzjlDeleteCallBack()
        {
            // Needs the delete right on sj_ycf_yzjl. yzjlDelete signals success with an empty
            // string, so an empty result, including when sjid matches no record under a found
            // visit, is reported as a successful delete.
            if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_yzjl", "delete", ref strCode, ref strMsg))
            {
                strMsg = yzjlDelete(requst["jzid"], requst["sjid"]);
                if (string.IsNullOrEmpty(strMsg))
                {
                    strCode = StatusCode._200;
                    strMsg = "数据删除成功";
                }
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 医嘱删除
        /// </summary>
        /// <param name="jzid"></param>
        /// <param name="sjid"></param>
        /// <returns></returns>
        public string yzjlDelete(string jzid, string sjid)
        {
            string strMsg = string.Empty;
            // Both records are loaded up front; the checks then run in order: visit exists, visit
            // unit equals the operator's unit, visit doctor jzysid equals the operator's ryid,
            // then the order record's own rules.
            VisitRecord jzjl = bSjfybjjzjl.GetModel(Czy.yhid, jzid);
            OrderRecord yzjl = bSjfybjyzjl.GetModel(Czy.yhid, sjid);
            if (jzjl != null)
            {
                if (jzjl.dwid != Czy.dwid)
                {
                    strMsg = "非本单位数据不能删除";
                }
                else if (jzjl.jzysid != Czy.ryid)
                {
                    strMsg = "非本人提交的就诊信息不能删除";
                }
                else
                {
                    if (yzjl != null)
                    {
                        // Execution confirmation (yz_zxqr) or a real verification time (yz_hdsj
                        // not the sentinel) blocks deletion before the process state is looked at.
                        if (yzjl.yz_zxqr)
                        {
                            strMsg = "医嘱已执行，不能删除";
                        }
                        else if (yzjl.yz_hdsj != eroStandComm.DefaultValue.DefaultValueForNullDate)
                        {
                            strMsg = "医嘱已核验完毕，不能删除";
                        }
                        else
                        {
                            string _process = yzjl.process;
                            // Deletable states are the unpaid/unfinished pair used by yzjlSave
                            // plus 待执行 regardless of free; the record must also belong to the
                            // operator's unit, and any other state is named in the returned
                            // message.
                            if (((!yzjl.free && _process == "待缴费") || (yzjl.free && _process == "待完成") || yzjl.process == "待执行") && yzjl.dwid == Czy.dwid)
                            {
                                // The delete and the log write are two separate calls rather than
                                // one ExecuteSqlTran batch, and the log captures the record as
                                // loaded before deletion.
                                bSjfybjyzjl.Delete(Czy.yhid, sjid);
                                bRzsjfybjyzjl.WrieteRz(yzjl, Czy, "delete", "医嘱删除");
                            }
                            else
                            {
                                strMsg = yzjl.process + "状态医嘱不能删除";
                            }
                        }
                    }
                }
            }
            else
            {
                strMsg = "没有找到对应的就诊记录";
            }
            return strMsg;
        }

        /// <summary>
        ///  医嘱项目 
        /// </summary>
        /// <returns></returns>
        public string yzjlGrid()
        {
            try
            {
                // Returns the detail rows of the catalog entry yzid from the request, with xmid
                // repeated as key for the grid, joined to dm_xtgl_ylfwxm through
                // dyb='dm_xtgl_ylfwxm', dybid and yhid, and limited to zt=0 rows for the
                // operator's yhid.
                string _sql = "select mx.xmid as [key],mx.xmid,mx.yzid,mx.xmmc,mx.dw,bhlr from " + DbHelper.DataModelDatabase + ".dbo.dm_xtgl_yzdm_mx mx left join " + DbHelper.DataModelDatabase + ".dbo.dm_xtgl_ylfwxm xm on mx.dyb='dm_xtgl_ylfwxm' and mx.dybid=xm.dm and mx.yhid=xm.yhid where mx.zt=0 and xm.zt=0 and mx.yhid='" + SqlValue(Czy.yhid) + "' and mx.yzid='" + SqlValue(requst["yzid"]) + "'";
                DataTable dataTable = DbHelper.Query(_sql).Tables[0];
                dataTable.Dispose();
                strCode = StatusCode._200;
                strMsg = "数据读取成功";
                // The DataTable is turned into grid JSON by JString.DataTableToDataGrid and
                // appended to _json for the callback below.
                _json.Append(JString.DataTableToDataGrid(dataTable));
            }
            catch (Exception ex)
            {
                // Any error becomes the message after JString.ReplaceAll, and strCode keeps
                // whatever value it held when the exception was thrown.
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));

        }

        /// <summary>
        /// 上传医嘱图像回调 -手机端
        /// </summary>
        /// <returns></returns>
        public string yzjlPhotoSaveCallBack()
        {
            try
            {
                // Photo upload from the phone client needs the edit right; the whole method sits
                // in one try so an exception anywhere yields the exception message with the
                // current code.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_yzjl", "edit", ref strCode, ref strMsg))
                {
                    ArrayList _slq = new ArrayList();
                    ArrayList ListRz = new ArrayList();//操作流水
                    string _yzsjid = requst["sjid"];
                    string _jzid = requst["jzid"];
                    VisitRecord _jzjl = bSjfybjjzjl.GetModel(Czy.yhid, _jzid);
                    if (_jzjl != null)
                    {
                        OrderRecord yzjl = bSjfybjyzjl.GetModel(Czy.yhid, _yzsjid);
                        if (yzjl != null)
                        {
                            // A finished record (已完成) is rejected first; otherwise the visit's
                            // jzyyid must equal the operator's dwid.
                            if (yzjl.process == "已完成")
                            {
                                strMsg = "已完成的医嘱不能进操作";
                            }
                            else if (_jzjl.jzyyid != Czy.dwid)
                            {
                                strMsg = "非本单位就诊不能上传";
                            }
                            else
                            {
                                // The log statement is produced before process changes, so it
                                // reflects the record as it was before this upload.
                                ListRz.Add(bRzsjfybjyzjl.WrieteRzSql(yzjl, Czy, "add", "医嘱报告图像上传"));
                                yzjl.process = "已完成";
                                yzjl.last_modified = DateTime.Now;
                                // The update is only queued here with process 已完成; nothing is
                                // written until ExecuteSqlTran below runs the whole _slq list.
                                _slq.Add(bSjfybjyzjl.UpdateSql(yzjl));
                                OrderCatalogItem _yzdm = bDmxtglyzdm.GetModel(Czy.yhid, yzjl.yzid);
                                LabResultHandler yzjl_hyjc = new LabResultHandler(requst, Czy);
                                ExamResultHandler yzjl_yxjc = new ExamResultHandler(requst, Czy);
                                if (_yzdm != null)
                                {
                                    string _tjbmc = string.Empty, _tjid = string.Empty, _dybmc = string.Empty;
                                    bool _bGengxin = false;
                                    // 化验 and 影像 delegate to LabResultHandler.hyjcSave and
                                    // ExamResultHandler.SaveExamResult, which report whether a
                                    // result row is new; for any other yzfl, _tjbmc, _tjid and
                                    // _dybmc stay empty and the photo is still stored under those
                                    // empty values.
                                    switch (_yzdm.yzfl)
                                    {
                                        case "化验":
                                            bool _byz = false;
                                            LabOrderRecord hyjcModel = new LabOrderRecord();
                                            var _hymxlist = new List<LabOrderItem>();
                                            var _oldhymxlist = new List<LabOrderItem>();
                                            yzjl_hyjc.hyjcSave(yzjl, out _byz, out hyjcModel, out _hymxlist, out _oldhymxlist);
                                            // jglx is set after the handler fills the model, so
                                            // the queued add or update carries 拍照 as the result
                                            // type.
                                            hyjcModel.jglx = "拍照";
                                            if (_byz)
                                            {
                                                // A new lab result is queued as an insert and logged
                                                // from the in-memory model; an existing one is
                                                // queued as an update and logged from the stored row
                                                // read back with GetModel.
                                                _slq.Add(bSjfybjyzjlhyjc.AddSql(hyjcModel));
                                                ListRz.Add(bRzsjfybjyzjlhyjc.WrieteRzSql(hyjcModel, Czy, "add", "医嘱报告图像上传"));
                                            }
                                            else
                                            {
                                                _slq.Add(bSjfybjyzjlhyjc.UpdateSql(hyjcModel));
                                                var newbg = bSjfybjyzjlhyjc.GetModel(Czy.yhid, hyjcModel.hyid);
                                                if (newbg != null)
                                                {
                                                    ListRz.Add(bRzsjfybjyzjlhyjc.WrieteRzSql(newbg, Czy, "add", "医嘱报告图像上传"));
                                                }
                                            }
                                            // Table name, result id and the HYJC/YXJC code
                                            // identify the photo: the code and id go to
                                            // Base64toHttpUrl, and table plus id key the photo
                                            // record.
                                            _tjbmc = "sj_fybj_yzjl_hyjc";
                                            _tjid = hyjcModel.hyid; _dybmc = "HYJC";
                                            break;
                                        case "影像":
                                            ExamResultRecord yxjcModel = new ExamResultRecord();
                                            bool _bYxadd = false;
                                            yzjl_yxjc.SaveExamResult(yzjl, out _bYxadd, out yxjcModel);
                                            yxjcModel.jglx = "拍照";
                                            if (_bYxadd)
                                            {
                                                _slq.Add(bSjfybjyzjlyxjc.AddSql(yxjcModel));
                                                ListRz.Add(bRzsjfybjyzjlyxjc.WrieteRzSql(yxjcModel, Czy, "add", "医嘱报告图像上传"));
                                            }
                                            else
                                            {
                                                _slq.Add(bSjfybjyzjlyxjc.UpdateSql(yxjcModel));
                                                var newbg = bSjfybjyzjlyxjc.GetModel(Czy.yhid, yxjcModel.yxid);
                                                if (newbg != null)
                                                {
                                                    ListRz.Add(bRzsjfybjyzjlyxjc.WrieteRzSql(newbg, Czy, "add", "医嘱报告图像上传"));
                                                }
                                            }
                                            _tjbmc = "sj_fybj_yzjl_yxjc";
                                            _tjid = yxjcModel.yxid; _dybmc = "YXJC";
                                            break;
                                        default:
                                            break;
                                    }
                                    var _imgstr = requst["imgstr"];
                                    // imgstr from the request is passed to JString.Base64toHttpUrl
                                    // together with the result id and code, and the URL it returns
                                    // is what the photo record stores.
                                    var _photoPath = JString.Base64toHttpUrl(requst, _imgstr, _tjid, _dybmc);
                                    AppPhoto.sj_photo_yzjl _sjphotoyzjl = new AppPhoto.sj_photo_yzjl(requst, Czy);
                                    Data2.sj_photo_yzjl _photo = new Data2.sj_photo_yzjl();
                                    // photoWriteModel sets _bGengxin through ref; true means a
                                    // photo record already exists for this table and id, so an
                                    // update is queued, otherwise an insert.
                                    _photo = _sjphotoyzjl.photoWriteModel(_tjbmc, _tjid, _photoPath, "", ref _bGengxin);
                                    if (_bGengxin)
                                    {
                                        // The existing photo row is read before the update SQL is
                                        // queued so the log entry can be built from it.
                                        var oldmodel = bSjphotoyzjl.GetModel(Czy.yhid, _tjbmc, _tjid);
                                        _slq.Add(bSjphotoyzjl.UpdateSql(_photo));
                                        ListRz.Add(bRzsjphotoyzjl.WrieteRzSql(oldmodel, Czy, "add", "医嘱报告图像上传"));
                                    }
                                    else
                                    {
                                        _slq.Add(bSjphotoyzjl.AddSql(_photo));
                                    }
                                }
                                // _slq already holds the order update queued above, so this block
                                // runs whenever this branch is reached; all queued statements go
                                // through one ExecuteSqlTran call.
                                if (_slq.Count > 0)
                                {
                                    DbHelper.ExecuteSqlTran(_slq);
                                    strCode = StatusCode._200;
                                    strMsg = "数据提交成功";
                                }
                                // Log statements run on a started Task after the main transaction;
                                // if that transaction throws, control jumps to the outer catch and
                                // this Task is never created. Task errors are recorded through
                                // bRzexcption and never reach the response.
                                System.Threading.Tasks.Task task = new System.Threading.Tasks.Task(() =>
                                {
                                    try
                                    {
                                        DbHelper.ExecuteSqlTran(ListRz);
                                    }
                                    catch (Exception ex)
                                    {
                                        bRzexcption.WriteExcption("yzjlPhotoSaveCallBack", ex, Czy);
                                    }
                                });
                                task.Start();
                            }
                        }
                        else
                        {
                            strMsg = "没有找到对应的医嘱记录";
                        }
                    }
                    else
                    {
                        strMsg = "没有找到对应的就诊记录";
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
        /// 保存医嘱执行记录-回调
        /// </summary>
        /// <returns></returns>
        public string yzjlSaveCallback()
        {
            try
            {
                // Manual result entry needs the edit right; a found record whose catalog entry is
                // missing is reported as a possibly deleted order code.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_yzjl", "edit", ref strCode, ref strMsg))
                {
                    string _sjid = requst["sjid"];
                    OrderRecord yzjl = bSjfybjyzjl.GetModel(Czy.yhid, _sjid);
                    if (yzjl != null)
                    {
                        OrderCatalogItem yzdm = bDmxtglyzdm.GetModel(Czy.yhid, yzjl.yzid);
                        LabResultHandler yzjl_hyjc = new LabResultHandler(requst, Czy);
                        ExamResultHandler yzjl_yxjc = new ExamResultHandler(requst, Czy);


                        if (yzdm != null)
                        {

                            ArrayList _slq = new ArrayList();//语句
                            ArrayList ListRz = new ArrayList();//操作流水
                            // Logged before any change so the log reflects the record as it was
                            // before result entry.
                            ListRz.Add(bRzsjfybjyzjl.WrieteRzSql(yzjl, Czy, "edit", "手动录入医嘱结果"));
                            if (yzdm.yzfl == "化验")
                            {
                                LabOrderRecord hyjcModel = new LabOrderRecord();
                                var _hymxlist = new List<LabOrderItem>();
                                var _oldhymxlist = new List<LabOrderItem>();
                                bool _byz = false;
                                // hyjcSave fills the lab result model, the detail rows to write
                                // (_hymxlist) and the previous detail rows (_oldhymxlist); _byz
                                // tells whether the result row is new.
                                yzjl_hyjc.hyjcSave(yzjl, out _byz, out hyjcModel, out _hymxlist, out _oldhymxlist);
                                if (_byz)
                                {
                                    _slq.Add(bSjfybjyzjlhyjc.AddSql(hyjcModel));
                                    ListRz.Add(bRzsjfybjyzjlhyjc.WrieteRzSql(hyjcModel, Czy, "add", "手动录入医嘱结果"));
                                }
                                else
                                {
                                    _slq.Add(bSjfybjyzjlhyjc.UpdateSql(hyjcModel));
                                    var newbg = bSjfybjyzjlhyjc.GetModel(Czy.yhid, hyjcModel.hyid);
                                    if (newbg != null)
                                    {
                                        ListRz.Add(bRzsjfybjyzjlhyjc.WrieteRzSql(newbg, Czy, "edit", "手动录入医嘱结果"));
                                    }
                                }

                                // Each new detail is queued with InsertUpdateSqlForValue and
                                // logged; the previous details below are only logged, not written.
                                foreach (var item in _hymxlist)
                                {
                                    _slq.Add(bSjfybjyzjlhyjcmx.InsertUpdateSqlForValue(item));
                                    ListRz.Add(bRzsjfybjyzjlhyjcmx.WrieteRzSql(item, Czy, "add", "手动录入医嘱结果"));
                                }
                                foreach (var item in _oldhymxlist)
                                {
                                    ListRz.Add(bRzsjfybjyzjlhyjcmx.WrieteRzSql(item, Czy, "add", "手动录入医嘱结果"));
                                }

                            }
                            else if (yzdm.yzfl == "影像")
                            {
                                ExamResultRecord yxjcModel = new ExamResultRecord();
                                bool _byz = false;
                                yzjl_yxjc.SaveExamResult(yzjl, out _byz, out yxjcModel);
                                if (_byz)
                                {
                                    _slq.Add(bSjfybjyzjlyxjc.AddSql(yxjcModel));
                                    ListRz.Add(bRzsjfybjyzjlyxjc.WrieteRzSql(yxjcModel, Czy, "add", "手动录入医嘱结果"));
                                }
                                else
                                {
                                    _slq.Add(bSjfybjyzjlyxjc.UpdateSql(yxjcModel));
                                    var newbg = bSjfybjyzjlyxjc.GetModel(Czy.yhid, yxjcModel.yxid);
                                    if (newbg != null)
                                    {
                                        ListRz.Add(bRzsjfybjyzjlyxjc.WrieteRzSql(newbg, Czy, "add", "手动录入医嘱结果"));
                                    }
                                }
                                // Imaging findings (yxlr) and conclusion (yxjl) must both be
                                // non-empty; a message set here prevents the save below, and the
                                // statements already queued are dropped.
                                if (string.IsNullOrEmpty(yxjcModel.yxlr))
                                {
                                    strMsg = "影像所见不能为空";
                                }
                                else if (string.IsNullOrEmpty(yxjcModel.yxjl))
                                {
                                    strMsg = "影像结论不能为空";
                                }
                            }
                            // These checks run after the imaging checks and overwrite their
                            // message, e.g. empty yxlr on another unit's record reports
                            // 非本单位医嘱不能修改.
                            if (yzjl.dwid != Czy.dwid)
                            {
                                strMsg = "非本单位医嘱不能修改";
                            }
                            else if (yzjl.process == "已完成")
                            {
                                strMsg = "已完成医嘱不能修改";
                            }

                            // Only an empty message allows the save: the record becomes 已完成, its
                            // update joins the result statements in one transaction, and logs run
                            // afterwards on a Task.
                            if (string.IsNullOrEmpty(strMsg))
                            {
                                yzjl.process = "已完成";
                                yzjl.last_modified = DateTime.Now;
                                _slq.Add(bSjfybjyzjl.UpdateSql(yzjl));
                                DbHelper.ExecuteSqlTran(_slq);
                                strCode = StatusCode._200;
                                strMsg = "数据提交成功";
                                System.Threading.Tasks.Task task = new System.Threading.Tasks.Task(() =>
                                {
                                    try
                                    {
                                        DbHelper.ExecuteSqlTran(ListRz);
                                    }
                                    catch (Exception ex)
                                    {
                                        bRzexcption.WriteExcption("yzjlSaveCallback", ex, Czy);
                                    }
                                });
                                task.Start();
                            }
                        }
                        else
                        {
                            strMsg = "没有找到对应的医嘱代码,请确定医嘱是否删除";
                        }
                    }
                    else
                    {
                        strMsg = "没有找到对应的医嘱记录";
                    }
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }


        #region----------------------------医嘱内容打印

        public string yzjlPrintView()
        {
            try
            {
                // datatype chooses the report procedure: 影像 calls proc_pub_report_yxjc, 化验 calls
                // proc_pub_report_hyjc, and any other value leaves sql empty.
                string datatype = requst["datatype"];
                DataTable dt = new DataTable();
                string sql = string.Empty;
                string _sjid = requst["sjid"];
                string _dyb = requst["dyb"];
                // The order record only has to exist; the procedures themselves receive the raw
                // sjid and dyb request values after SqlValue quoting.
                var yzInfo = bSjfybjyzjl.GetModel(Czy.yhid, _sjid);
                if (yzInfo != null)
                {
                    if (datatype == "影像")
                    {
                        sql = "exec " + DbHelper.FreeServiceDatabase + ".dbo.proc_pub_report_yxjc '" + SqlValue(requst["sjid"]) + "','" + SqlValue(requst["dyb"]) + "'";
                    }
                    else if (datatype == "化验")
                    {
                        sql = "exec " + DbHelper.FreeServiceDatabase + ".dbo.proc_pub_report_hyjc '" + SqlValue(requst["sjid"]) + "','" + SqlValue(requst["dyb"]) + "'";
                    }
                    dt = DbHelper.Query(sql).Tables[0];
                    if (dt.Rows.Count > 0)
                    {
                        if (datatype == "影像")
                        {
                            // Keeps the first two image URLs and stops at the third, e.g. three
                            // images give photo1 and photo2 from the first two rows; with one
                            // image photo2 stays empty.
                            var yxList = bSjfybjyzjlyxjcyx.GetModelFilter(Czy.yhid, " and yxid='" + SqlValue(dt.Rows[0]["yxid"]) + "'");
                            string photo1 = string.Empty, photo2 = string.Empty;
                            int i = 1;
                            foreach (var item in yxList)
                            {
                                if (i == 1)
                                {
                                    photo1 = item.img;
                                }
                                else if (i == 2)
                                {
                                    photo2 = item.img;
                                }
                                else
                                {
                                    break;
                                }
                                i++;
                            }
                            // Only the first returned row is used; DBNull columns become empty
                            // strings, and the free-text yxlr and yxjl also pass through
                            // JString.ReplaceAll.
                            yxjcReportJson yxjcJson = new yxjcReportJson
                            {
                                jzyy = dt.Rows[0]["jzyy"] is DBNull ? "" : dt.Rows[0]["jzyy"].ToString(),
                                title = dt.Rows[0]["title"] is DBNull ? "" : dt.Rows[0]["title"].ToString(),
                                yqmc = dt.Rows[0]["yqmc"] is DBNull ? "" : dt.Rows[0]["yqmc"].ToString(),
                                kh = dt.Rows[0]["kh"] is DBNull ? "" : dt.Rows[0]["kh"].ToString(),
                                xm = dt.Rows[0]["xm"] is DBNull ? "" : dt.Rows[0]["xm"].ToString(),
                                xb = dt.Rows[0]["xb"] is DBNull ? "" : dt.Rows[0]["xb"].ToString(),
                                nl = dt.Rows[0]["nl"] is DBNull ? "" : dt.Rows[0]["nl"].ToString(),
                                jzksmc = dt.Rows[0]["jzksmc"] is DBNull ? "" : dt.Rows[0]["jzksmc"].ToString(),
                                jcbw = dt.Rows[0]["jcbw"] is DBNull ? "" : dt.Rows[0]["jcbw"].ToString(),
                                zyh = dt.Rows[0]["zyh"] is DBNull ? "" : dt.Rows[0]["zyh"].ToString(),
                                ch = dt.Rows[0]["ch"] is DBNull ? "" : dt.Rows[0]["ch"].ToString(),
                                zxsj = dt.Rows[0]["zxsj"] is DBNull ? "" : dt.Rows[0]["zxsj"].ToString(),
                                zxys = dt.Rows[0]["zxys"] is DBNull ? "" : dt.Rows[0]["zxys"].ToString(),
                                shys = dt.Rows[0]["shys"] is DBNull ? "" : dt.Rows[0]["shys"].ToString(),
                                shsj = dt.Rows[0]["shsj"] is DBNull ? "" : dt.Rows[0]["shsj"].ToString(),
                                yxlr = dt.Rows[0]["yxlr"] is DBNull ? "" : JString.ReplaceAll(dt.Rows[0]["yxlr"].ToString()),
                                yxjl = dt.Rows[0]["yxjl"] is DBNull ? "" : JString.ReplaceAll(dt.Rows[0]["yxjl"].ToString()),
                                httpurl1 = photo1,
                                httpurl2 = photo2
                            };
                            _json.Append(JsonHelper.SerializeObject(yxjcJson));
                            strCode = StatusCode._200;
                            strMsg = "数据获取成功";
                        }
                        else if (datatype == "化验")
                        {
                            // Only detail rows with a non-empty jg are printed, ordered by stored
                            // xh, and the printed xh is renumbered from 1, e.g. stored 2, 5 and 9
                            // print as 1, 2 and 3.
                            var hymxlist = bSjfybjyzjlhyjcmx.GetModelFilter(Czy.yhid, " and hyid='" + SqlValue(dt.Rows[0]["hyid"]) + "' and jg<>'' and jg is not null order by xh asc");
                            int i = 1;
                            List<LabItemReport> _listMx = new List<LabItemReport>();
                            foreach (var item in hymxlist)
                            {
                                LabItemReport itemObj = new LabItemReport();
                                itemObj.xh = i.ToString();
                                itemObj.xmmc = item.xmmc;
                                itemObj.jg = item.jg;
                                itemObj.dw = item.dw;
                                itemObj.pj = item.pj;
                                itemObj.ckbz = item.ckbz;
                                _listMx.Add(itemObj);
                                i++;
                            }
                            hyjcReportJson hyjcJson = new hyjcReportJson
                            {
                                jzyy = dt.Rows[0]["jzyy"] is DBNull ? "" : dt.Rows[0]["jzyy"].ToString(),
                                title = dt.Rows[0]["title"] is DBNull ? "" : dt.Rows[0]["title"].ToString(),
                                yqmc = dt.Rows[0]["yqmc"] is DBNull ? "" : dt.Rows[0]["yqmc"].ToString(),
                                kh = dt.Rows[0]["kh"] is DBNull ? "" : dt.Rows[0]["kh"].ToString(),
                                xm = dt.Rows[0]["xm"] is DBNull ? "" : dt.Rows[0]["xm"].ToString(),
                                xb = dt.Rows[0]["xb"] is DBNull ? "" : dt.Rows[0]["xb"].ToString(),
                                nl = dt.Rows[0]["nl"] is DBNull ? "" : dt.Rows[0]["nl"].ToString(),
                                jzksmc = dt.Rows[0]["jzksmc"] is DBNull ? "" : dt.Rows[0]["jzksmc"].ToString(),
                                bbfl = dt.Rows[0]["bbfl"] is DBNull ? "" : dt.Rows[0]["bbfl"].ToString(),
                                zyh = dt.Rows[0]["zyh"] is DBNull ? "" : dt.Rows[0]["zyh"].ToString(),
                                ch = dt.Rows[0]["ch"] is DBNull ? "" : dt.Rows[0]["ch"].ToString(),
                                zxsj = dt.Rows[0]["zxsj"] is DBNull ? "" : dt.Rows[0]["zxsj"].ToString(),
                                zxys = dt.Rows[0]["zxys"] is DBNull ? "" : dt.Rows[0]["zxys"].ToString(),
                                shys = dt.Rows[0]["shys"] is DBNull ? "" : dt.Rows[0]["shys"].ToString(),
                                shsj = dt.Rows[0]["shsj"] is DBNull ? "" : dt.Rows[0]["shsj"].ToString(),
                                dataSource = _listMx
                            };
                            _json.Append(JsonHelper.SerializeObject(hyjcJson));
                            strCode = StatusCode._200;
                            strMsg = "数据获取成功";
                        }
                    }
                    else
                    {
                        strMsg = "没有找到当前报告单对应的结果";
                    }
                    dt.Dispose();
                }
                else
                {
                    strMsg = "没有找到对应的医嘱信息";
                }

            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }


        /// <summary>
        /// 申请单内容打印
        /// </summary>
        /// <returns></returns>
        public string sqdPrintView()
        {
            try
            {
                string datatype = requst["datatype"];
                DataTable dt = new DataTable();
                string sql = string.Empty;
                string _sjid = requst["sjid"];
                string _dyb = requst["dyb"];
                var yzInfo = bSjfybjyzjl.GetModel(Czy.yhid, _sjid);
                if (yzInfo != null)
                {
                    // The application-form procedure receives the order sjid, datatype and dyb; no
                    // rows are reported as 还没有检查结果.
                    sql = "exec " + DbHelper.FreeServiceDatabase + ".dbo.proc_pub_sqd_jzjl '" + SqlValue(requst["sjid"]) + "','" + SqlValue(datatype) + "','" + SqlValue(requst["dyb"]) + "'";
                    dt = DbHelper.Query(sql).Tables[0];
                    dt.Dispose();
                    if (dt.Rows.Count > 0)
                    {
                        sqdJson sqd = new sqdJson();
                        sqd.jzyy = dt.Rows[0]["jzyy"] is DBNull ? "" : dt.Rows[0]["jzyy"].ToString();
                        sqd.title = dt.Rows[0]["title"] is DBNull ? "" : dt.Rows[0]["title"].ToString();
                        sqd.yqmc = dt.Rows[0]["yqmc"] is DBNull ? "" : dt.Rows[0]["yqmc"].ToString();
                        sqd.kh = dt.Rows[0]["kh"] is DBNull ? "" : dt.Rows[0]["kh"].ToString();
                        sqd.xm = dt.Rows[0]["xm"] is DBNull ? "" : dt.Rows[0]["xm"].ToString();
                        sqd.xb = dt.Rows[0]["xb"] is DBNull ? "" : dt.Rows[0]["xb"].ToString();
                        sqd.nl = dt.Rows[0]["nl"] is DBNull ? "" : dt.Rows[0]["nl"].ToString();
                        sqd.jzksmc = dt.Rows[0]["jzksmc"] is DBNull ? "" : dt.Rows[0]["jzksmc"].ToString();
                        sqd.type = dt.Rows[0]["type"] is DBNull ? "" : dt.Rows[0]["type"].ToString();
                        sqd.jcbw = dt.Rows[0]["jcbw"] is DBNull ? "" : dt.Rows[0]["jcbw"].ToString();
                        sqd.bbfl = dt.Rows[0]["bbfl"] is DBNull ? "" : dt.Rows[0]["bbfl"].ToString();
                        sqd.zyh = dt.Rows[0]["zyh"] is DBNull ? "" : dt.Rows[0]["zyh"].ToString();
                        sqd.ch = dt.Rows[0]["ch"] is DBNull ? "" : dt.Rows[0]["ch"].ToString();
                        sqd.cbzd = dt.Rows[0]["cbzd"] is DBNull ? "" : dt.Rows[0]["cbzd"].ToString();
                        sqd.zssm = dt.Rows[0]["zssm"] is DBNull ? "" : JString.ReplaceAll(dt.Rows[0]["zssm"].ToString());
                        // The form's zztz comes from the bssm column and sqxm from the yzmc
                        // column; both, with zssm, pass through JString.ReplaceAll.
                        sqd.zztz = dt.Rows[0]["bssm"] is DBNull ? "" : JString.ReplaceAll(dt.Rows[0]["bssm"].ToString());
                        sqd.sqxm = dt.Rows[0]["yzmc"] is DBNull ? "" : JString.ReplaceAll(dt.Rows[0]["yzmc"].ToString());
                        sqd.jzrq = dt.Rows[0]["jzrq"] is DBNull ? "" : dt.Rows[0]["jzrq"].ToString();
                        sqd.jzys = dt.Rows[0]["jzys"] is DBNull ? "" : dt.Rows[0]["jzys"].ToString();
                        VisitRecord _jzjl = bSjfybjjzjl.GetModel(Czy.yhid, yzInfo.jzid);
                        if (_jzjl != null)
                        {
                            // The pregnancy prefix and tips apply only when the visit's dyb is not
                            // sj_fybj_grxx and daid is not 未建档, i.e. the visit points to a case
                            // record.
                            if (_jzjl.dyb != "sj_fybj_grxx" && _jzjl.daid != "未建档")
                            {
                                MaternityBasicRecord ycf = CaseFileRepository.GetModel(Czy.yhid, _jzjl.daid);
                                string _yzny = string.Empty;
                                int _yznl = 0;
                                string _yzyl = string.Empty;
                                // GetYzNlYl in "yz" mode takes mcyj and the visit date jzrq; only
                                // its third output (_yzyl) is used, and zztz becomes "(" + _yzyl +
                                // ")LMP：" + mcyj as yyyy-MM-dd + "；" + the previous zztz.
                                JString.GetYzNlYl("yz", ycf.mcyj, _jzjl.jzrq, out _yzny, out _yznl, out _yzyl);
                                sqd.zztz = "(" + _yzyl + ")" + "LMP：" + (ycf.mcyj.ToString("yyyy-MM-dd") + "；") + sqd.zztz;
                                var _wxtsList = new List<string>();
                                OrderCatalogItem dm_Yz = bDmxtglyzdm.GetModel(Czy.yhid, yzInfo.yzid);
                                if (dm_Yz != null)
                                {
                                    // Tips start with the examination location, followed by bzsm
                                    // split on "|" after ReplaceAll; StringSplitOptions.None keeps
                                    // empty pieces, so "a||b" adds "a", "" and "b".
                                    _wxtsList.Add("检查地点：" + dm_Yz.jcdd);
                                    string[] stringSeparators = new string[] { "|" };
                                    var bzsms = JString.ReplaceAll(dm_Yz.bzsm).Split(stringSeparators, StringSplitOptions.None);
                                    foreach (var item in bzsms)
                                    {
                                        _wxtsList.Add(item);
                                    }
                                }
                                sqd.wxts = _wxtsList;
                            }
                        }
                        _json.Append(JsonHelper.SerializeObject(sqd));
                        strCode = StatusCode._200;
                        strMsg = "数据获取成功";
                    }
                    else
                    {
                        strMsg = "还没有检查结果";
                    }
                }
                else
                {
                    strMsg = "没有找到对应的医嘱信息";
                }

            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 医嘱检查申请单
        /// </summary>
        /// <returns></returns>
        public string yzPrintView()
        {
            try
            {
                JArray items = new JArray();
                var jzid = requst["jzid"];
                var dyb = requst["dyb"];
                var dybid = requst["dybid"];
                var ckid = requst["ckid"];
                bool isdaid = false;
                // With no jzid but a dybid, every visit for that dyb/dybid is loaded newest first;
                // otherwise only the single visit named by jzid is used.
                if (string.IsNullOrEmpty(jzid) && !string.IsNullOrEmpty(dybid))
                {
                    isdaid = true;
                }
                List<VisitRecord> jzjllist = new List<VisitRecord>();
                if (isdaid)
                {
                    jzjllist = bSjfybjjzjl.GetModelFilter(Czy.yhid, " and dyb='" + SqlValue(dyb) + "' and dybid='" + SqlValue(dybid) + "' order by jzrq desc");
                }
                else
                {
                    var m = bSjfybjjzjl.GetModel(Czy.yhid, jzid);
                    if (m != null)
                    {
                        jzjllist.Add(m);
                    }
                }
                // The admission record from ckid may be null; yzObjPub then simply leaves out zyh,
                // bfh and bch.
                var _ckrydj = AdmissionRecordLogic.GetModel(Czy.yhid, ckid);
                if (jzjllist.Count > 0)
                {
                    foreach (var item in jzjllist)
                    {
                        JObject objPub = yzObjPub(item, _ckrydj);
                        // JArray.Merge with default settings concatenates arrays, so each visit's
                        // forms are appended after the previous visit's.
                        items.Merge(yzArrayLoad(objPub, item.jzid));
                    }
                    if (items.Count > 0)
                    {
                        strCode = StatusCode._200;
                        strMsg = "数据读取成功";
                        _json.Append(JsonHelper.SerializeObject(items));
                    }
                    else
                    {
                        strMsg = "没有找到对应的医嘱信息";
                    }
                }
                else
                {
                    strMsg = "没有找到对应的就诊信息";
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// Builds the shared header for a visit's forms: the serialized visit plus xm, xb and nl,
        /// and the admission numbers when an admission record is given.
        /// </summary>
        public JObject yzObjPub(VisitRecord _jzjl, AdmissionRecord rydj)
        {
            JObject objPub = JObject.Parse(JsonHelper.SerializeObject(_jzjl));
            string _xm = string.Empty, _nl = string.Empty, _xb = string.Empty; int _nly = 0; string _nlyys = "y";
            // A case-linked visit takes name and birth date from the case record and fixes xb to
            // 女; an empty daid or 未建档 falls back to the PatientInfo found by dybid. If the lookup
            // returns null, xm, xb and nl are added as empty strings.
            if (_jzjl.daid != "未建档" && !string.IsNullOrEmpty(_jzjl.daid))
            {
                MaternityBasicRecord ycf = CaseFileRepository.GetModel(Czy.yhid, _jzjl.daid);
                if (ycf != null)
                {
                    _xb = "女";
                    // Age is computed by GetYzNlYl in "nl" mode from birth date to now, not to the
                    // visit date; only the first output (_nl) is used.
                    JString.GetYzNlYl("nl", ycf.csrq, DateTime.Now, out _nl, out _nly, out _nlyys);
                    _xm = ycf.xm;
                }
            }
            else
            {
                PatientInfo fybj = PersonRecordRepository.GetModel(Czy.yhid, _jzjl.dybid);
                if (fybj != null)
                {
                    _xb = fybj.xb;
                    JString.GetYzNlYl("nl", fybj.csrq, DateTime.Now, out _nl, out _nly, out _nlyys);
                    _xm = fybj.xm;
                }
            }
            objPub.Add("xm", _xm);
            objPub.Add("xb", _xb);
            objPub.Add("nl", _nl);
            if (rydj != null)
            {
                objPub.Add("zyh", rydj.ry_zyh);
                objPub.Add("bfh", rydj.ry_bfh);
                objPub.Add("bch", rydj.ry_bch);
            }
            return objPub;
        }

        /// <summary>
        /// Produces the application forms of one visit: one row per distinct yzfl in vw_fybj_yzjl,
        /// with 化验 collapsed into one combined form and 影像 producing one form per order.
        /// </summary>
        public JArray yzArrayLoad(JObject ObjPub, string _jzid)
        {
            JObject o = new JObject();
            JArray items = new JArray();
            DataTable _dtSqd = new DataTable();
            DataTable _dtYzflOnly = DbHelper.Query("select distinct yzfl from " + DbHelper.FreeServiceDatabase + ".dbo.vw_fybj_yzjl where jzid='" + SqlValue(_jzid) + "'").Tables[0];
            foreach (DataRow dr in _dtYzflOnly.Rows)
            {
                string _yzfl = dr["yzfl"].ToString();
                StringBuilder _sql = new StringBuilder();
                switch (_yzfl)
                {
                    case "化验":
                        o = new JObject();
                        o.Add("type", _yzfl);
                        _dtSqd = DbHelper.Query("select * from " + DbHelper.FreeServiceDatabase + ".dbo.vw_fybj_yzjl_sqd where jzid='" + SqlValue(_jzid) + "' and yzfl='化验' order by xh asc").Tables[0];
                        foreach (DataRow row in _dtSqd.Rows)
                        {
                            // Lab order names are joined with a full-width comma and the trailing
                            // one is trimmed below, e.g. A and B give "A，B".
                            _sql.Append(row["mc"].ToString() + "，");
                        }
                        break;
                    case "影像":
                        _dtSqd = DbHelper.Query("select * from " + DbHelper.FreeServiceDatabase + ".dbo.vw_fybj_yzjl_sqd where jzid='" + SqlValue(_jzid) + "' and yzfl='影像' order by xh asc").Tables[0];
                        foreach (DataRow row in _dtSqd.Rows)
                        {
                            // Each imaging order gets its own object with sqxm, a title of the
                            // name plus 申请单, and wxts.
                            o = new JObject();
                            o.Add("type", _yzfl);
                            o.Add("sqxm", row["mc"].ToString());
                            o.Add("title", row["mc"].ToString() + "申请单");
                            StringBuilder _sb = new StringBuilder();
                            _sb.Append("检查地点：" + row["jcdd"].ToString() + "|");
                            _sb.Append(JString.ReplaceAll(row["bzsm"].ToString()));
                            // wxts is "检查地点：" + jcdd + "|" + bzsm after ReplaceAll, with leading
                            // and trailing "|" trimmed, so an empty bzsm leaves just the location
                            // line.
                            o.Add("wxts", _sb.ToString().TrimEnd('|').TrimStart('|'));
                            // The visit header is merged in last; Newtonsoft Merge replaces
                            // same-named properties with non-null header values, so the header
                            // wins any name clash.
                            o.Merge(ObjPub);
                            items.Add(o);
                        }
                        break;
                    default:
                        break;
                }
                // The lab form is completed after the switch because its names are gathered in the
                // loop above; o is the object created in the 化验 case for this same row.
                if (_yzfl == "化验")
                {
                    o.Add("sqxm", _sql.ToString().TrimEnd('，'));
                    o.Add("title", "化验检查申请单");
                    o.Add("wxts", "");
                    o.Merge(ObjPub);
                    items.Add(o);
                }
            }
            _dtYzflOnly.Dispose();
            _dtSqd.Dispose();
            return items;
        }

        /// <summary>
        /// 医嘱检查报告
        /// </summary>
        /// <returns></returns>
        public string yzBgdPrintView()
        {
            // Builds the report view for the visit named by jzid using patient grid and card
            // number jzkh, then adds the external report under wybg. There is no try/catch, so
            // exceptions propagate to the caller.
            var _guid = requst["grid"];
            var _jzid = requst["jzid"];
            var _jzkh = requst["jzkh"];
            PatientInfo model = PersonRecordRepository.GetModel(Czy.yhid, _guid);
            VisitRecord _model = bSjfybjjzjl.GetModel(Czy.yhid, _jzid);
            JObject objPub = yzBgdObj(Czy, model, _model, "jzid", _jzid, _jzkh);
            ExternalReportHandler wybg = new ExternalReportHandler(requst, Czy);
            JObject objWywzsqd = wybg.BuildExternalReportObject(model, _model, _jzid, _jzkh);
            objPub.Add("wybg", objWywzsqd);
            _json.Append(JsonHelper.SerializeObject(objPub));
            strCode = StatusCode._200;
            strMsg = "数据读取成功";
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// Static builder of {hyjc:[...], yxjc:[...]} for the view rows whose _keyname column is in
        /// the comma list _key. Age is computed once, from birth date (now when there is no
        /// patient) to visit date (now when there is no visit).
        /// </summary>
        public static JObject yzBgdObj(loginCzy Czy, PatientInfo _grxx, VisitRecord _jzjl, string _keyname, string _key, string _jzkh)
        {
            JObject objPub = new JObject();
            JArray itemsHy = new JArray();
            JArray itemsYx = new JArray();
            string _xm = _grxx != null ? _grxx.xm : "";
            string _xb = _grxx != null ? _grxx.xb : "";
            DateTime _csrq = _grxx != null ? _grxx.csrq : DateTime.Now;
            string _yzny = string.Empty;
            int _yznl = 0;
            string _yzyl = string.Empty;
            JString.GetYzNlYl("nl", _csrq, _jzjl == null ? DateTime.Now : _jzjl.jzrq, out _yzny, out _yznl, out _yzyl);

            // Each key is escaped and quoted, e.g. "a,b" gives ('a','b'); _keyname is inserted
            // into the filter as given.
            string[] keys = _key.Split(',');
            string _yzids = string.Empty;
            foreach (string key in keys)
            {
                _yzids += "'" + SqlValue(key) + "',";
            }
            var yzmodels = bVwfybjyzjlbgd.GetModelFilter(Czy.yhid, " and " + _keyname + " in (" + _yzids.TrimEnd(',') + ")");
            foreach (var item in yzmodels)
            {
                switch (item.yzfl)
                {
                    case "化验":
                        JObject objHy = JObject.Parse(JsonHelper.SerializeObject(item));
                        objHy.Add("xm", _xm);
                        objHy.Add("nl", _yzny);
                        objHy.Add("xb", _xb);
                        objHy.Add("kh", _jzkh);
                        objHy.Add("title", item.yzmc);
                        objHy.Add("jzksmc", _jzjl == null ? Czy.ksmc : _jzjl.jzksmc);
                        JArray items = new JArray();
                        // A finished lab order shows actual results from bVwfybjyzjlhyjg for this
                        // visit, yzid and the operator's unit; any other state shows the catalog
                        // detail template ordered by xh, so the report can render before results
                        // exist.
                        if (item.process == "已完成")
                        {
                            //项目结果
                            var mxmodels = bVwfybjyzjlhyjg.GetModelFilter(Czy.yhid, " and jzid='" + SqlValue(_jzjl.jzid) + "' and yzid='" + SqlValue(item.yzid) + "' and dwid='" + SqlValue(Czy.dwid) + "'");
                            items = JArray.Parse(JsonHelper.SerializeObject(mxmodels));
                        }
                        else
                        {
                            var dmmodels = bDmxtglyzdmmx.GetModelFilter(Czy.yhid, " and yzid='" + SqlValue(item.yzid) + "' order by xh asc");
                            items = JArray.Parse(JsonHelper.SerializeObject(dmmodels));
                        }
                        objHy.Add("dataSource", items);
                        itemsHy.Add(objHy);
                        break;
                    case "影像":
                        JObject objYx = JObject.Parse(JsonHelper.SerializeObject(item));
                        objYx.Add("xm", _xm);
                        objYx.Add("nl", _yzny);
                        objYx.Add("xb", _xb);
                        objYx.Add("kh", _jzkh);
                        objYx.Add("title", item.yzmc);
                        objYx.Add("jzksmc", _jzjl == null ? Czy.ksmc : _jzjl.jzksmc);
                        if (item.process == "已完成")
                        {
                            // Uses the first exam row with non-null yxlr for this order and visit,
                            // ordered by jzid descending; when none exists, no result fields and
                            // no httpurl1/httpurl2 are added at all.
                            var modelYx = bSjfybjyzjlyxjc.GetModelFilter(Czy.yhid, " and yzid='" + SqlValue(item.yzid) + "' and jzid='" + SqlValue(item.jzid) + "' and yxlr is not null order by jzid desc");
                            if (modelYx.Count > 0)
                            {
                                objYx.Add("yxlr", modelYx[0].yxlr);
                                objYx.Add("yxjl", modelYx[0].yxjl);
                                objYx.Add("zxys", modelYx[0].zxys);
                                objYx.Add("zxsj", modelYx[0].zxsj);
                                objYx.Add("shys", modelYx[0].shys);
                                objYx.Add("shsj", modelYx[0].shsj);
                                objYx.Add("jglx", modelYx[0].jglx);
                                objYx.Add("yxjg", modelYx[0].yxjg);
                                // The img flag decides whether image files are read; the first two
                                // files become httpurl1 and httpurl2, and a missing one is an
                                // empty string.
                                if (modelYx[0].img)
                                {
                                    var _yxfile = bSjfybjyzjlyxjcyx.GetModelFilter(Czy.yhid, " and yxid='" + SqlValue(modelYx[0].yxid) + "'");
                                    objYx.Add("httpurl1", _yxfile.Count > 0 ? _yxfile[0].img : "");
                                    objYx.Add("httpurl2", _yxfile.Count > 1 ? _yxfile[1].img : "");
                                }
                                else
                                {
                                    objYx.Add("httpurl1", string.Empty);
                                    objYx.Add("httpurl2", string.Empty);
                                }
                            }
                        }
                        else
                        {
                            objYx.Add("httpurl1", string.Empty);
                            objYx.Add("httpurl2", string.Empty);
                        }
                        itemsYx.Add(objYx);
                        break;
                    default:
                        break;
                }
            }
            objPub.Add("hyjc", itemsHy);
            objPub.Add("yxjc", itemsYx);
            return objPub;
        }
        #endregion

        /// <summary>
        /// 保存医嘱执行记录-回调
        /// </summary>
        /// <returns></returns>
        public string yzzxSaveCallBack()
        {
            try
            {
                int _ok = 0, _okno = 0;
                StringBuilder wxmessage = new StringBuilder();
                ArrayList ListRz = new ArrayList();
                string _sjid = requst["sjid"];
                // Execution confirmation needs the permit right. sjid is a comma list, and each id
                // gets its own validation, its own _slq and its own transaction, so ids succeed or
                // fail independently.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_yzjl", "permit", ref strCode, ref strMsg))
                {
                    if (!string.IsNullOrEmpty(_sjid))
                    {
                        string[] sjids = _sjid.Split(',');
                        foreach (string item in sjids)
                        {
                            StringBuilder errMessage = new StringBuilder();
                            ArrayList _slq = new ArrayList();
                            OrderRecord yzjl = bSjfybjyzjl.GetModel(Czy.yhid, item);
                            if (yzjl != null)
                            {
                                VisitRecord jzjl = bSjfybjjzjl.GetModel(Czy.yhid, yzjl.jzid);
                                // Checks in order: already confirmed, visit department jzksid
                                // differs from the operator's ksid, record unit differs from the
                                // operator's dwid; the first hit becomes that record's message.
                                if (yzjl.yz_zxqr)
                                {
                                    errMessage.Append("医嘱已执行");
                                }
                                else if (jzjl.jzksid != Czy.ksid)
                                {
                                    errMessage.Append("非本科室医嘱不能操作");
                                }
                                else if (yzjl.dwid != Czy.dwid)
                                {
                                    errMessage.Append("非本单位数据不能操作");
                                }
                                else
                                {
                                    // The log statement is built before any field changes and
                                    // stays in ListRz even if the checks below then reject the
                                    // record.
                                    ListRz.Add(bRzsjfybjyzjl.WrieteRzSql(yzjl, Czy, "edit", "医嘱执行确认"));
                                    // A non-empty hdsj is converted with JString.GMTToLocal;
                                    // otherwise the stored verification time is kept, and it may
                                    // still be the sentinel checked below.
                                    yzjl.yz_hdsj = requst["hdsj"] != null && !string.IsNullOrEmpty(requst["hdsj"]) ? JString.GMTToLocal(requst["hdsj"]) : yzjl.yz_hdsj; ;
                                    // hdrid and fhrid are overwritten from the request even when
                                    // empty; names are taken from StaffCodeLogic only when a staff
                                    // row is found, otherwise the stored hdr/fhr stay.
                                    yzjl.hdrid = requst["shrid"];
                                    var oldModel = StaffCodeLogic.GetModel(Czy.yhid, yzjl.hdrid);
                                    if (oldModel != null)
                                    {
                                        yzjl.hdr = oldModel.xm;
                                    }
                                    yzjl.fhrid = requst["fhrid"];
                                    oldModel = StaffCodeLogic.GetModel(Czy.yhid, yzjl.fhrid);
                                    if (oldModel != null)
                                    {
                                        yzjl.fhr = oldModel.xm;
                                    }
                                    yzjl.yz_zxqr = true;
                                    // Confirmation time comes from yz_zxqrsj converted from GMT,
                                    // or now when absent.
                                    yzjl.yz_zxqrsj = requst["yz_zxqrsj"] != null && !string.IsNullOrEmpty(requst["yz_zxqrsj"]) ? JString.GMTToLocal(requst["yz_zxqrsj"]) : DateTime.Now; ;
                                    // Without yz_zxqrrid the operator is the confirmer; with it,
                                    // the id is stored and the name is looked up, staying
                                    // unchanged if not found.
                                    if (string.IsNullOrEmpty(requst["yz_zxqrrid"]))
                                    {
                                        yzjl.yz_zxqrr = Czy.xm;
                                        yzjl.yz_zxqrrid = Czy.ryid;
                                    }
                                    else
                                    {
                                        yzjl.yz_zxqrrid = requst["yz_zxqrrid"];
                                        oldModel = StaffCodeLogic.GetModel(Czy.yhid, yzjl.yz_zxqrrid);
                                        if (oldModel != null)
                                        {
                                            yzjl.yz_zxqrr = oldModel.xm;
                                        }
                                    }
                                    yzjl.process = "已执行";
                                    // Checked after the fields are filled from the request:
                                    // reviewer name, then verifier name, then a real verification
                                    // time; only the first missing one is reported.
                                    if (string.IsNullOrEmpty(yzjl.fhr))
                                    {
                                        errMessage.Append("复核人不能为空");
                                    }
                                    else if (string.IsNullOrEmpty(yzjl.hdr))
                                    {
                                        errMessage.Append("核对人不能为空");
                                    }
                                    else if (yzjl.yz_hdsj == eroStandComm.DefaultValue.DefaultValueForNullDate)
                                    {
                                        errMessage.Append("核对时间不能为空");
                                    }
                                    if (string.IsNullOrEmpty(errMessage.ToString()))
                                    {
                                        _slq.Add(bSjfybjyzjl.UpdateSql(yzjl));
                                        // When no other active record of the same visit remains
                                        // outside 已执行, the linked diagnosis record (dybid of the
                                        // visit) gets yz_zx=true in the same transaction, e.g.
                                        // confirming the last of three records flips it.
                                        var _gtYzjlList = bSjfybjyzjl.GetModelFilter(Czy.yhid, " and jzid='" + SqlValue(jzjl.jzid) + "' and zt=0 and sjid<>'" + SqlValue(yzjl.sjid) + "' and process<>'已执行'");
                                        if (_gtYzjlList.Count < 1)
                                        {
                                            var _yszdkz = bSjycfckyszd.GetModel(Czy.yhid, jzjl.dybid);
                                            if (_yszdkz != null)
                                            {
                                                ListRz.Add(bRzsjycfckyszd.WrieteRzSql(_yszdkz, Czy, "edit", "医嘱执行"));
                                                _yszdkz.yz_zx = true;
                                                _slq.Add(bSjycfckyszd.UpdateSql(_yszdkz));
                                            }
                                        }
                                    }
                                }
                                // Messages of all ids are appended with no separator, so two
                                // failures read as one run-on string.
                                wxmessage.Append(errMessage.ToString());
                            }
                            else
                            {
                                wxmessage.Append("没有找到对应的医嘱信息");
                            }
                            // A record that produced statements runs its own transaction and
                            // counts as done; one that failed validation counts in _okno. An
                            // exception stops the loop, leaving earlier ids already written.
                            if (_slq.Count > 0)
                            {
                                DbHelper.ExecuteSqlTran(_slq);
                                _ok++;
                            }
                            else
                            {
                                _okno++;
                            }
                        }
                        // One successful id is enough for _200, even if others failed; the message
                        // lists the collected errors when there are any.
                        if (_ok > 0)
                        {
                            strCode = StatusCode._200;
                        }
                        if (!string.IsNullOrEmpty(wxmessage.ToString()))
                        {
                            strMsg = wxmessage.ToString();
                        }
                        else
                        {
                            strMsg = "数据处理完成";
                        }
                    }
                    else
                    {
                        strMsg = "没有需要处理的医嘱";
                    }
                    // ListRz is shared by all ids and runs once after the loop on a started Task,
                    // with failures logged under yzzxSaveCallBack.
                    if (ListRz.Count > 0)
                    {
                        System.Threading.Tasks.Task task = new System.Threading.Tasks.Task(() =>
                        {
                            try
                            {
                                DbHelper.ExecuteSqlTran(ListRz);
                            }
                            catch (Exception ex)
                            {
                                bRzexcption.WriteExcption("yzzxSaveCallBack", ex, Czy);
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
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));

        }

        /// <summary>
        /// 医嘱执行初始化
        /// 当前登录人所在科室的医嘱列表
        /// </summary>
        /// <returns></returns>
        public string yzzxInit()
        {
            try
            {
                JObject yzzxObj = new JObject();
                JArray items = new JArray();
                string _ckid = requst["ckid"];
                string _zdid = requst["zdid"];
                // Defaults for the confirmation form: the operator as verifier and confirmer, and
                // now as both times.
                yzzxObj.Add("shrid", Czy.ryid);
                yzzxObj.Add("hdsj", DateTime.Now);
                yzzxObj.Add("yz_zxqrrid", Czy.ryid);
                yzzxObj.Add("yz_zxqrsj", DateTime.Now);
                string _activeKey = string.Empty;
                // zdid is a comma list of diagnosis ids; an absent zdid makes Split throw, which
                // the catch turns into the message. Unknown ids are skipped.
                string[] _zdids = _zdid.Split(',');
                foreach (var item in _zdids)
                {
                    JObject itemObj = new JObject();
                    JArray yzlists = new JArray();
                    var ycfyszd = bSjycfckyszd.GetModel(Czy.yhid, item);
                    if (ycfyszd != null)
                    {
                        var ycfckrydj = AdmissionRecordLogic.GetModel(Czy.yhid, ycfyszd.ckid);
                        var ycfgrxx = PersonRecordRepository.GetModel(Czy.yhid, ycfckrydj.grid);
                        itemObj.Add("xm", ycfgrxx.xm);
                        itemObj.Add("ckid", ycfckrydj.ckid);
                        itemObj.Add("zdid", ycfyszd.zdid);
                        if (string.IsNullOrEmpty(_activeKey))
                        {
                            // The first diagnosis found becomes activeKey, the tab shown first on
                            // the client.
                            _activeKey = ycfyszd.zdid;
                        }
                        itemObj.Add("ry_zyh", ycfckrydj.ry_zyh);
                        itemObj.Add("ry_bfh", ycfckrydj.ry_bfh);
                        itemObj.Add("ry_bch", ycfckrydj.ry_bch);
                        itemObj.Add("hljb", ycfckrydj.hljb);
                        itemObj.Add("bqdj", ycfyszd.bqdj);
                        itemObj.Add("zdrq", ycfyszd.zdrq.ToString("yyyy-MM-dd HH:mm"));
                        itemObj.Add("zdys", ycfyszd.zdys);
                        itemObj.Add("bqzd", ycfyszd.bqzd);
                        // The visit is found by dyb 'sj_ycf_ck_yszd', dybid equal to the diagnosis
                        // id, and grid; when none exists, SqlValue turns the null into an empty
                        // string, so the record filter matches jzid=''.
                        object _jzid = DbHelper.GetSingle("select top 1 jzid from " + DbHelper.FreeServiceDatabase + ".dbo.sj_fybj_jzjl where dyb='sj_ycf_ck_yszd' and dybid='" + SqlValue(ycfyszd.zdid) + "' and grid='" + SqlValue(ycfyszd.grid) + "'");
                        // Lists this visit's orders not yet 已执行, ordered by yzfl, as the tab's
                        // dataSource.
                        var szyzList = bVwfybjyzjl.GetModelFilter(Czy.yhid, " and jzid='" + SqlValue(_jzid) + "' and yhid='" + SqlValue(Czy.yhid) + "' and process<>'已执行' order by yzfl asc");
                        if (szyzList.Count > 0)
                        {
                            yzlists = JArray.Parse(JsonHelper.SerializeObject(szyzList));
                        }
                        itemObj.Add("dataSource", yzlists);
                        items.Add(itemObj);

                    }
                }
                yzzxObj.Add("activeKey", _activeKey);
                yzzxObj.Add("dataSource", items);
                strCode = StatusCode._200;
                strMsg = "数据读取成功";
                _json.Append(JsonHelper.SerializeObject(yzzxObj));
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));

        }

        /// <summary>
        /// 医嘱执行查询
        /// </summary>
        /// <returns></returns>
        public string yzzxSearch()
        {
            try
            {
                StringBuilder _sql = new StringBuilder();
                if (!string.IsNullOrEmpty(requst["zdrq"]))
                {
                    // zdrq is "start,end" in GMT form. Split always returns at least one part, so
                    // the first check always passes, and an empty part is skipped.
                    string tjksrq = (requst["zdrq"].Split(',').Length > 0) ? requst["zdrq"].Split(',')[0] : "";
                    string tjjsrq = (requst["zdrq"].Split(',').Length > 1) ? requst["zdrq"].Split(',')[1] : "";
                    if (!string.IsNullOrEmpty(tjksrq))
                    {
                        _sql.Append(" and yszd.zdrq>='" + JString.GMTToLocal(tjksrq).ToString("yyyy-MM-dd") + "'");
                    }
                    if (!string.IsNullOrEmpty(tjjsrq))
                    {
                        // The end bound is exclusive at the following day, so an end day D
                        // includes every diagnosis time on D.
                        _sql.Append(" and yszd.zdrq<'" + JString.GMTToLocal(tjjsrq).AddDays(1).ToString("yyyy-MM-dd") + "'");
                    }
                }
                if (!string.IsNullOrEmpty(requst["xm"]))
                {
                    // Name, bed number and ward number filters are substring matches via like with
                    // % on both sides, after quote escaping.
                    _sql.Append(" and grxx.xm like '%" + SqlValue(requst["xm"]) + "%'");
                }
                if (!string.IsNullOrEmpty(requst["bch"]))
                {
                    _sql.Append(" and rydj.ry_bch like '%" + SqlValue(requst["bch"]) + "%'");
                }
                if (!string.IsNullOrEmpty(requst["bfh"]))
                {
                    _sql.Append(" and rydj.ry_bfh like '%" + SqlValue(requst["bfh"]) + "%'");
                }
                string sql = string.Empty;
                // Base filter: active patient and diagnosis, yz=1 and yz_zx=0 (diagnoses with
                // orders not fully executed), distinct per admission and diagnosis, newest first.
                sql = "select distinct rydj.ckid,yszd.zdid,grxx.xm,rydj.ry_bch,rydj.ry_bfh,rydj.hljb,rydj.bqdj,yszd.zdrq,yszd.zdys,yszd.hljh from " + DbHelper.FreeServiceDatabase + ".dbo.sj_fybj_grxx grxx inner join " + DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_ck_rydj rydj on grxx.grid = rydj.grid and grxx.yhid = rydj.yhid inner join " + DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_ck_yszd yszd on rydj.grid = yszd.grid and rydj.ckid = yszd.ckid where grxx.zt = 0 and yszd.zt = 0 and yszd.yz_zx = 0 and yszd.yz = 1 " + _sql.ToString() + " order by yszd.zdrq desc";
                DataTable _dataTable = DbHelper.Query(sql).Tables[0];
                _dataTable.Dispose();
                JArray items = (JArray)JsonConvert.DeserializeObject(JsonHelper.SerializeObject(_dataTable));
                foreach (JObject rq in items)
                {
                    string _zdid = rq["zdid"].ToString();
                    // Each row's visit is looked up by dyb/dybid with zt=0; dzxyz is the count of
                    // every view row for that visit, with no process filter, and yzlist carries
                    // those rows.
                    object _jzid = DbHelper.GetSingle("select jzid from " + DbHelper.FreeServiceDatabase + ".dbo.sj_fybj_jzjl where dyb='sj_ycf_ck_yszd' and dybid='" + SqlValue(_zdid) + "' and zt=0");
                    var yszd = bSjycfckyszd.GetModel(Czy.yhid, _zdid);
                    var yzList = bVwfybjyzjl.GetModelFilter(Czy.yhid, " and jzid='" + SqlValue(_jzid) + "'");
                    rq.Add("bqzd", yszd.bqzd);
                    rq.Add("dzxyz", yzList.Count);
                    JArray yzlist = new JArray();
                    if (yzList.Count > 0)
                    {
                        yzlist = (JArray)JsonConvert.DeserializeObject(JsonHelper.SerializeObject(yzList));
                    }
                    rq.Add("yzlist", yzlist);
                }
                _json.Append(JsonHelper.SerializeObject(items));
                strCode = StatusCode._200;
                strMsg = "数据获取成功";
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));

        }

        /// <summary>
        /// 医嘱执行查询-子表查询
        /// </summary>
        /// <returns></returns>
        public string yzzxChildren()
        {
            try
            {
                // Returns every vw_fybj_yzjl row for the jzid in the request, with no state
                // filter.
                var yzList = bVwfybjyzjl.GetModelFilter(Czy.yhid, " and jzid='" + SqlValue(requst["jzid"]) + "'");
                _json.Append(JsonHelper.SerializeObject(yzList));
                strCode = StatusCode._200;
                strMsg = "数据获取成功";
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));

        }

        /// <summary>
        /// Returns the stored record for sjid, or builds an unsaved new one with jzid fixed to
        /// 母婴阻断登记, yzdh from bh, process 已完成 and _byz=true. _yzdm is read only in the new case, and
        /// the caller must persist the result.
        /// </summary>
        public OrderRecord gdYzjlSave(string sjid, string bh, OrderCatalogItem _yzdm, DateTime rq, out bool _byz)
        {
            OrderRecord yzjl = bSjfybjyzjl.GetModel(Czy.yhid, sjid);
            _byz = false;
            if (yzjl == null)
            {
                _byz = true;
                yzjl = new OrderRecord();
                yzjl.yhid = Czy.yhid;
                yzjl.yzid = _yzdm.yzid;
                yzjl.yzmc = _yzdm.mc;
                yzjl.sjid = JDBGeneral.JImportData.GetTableid(Czy.dwid);
                yzjl.jzid = "母婴阻断登记";
                yzjl.yzdh = bh;
                yzjl.sl = 1;
                yzjl.free = false;
                yzjl.xh = 0;
                yzjl.process = "已完成";
                yzjl.zt = (byte)iZt.acquiescent;
                yzjl.lrr = Czy.xm;
                yzjl.lrrid = Czy.ryid;
                yzjl.lrsj = DateTime.Now;
                yzjl.dwid = Czy.dwid;
                yzjl.dy = false;
                yzjl.last_modified = DateTime.Now;
            }
            return yzjl;
        }

        public string yzjlInit()
        {
            try
            {
                string jzid = requst["jzid"];
                JArray items = new JArray();
                // Tree roots are the distinct yzfl values 化验 and 影像 from the operator's active
                // catalog entries; each root is a non-leaf with its checkbox disabled.
                JArray yzfllist = DbHelper.QueryArr("select distinct yzfl from " + DbHelper.DataModelDatabase + ".dbo.dm_xtgl_yzdm where yhid='" + SqlValue(Czy.yhid) + "' and dwid='" + SqlValue(Czy.dwid) + "' and zt=0 and yzfl in ('化验','影像') order by yzfl asc");
                foreach (JObject item in yzfllist)
                {
                    JObject itemObj = new JObject();
                    string _fl = item["yzfl"].ToString();
                    itemObj.Add("title", item["yzfl"].ToString());
                    itemObj.Add("key", item["yzfl"].ToString());
                    itemObj.Add("isLeaf", false);
                    itemObj.Add("disableCheckbox", true);
                    // Children are the catalog entries of that category ordered by name, exposing
                    // yzid as key and mc as title with isLeaf true, plus every catalog column.
                    JArray _itmelist = DbHelper.QueryArr("select yzid as [key],mc as title,convert(bit,1) as isLeaf,* from " + DbHelper.DataModelDatabase + ".dbo.dm_xtgl_yzdm where yhid='" + SqlValue(Czy.yhid) + "' and dwid='" + SqlValue(Czy.dwid) + "' and yzfl='" + SqlValue(item["yzfl"]) + "' and zt=0 order by mc asc");
                    foreach (JObject t in _itmelist)
                    {
                        var p_data = new StringBuilder();
                        // proc_fybj_yzload gets yhid, dwid, jzid, yzid and category, and its rows
                        // become the child's itemList.
                        p_data.Append("exec " + DbHelper.FreeServiceDatabase + ".dbo.proc_fybj_yzload '");
                        p_data.Append(SqlValue(Czy.yhid) + "','");
                        p_data.Append(SqlValue(Czy.dwid) + "','");
                        p_data.Append(SqlValue(jzid) + "','");
                        p_data.Append(SqlValue(t["yzid"]) + "','");
                        p_data.Append(SqlValue(_fl) + "'");
                        JArray yzload = DbHelper.QueryArr(p_data.ToString());

                        if (_fl == "影像")
                        {

                            foreach (JObject o in yzload)
                            {
                                JArray fileList = new JArray();
                                string _yxid = o["yxid"].ToString();
                                // For imaging rows, a yxid containing "temp_" skips the file
                                // lookup; those rows and rows without files get an empty fileList.
                                if (_yxid.IndexOf("temp_") < 0)
                                {
                                    var yxList = bSjfybjyzjlyxjcyx.GetModelFilter(Czy.yhid, " and yxid='" + SqlValue(_yxid) + "'");
                                    if (yxList.Count > 0)
                                    {
                                        foreach (var item2 in yxList)
                                        {
                                            JObject fileObj = new JObject();
                                            // Each stored image becomes an upload-component entry:
                                            // uid is the file sjid, status done, url the stored
                                            // address; yzjlSave treats such non-"rc-upload" uids
                                            // as already stored.
                                            fileObj.Add("uid", item2.sjid);//文件的id
                                            fileObj.Add("status", "done");//文件的上传状态
                                            fileObj.Add("url", item2.img);//已上传文件的访问url
                                            fileList.Add(fileObj);//将文件对象放到filelist里面
                                        }
                                    }
                                }
                                o.Add("fileList", fileList);
                            }
                        }
                        t.Add("itemList", yzload);
                    }
                    itemObj.Add("children", _itmelist);
                    items.Add(itemObj);
                }
                strCode = StatusCode._200;
                strMsg = "数据读取成功";
                _json.Append(JsonConvert.SerializeObject(items));
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 删除医嘱检验检查项目
        /// </summary>
        /// <returns></returns>
        public string yzjlDelete()
        {
            try
            {
                ArrayList _slq = new ArrayList();
                string _type = requst["type"];
                // type picks the target: hyjc deletes a lab detail row by sjid, yxjc an imaging
                // result by yxid, and yx one image file by sjid. Any other type does nothing and
                // returns _400 with an empty message.
                if (_type == "hyjc")
                {
                    var model = bSjfybjyzjlhyjcmx.GetModel(Czy.yhid, requst["sjid"]);
                    if (model != null)
                    {
                        if (model.dwid == Czy.dwid)
                        {
                            // Deletion is soft: the log statement is built from the row before zt
                            // changes, then zt=deleted and the update run together in one
                            // transaction.
                            _slq.Add(bRzsjfybjyzjlhyjcmx.WrieteRzSql(model, Czy, "delete", "医嘱手工删除"));
                            model.zt = (byte)iZt.deleted;
                            model.last_modified = DateTime.Now;
                            _slq.Add(bSjfybjyzjlhyjcmx.UpdateSql(model));
                            DbHelper.ExecuteSqlTran(_slq);
                            strCode = StatusCode._200;
                            strMsg = "数据删除成功";
                        }
                        else
                        {
                            strMsg = "非本单位数据不能删除";
                        }
                    }
                    else
                    {
                        strMsg = "没有找到对应的化验结果";
                    }
                }
                else if (_type == "yxjc")
                {
                    var model = bSjfybjyzjlyxjc.GetModel(Czy.yhid, requst["yxid"]);
                    if (model != null)
                    {
                        if (model.dwid == Czy.dwid)
                        {
                            _slq.Add(bRzsjfybjyzjlyxjc.WrieteRzSql(model, Czy, "delete", "医嘱手工删除"));
                            model.zt = (byte)iZt.deleted;
                            model.last_modified = DateTime.Now;
                            _slq.Add(bSjfybjyzjlyxjc.UpdateSql(model));
                            DbHelper.ExecuteSqlTran(_slq);
                            strCode = StatusCode._200;
                            strMsg = "数据删除成功";
                        }
                        else
                        {
                            strMsg = "非本单位数据不能删除";
                        }
                    }
                    else
                    {
                        strMsg = "没有找到对应的影像结果";
                    }
                }
                else if (_type == "yx")
                {
                    var model = bSjfybjyzjlyxjcyx.GetModel(Czy.yhid, requst["sjid"]);
                    if (model != null)
                    {
                        // An image file has no unit of its own here, so the unit check uses its
                        // parent imaging result read by yxid.
                        var _yxjc = bSjfybjyzjlyxjc.GetModel(Czy.yhid, model.yxid);
                        if (_yxjc.dwid == Czy.dwid)
                        {
                            _slq.Add(bRzsjfybjyzjlyxjcyx.WrieteRzSql(model, Czy, "delete", "医嘱手工删除"));
                            model.zt = (byte)iZt.deleted;
                            model.last_modified = DateTime.Now;
                            _slq.Add(bSjfybjyzjlyxjcyx.UpdateSql(model));
                            DbHelper.ExecuteSqlTran(_slq);
                            strCode = StatusCode._200;
                            strMsg = "数据删除成功";
                        }
                        else
                        {
                            strMsg = "非本单位数据不能删除";
                        }
                    }
                    else
                    {
                        strMsg = "没有找到对应的影像文件";
                    }
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        public string yzjlSave()
        {
            try
            {
                ArrayList _slq = new ArrayList();
                ArrayList ListRz = new ArrayList();//操作流水
                var _jzjl = bSjfybjjzjl.GetModel(Czy.yhid, requst["jzid"]);
                if (_jzjl != null)
                {
                    List<OrderRecord> yzjlList = new List<OrderRecord>();
                    // list is a JSON array; each entry is a 化验 or 影像 result for the visit, and
                    // entries of any other yzfl are ignored. Every statement from all entries
                    // joins one transaction at the end.
                    JArray _yzList = JArray.Parse(requst["list"]);
                    foreach (JObject jo in _yzList)
                    {
                        var _new = true;
                        string _yzfl = jo["yzfl"].ToString();
                        if (_yzfl == "化验")
                        {
                            // A missing hyid is passed as an empty string; a null lookup result
                            // creates a new lab result with a fresh id, and an existing one is
                            // logged before its edit.
                            string _hyid = jo["hyid"] == null ? "" : jo["hyid"].ToString();
                            var _modelHy = bSjfybjyzjlhyjc.GetModel(Czy.yhid, _hyid);
                            var _bHyAdd = false;
                            if (_modelHy == null)//新增化验
                            {
                                _modelHy = new LabOrderRecord();
                                _modelHy.yhid = _jzjl.yhid;
                                _modelHy.hyid = JDBGeneral.JImportData.GetTableid(Czy.dwid);
                                _modelHy.yzid = jo["yzid"].ToString();
                                _modelHy.jzid = _jzjl.jzid;
                                _modelHy.dwid = Czy.dwid;
                                _modelHy.zt = (byte)iZt.acquiescent;
                                _bHyAdd = true;
                            }
                            else//修改化验
                            {
                                _new = false;
                                ListRz.Add(bRzsjfybjyzjlhyjc.WrieteRzSql(_modelHy, Czy, "edit", "化验信息修改"));
                            }
                            // The operator becomes both executing and reviewing doctor, both times
                            // are the visit date jzrq, the result type is 录入 and the instrument 无.
                            _modelHy.zxysid = Czy.ryid;
                            _modelHy.zxys = Czy.xm;
                            _modelHy.zxsj = _jzjl.jzrq;
                            _modelHy.shysid = Czy.ryid;
                            _modelHy.shys = Czy.xm;
                            _modelHy.shsj = _jzjl.jzrq;
                            _modelHy.jglx = "录入";
                            _modelHy.yqmc = "无";
                            _modelHy.last_modified = DateTime.Now;
                            JArray _jsonXx = JArray.Parse(jo["itemList"].ToString());
                            // Overall result starts as 未见异常 and becomes 异常 once any item's pj is ↑
                            // or ↓, e.g. pj values "", "↑" and "" give 异常.
                            string _hyjg = "未见异常";
                            foreach (JObject item in _jsonXx)
                            {
                                var hymx_bhdryz = false;
                                string _sjid = item["sjid"].ToString();
                                var _hymx_model = bSjfybjyzjlhyjcmx.GetModel(Czy.yhid, _sjid);
                                if (_hymx_model == null)
                                {
                                    _hymx_model = new LabOrderItem();
                                    _hymx_model.yhid = Czy.yhid;
                                    _hymx_model.sjid = JDBGeneral.JImportData.GetTableid(Czy.dwid);
                                    _hymx_model.hyid = _modelHy.hyid;
                                    _hymx_model.jzid = _modelHy.jzid;
                                    _hymx_model.yzid = _modelHy.yzid;
                                    _hymx_model.zt = (byte)iZt.acquiescent;
                                    _hymx_model.dwid = Czy.dwid;
                                    hymx_bhdryz = true;
                                }
                                // Except pj, which defaults to "", each read field must be
                                // present, or ToString on null throws and the catch reports the
                                // message; a missing xh becomes 0 through Convert.ToInt32(null).
                                _hymx_model.xmmc = item["xmmc"].ToString();
                                _hymx_model.ywsx = item["ywsx"].ToString();
                                _hymx_model.jg = item["jg"].ToString();
                                _hymx_model.pj = item["pj"] == null ? "" : item["pj"].ToString();
                                _hymx_model.dw = item["unit"].ToString();
                                _hymx_model.ckbz = item["bzz"].ToString();
                                _hymx_model.bz = item["bz"].ToString();
                                _hymx_model.xh = Convert.ToInt32(item["xh"]);
                                _hymx_model.last_modified = DateTime.Now;
                                if ((_hymx_model.pj == "↑" || _hymx_model.pj == "↓") && _hyjg == "未见异常")
                                {
                                    _hyjg = "异常";
                                }
                                if (hymx_bhdryz)
                                {
                                    _slq.Add(bSjfybjyzjlhyjcmx.AddSql(_hymx_model));
                                }
                                else
                                {
                                    _slq.Add(bSjfybjyzjlhyjcmx.UpdateSql(_hymx_model));
                                }
                            }
                            _modelHy.hyjg = _hyjg;
                            if (_bHyAdd)//新增化验
                            {
                                _slq.Add(bSjfybjyzjlhyjc.AddSql(_modelHy));
                                ListRz.Add(bRzsjfybjyzjlhyjc.WrieteRzSql(_modelHy, Czy, "add", "新建化验"));
                            }
                            else//修改化验
                            {
                                _slq.Add(bSjfybjyzjlhyjc.UpdateSql(_modelHy));
                            }
                        }
                        else if (_yzfl == "影像")
                        {
                            string _yxid = jo["yxid"] == null ? "" : jo["yxid"].ToString();
                            var _modeYx = bSjfybjyzjlyxjc.GetModel(Czy.yhid, _yxid);
                            var _bYxAdd = false;
                            if (_modeYx == null)
                            {
                                _modeYx = new ExamResultRecord();
                                _modeYx.yhid = Czy.yhid;
                                _modeYx.yxid = JDBGeneral.JImportData.GetTableid(Czy.dwid);
                                _modeYx.yzid = jo["yzid"].ToString();
                                _modeYx.jzid = _jzjl.jzid;
                                _modeYx.dwid = Czy.dwid;
                                _modeYx.zt = (byte)iZt.acquiescent;
                                _modeYx.last_modified = DateTime.Now;
                                _bYxAdd = true;
                            }
                            else
                            {
                                _new = false;
                                ListRz.Add(bRzsjfybjyzjlyxjc.WrieteRzSql(_modeYx, Czy, "edit", "修改更新"));
                            }
                            // An existing jglx such as 拍照 is kept; only an empty one becomes 录入.
                            _modeYx.jglx = string.IsNullOrEmpty(_modeYx.jglx) ? "录入" : _modeYx.jglx;
                            _modeYx.zxysid = Czy.ryid;
                            _modeYx.zxys = Czy.xm;
                            // The operator's name is replaced by the StaffCode name for the same
                            // id when that staff row exists.
                            StaffCode _tempDm = new StaffCode();
                            if (!string.IsNullOrEmpty(_modeYx.zxysid))
                            {
                                _tempDm = StaffCodeLogic.GetModel(Czy.yhid, _modeYx.zxysid);
                                if (_tempDm != null)
                                {
                                    _modeYx.zxys = _tempDm.xm;
                                }
                            }
                            _modeYx.zxsj = _jzjl.jzrq;
                            _modeYx.shysid = Czy.ryid;
                            _modeYx.shys = Czy.xm;
                            if (!string.IsNullOrEmpty(_modeYx.shysid))
                            {
                                _tempDm = StaffCodeLogic.GetModel(Czy.yhid, _modeYx.shysid);
                                if (_tempDm != null)
                                {
                                    _modeYx.shys = _tempDm.xm;
                                }
                            }
                            _modeYx.shsj = _jzjl.jzrq;
                            // yxjg, yxlr and yxjl keep their stored values when the entry omits
                            // the property, so a partial entry does not clear them.
                            _modeYx.yxjg = jo["yxjg"] == null ? _modeYx.yxjg : Convert.ToString(jo["yxjg"]);
                            _modeYx.yxlr = jo["yxlr"] == null ? _modeYx.yxlr : Convert.ToString(jo["yxlr"]);
                            _modeYx.yxjl = jo["yxjl"] == null ? _modeYx.yxjl : Convert.ToString(jo["yxjl"]);
                            _modeYx.xh = 0;
                            _modeYx.last_modified = DateTime.Now;
                            JArray _jsonXx = JArray.Parse(jo["fileList"].ToString());
                            // img is true whenever fileList has any entry, including files stored
                            // earlier.
                            _modeYx.img = _jsonXx.Count > 0 ? true : false;
                            foreach (var t in _jsonXx)
                            {
                                JObject item = (JObject)t;
                                var _uid = item["uid"].ToString();
                                // Only entries whose uid contains "rc-upload" are new uploads;
                                // their url content goes through Base64toHttpUrl and is inserted
                                // as new files, while other entries are left as they are.
                                if (_uid.IndexOf("rc-upload") > -1)
                                {
                                    ImagingFile _modelYxYx = new ImagingFile();
                                    _modelYxYx.yhid = _modeYx.yhid;
                                    _modelYxYx.sjid = JDBGeneral.JImportData.GetTableid(_modeYx.dwid);
                                    _modelYxYx.yxid = _modeYx.yxid;
                                    _modelYxYx.jzid = _jzjl.jzid;
                                    _modelYxYx.yzid = _modeYx.yzid;
                                    _modelYxYx.yxlx = "http";
                                    _modelYxYx.img = JString.Base64toHttpUrl(requst, item["url"].ToString(), _modelYxYx.sjid, "YXJC");
                                    _modelYxYx.zt = (byte)iZt.acquiescent;
                                    _modelYxYx.last_modified = DateTime.Now;
                                    _slq.Add(bSjfybjyzjlyxjcyx.AddSql(_modelYxYx));
                                }
                            }
                            if (_bYxAdd)
                            {
                                _slq.Add(bSjfybjyzjlyxjc.AddSql(_modeYx));
                                ListRz.Add(bRzsjfybjyzjlyxjc.WrieteRzSql(_modeYx, Czy, "add", "新增"));
                            }
                            else
                            {
                                _slq.Add(bSjfybjyzjlyxjc.UpdateSql(_modeYx));
                            }
                        }
                        // An order record is created only when this entry created its result row
                        // and no order with this yzid exists on the visit yet.
                        if (_new)
                        {
                            var model_yzjiezou = bSjfybjyzjl.GetModelFilter(Czy.yhid, " and yzid='" + SqlValue(jo["yzid"]) + "' and jzid='" + SqlValue(_jzjl.jzid) + "'");
                            if (model_yzjiezou.Count == 0)
                            {
                                var _yzjl = new OrderRecord();
                                _yzjl.yhid = _jzjl.yhid;
                                _yzjl.sjid = JDBGeneral.JImportData.GetTableid(_jzjl.dwid);
                                _yzjl.jzid = _jzjl.jzid;
                                _yzjl.yzid = jo["yzid"].ToString();
                                _yzjl.yzmc = jo["mc"].ToString();
                                _yzjl.yzfl = jo["yzfl"].ToString();
                                // Number fallback is yyMMdd plus "0001"; a stored maximum for the
                                // visit replaces it with maximum + 1, and a record already built
                                // in this call wins over both, e.g. stored maximum 105 gives 106
                                // and the next new one 107.
                                var _newyzdh = DateTime.Now.ToString("yyMMdd") + "0001";
                                object _obj = DbHelper.GetSingle("select MAX(CONVERT(bigint,yzdh)) as num from " + DbHelper.FreeServiceDatabase + ".dbo.sj_fybj_yzjl where jzid='" + SqlValue(_jzjl.jzid) + "'");
                                if (_obj != null)
                                {
                                    long _dhno = Convert.ToInt64(_obj);
                                    _dhno++;
                                    _newyzdh = _dhno.ToString();
                                }
                                if (yzjlList.Count > 0)
                                {
                                    _newyzdh = (Convert.ToInt64(yzjlList[yzjlList.Count - 1].yzdh) + 1).ToString();
                                }
                                _yzjl.yzdh = _newyzdh;
                                _yzjl.sl = 1;
                                _yzjl.free = false;
                                _yzjl.process = "已完成";
                                _yzjl.yz_zxsj = _jzjl.jzrq;
                                _yzjl.xh = 0;
                                _yzjl.lrr = Czy.xm;
                                _yzjl.lrrid = Czy.ryid;
                                _yzjl.lrsj = DateTime.Now;
                                _yzjl.dwid = Czy.dwid;
                                _yzjl.dy = false;
                                _yzjl.yz_zxqr = false;
                                _yzjl.zt = (byte)iZt.acquiescent;
                                _yzjl.last_modified = DateTime.Now;
                                _slq.Add(bSjfybjyzjl.AddSql(_yzjl));
                                ListRz.Add(bRzsjfybjyzjl.WrieteRzSql(_yzjl, Czy, "add", "新建医嘱"));
                                yzjlList.Add(_yzjl);
                            }
                        }
                    }


                    // All result, detail, image and order statements of the request run as one
                    // ExecuteSqlTran batch.
                    DbHelper.ExecuteSqlTran(_slq);
                    strCode = StatusCode._200;
                    strMsg = "数据提交成功";
                    // Each newly created order record is passed with the visit to
                    // OpenIFS.MessageInfoSend on a started Task, after the batch has run.
                    var t1 = new System.Threading.Tasks.Task(() =>
                    {
                        foreach (var item in yzjlList)
                        {
                            AppOpenIFS.OpenIFS.MessageInfoSend(_jzjl, item, "");
                        }
                    });
                    t1.Start();
                    if (ListRz.Count > 0)
                    {
                        System.Threading.Tasks.Task task = new System.Threading.Tasks.Task(() =>
                        {
                            try
                            {
                                DbHelper.ExecuteSqlTran(ListRz);
                            }
                            catch (Exception ex)
                            {
                                bRzexcption.WriteExcption("yzjlSave", ex, Czy);
                            }
                        });
                        task.Start();
                    }
                    // When ycfid in the request names a case record, LabResultHandler.hyjgLoad
                    // runs for it with the operator and request after the save.
                    var ycfjbzl = CaseFileRepository.GetModel(Czy.yhid, requst["ycfid"]);
                    if (ycfjbzl != null)
                    {
                        LabResultHandler.hyjgLoad(ycfjbzl, Czy, requst);
                    }
                }
                else
                {
                    strMsg = "没有找到对应就诊信息";
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 拼接到SQL语句中的值，单引号转义
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlValue(object value)
        {
            // Null becomes an empty string, anything else is converted with ToString and each
            // single quote doubled, e.g. O'Neil becomes O''Neil; taking object lets JTokens and
            // DataRow cells be passed directly, and DBNull gives an empty string.
            return value == null ? string.Empty : value.ToString().Replace("'", "''");
        }
    }
}
