/*
 * Runs the high-risk analysis of a maternity case file and stores its result.
 * bSjycfgwycf.gwycfSave works out the record, three factor lists and whether the record is new.
 * The submit methods turn that into SQL batches: the record, the case-file flag, new factors,
 * factor logs and a follow-up visit from a recent prenatal check commit in one transaction.
 * Removed factors are then retired one by one, and the whole record is retired when no active
 * factor remains. Audit log statements run on a background task, and a second task builds the
 * ledger. Instance methods serve the request callbacks with the constructor's operator, while the
 * static twins build an operator from the record or request body.
 */
using Data2;
using DataAccess;
using JDBGeneral;
using JGeneral;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Threading.Tasks;
using AppSocket;

namespace AppYcf
{
    /// <summary>
    /// 高危专案管理
    /// </summary>
    public partial class GwycfHandler
    {
        #region 变量
        /// <summary>
        /// Operator used for permission checks and audit entries; gwycfSaveSubmit and the catch
        /// block of gwycfSaveTask replace it with an operator built from the record or consultation
        /// when it is null.
        /// </summary>
        private loginCzy currentOperator;
        /// <summary>
        /// Source of every parameter the callbacks read (ycfid, gwycfid, type, value, list); it is
        /// also handed to HighRiskLedgerHandler.
        /// </summary>
        private HttpRequest requst;
        /// <summary>
        /// Response code: the constructor sets StatusCode._400 and only success paths set _200, so
        /// any early exit reports failure unless AppCheckOperator changed it.
        /// </summary>
        private string strCode = string.Empty;
        private string strMsg = string.Empty;
        /// <summary>
        /// Data part of every callback response; trailing commas are trimmed before it goes into
        /// CallBackCode.
        /// </summary>
        private System.Text.StringBuilder _json = new System.Text.StringBuilder();
        /// <summary>
        /// Page number and size used to work out the row window below.
        /// </summary>
        private int _pageCurrent = 1;
        private int _pageSize = 15;
        /// <summary>
        /// Inclusive row window for QueryPage; the defaults 1 and 15 select the first page of 15
        /// rows.
        /// </summary>
        private int pageStartRow = 1;
        private int pageEndRow = 15;
        #endregion

        /// <summary>
        /// Rows pageStartRow to pageEndRow of "select columns from table where 1=1 where order by order", and the count of
        /// all its rows as the second table (JString.DataSetToDataGrid). JImportData.JGetDataSet takes a where with its
        /// quotes doubled, which the filters here are not.
        /// </summary>
        private DataSet QueryPage(string columns, string table, string where, string order)
        {
            // The where text is appended after "1=1", so it must start with " and". With order
            // "jcrq desc" and the default window, rows get ROW_NUMBER 1, 2, … by jcrq and only
            // rownum 1 to 15 come back. The count statement uses the same filter without the
            // window, so it gives the total for paging.
            return DbHelper.Query("select * from (select ROW_NUMBER() over(order by " + order + ") as rownum," + columns + " from " + table + " where 1=1 " + where
                + ") t where rownum between " + pageStartRow + " and " + pageEndRow + " order by rownum;select count(*) from " + table + " where 1=1 " + where);
        }

