/*
 * Handles four request callbacks of this partial handler class: deleting one factor row, recording
 * a factor's zg outcome, setting a case's gwqz confirmation, and deleting a whole case. Each
 * callback checks the operator's permission, loads records by currentOperator.yhid and request
 * keys, and refuses with a message in strMsg when a status flag forbids the action. Otherwise it
 * gathers data statements in ListSql and log statements in ListRz; ListSql commits in one
 * transaction before the response, while ListRz runs later on a background Task. Factor delete and
 * factor zg then pass the case to gwysDelete or TransferRiskCase on another task, which re-query
 * the remaining factors to close or clear the case and may call gwycfSaveTask. Every callback
 * builds its reply from the shared strCode, strMsg and _json fields.
 */
using Data2;
using DataAccess;
using eroStandComm;
using JDBGeneral;
using JGeneral;
using System;
using System.Collections;
using System.Threading.Tasks;
using System.Web;

namespace AppYcf
{
    public partial class GwycfHandler
    {
        #region [AppDelete] 删除高危因素
        /// <summary>
        /// Deletes the factor named by requst["key"]. strCode becomes StatusCode._200 only on the
        /// success path; on refusals it keeps whatever the permission check left in it.
        /// </summary>
        public string gwysDeleteCallBack()
        {
            try
            {
                // ListSql holds the data statements that must commit together; ListRz holds log
                // statements that are run separately, after the commit.
                var ListSql = new ArrayList();
                var ListRz = new ArrayList();
                // AppCheckOperator fills strCode and strMsg through ref; when it returns false, no
                // record is loaded and the reply carries those values.
                if (bLoginCzy.AppCheckOperator(currentOperator, "sj_ycf_gwycf_gwys", "delete", ref strCode, ref strMsg))
                {
                    var _gwys = bSjycfgwycfgwys.GetModel(currentOperator.yhid, requst["key"]);
                    // The delete log is built from this second load of the same key rather than
                    // from _gwys, which is edited below.
                    var _oldgwys = bSjycfgwycfgwys.GetModel(currentOperator.yhid, requst["key"]);
                    if (_gwys != null)
                    {
                        // Neither parent lookup is null-checked; if either returns null, the next
                        // member access throws and the outer catch reports the exception message.
                        var _gwycf = bSjycfgwycf.GetModel(currentOperator.yhid, _gwys.gwycfid);
                        var _jbzl = CaseFileRepository.GetModel(currentOperator.yhid, _gwycf.ycfid);
                        // Refusals are tested in order: the factor's own zg, then the case's gwzg,
                        // then the case's gwja. The first match only sets strMsg and nothing is
                        // written.
                        if (_gwys.zg)
                        {
                            strMsg = "已转归因素不能删除";
                        }
                        else if (_gwycf.gwzg)
                        {
                            strMsg = "专案已转归因素不能删除因素";
                        }
                        else if (_gwycf.gwja)
                        {
                            strMsg = "已结案专案不能删除因素";
                        }
                        else if (_gwys.zg)
                        {
                            strMsg = "已转归因素不能删除";
                        }
                        else
                        {
                            // The row is kept and only marked zt = 1; every lookup in this file
                            // filters on zt=0, so the row drops out of all later queries.
                            _gwys.zt = 1;
                            _gwys.last_modified = DateTime.Now;
                            ListSql.Add(bSjycfgwycfgwys.UpdateSql(_gwys));
                            ListRz.Add(bRzsjycfgwycfgwys.WrieteRzSql(_oldgwys, currentOperator, "delete", "高危因素删除"));
                            // _ysdm is the dictionary entry for the factor's ysid. When its zx
                            // flag is set, its dm_f value is used below as a ysid prefix shared by
                            // related entries.
                            var _ysdm = bDmxtglycfgwys.GetModel(currentOperator.yhid, _gwys.ysid);
                            if (_ysdm != null)
                            {
                                if (_ysdm.zx)
                                {
                                    // Counts the other active factors of this case whose ysid
                                    // starts with dm_f, leaving out this row and any row equal to
                                    // dm_f itself. Example: with dm_f "12" and active rows "1201"
                                    // and "1202", deleting "1201" gives a count of 1, so nothing
                                    // else changes; deleting "1202" later gives 0.
                                    var gwys = bSjycfgwycfgwys.GetModelFilter(currentOperator.yhid, " and zt=0 and ysid like '" + _ysdm.dm_f + "%' and gwycfid='" + _gwycf.gwycfid + "' and gwycfysid<>'" + _gwys.gwycfysid + "' and ysid<>'" + _ysdm.dm_f + "'");
                                    if (gwys.Count < 1)
                                    {
                                        // When no prefixed sibling remains, every active row of
                                        // this case whose ysid equals dm_f exactly is also marked
                                        // deleted.
                                        var _gwyslist = bSjycfgwycfgwys.GetModelFilter(currentOperator.yhid, " and zt=0 and ysid ='" + _ysdm.dm_f + "' and gwycfid='" + _gwycf.gwycfid + "'");
                                        if (_gwyslist.Count > 0)
                                        {
                                            foreach (var gwys_info in _gwyslist)
                                            {
                                                // Each log entry is queued before zt changes, so it
                                                // records the row as it was.
                                                ListRz.Add(bRzsjycfgwycfgwys.WrieteRzSql(gwys_info, currentOperator, "delete", "高危子因素全部删除"));
                                                gwys_info.zt = 1;
                                                gwys_info.last_modified = DateTime.Now;
                                                ListSql.Add(bSjycfgwycfgwys.UpdateSql(gwys_info));
                                            }
                                        }
                                    }
                                }
                            }
                            // Runs only when the deleted factor's gwzg is the text "解除" and
                            // _jbzl.sbsc is true. Each of the three ysid values resets its own
                            // pair of _jbzl result fields to "阴性" and false. The _jbzl update
                            // joins the same transaction, and any other ysid leaves _jbzl
                            // unchanged.
                            if (_gwys.gwzg == "解除" && _jbzl.sbsc)
                            {
                                if (_gwys.ysid == "704")
                                {
                                    // The log is queued before the fields change, so it keeps the
                                    // earlier result.
                                    ListRz.Add(bRzsjycfjbzl.WrieteRzSql(_jbzl, currentOperator, "edit", "HIV高危因素删除,HIV结果自动更新"));
                                    _jbzl.sbsc_hiv_jg = "阴性";
                                    _jbzl.sbsc_hiv_yxqz = false;
                                    _jbzl.last_modified = DateTime.Now;
                                    ListSql.Add(CaseFileRepository.UpdateSql(_jbzl));
                                }
                                else if (_gwys.ysid == "701")
                                {
                                    ListRz.Add(bRzsjycfjbzl.WrieteRzSql(_jbzl, currentOperator, "edit", "TP高危因素删除,TP结果自动更新"));
                                    _jbzl.sbsc_tp_jg = "阴性";
                                    _jbzl.sbsc_tp_yxqz = false;
                                    _jbzl.last_modified = DateTime.Now;
                                    ListSql.Add(CaseFileRepository.UpdateSql(_jbzl));
                                }
                                else if (_gwys.ysid == "6030101")
                                {
                                    ListRz.Add(bRzsjycfjbzl.WrieteRzSql(_jbzl, currentOperator, "edit", "HBsAg高危因素删除,HBsAg结果自动更新"));
                                    _jbzl.sbsc_hbsag = "阴性";
                                    _jbzl.sbsc_yg_yxqz = false;
                                    _jbzl.last_modified = DateTime.Now;
                                    ListSql.Add(CaseFileRepository.UpdateSql(_jbzl));
                                }
                            }
                            // All data statements commit in one transaction. If the commit throws,
                            // the outer catch reports the message, neither task starts, and the
                            // queued log statements are dropped.
                            JDBGeneral.DbHelper.ExecuteSqlTran(ListSql);
                            strCode = StatusCode._200;
                            strMsg = "因素删除完成，系统正在重新评估高危情况,稍后请重新点击查看";
                            // The case re-check runs after the reply has been built; its failures
                            // go only to bRzexcption and never reach the caller.
                            Task task_gwys = new Task(() =>
                            {
                                try
                                {
                                    // _gwycf, _jbzl, _ysdm and _gwys are captured as they stand
                                    // after the commit.
                                    gwysDelete(_gwycf, _jbzl, _ysdm,_gwys);
                                }
                                catch (Exception e)
                                {
                                    bRzexcption.WriteExcption("gwysZgCallBack[日志记录]", e, currentOperator);
                                }
                            });
                            task_gwys.Start();
                            // Log statements run in their own transaction on a second task. Both
                            // tasks start after the commit, and nothing orders them against each
                            // other.
                            Task task_rz = new Task(() =>
                            {
                                try
                                {
                                    JDBGeneral.DbHelper.ExecuteSqlTran(ListRz);
                                }
                                catch (Exception e)
                                {
                                    bRzexcption.WriteExcption("gwysDeleteCallBack[日志记录]", e, currentOperator);
                                }
                            });
                            task_rz.Start();
                        }
                    }
                    else
                    {
                        strMsg = "没有找到对应的高危因素";
                    }
                }
            }
            catch (Exception ex)
            {
                // Every exception ends here, including a failed commit. strMsg gets the message
                // passed through JString.ReplaceAll, and strCode keeps its earlier value.
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            // Nothing in this method writes _json, so the data part of the reply is whatever the
            // shared field holds, minus trailing commas.
            var result = JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
            return result;
        }
        /// <summary>
        /// 高危因素删除，后台执行，避免执行时间过长
        /// </summary>
        private void gwysDelete(HighRiskMaternity _gwycf, MaternityBasicRecord _jbzl, FactorDictionaryEntry _ysdm, RiskFactor _gwys)
        {
            // Receives the same objects the callback edited and committed, so it works on their
            // in-memory state rather than reloading them.
            var ListSql = new ArrayList();
            var ListRz = new ArrayList();
            //检测是否全部删除
            var _gwyslist = bSjycfgwycfgwys.GetModelFilter(currentOperator.yhid, " and zt=0 and ysid<>'" + (_ysdm != null ? _ysdm.dm_f : null) + "' and gwycfysid<>'"+_gwys.gwycfysid+"' and gwycfid='" + _gwycf.gwycfid + "'");
            // With no other active factor left, the case is marked zt = 1 and _jbzl.gwycf is
            // cleared. Both updates share one transaction, and the logs run after it.
            if (_gwyslist.Count < 1)
            {
                ListRz.Add(bRzsjycfgwycf.WrieteRzSql(_gwycf, currentOperator, "delete", "高危因素全部删除"));
                _gwycf.zt = 1;
                _gwycf.last_modified = DateTime.Now;
                ListSql.Add(bSjycfgwycf.UpdateSql(_gwycf));
                ListRz.Add(bRzsjycfjbzl.WrieteRzSql(_jbzl, currentOperator, "delete", "高危专案删除删除"));
                _jbzl.gwycf = false;
                _jbzl.last_modified = DateTime.Now;
                ListSql.Add(CaseFileRepository.UpdateSql(_jbzl));
                // Data and logs run one after the other on this background thread; if the data
                // transaction throws, the logs are skipped and the caller's catch records the
                // exception.
                JDBGeneral.DbHelper.ExecuteSqlTran(ListSql);
                JDBGeneral.DbHelper.ExecuteSqlTran(ListRz);
            }
            else
            {
                //已转归因素
                bool revelove = true;
                // revelove stays true only if every remaining active factor already has zg set. A
                // single row without zg stops the loop and leaves the case untouched.
                foreach (RiskFactor gwys in _gwyslist)
                {
                    if (!gwys.zg)
                    {
                        revelove = false;
                        break;
                    }
                }
                // When only zg factors remain, the case is marked gwzg with topcolor "green",
                // stamped with the operator's unit, name, ids and the current time, and
                // _jbzl.gwycf is cleared. TransferRiskCase does the same with a different gwzgyy
                // text.
                if (revelove)
                {
                    ListRz.Add(bRzsjycfgwycf.WrieteRzSql(_gwycf, currentOperator, "edit", "有效高危因素全部删除自动转归并结案"));
                    _gwycf.gwzg = true;
                    _gwycf.topcolor = "green";
                    _gwycf.gwzgdw = currentOperator.dwmc;
                    _gwycf.gwzgdwid = currentOperator.dwid;
                    _gwycf.gwzgrq = System.DateTime.Now;
                    _gwycf.gwzgys = currentOperator.xm;
                    _gwycf.gwzgysid = currentOperator.ryid;
                    _gwycf.gwzgyy = "有效高危因素全部删除只剩下已转归因素,高危专案自动转归并结案";
                    _gwycf.last_modified = DateTime.Now;
                    ListSql.Add(bSjycfgwycf.UpdateSql(_gwycf));
                    ListRz.Add(bRzsjycfjbzl.WrieteRzSql(_jbzl, currentOperator, "edit", "有效高危因素全部删除只剩下已转归因素,高危专案自动转归并结案"));
                    _jbzl.gwycf = false;
                    _jbzl.last_modified = DateTime.Now;
                    ListSql.Add(CaseFileRepository.UpdateSql(_jbzl));
                    JDBGeneral.DbHelper.ExecuteSqlTran(ListSql);
                    JDBGeneral.DbHelper.ExecuteSqlTran(ListRz);
                }
            }
            // Reached after either branch. A case set to zt = 1 or gwzg above skips it, so
            // gwycfSaveTask runs only while the case stays open and not zg.
            if (_gwycf.zt == 0 && !_gwycf.gwzg)
            {
                Task tasksend = new Task(() =>
                {
                    try
                    {
                        // Copies the case's gwjd date, person, unit and yz fields, plus yzdw, into
                        // a ConsultationObject, which goes with _jbzl to gwycfSaveTask on yet
                        // another task.
                        var _gwysobj = new ConsultationObject();
                        _gwysobj.rq = _gwycf.gwjdrq;
                        _gwysobj.ys = _gwycf.gwjdys;
                        _gwysobj.ysid = _gwycf.gwjdysid;
                        _gwysobj.dwmc = _gwycf.gwjdyy;
                        _gwysobj.dwid = _gwycf.gwjdyyid;
                        _gwysobj.yzdw = _gwycf.yzdw;
                        _gwysobj.yz = _gwycf.gwjdyz;
                        gwycfSaveTask(_jbzl, _gwysobj);
                    }
                    catch (Exception e)
                    {
                        bRzexcption.WriteExcption("gwysDeleteCallBack[日志记录]", e, currentOperator);
                    }
                });
                tasksend.Start();
            }
        }
        #endregion

        #region [AppCreate] 高危因素转归
        /// <summary>
        /// Records the zg outcome of the factor named by requst["key"] and, if requst["ysid"] is
        /// given, adds a new factor from that dictionary entry in the same transaction.
        /// </summary>
        public string gwysZgCallBack()
        {
            try
            {
                var ListSql = new ArrayList();
                var ListRz = new ArrayList();
                // Needs "edit" rights on the factor table, where deletion above needs "delete".
                if (bLoginCzy.AppCheckOperator(currentOperator, "sj_ycf_gwycf_gwys", "edit", ref strCode, ref strMsg))
                {
                    // Only the case flags gwzg and gwja are checked below, not the factor's own
                    // zg, so a factor that already has zg set is processed again and its zg fields
                    // are overwritten.
                    var _gwys = bSjycfgwycfgwys.GetModel(currentOperator.yhid, requst["key"]);
                    if (_gwys != null)
                    {
                        var _gwycf = bSjycfgwycf.GetModel(currentOperator.yhid, _gwys.gwycfid);
                        var _jbzl = CaseFileRepository.GetModel(currentOperator.yhid, _gwycf.ycfid);
                        if (_gwycf.gwzg)
                        {
                            strMsg = "专案已转归因素不能删除因素";
                        }
                        else if (_gwycf.gwja)
                        {
                            strMsg = "已结案专案不能删除因素";
                        }
                        else
                        {
                            //解除方式，备注，新增因素
                            var jcjl = requst["gwzg"];
                            // zgsm is stored as the free-text remark. ysid is optional, and its
                            // presence picks between the add path and the cascade path below.
                            var remark = requst["zgsm"];
                            var ysid = requst["ysid"];
                            // The log is queued before the factor changes, so it holds the earlier
                            // state.
                            ListRz.Add(bRzsjycfgwycfgwys.WrieteRzSql(_gwys, currentOperator, "edit", "高危因素转归操作"));
                            _gwys.zg = true;
                            _gwys.gwzg = jcjl;
                            _gwys.zgsj = DateTime.Now;
                            _gwys.zgsm = remark;
                            string zxqs = string.Empty;
                            int yz_num = 0;
                            string yz_dw = string.Empty;
                            // JString.GetYzNlYl works from _jbzl.mcyj and the current time, in
                            // "day" mode when ckdj is true and in "yz" mode otherwise, and returns
                            // zxqs, yz_num and yz_dw through out parameters.
                            JString.GetYzNlYl(_jbzl.ckdj ? "day" : "yz", _jbzl.mcyj, DateTime.Now, out zxqs, out yz_num, out yz_dw);
                            // Example: with ckdj false and zxqs "20", zg_sd becomes "孕20周"; with
                            // ckdj true and zxqs "5", it becomes "产后5天".
                            _gwys.zg_sd = _jbzl.ckdj == true ? "产后" + zxqs + "天" : "孕" + zxqs + "周";
                            ListSql.Add(bSjycfgwycfgwys.UpdateSql(_gwys));
                            //检测高危解除，自动修改疾病中的阴性状态
                            if (_gwys.gwzg == "解除" && _jbzl.sbsc)
                            {
                                // Same reset rule as in deletion, but the gwzg value tested here
                                // is the one just taken from the request. This check must stay
                                // before _gwys is reassigned below.
                                if (_gwys.ysid == "704")
                                {
                                    ListRz.Add(bRzsjycfjbzl.WrieteRzSql(_jbzl, currentOperator, "edit", "HIV高危因素解除,HIV结果自动更新"));
                                    _jbzl.sbsc_hiv_jg = "阴性";
                                    _jbzl.sbsc_hiv_yxqz = false;
                                    _jbzl.last_modified = DateTime.Now;
                                    ListSql.Add(CaseFileRepository.UpdateSql(_jbzl));
                                }
                                else if (_gwys.ysid == "701")
                                {
                                    ListRz.Add(bRzsjycfjbzl.WrieteRzSql(_jbzl, currentOperator, "edit", "TP高危因素解除,TP结果自动更新"));
                                    _jbzl.sbsc_tp_jg = "阴性";
                                    _jbzl.sbsc_tp_yxqz = false;
                                    _jbzl.last_modified = DateTime.Now;
                                    ListSql.Add(CaseFileRepository.UpdateSql(_jbzl));
                                }
                                else if (_gwys.ysid == "6030101")
                                {
                                    ListRz.Add(bRzsjycfjbzl.WrieteRzSql(_jbzl, currentOperator, "edit", "HBsAg高危因素解除,HBsAg结果自动更新"));
                                    _jbzl.sbsc_hbsag = "阴性";
                                    _jbzl.sbsc_yg_yxqz = false;
                                    _jbzl.last_modified = DateTime.Now;
                                    ListSql.Add(CaseFileRepository.UpdateSql(_jbzl));
                                }
                            }
                            
                            //追加因素
                            if (!string.IsNullOrEmpty(ysid))
                            {
                                var _tjgwys = bDmxtglycfgwys.GetModel(currentOperator.yhid, ysid);
                                if (_tjgwys != null)
                                {
                                    // From here on, _gwys refers to the new factor; the update for
                                    // the factor being zg'd is already queued. If the dictionary
                                    // lookup returns null, nothing is added, but the queued update
                                    // still commits.
                                    _gwys = new RiskFactor();
                                    _gwys.yhid = currentOperator.yhid;
                                    // The new row's id comes from JImportData.GetTableid for the
                                    // operator's unit.
                                    _gwys.gwycfysid = JImportData.GetTableid(currentOperator.dwid);
                                    _gwys.gwycfid = _gwycf.gwycfid;
                                    _gwys.gwlb = _tjgwys.ys;
                                    _gwys.gwys = _tjgwys.mc;
                                    _gwys.ysid = _tjgwys.dm;
                                    _gwys.ysdm = _tjgwys.jb;
                                    _gwys.fxrq = DateTime.Now;
                                    // fxyz and fxyz2 take zxqs and yz_num from the calculation
                                    // above; fxyzdw is "天" when ckdj is set and "周" otherwise.
                                    _gwys.fxyz = zxqs;
                                    _gwys.fxyz2 = yz_num;
                                    _gwys.fxyzdw = _jbzl.ckdj ? "天" : "周";
                                    _gwys.fxsj = _jbzl.ckdj == true ? "产后" + zxqs + "天" : "孕" + zxqs + "周";
                                    _gwys.pf = (decimal)_tjgwys.pf;
                                    _gwys.zdyyid = currentOperator.dwid;
                                    _gwys.zdyymc = currentOperator.dwmc;
                                    _gwys.zdys = currentOperator.xm;
                                    _gwys.zdysid = currentOperator.ryid;
                                    _gwys.gwzg = "存在";
                                    _gwys.zg = false;
                                    // qzyx is set when the entry has gd, or when the operator's
                                    // yyjb is neither "其它" nor "无"; qzys_qzyy names which reason
                                    // applied. Example: gd false and yyjb "其它" gives qzyx false,
                                    // blank confirmer fields and
                                    // DefaultValue.DefaultValueForNullDate as the time.
                                    if (_tjgwys.gd || (currentOperator.yyjb != "其它" && currentOperator.yyjb != "无"))
                                    {
                                        _gwys.qzyx = true;
                                        _gwys.qzys_qzjg = currentOperator.dwmc;
                                        _gwys.qzys_qzys = currentOperator.xm;
                                        _gwys.qzys_qzyy = _tjgwys.gd == true ? "固定因素不需上级机构确诊" : currentOperator.yyjb + "因素直接确诊";
                                        _gwys.qzyx_sj = System.DateTime.Now;
                                    }
                                    else
                                    {
                                        _gwys.qzyx = false;
                                        _gwys.qzys_qzjg = string.Empty;
                                        _gwys.qzys_qzys = string.Empty;
                                        _gwys.qzys_qzyy = string.Empty;
                                        _gwys.qzyx_sj = DefaultValue.DefaultValueForNullDate;
                                    }
                                    _gwys.zt = 0;
                                    _gwys.dwid = currentOperator.dwid;
                                    _gwys.last_modified = System.DateTime.Now;
                                    // The new row is inserted with zt 0, zg false and gwzg "存在",
                                    // so active-factor queries pick it up at once.
                                    ListSql.Add(bSjycfgwycfgwys.AddSql(_gwys));
                                    ListRz.Add(bRzsjycfgwycfgwys.WrieteRzSql(_gwys, currentOperator, "edit", "高危因素转归增加同级因素"));
                                }
                                // Commits the zg update, any result resets and the new row
                                // together; gwycfSaveTask then runs with the case's gwjd fields on
                                // a background task.
                                JDBGeneral.DbHelper.ExecuteSqlTran(ListSql);
                                strCode = StatusCode._200;
                                strMsg = "因素转归成功";
                                Task task0 = new Task(() =>
                                {
                                    try
                                    {
                                        var _gwysobj = new ConsultationObject();
                                        _gwysobj.rq = _gwycf.gwjdrq;
                                        _gwysobj.ys = _gwycf.gwjdys;
                                        _gwysobj.ysid = _gwycf.gwjdysid;
                                        _gwysobj.dwmc = _gwycf.gwjdyy;
                                        _gwysobj.dwid = _gwycf.gwjdyyid;
                                        _gwysobj.yzdw = _gwycf.yzdw;
                                        _gwysobj.yz = _gwycf.gwjdyz;
                                        gwycfSaveTask(_jbzl, _gwysobj);
                                    }
                                    catch (Exception e)
                                    {
                                        bRzexcption.WriteExcption("gwysDeleteCallBack[日志记录]", e, currentOperator);
                                    }
                                });
                                task0.Start();
                            }
                            else
                            {
                                //检测是否全部转归
                                var _ysdm = bDmxtglycfgwys.GetModel(currentOperator.yhid, _gwys.ysid);
                                if (_ysdm.zx)
                                {
                                    // Same prefix test as in deletion. Siblings that already have
                                    // zg set still count, because only zt=0 is filtered here.
                                    var gwys = bSjycfgwycfgwys.GetModelFilter(currentOperator.yhid, " and zt=0 and ysid like '" + _ysdm.dm_f + "%' and gwycfid='" + _gwycf.gwycfid + "' and gwycfysid<>'" + _gwys.gwycfysid + "' and ysid<>'" + _ysdm.dm_f + "'");
                                    if (gwys.Count < 1)
                                    {
                                        // When no prefixed sibling is left, each active row of
                                        // this case whose ysid equals dm_f gets the same zg, gwzg,
                                        // zgsj, zgsm and zg_sd values as the handled factor.
                                        var _gwyslist = bSjycfgwycfgwys.GetModelFilter(currentOperator.yhid, " and zt=0 and ysid ='" + _ysdm.dm_f + "' and gwycfid='" + _gwycf.gwycfid + "'");
                                        if (_gwyslist.Count > 0)
                                        {
                                            foreach (var gwys_info in _gwyslist)
                                            {
                                                ListRz.Add(bRzsjycfgwycfgwys.WrieteRzSql(gwys_info, currentOperator, "delete", "高危子因素全部转归"));
                                                gwys_info.zg = true;
                                                gwys_info.gwzg = jcjl;
                                                gwys_info.zgsj = DateTime.Now;
                                                gwys_info.zgsm = remark;
                                                gwys_info.zg_sd = _jbzl.ckdj == true ? "产后" + zxqs + "天" : "孕" + zxqs + "周";
                                                gwys_info.last_modified = DateTime.Now;
                                                ListSql.Add(bSjycfgwycfgwys.UpdateSql(gwys_info));
                                            }
                                        }
                                    }
                                }
                                // Commits the queued updates; TransferRiskCase then decides on a
                                // background task whether the whole case becomes zg.
                                JDBGeneral.DbHelper.ExecuteSqlTran(ListSql);
                                strCode = StatusCode._200;
                                strMsg = "因素转归成功";
                                Task task_gwys = new Task(() =>
                                {
                                    try
                                    {
                                        TransferRiskCase(_gwycf, _jbzl, _ysdm, _gwys);
                                    }
                                    catch (Exception e)
                                    {
                                        bRzexcption.WriteExcption("gwysZgCallBack[日志记录]", e, currentOperator);
                                    }
                                });
                                task_gwys.Start();
                            }
                            // The log task starts on both paths, but only after that path's commit
                            // has succeeded; a commit that throws skips it.
                            Task task_rz = new Task(() =>
                            {
                                try
                                {
                                    JDBGeneral.DbHelper.ExecuteSqlTran(ListRz);
                                }
                                catch (Exception e)
                                {
                                    bRzexcption.WriteExcption("gwysZgCallBack[日志记录]", e, currentOperator);
                                }
                            });
                            task_rz.Start();
                        }
                    }
                    else
                    {
                        strMsg = "没有找到对应的高危因素";
                    }
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            var result = JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
            return result;
        }
        /// <summary>
        /// 高危因素转归，后台执行，避免执行时间过长
        /// </summary>
        private void TransferRiskCase(HighRiskMaternity _gwycf, MaternityBasicRecord _jbzl, FactorDictionaryEntry _ysdm, RiskFactor _gwys)
        {
            // Called only from the cascade path, where _ysdm has already been dereferenced, so
            // dm_f is read here without a null check.
            var ListSql = new ArrayList();
            var ListRz = new ArrayList();
            //检测是否全部转归
            var _gwyslist = bSjycfgwycfgwys.GetModelFilter(currentOperator.yhid, " and zt=0 and zg=0 and ysid<>'" + _ysdm.dm_f + "' and gwycfysid<>'" + _gwys.gwycfysid + "' and gwycfid='" + _gwycf.gwycfid + "'");
            // None left: the case is marked gwzg with topcolor "green" and the operator's unit,
            // name and ids, and _jbzl.gwycf is cleared. Because _jbzl is the object the callback
            // edited, its update also carries any result-field resets made there.
            if (_gwyslist.Count < 1)
            {
                ListRz.Add(bRzsjycfgwycf.WrieteRzSql(_gwycf, currentOperator, "edit", "高危因素全部转归"));
                _gwycf.gwzg = true;
                _gwycf.topcolor = "green";
                _gwycf.gwzgdw = currentOperator.dwmc;
                _gwycf.gwzgdwid = currentOperator.dwid;
                _gwycf.gwzgrq = System.DateTime.Now;
                _gwycf.gwzgys = currentOperator.xm;
                _gwycf.gwzgysid = currentOperator.ryid;
                _gwycf.gwzgyy = "高危因素全部转归";
                _gwycf.last_modified =DateTime.Now;
                ListSql.Add(bSjycfgwycf.UpdateSql(_gwycf));
                ListRz.Add(bRzsjycfjbzl.WrieteRzSql(_jbzl, currentOperator, "edit", "高危因素全部转归"));
                _jbzl.gwycf = false;
                _jbzl.last_modified = DateTime.Now;
                ListSql.Add(CaseFileRepository.UpdateSql(_jbzl));
                // Data first, then logs, in sequence on this thread; an exception stops both and
                // goes to the caller's catch.
                JDBGeneral.DbHelper.ExecuteSqlTran(ListSql);
                JDBGeneral.DbHelper.ExecuteSqlTran(ListRz);
            }
            // Only an open case that is not zg is re-evaluated through gwycfSaveTask; a case
            // closed just above skips this.
            if (_gwycf.zt == 0 && !_gwycf.gwzg)
            {
                Task tasksend = new Task(() =>
                {
                    try
                    {
                        var _gwysobj = new ConsultationObject();
                        _gwysobj.rq = _gwycf.gwjdrq;
                        _gwysobj.ys = _gwycf.gwjdys;
                        _gwysobj.ysid = _gwycf.gwjdysid;
                        _gwysobj.dwmc = _gwycf.gwjdyy;
                        _gwysobj.dwid = _gwycf.gwjdyyid;
                        _gwysobj.yzdw = _gwycf.yzdw;
                        _gwysobj.yz = _gwycf.gwjdyz;
                        gwycfSaveTask(_jbzl, _gwysobj);
                    }
                    catch (Exception e)
                    {
                        bRzexcption.WriteExcption("gwycfZg[日志记录]", e, currentOperator);
                    }
                });
                tasksend.Start();
            }
        }
        #endregion

        #region [AppCreate] 上传确诊
        /// <summary>
        /// Sets gwqz = 1 on the case named by requst["gwycfid"] and confirms its open factors in
        /// the same transaction.
        /// </summary>
        public string gwycfQzCallBack()
        {
            try
            {
                var ListSql = new ArrayList();
                var ListRz = new ArrayList();
                // Needs "edit" rights on the case table.
                if (bLoginCzy.AppCheckOperator(currentOperator, "sj_ycf_gwycf", "edit", ref strCode, ref strMsg))
                {
                    var _gwycf = bSjycfgwycf.GetModel(currentOperator.yhid, requst["gwycfid"]);
                    // The case log is built from this second load, not from _gwycf, which is
                    // edited below.
                    var _oldgwycf = bSjycfgwycf.GetModel(currentOperator.yhid, requst["gwycfid"]);
                    if (_gwycf != null)
                    {
                        // Refusal order: gwqz already 1, then gwja, then gwzg; each only sets
                        // strMsg.
                        if (_gwycf.gwqz == 1)
                        {
                            strMsg = "当前高危专案已确诊";
                        }
                        else if (_gwycf.gwja)
                        {
                            strMsg = "已结案数据不能操作";
                        }
                        else if (_gwycf.gwzg)
                        {
                            strMsg = "已转归专案不能操作";
                        }
                        else
                        {
                            // Chosen before the case changes: active factors that lack both zg and
                            // qzyx. Factors that are already confirmed or have zg set are left
                            // alone.
                            var yslist = bSjycfgwycfgwys.GetModelFilter(currentOperator.yhid, " and gwycfid='" + _gwycf.gwycfid + "' and zt=0 and zg=0 and qzyx=0");
                            _gwycf.gwqz = 1;
                            _gwycf.last_modified = DateTime.Now;
                            ListSql.Add(bSjycfgwycf.UpdateSql(_gwycf));
                            ListRz.Add(bRzsjycfgwycf.WrieteRzSql(_oldgwycf, currentOperator, "edit", "高危专案确诊"));
                            //同步修改因素中的确诊
                            foreach (var gwys in yslist)
                            {
                                // A factor whose ysid has no dictionary entry is skipped
                                // completely, with no log and no update.
                                var _ysdm = bDmxtglycfgwys.GetModel(currentOperator.yhid, gwys.ysid);
                                if (_ysdm != null)
                                {
                                    ListRz.Add(bRzsjycfgwycfgwys.WrieteRzSql(gwys, currentOperator, "edit", "高危转确诊,因素同步确诊"));
                                    // Same rule as when a factor is added. Example: an operator
                                    // with yyjb "无" and an entry without gd leaves qzyx false, so
                                    // the factor's qzyx fields are only written back blank while
                                    // the case still becomes gwqz = 1.
                                    if (_ysdm.gd || (currentOperator.yyjb != "其它" && currentOperator.yyjb != "无"))
                                    {
                                        gwys.qzyx = true;
                                        gwys.qzys_qzjg = currentOperator.dwmc;
                                        gwys.qzys_qzys = currentOperator.xm;
                                        gwys.qzys_qzyy = _ysdm.gd == true ? "固定因素不需上级机构确诊" : currentOperator.yyjb + "因素直接确诊";
                                        gwys.qzyx_sj = System.DateTime.Now;
                                    }
                                    else
                                    {
                                        gwys.qzyx = false;
                                        gwys.qzys_qzjg = string.Empty;
                                        gwys.qzys_qzys = string.Empty;
                                        gwys.qzys_qzyy = string.Empty;
                                        gwys.qzyx_sj = DefaultValue.DefaultValueForNullDate;
                                    }
                                    ListSql.Add(bSjycfgwycfgwys.UpdateSql(gwys));
                                }
                            }
                            // Case and factor updates commit together; the logs follow on a
                            // background task.
                            JDBGeneral.DbHelper.ExecuteSqlTran(ListSql);
                            strCode = StatusCode._200;
                            strMsg = "高危确诊完成";
                            Task task = new Task(() =>
                            {
                                try
                                {
                                    JDBGeneral.DbHelper.ExecuteSqlTran(ListRz);
                                }
                                catch (Exception e)
                                {
                                    bRzexcption.WriteExcption("gwycfQzCallBack[日志记录]", e, currentOperator);
                                }
                            });
                            task.Start();
                        }
                    }
                    else
                    {
                        strMsg = "没有找到对应的高危专案";
                    }
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            var result = JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
            return result;
        }
        #endregion

        #region [AppEdit] 高危专案删除
        /// <summary>
        /// Deletes the whole case named by requst["gwycfid"], along with all its active factors,
        /// and clears _jbzl.gwycf.
        /// </summary>
        public string gwycfDeleteCallBack()
        {
            try
            {
                var ListSql = new ArrayList();
                var ListRz = new ArrayList();
                // Needs "delete" rights on the case table.
                if (bLoginCzy.AppCheckOperator(currentOperator, "sj_ycf_gwycf", "delete", ref strCode, ref strMsg))
                {
                    // requst["value"] is used only as a prefix of the log text: a value "X" gives
                    // "X,高危专案删除".
                    var xgbz = requst["value"];
                    var _gwycf = bSjycfgwycf.GetModel(currentOperator.yhid, requst["gwycfid"]);
                    var _oldgwycf = bSjycfgwycf.GetModel(currentOperator.yhid, requst["gwycfid"]);
                    if (_gwycf != null)
                    {
                        // _jbzl is not null-checked; if the lookup returns null, the first member
                        // access throws and the outer catch reports it.
                        var _jbzl = CaseFileRepository.GetModel(currentOperator.yhid, _gwycf.ycfid);
                        // Active sfb and gwzz rows linked to the case; either kind blocks
                        // deletion. The filter repeats yhid on top of the lookup's own yhid
                        // argument.
                        var _sfblist = bSjycfgwycfsfb.GetModelFilter(currentOperator.yhid, " and gwycfid='" + _gwycf.gwycfid + "' and zt=0 and yhid='" + currentOperator.yhid + "'");
                        var _gwzzlist = bSjycfgwycfgwzz.GetModelFilter(currentOperator.yhid, " and gwycfid='" + _gwycf.gwycfid + "' and zt=0 and yhid='" + currentOperator.yhid + "'");
                        // Refusal order: the operator's dwid must equal the case's gldwid, then no
                        // sfb rows, then no gwzz rows, then gwja must be false. gwzg is not
                        // checked here.
                        if (_gwycf.gldwid != currentOperator.dwid)
                        {
                            strMsg = "非高危管理单位不能直接删除高危档案";
                        }
                        else if (_sfblist.Count > 0)
                        {
                            strMsg = "已有随访记录的高危专案不能删除";
                        }
                        else if (_gwzzlist.Count > 0)
                        {
                            strMsg = "已有高危转诊记录的高危专案不能删除";
                        }
                        else if (_gwycf.gwja)
                        {
                            strMsg = "已结案高危专案不能删除";
                        }
                        else
                        {
                            // The case is kept and marked zt = 1, like the factor rows below.
                            _gwycf.zt = 1;
                            _gwycf.last_modified = DateTime.Now;
                            ListSql.Add(bSjycfgwycf.UpdateSql(_gwycf));
                            // The log is queued before gwycf is cleared, so it records _jbzl as it
                            // was.
                            ListRz.Add(bRzsjycfjbzl.WrieteRzSql(_jbzl, currentOperator, "eidt", xgbz + ",高危专案删除"));
                            _jbzl.gwycf = false;
                            //修改高危状态
                            var _gwyslist = bSjycfgwycfgwys.GetModelFilter(currentOperator.yhid, " and gwycfid='" + _gwycf.gwycfid + "' and zt=0 and yhid='" + currentOperator.yhid + "'");
                            foreach (var gwys_item in _gwyslist)
                            {
                                ListRz.Add(bRzsjycfgwycfgwys.WrieteRzSql(gwys_item, currentOperator, "delete", xgbz + ",高危专案删除"));
                                gwys_item.zt = 1;
                                gwys_item.last_modified = DateTime.Now;
                                ListSql.Add(bSjycfgwycfgwys.UpdateSql(gwys_item));
                                //检测高危解除，自动修改疾病中的阴性状态
                                if (gwys_item.gwzg == "解除" && gwys_item.ysid == "704")
                                {
                                    ListRz.Add(bRzsjycfjbzl.WrieteRzSql(_jbzl, currentOperator, "edit", "HIV高危因素删除,HIV结果自动更新"));
                                    _jbzl.sbsc_hiv_jg = "阴性";
                                    _jbzl.sbsc_hiv_yxqz = false;
                                    _jbzl.last_modified = DateTime.Now;
                                }
                                else if (gwys_item.gwzg == "解除" && gwys_item.ysid == "701")
                                {
                                    ListRz.Add(bRzsjycfjbzl.WrieteRzSql(_jbzl, currentOperator, "edit", "TP高危因素删除,TP结果自动更新"));
                                    _jbzl.sbsc_tp_jg = "阴性";
                                    _jbzl.sbsc_tp_yxqz = false;
                                    _jbzl.last_modified = DateTime.Now;
                                }
                                else if (gwys_item.gwzg == "解除" && gwys_item.ysid == "6030101")
                                {
                                    ListRz.Add(bRzsjycfjbzl.WrieteRzSql(_jbzl, currentOperator, "edit", "HBsAg高危因素删除,HBsAg结果自动更新"));
                                    _jbzl.sbsc_hbsag = "阴性";
                                    _jbzl.sbsc_yg_yxqz = false;
                                    _jbzl.last_modified = DateTime.Now;
                                }
                            }
                            // A single _jbzl update after the loop carries the cleared gwycf
                            // together with any result resets made inside it.
                            ListSql.Add(CaseFileRepository.UpdateSql(_jbzl));
                            // The case, factor and _jbzl updates commit together; the logs run
                            // afterwards on a separate task, whose failures only reach
                            // bRzexcption.
                            JDBGeneral.DbHelper.ExecuteSqlTran(ListSql);
                            strCode = StatusCode._200;
                            strMsg = "高危专案删除完成";
                            Task task = new Task(() =>
                            {
                                try
                                {
                                    JDBGeneral.DbHelper.ExecuteSqlTran(ListRz);
                                }
                                catch (Exception e)
                                {
                                    bRzexcption.WriteExcption("gwycfDeleteCallBack", e, currentOperator);
                                }
                            });
                            task.Start();
                        }
                    }
                    else
                    {
                        strMsg = "没有需要删除的高危专案";
                    }
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            var result = JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
            return result;
        }
        #endregion



    }
}