        #region 构造函数
        /// <summary>
        /// Uses _Czy as the operator when given; it must be a loginCzy or the cast throws.
        /// Otherwise the operator is loaded from the request's czyid and czy_ksid.
        /// </summary>
        public GwycfHandler(HttpRequest res,object _Czy)
        {
            requst = res;
            strCode = StatusCode._400;
            strMsg = string.Empty;
            if (_Czy != null)
            {
                this.currentOperator = (loginCzy)_Czy;
            }
            else
            {
                this.currentOperator = bLoginCzy.LoadCzy(requst["czyid"], requst["czy_ksid"]);
            }
        }
        #endregion

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal: O'Brien
        /// becomes O''Brien. Null stays null, and concatenating null into a string gives an empty
        /// string, so a null value ends up as ''.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Automatic analysis of one case file. A null record from gwycfSave means there is nothing
        /// to store, and then nothing is submitted and no reminder is sent.
        /// </summary>
        public void gwycfSaveTask(MaternityBasicRecord _jbzl,ConsultationObject Obj)
        {
            try
            {
                bool _bgwycf = false;
                List<RiskFactor> ListGwycfGwys = new List<RiskFactor>();
                List<RiskFactor> ListGwycfGwysRz = new List<RiskFactor>();
                List<RiskFactor> ListGwycfGwysRemove = new List<RiskFactor>();
                HighRiskMaternity _ogwycf = null;
                // gwycfSave fills the ref arguments: _bgwycf tells whether the record is new,
                // _ogwycf holds its earlier state, and the lists hold factors to insert, factors
                // to log and factors to retire.
                HighRiskMaternity _gwycf = bSjycfgwycf.gwycfSave(_jbzl, Obj,null, ref _bgwycf, ref _ogwycf, ref ListGwycfGwys, ref ListGwycfGwysRz, ref ListGwycfGwysRemove);
                if (_gwycf != null)
                {
                    //提交
                    gwycfSaveSubmit(_jbzl, _gwycf, _ogwycf, _bgwycf,"自动", ListGwycfGwys, ListGwycfGwysRz, ListGwycfGwysRemove);

                    #region 发送预警提醒
                    // Reminders go out only when this analysis added factors; retired factors
                    // alone send nothing.
                    if (ListGwycfGwys.Count > 0)
                    {
                        // Finds the operator account of the consulting doctor in that unit by dwid
                        // and ysid; no match means no reminder.
                        object czyid = DbHelper.GetSingle("select czyid from " + DbHelper.DataModelDatabase + ".dbo.dm_xtgl_qxgl_czy where dwid='" + EscapeSql(Obj.dwid) + "' and ryid='" + EscapeSql(Obj.ysid) + "'");
                        if (czyid != null)
                        {
                            string Message = string.Empty;
                            foreach (RiskFactor jcr in ListGwycfGwys)
                            {
                                Message += jcr.gwys + ";";
                            }
                            messageSend ws = new messageSend(_jbzl.yhid, Obj.dwid);
                            JArray jArray = new JArray();
                            JObject jobject = new JObject();
                            jobject.Add("czyid", czyid.ToString());
                            // Factors "A" and "B" build "A;B;", and TrimEnd drops every trailing
                            // ';' to leave "A;B".
                            jobject.Add("message", "高危提醒：【" + _jbzl.xm + "】分析出高危因素：" + Message.TrimEnd(new Char[] { ';' }));
                            jArray.Add(jobject);
                            ws.socketMessageSend(_jbzl.yhid, jArray);
                        }
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                // The exception log needs an operator, so one is built from the consultation when
                // none exists, with czyid made from the doctor's ysid.
                if (currentOperator == null)
                {
                    currentOperator = new loginCzy();
                    currentOperator.yhid = _jbzl.yhid;
                    currentOperator.dwid = Obj.dwid;
                    currentOperator.xm = Obj.ys;
                    currentOperator.dwid = Obj.dwid;
                    currentOperator.dwmc = Obj.dwmc;
                    currentOperator.czyid = "ryid" + Obj.ysid;
                }
                bRzexcption.WriteExcption("gwycfSaveTask[自动分析]", ex, currentOperator);
            }
        }

        /// <summary>
        /// Same flow as gwycfSaveTask with no instance or request; ObjBody is only passed on to
        /// supply the follow-up log's operator. Exceptions here are swallowed without any log.
        /// </summary>
        public static void gwycfSaveTaskStatic(JObject ObjBody, MaternityBasicRecord _jbzl, ConsultationObject Obj)
        {
            try
            {
                bool _bgwycf = false;
                List<RiskFactor> ListGwycfGwys = new List<RiskFactor>();
                List<RiskFactor> ListGwycfGwysRz = new List<RiskFactor>();
                List<RiskFactor> ListGwycfGwysRemove = new List<RiskFactor>();
                HighRiskMaternity _ogwycf = null;
                HighRiskMaternity _gwycf = bSjycfgwycf.gwycfSave(_jbzl, Obj,null, ref _bgwycf, ref _ogwycf, ref ListGwycfGwys, ref ListGwycfGwysRz, ref ListGwycfGwysRemove);
                if (_gwycf != null)
                {
                    //提交
                    gwycfSaveSubmitStatic(ObjBody, _jbzl, _gwycf, _ogwycf, _bgwycf, "自动", ListGwycfGwys, ListGwycfGwysRz, ListGwycfGwysRemove);

                    #region 发送预警提醒
                    if (ListGwycfGwys.Count > 0)
                    {
                        object czyid = DbHelper.GetSingle("select czyid from " + DbHelper.DataModelDatabase + ".dbo.dm_xtgl_qxgl_czy where dwid='" + EscapeSql(Obj.dwid) + "' and ryid='" + EscapeSql(Obj.ysid) + "'");
                        if (czyid != null)
                        {
                            string Message = string.Empty;
                            foreach (RiskFactor jcr in ListGwycfGwys)
                            {
                                Message += jcr.gwys + ";";
                            }
                            messageSend ws = new messageSend(_jbzl.yhid, Obj.dwid);
                            JArray jArray = new JArray();
                            JObject jobject = new JObject();
                            jobject.Add("czyid", czyid.ToString());
                            jobject.Add("message", "高危提醒：【" + _jbzl.xm + "】分析出高危因素：" + Message.TrimEnd(new Char[] { ';' }));
                            jArray.Add(jobject);
                            ws.socketMessageSend(_jbzl.yhid, jArray);
                        }
                    }
                    #endregion
                }
            }
            catch (Exception)
            {
            }
        }

        #region 高危专案新建

        /// <summary>
        /// 高危专案新建
        /// </summary>
        /// <returns></returns>
        public string gwycfSaveCallBack()
        {
            try
            {
                // When the check fails, AppCheckOperator sets strCode and strMsg itself, and that
                // result is returned unchanged.
                if (bLoginCzy.AppCheckOperator(currentOperator, "sj_ycf_gwycf", "build", ref strCode, ref strMsg))
                {
                    MaternityBasicRecord _jbzl = CaseFileRepository.GetModel(currentOperator.yhid, requst["ycfid"]);
                    if (_jbzl != null)
                    {
                        // Closed case files (ja) are not analysed, and strCode keeps its failing
                        // value.
                        if (_jbzl.ja)
                        {
                            strMsg = "已结案档案不能分析";
                        }
                        else
                        {
                            // The consultation describes this manual analysis: today's date and
                            // the current operator as doctor, hospital and unit.
                            ConsultationObject Obj = new ConsultationObject();
                            Obj.rq = DateTime.Now;
                            Obj.ys = currentOperator.xm;
                            Obj.ysid = currentOperator.ryid;
                            Obj.dwmc = currentOperator.dwmc;
                            Obj.dwid = currentOperator.dwid;

                            string _gwyz = string.Empty;
                            int _jzsy = 0;
                            string _jzy = string.Empty;
                            // ckdj selects mode "dsy" with a day unit, otherwise mode "yz" with
                            // weeks. Only the first output is kept, as the consultation's
                            // gestational age.
                            if(_jbzl.ckdj)
                            {
                                Obj.yzdw = "天";
                                JString.GetYzNlYl("dsy", _jbzl.mcyj, DateTime.Now, out _gwyz, out _jzsy, out _jzy);
                            }
                            else
                            {
                                Obj.yzdw = "周";
                                JString.GetYzNlYl("yz", _jbzl.mcyj, DateTime.Now, out _gwyz, out _jzsy, out _jzy);
                            }
                            Obj.yz = _gwyz;

                            bool _bgwycf = false;
                            List<RiskFactor> ListGwycfGwys = new List<RiskFactor>();
                            List<RiskFactor> ListGwycfGwysRz = new List<RiskFactor>();
                            List<RiskFactor> ListGwycfGwysRemove = new List<RiskFactor>();
                            HighRiskMaternity _ogwycf = null;
                            // Nothing is written before this call, so a throw here leaves the
                            // database untouched and reports the message.
                            HighRiskMaternity _gwycf = bSjycfgwycf.gwycfSave(_jbzl, Obj, null, ref _bgwycf, ref _ogwycf, ref ListGwycfGwys, ref ListGwycfGwysRz, ref ListGwycfGwysRemove);
                            if (_gwycf != null)
                            {
                                //提交
                                gwycfSaveSubmit(_jbzl, _gwycf, _ogwycf, _bgwycf, "手动", ListGwycfGwys, ListGwycfGwysRz, ListGwycfGwysRemove);
                                // Both outcomes return 200: "Reload" tells the client a record was
                                // stored, and "None" that the analysis produced no record.
                                strMsg = "Reload";
                            }
                            else
                            {
                                strMsg = "None";
                            }
                            strCode = StatusCode._200;
                        }
                    }
                    else
                    {
                        strMsg = "没有找到对应的围产档案信息";
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures keep the current strCode and return the exception text after
                // ReplaceAll.
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new Char[] { ',' }));
        }

        /// <summary>
        /// Persists an analysis result in a fixed order: the main batch commits first, then each
        /// removal commits separately, and only afterwards do the log and ledger tasks start. czfs
        /// ("自动" or "手动") goes into every log remark.
        /// </summary>
        public void gwycfSaveSubmit(MaternityBasicRecord _jbzl,HighRiskMaternity _gwycf, HighRiskMaternity _ogwycf, bool _bgwycf, string czfs, List<RiskFactor> ListGwycfGwys, List<RiskFactor> ListGwycfGwysRz, List<RiskFactor> ListGwycfGwysRemove)
        {
            ArrayList ListStr = new ArrayList();
            ArrayList ListRz = new ArrayList();
            // Without a usable operator, meaning null or an empty czyid, logs are written under
            // one built from the record's unit and doctor with czyid "auot".
            if (currentOperator == null)
            {
                currentOperator = new loginCzy();
                currentOperator.yhid = _jbzl.yhid;
                currentOperator.dwid = _gwycf.dwid;
                currentOperator.xm = _gwycf.gwjdys;
                currentOperator.dwmc = _gwycf.gwjdyy;
                currentOperator.czyid = "auot";
            }
            else if(string.IsNullOrEmpty(currentOperator.czyid))
            {
                currentOperator = new loginCzy();
                currentOperator.yhid = _jbzl.yhid;
                currentOperator.dwid = _gwycf.dwid;
                currentOperator.xm = _gwycf.gwjdys;
                currentOperator.dwmc = _gwycf.gwjdyy;
                currentOperator.czyid = "auot";
            }
            // A new record is inserted and logged as itself. An existing one is updated and logged
            // with _ogwycf, its state before this analysis.
            if (_bgwycf)
            {
                ListStr.Add(bSjycfgwycf.AddSql(_gwycf));
                ListRz.Add(bRzsjycfgwycf.WrieteRzSql(_gwycf, currentOperator, "add","高危"+ czfs + "分析"));
            }
            else
            {
                ListStr.Add(bSjycfgwycf.UpdateSql(_gwycf));
                ListRz.Add(bRzsjycfgwycf.WrieteRzSql(_ogwycf, currentOperator, "edit","高危"+ czfs + "分析"));
            }
            
            // The case-file log entry is built before gwycf changes, so it records the file as it
            // was. The flag is raised only once per file.
            if (!_jbzl.gwycf)
            {
                ListRz.Add(bRzsjycfjbzl.WrieteRzSql(_jbzl, currentOperator, "update",czfs +"分析建立高危专案"));
                _jbzl.gwycf = true;
                _jbzl.last_modified = DateTime.Now;
                ListStr.Add(CaseFileRepository.UpdateSql(_jbzl));
            }

            //插入高危因素列表
            if (ListGwycfGwys.Count > 0)
            {
                foreach(RiskFactor gwys in ListGwycfGwys)
                {
                    ListStr.Add(bSjycfgwycfgwys.InsertUpdateSqlForValue(gwys));
                }
            }

            //记录高危因素日志
            if (ListGwycfGwysRz.Count > 0)
            {
                // Factor log statements go into ListStr rather than ListRz, so they commit in the
                // main transaction together with the factors.
                foreach(RiskFactor _gwys in ListGwycfGwysRz)
                {
                    ListStr.Add(bRzsjycfgwycfgwys.WrieteRzSql(_gwys, currentOperator, "add","高危"+ czfs + "分析"));
                }
            }

            // When the batch is empty, no follow-up visit is looked for and nothing commits.
            if (ListStr.Count > 0)
            {
                //插入台账数据
                List<VisitRecord> _ListJzjl = bSjfybjjzjl.GetModelFilter(_jbzl.yhid, " and grid='" + EscapeSql(_jbzl.grid) + "' and daid='" + EscapeSql(_jbzl.ycfid) + "' and jzrq>='" + DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd") + "' and jzrq<'" + DateTime.Now.AddDays(1).ToString("yyyy-MM-dd") + "' and dyb='sj_ycf_cqjc' and zdjl is not null order by jzrq desc");
                if (_ListJzjl.Count > 0)
                {
                    // Only the newest visit is used; its dybid is the key of the prenatal check.
                    VisitRecord jzjl = _ListJzjl[0];
                    PrenatalCheckup _ycf_cqjc = PrenatalCheckRepository.GetModel(_jbzl.yhid, jzjl.dybid);
                    if (_ycf_cqjc != null)
                    {
                        // Adds the follow-up visit and its log to the batches before the commit
                        // below, so the visit commits with the record.
                        gwycfSfbSave(_gwycf.gwycfid, _ycf_cqjc, _jbzl, jzjl, ListStr, ListRz);
                    }
                }

                // Everything gathered so far commits as one transaction; a failure throws to the
                // caller before removals, logs or the ledger run.
                DbHelper.ExecuteSqlTran(ListStr);
            }
            //去除高危因素
            if (ListGwycfGwysRemove.Count > 0)
            {
                ListStr = new ArrayList();
                foreach (RiskFactor gwys in ListGwycfGwysRemove)
                {
                    gwys.zt = 1;
                    gwys.last_modified = DateTime.Now;
                    ListStr.Add(bSjycfgwycfgwys.UpdateSql(gwys));
                    // The factor's dictionary entry decides whether retiring it may also retire
                    // its dm_f parent.
                    FactorDictionaryEntry _dm_xtgl_ycf_gwys = bDmxtglycfgwys.GetModel(_jbzl.yhid, gwys.ysid);
                    if (_dm_xtgl_ycf_gwys != null)
                    {
                        // For a factor flagged zx: if no other active factor of this case has a
                        // ysid starting with dm_f (the parent itself left out), the active row
                        // whose ysid equals dm_f is retired as well.
                        if (_dm_xtgl_ycf_gwys.zx)
                        {
                            List<RiskFactor> _ListGwycfGwys_1 = bSjycfgwycfgwys.GetModelFilter(_jbzl.yhid, " and zt=0 and ysid like '" + EscapeSql(_dm_xtgl_ycf_gwys.dm_f) + "%' and gwycfid='" + EscapeSql(_gwycf.gwycfid) + "' and gwycfysid<>'" + EscapeSql(gwys.gwycfysid) + "' and ysid<>'" + EscapeSql(_dm_xtgl_ycf_gwys.dm_f) + "'");
                            if (_ListGwycfGwys_1.Count < 1)
                            {
                                List<RiskFactor> _ListGwycfGwys_2 = bSjycfgwycfgwys.GetModelFilter(_jbzl.yhid, " and zt=0 and ysid ='" + EscapeSql(_dm_xtgl_ycf_gwys.dm_f) + "' and gwycfid='" + EscapeSql(_gwycf.gwycfid) + "'");
                                if (_ListGwycfGwys_2.Count > 0)
                                {
                                    foreach(RiskFactor _gwys_2 in _ListGwycfGwys_2)
                                    {
                                        // The parent's delete log entry is built before zt
                                        // changes, so it holds the active state.
                                        ListRz.Add(bRzsjycfgwycfgwys.WrieteRzSql(_gwys_2, currentOperator, "delete", "高危"+ czfs + "分析子因素全部删除"));
                                        _gwys_2.zt = 1;
                                        _gwys_2.last_modified = DateTime.Now;
                                        ListStr.Add(bSjycfgwycfgwys.UpdateSql(_gwys_2));
                                    }
                                }
                            }
                        }
                    }
                    DbHelper.ExecuteSqlTran(ListStr);

                    //判断去除后是否无因素
                    List<RiskFactor> _ListGwycfGwys = bSjycfgwycfgwys.GetModelFilter(_jbzl.yhid, " and zt=0 and ysid<>'" + EscapeSql(_dm_xtgl_ycf_gwys != null ? _dm_xtgl_ycf_gwys.dm_f : null) + "' and gwycfysid<>'" + EscapeSql(gwys.gwycfysid) + "' and gwycfid='" + EscapeSql(_gwycf.gwycfid) + "' and gwycfysid<>'" + EscapeSql(gwys.gwycfysid) + "'");
                    // When none remain, the record is retired and the case file's gwycf flag is
                    // cleared, reversing the flag set when the record was created.
                    if (_ListGwycfGwys.Count < 1)
                    {
                        ListStr = new ArrayList();
                        ListRz.Add(bRzsjycfgwycf.WrieteRzSql(_gwycf, currentOperator, "delete", "高危"+ czfs + "分析因素全部删除"));
                        _gwycf.zt = 1;
                        _gwycf.last_modified = DateTime.Now;
                        ListStr.Add(bSjycfgwycf.UpdateSql(_gwycf));                
                        ListRz.Add(bRzsjycfjbzl.WrieteRzSql(_jbzl, currentOperator, "delete", "高危"+ czfs + "分析专案删除"));
                        _jbzl.gwycf = false;
                        _jbzl.last_modified = DateTime.Now;
                        ListStr.Add(CaseFileRepository.UpdateSql(_jbzl));
                        DbHelper.ExecuteSqlTran(ListStr);
                    }
                }
            }

            // Audit statements run on a background task after all main transactions. The method
            // does not wait, and a failure only reaches the exception log.
            Task task = new Task(() =>
            {
                try
                {
                    DbHelper.ExecuteSqlTran(ListRz);
                }
                catch (Exception ex)
                {
                    bRzexcption.WriteExcption("gwycfSaveTask[日志记录]", ex, currentOperator);
                }
            });
            task.Start();

            // The ledger handler is created on the calling thread with the current request and
            // operator, then SaveLedger runs on its own task, in no set order with the log task.
            HighRiskLedgerHandler gltzWork = new HighRiskLedgerHandler(requst, currentOperator);
            Task taskGltz = new Task(() =>
            {
                try
                {
                    gltzWork.SaveLedger(_gwycf);
                }
                catch (Exception ex) 
                {
                    bRzexcption.WriteExcption("gwgltzSave[生成高危台账]", ex, currentOperator);
                }
            });
            taskGltz.Start();
        }

        /// <summary>
        /// Static twin of gwycfSaveSubmit. The operator is always built from the record's unit and
        /// doctor with czyid "auot", the follow-up log takes its operator from ObjBody, and the
        /// ledger uses gwgltzSaveStatic.
        /// </summary>
        public static void gwycfSaveSubmitStatic(JObject ObjBody,MaternityBasicRecord _jbzl,HighRiskMaternity _gwycf, HighRiskMaternity _ogwycf, bool _bgwycf, string czfs, List<RiskFactor> ListGwycfGwys, List<RiskFactor> ListGwycfGwysRz, List<RiskFactor> ListGwycfGwysRemove)
        {
            ArrayList ListStr = new ArrayList();
            ArrayList ListRz = new ArrayList();
            loginCzy Czy = new loginCzy();
            Czy.yhid = _jbzl.yhid;
            Czy.dwid = _gwycf.dwid;
            Czy.xm = _gwycf.gwjdys;
            Czy.dwmc = _gwycf.gwjdyy;
            Czy.czyid = "auot";
        
            if (_bgwycf)
            {
                ListStr.Add(bSjycfgwycf.AddSql(_gwycf));
                ListRz.Add(bRzsjycfgwycf.WrieteRzSql(_gwycf, Czy, "add", "高危" + czfs + "分析"));
            }
            else
            {
                ListStr.Add(bSjycfgwycf.UpdateSql(_gwycf));
                ListRz.Add(bRzsjycfgwycf.WrieteRzSql(_ogwycf, Czy, "edit", "高危" + czfs + "分析"));
            }

            // As in the instance version, the case file is logged before its flag is raised.
            if (!_jbzl.gwycf)
            {
                ListRz.Add(bRzsjycfjbzl.WrieteRzSql(_jbzl, Czy, "update", czfs + "分析建立高危专案"));
                _jbzl.gwycf = true;
                _jbzl.last_modified = DateTime.Now;
                ListStr.Add(CaseFileRepository.UpdateSql(_jbzl));
            }

            //插入高危因素列表
            if (ListGwycfGwys.Count > 0)
            {
                foreach (RiskFactor gwys in ListGwycfGwys)
                {
                    ListStr.Add(bSjycfgwycfgwys.InsertUpdateSqlForValue(gwys));
                }
            }

            //记录高危因素日志
            if (ListGwycfGwysRz.Count > 0)
            {
                // These log statements join ListStr so they commit with the factors.
                foreach (RiskFactor _gwys in ListGwycfGwysRz)
                {
                    ListStr.Add(bRzsjycfgwycfgwys.WrieteRzSql(_gwys, Czy, "add", "高危" + czfs + "分析"));
                }
            }

            if (ListStr.Count > 0)
            {
                //插入台账数据
                List<VisitRecord> _ListJzjl = bSjfybjjzjl.GetModelFilter(_jbzl.yhid, " and grid='" + EscapeSql(_jbzl.grid) + "' and daid='" + EscapeSql(_jbzl.ycfid) + "' and jzrq>='" + DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd") + "' and jzrq<'" + DateTime.Now.AddDays(1).ToString("yyyy-MM-dd") + "' and dyb='sj_ycf_cqjc' and zdjl is not null order by jzrq desc");
                if (_ListJzjl.Count > 0)
                {
                    VisitRecord _jzjl = _ListJzjl[0];
                    PrenatalCheckup _ycf_cqjc = PrenatalCheckRepository.GetModel(_jbzl.yhid, _jzjl.dybid);
                    if (_ycf_cqjc != null)
                    {
                        gwycfSfbSaveStatic(ObjBody, _gwycf.gwycfid, _ycf_cqjc, _jbzl, _jzjl, ListStr, ListRz);
                    }
                }

                DbHelper.ExecuteSqlTran(ListStr);
            }
            //去除高危因素
            if (ListGwycfGwysRemove.Count > 0)
            {
                ListStr = new ArrayList();
                // Each removal marks zt = 1 and commits separately, with the same parent check on
                // dm_f.
                foreach (RiskFactor gwys in ListGwycfGwysRemove)
                {
                    gwys.zt = 1;
                    gwys.last_modified = DateTime.Now;
                    ListStr.Add(bSjycfgwycfgwys.UpdateSql(gwys));
                    FactorDictionaryEntry _dm_xtgl_ycf_gwys = bDmxtglycfgwys.GetModel(_jbzl.yhid, gwys.ysid);
                    if (_dm_xtgl_ycf_gwys != null)
                    {
                        if (_dm_xtgl_ycf_gwys.zx)
                        {
                            List<RiskFactor> _ListGwycfGwys_1 = bSjycfgwycfgwys.GetModelFilter(_jbzl.yhid, " and zt=0 and ysid like '" + EscapeSql(_dm_xtgl_ycf_gwys.dm_f) + "%' and gwycfid='" + EscapeSql(_gwycf.gwycfid) + "' and gwycfysid<>'" + EscapeSql(gwys.gwycfysid) + "' and ysid<>'" + EscapeSql(_dm_xtgl_ycf_gwys.dm_f) + "'");
                            if (_ListGwycfGwys_1.Count < 1)
                            {
                                List<RiskFactor> _ListGwycfGwys_2 = bSjycfgwycfgwys.GetModelFilter(_jbzl.yhid, " and zt=0 and ysid ='" + EscapeSql(_dm_xtgl_ycf_gwys.dm_f) + "' and gwycfid='" + EscapeSql(_gwycf.gwycfid) + "'");
                                if (_ListGwycfGwys_2.Count > 0)
                                {
                                    foreach (RiskFactor _gwys_2 in _ListGwycfGwys_2)
                                    {
                                        ListRz.Add(bRzsjycfgwycfgwys.WrieteRzSql(_gwys_2, Czy, "delete", "高危" + czfs + "分析子因素全部删除"));
                                        _gwys_2.zt = 1;
                                        _gwys_2.last_modified = DateTime.Now;
                                        ListStr.Add(bSjycfgwycfgwys.UpdateSql(_gwys_2));
                                    }
                                }
                            }
                        }
                    }
                    DbHelper.ExecuteSqlTran(ListStr);

                    //判断去除后是否无因素
                    List<RiskFactor> _ListGwycfGwys = bSjycfgwycfgwys.GetModelFilter(_jbzl.yhid, " and zt=0 and ysid<>'" + EscapeSql(_dm_xtgl_ycf_gwys != null ? _dm_xtgl_ycf_gwys.dm_f : null) + "' and gwycfysid<>'" + EscapeSql(gwys.gwycfysid) + "' and gwycfid='" + EscapeSql(_gwycf.gwycfid) + "' and gwycfysid<>'" + EscapeSql(gwys.gwycfysid) + "'");
                    if (_ListGwycfGwys.Count < 1)
                    {
                        ListStr = new ArrayList();
                        ListRz.Add(bRzsjycfgwycf.WrieteRzSql(_gwycf, Czy, "delete", "高危" + czfs + "分析因素全部删除"));
                        _gwycf.zt = 1;
                        _gwycf.last_modified = DateTime.Now;
                        ListStr.Add(bSjycfgwycf.UpdateSql(_gwycf));
                        ListRz.Add(bRzsjycfjbzl.WrieteRzSql(_jbzl, Czy, "delete", "高危" + czfs + "分析专案删除"));
                        _jbzl.gwycf = false;
                        _jbzl.last_modified = DateTime.Now;
                        ListStr.Add(CaseFileRepository.UpdateSql(_jbzl));
                        DbHelper.ExecuteSqlTran(ListStr);
                    }
                }
            }

            // Logs run on a background task after the main transactions; failures are logged under
            // the built operator.
            Task task = new Task(() =>
            {
                try
                {
                    DbHelper.ExecuteSqlTran(ListRz);
                }
                catch (Exception ex)
                {
                    bRzexcption.WriteExcption("gwycfSaveTask[日志记录]", ex, Czy);
                }
            });
            task.Start();

            // The ledger task passes only the record to gwgltzSaveStatic, so no request or handler
            // instance is needed.
            Task taskGltz = new Task(() =>
            {
                try
                {
                    HighRiskLedgerHandler.gwgltzSaveStatic(_gwycf);
                }
                catch (Exception ex)
                {
                    bRzexcption.WriteExcption("gwgltzSave[生成高危台账]", ex, Czy);
                }
            });
            taskGltz.Start();
        }
        #endregion

        #region 高危专案编辑


        /// <summary>
        /// 高危专案编辑
        /// </summary>
        /// <returns></returns>
        public string gwycfEditSaveCallBack()
        {
            try
            {
                // A failed check leaves strCode and strMsg as AppCheckOperator set them.
                if (bLoginCzy.AppCheckOperator(currentOperator, "sj_ycf_gwycf", "edit", ref strCode, ref strMsg))
                {
                    // The record is loaded twice: the change goes to _gwycf, and _ogwycf is the
                    // instance handed to the edit log.
                    HighRiskMaternity _gwycf = bSjycfgwycf.GetModel(currentOperator.yhid, requst["gwycfid"]);
                    HighRiskMaternity _ogwycf = bSjycfgwycf.GetModel(currentOperator.yhid, requst["gwycfid"]);
                    if(_gwycf != null)
                    {
                        // Closed records (gwja) cannot be edited, and the response keeps its
                        // failing code.
                        if (_gwycf.gwja)
                        {
                            strMsg = "已结案高危专案不能操作";
                        }
                        else
                        {
                            string _type = requst["type"];
                            string _value = requst["value"];
                            // Only type "glyd" is handled; any other type returns with strCode
                            // still failing.
                            if (_type == "glyd")
                            {
                                // Strips the label prefix from the submitted text. A missing value
                                // throws here, and the catch returns the exception text.
                                _gwycf.glyd = _value.Replace("高危管理要点：", "").Replace("高危管理要点：", "");
                                _gwycf.last_modified = DateTime.Now;
                                // The update and its log run directly and one after the other, not
                                // as one transaction.
                                bSjycfgwycf.Update(_gwycf);
                                bRzsjycfgwycf.WrieteRz(_ogwycf, currentOperator, "edit", "管理要点更新");
                                strCode = StatusCode._200;
                                strMsg = "数据提交成功";
                            }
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
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new Char[] { ',' }));
        }
        #endregion

        #region 保存因素调整
        /// <summary>
        /// 保存因素调整
        /// </summary>
        /// <returns></returns>
        public string gwycfGwysSaveCallBack()
        {
            try
            {
                ArrayList ListStr = new ArrayList();
                ArrayList ListRz = new ArrayList();
                // Permission here is checked on the factor module, not the record module.
                if (bLoginCzy.AppCheckOperator(currentOperator, "sj_ycf_gwycf_gwys", "edit", ref strCode, ref strMsg))
                {
                    string _list = requst["list"];
                    if(_list != null)
                    {
                        // gwycfGwysSave reads the submitted list with the ycfid and gwycfid
                        // parameters and fills both batches.
                        bSjycfgwycf.gwycfGwysSave(currentOperator, _list, requst["ycfid"], requst["gwycfid"],ListStr, ListRz);

                        // The main statements commit before the response turns to 200. Logs follow
                        // on a background task that the response does not wait for.
                        DbHelper.ExecuteSqlTran(ListStr);

                        strCode = StatusCode._200;
                        strMsg = "数据提交成功";

                        Task task = new Task(() =>
                        {
                            try
                            {
                                DbHelper.ExecuteSqlTran(ListRz);
                            }
                            catch (Exception ex)
                            {
                                bRzexcption.WriteExcption("gwycfGwysSaveCallBack", ex, currentOperator);
                            }
                        });
                        task.Start();
                    }
                    else
                    {
                        strMsg = "没有需要提交的高危因素";
                    }
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new Char[] { ',' }));
        }
        #endregion

        /// <summary>
        /// 高危随访: 专案gwycfid由前一天的产前检查(cqjc, 其就诊记录jzjl的诊断结论为随访说明)记为一次门诊随访,
        /// 以检查记录的编号为随访编号(同一检查只记一次); 语句加入ListStr, 日志加入ListRz
        /// </summary>
        private void gwycfSfbSave(string gwycfid, PrenatalCheckup cqjc, MaternityBasicRecord jbzl, VisitRecord jzjl, ArrayList ListStr, ArrayList ListRz)
        {
            // The visit statement and its log are only queued here and commit with the caller's
            // batch. ReplyReminders is called at once, before the caller commits ListStr.
            FollowUpVisit sfb = SfbFromCheckup(gwycfid, cqjc, jbzl, jzjl);
            ListStr.Add(bSjycfgwycfsfb.InsertUpdateSqlForValue(sfb));
            ListRz.Add(bRzsjycfgwycfsfb.WrieteRzSql(sfb, currentOperator, "add", "产前检查生成高危随访"));
            new HighRiskLedgerHandler(requst, currentOperator).ReplyReminders(sfb);
        }

        /// <summary>
        /// 同gwycfSfbSave, 日志的操作员取自请求体的User(yhid, dwid, dwmc, ryid, ryxm)
        /// </summary>
        private static void gwycfSfbSaveStatic(JObject ObjBody, string gwycfid, PrenatalCheckup cqjc, MaternityBasicRecord jbzl, VisitRecord jzjl, ArrayList ListStr, ArrayList ListRz)
        {
            // A null body, or a User that is not an object, yields an empty JObject, so every user
            // field then reads as null.
            JObject user = ObjBody?["User"] as JObject ?? new JObject();
            loginCzy Czy = new loginCzy();
            Czy.yhid = jbzl.yhid;
            Czy.dwid = (string)user["dwid"];
            Czy.dwmc = (string)user["dwmc"];
            Czy.ryid = (string)user["ryid"];
            Czy.xm = (string)user["ryxm"];
            Czy.czyid = "auot";
            FollowUpVisit sfb = SfbFromCheckup(gwycfid, cqjc, jbzl, jzjl);
            ListStr.Add(bSjycfgwycfsfb.InsertUpdateSqlForValue(sfb));
            ListRz.Add(bRzsjycfgwycfsfb.WrieteRzSql(sfb, Czy, "add", "产前检查生成高危随访"));
            // The handler gets no request, only the operator built above.
            new HighRiskLedgerHandler(null, Czy).ReplyReminders(sfb);
        }

        /// <summary>
        /// Maps a prenatal check to an active (zt = 0) clinic follow-up. Date, gestational age,
        /// complaint, hospital and doctor come from the check, the description comes from the
        /// visit's zdjl, and dwid repeats the hospital id zdyyid.
        /// </summary>
        private static FollowUpVisit SfbFromCheckup(string gwycfid, PrenatalCheckup cqjc, MaternityBasicRecord jbzl, VisitRecord jzjl)
        {
            FollowUpVisit sfb = new FollowUpVisit();
            sfb.yhid = jbzl.yhid;
            sfb.sjid = cqjc.sjid;
            sfb.gwycfid = gwycfid;
            sfb.sfrq = cqjc.jcrq;
            sfb.yz = cqjc.yz;
            sfb.sffs = "门诊";
            sfb.zs = cqjc.zs;
            sfb.sfsm = jzjl.zdjl;
            sfb.sfyy = cqjc.zdyy;
            sfb.sfyyid = cqjc.zdyyid;
            sfb.sfys = cqjc.zdys;
            sfb.sfysid = cqjc.zdysid;
            sfb.yyrq = cqjc.yyrq;
            sfb.dwid = cqjc.zdyyid;
            sfb.zt = 0;
            sfb.last_modified = DateTime.Now;
            return sfb;
        }
    }
}
