/*
 * Serves app requests on high-risk maternity management ledgers: it creates or updates a ledger,
 * runs batch terminate, close and supervise actions, moves ledgers between units, and handles the
 * reminder records tied to ledgers. Public methods read parameters from the HttpRequest kept by
 * the constructor, act as the operator in Czy, and answer through JString.CallBackCode using the
 * shared strCode, strMsg and _json fields. Private helpers only queue SQL into an ArrayList, which
 * the caller runs in one DbHelper.ExecuteSqlTran call. Audit-log SQL goes into a second list that
 * runs afterwards on a background Task. Ledger rows hold four parallel field groups, gl_shi,
 * gl_xian, gl_xiang and gl_cun, which match operator levels 3 to 6.
 */
using Data2;
using DataAccess;
using eroStandComm;
using JDBGeneral;
using JGeneral;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace AppYcf
{
    /// <summary>
    /// Holds per-request state, so one instance serves one request. Whichever method runs
    /// overwrites strCode and strMsg, then reads them back to build its reply.
    /// </summary>
    public class HighRiskLedgerHandler
    {
        /// <summary>
        /// The operator acting on the request. Its yhid scopes every model lookup, and its dwid,
        /// ryid, xm and czyjb fill the ownership, audit and level fields.
        /// </summary>
        loginCzy Czy;
        HttpRequest requst;
        string strCode = string.Empty;
        string strMsg = string.Empty;
        /// <summary>
        /// Reply payload. A method appends at most one serialized JSON value, and trailing commas
        /// are trimmed when the reply is built. A method that appends nothing sends an empty data
        /// value.
        /// </summary>
        StringBuilder _json = new StringBuilder();
        int _pageCurrent = 1;
        int _pageSize = 15;
        int _ym1 = 1;
        int _ym2 = 15;

        /// <summary>
        /// 取得控制器信息
        /// </summary>
        /// <param name="res">HttpRequest信息</param>
        /// <param name="_Czy">操作员对象，可为null，如为null则从HttpRequest取信息</param>
        public HighRiskLedgerHandler(HttpRequest res, object _Czy)
        {
            requst = res;
            // Every request starts at the 400 code, and only the success paths set 200. An early
            // exit or a caught exception therefore reports 400, unless bLoginCzy.AppCheckOperator
            // has written a different code through its ref parameter.
            strCode = StatusCode._400;
            strMsg = string.Empty;
            if (_Czy != null)
            {
                // A non-null _Czy must be a loginCzy, or this cast throws before any request work
                // starts.
                Czy = (loginCzy)_Czy;
            }
            else
            {
                // When no operator is supplied, it is loaded from the czyid and czy_ksid request
                // values.
                Czy = bLoginCzy.LoadCzy(requst["czyid"], requst["czy_ksid"]);
            }
        }

        /// <summary>
        /// Doubles each apostrophe so the value can sit inside a single-quoted SQL literal, for
        /// example a'b becomes a''b. Null passes through as null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 单个保存高危管理台账
        /// </summary>
        /// <param name="gwycf"></param>
        public void SaveLedger(HighRiskMaternity gwycf)
        {
            ArrayList List = new ArrayList();
            ArrayList ListRz = new ArrayList();
            // Queues either an update of the open ledger for this high-risk record or a new
            // ledger, plus the matching log statements. Nothing touches the database until the
            // next line.
            gltzPlSave(gwycf, List, ListRz);
            // The ledger change runs first. If it throws, the exception reaches the caller and the
            // log task below is never started.
            DbHelper.ExecuteSqlTran(List);
            // Log statements run on a separate Task after the main change. Any error there is
            // swallowed, so a failed log write never changes what the caller sees.
            Task t = new Task(delegate
            {
                try
                {
                    DbHelper.ExecuteSqlTran(ListRz);
                }
                catch (Exception) { }
            });
            t.Start();
        }

        /// <summary>
        /// 单个保存高危管理台账
        /// </summary>
        /// <param name="gwycf"></param>
        public static void gwgltzSaveStatic(HighRiskMaternity gwycf)
        {
            ArrayList List = new ArrayList();
            ArrayList ListRz = new ArrayList();
            // Takes yhid and dwid from the record itself instead of from an operator, so it needs
            // no request or login. It queues no log statements, so the task below runs with an
            // empty ListRz.
            gltzPlSaveStatic(gwycf, List, ListRz);
            DbHelper.ExecuteSqlTran(List);
            Task t = new Task(delegate
            {
                try
                {
                    DbHelper.ExecuteSqlTran(ListRz);
                }
                catch (Exception) { }
            });
            t.Start();
        }
        /// <summary>
        /// 高危管理台账批量处理
        /// </summary>
        /// <returns></returns>
        public string BatchManageLedgers()
        {
            try
            {
                // The operator must hold edit rights on sj_ycf_gwycf. When the check fails,
                // nothing is read or written, and the reply carries whatever code and message the
                // check left in strCode and strMsg.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_gwycf", "edit", ref strCode, ref strMsg))
                {
                    // Both gwycfid and tzid are split on commas whatever the status is. A missing
                    // parameter makes Split throw, and the catch below returns the exception
                    // message instead of a success reply. bzsm is used as the reason or remark
                    // text by the zz, ja and dd actions.
                    string gwycfids = requst["gwycfid"];
                    string tzids = requst["tzid"];
                    string type = requst["status"];
                    string bzsm = requst["bzsm"];
                    ArrayList List = new ArrayList();
                    ArrayList ListRz = new ArrayList();
                    List<HighRiskMaternity> listtz = new List<HighRiskMaternity>();
                    List<sj_ycf_gwycf_gltz> listgltz = new List<sj_ycf_gwycf_gltz>();
                    foreach (string sGWid in gwycfids.Split(','))
                    {
                        // Ids that match no record are skipped silently. Records already closed
                        // (gwja true) are also dropped, so only open high-risk records reach the
                        // gl action.
                        HighRiskMaternity modelTz = bSjycfgwycf.GetModel(Czy.yhid, sGWid);
                        if (modelTz != null)
                        {
                            if (!modelTz.gwja)
                            {
                                listtz.Add(modelTz);
                            }
                        }
                    }
                    foreach (string stzid in tzids.Split(','))
                    {
                        // Only ledgers that exist and are not terminated (gl_zz false) feed the
                        // zz, ja and dd actions. For example, tzid "a,b,c" where b is terminated
                        // selects two ledgers.
                        sj_ycf_gwycf_gltz modelgltz = bSjycfgwycfgltz.GetModel(Czy.yhid, stzid);
                        if (modelgltz != null)
                        {
                            if (!modelgltz.gl_zz)
                            {
                                listgltz.Add(modelgltz);
                            }
                        }
                    }
                    // In each branch the helper queues the statements for every selected record,
                    // and then a single ExecuteSqlTran call runs them together. An unknown status
                    // executes nothing and leaves strCode as the permission check set it.
                    switch (type)
                    {
                        case "gl":
                            foreach (var modelgw in listtz)
                            {
                                //单个管理台账保存
                                gltzPlSave(modelgw, List, ListRz);
                            }
                            DbHelper.ExecuteSqlTran(List);
                            strMsg = "批量管理成功";
                            strCode = StatusCode._200;
                            break;
                        case "zz":
                            foreach (var item in listgltz)
                            {
                                // zz terminates each selected ledger, with bzsm as the reason.
                                glzzPlSave(item, bzsm, List, ListRz);
                            }
                            DbHelper.ExecuteSqlTran(List);
                            strMsg = "批量终止成功";
                            strCode = StatusCode._200;
                            break;
                        case "ja":
                            foreach (var item in listgltz)
                            {
                                // ja closes a ledger only where the operator's unit is one of its
                                // confirming units. Ledgers that fail that test add no update.
                                gljaPlSave(item, bzsm, List, ListRz);
                            }
                            DbHelper.ExecuteSqlTran(List);
                            strMsg = "批量结案成功";
                            strCode = StatusCode._200;
                            break;
                        case "dd":
                            foreach (var item in listgltz)
                            {
                                // dd writes supervision records and a notification for the
                                // confirmers below the operator's level. The reminder text is
                                // bzsm.
                                glddPlSave(item, bzsm, List, ListRz);
                            }
                            DbHelper.ExecuteSqlTran(List);
                            strMsg = "批量督导成功";
                            strCode = StatusCode._200;
                            break;
                    }
                    // Audit statements are written after the batch on a background Task, with
                    // errors ignored. The task starts even when no branch matched, in which case
                    // its list is empty.
                    Task t = new Task(delegate
                    {
                        try
                        {
                            DbHelper.ExecuteSqlTran(ListRz);
                        }
                        catch (Exception) { }
                    });
                    t.Start();
                }
            }
            catch (Exception ce)
            {
                // The exception text is passed through JString.ReplaceAll and becomes the reply
                // message. strCode is not set to 200 on this path.
                strMsg = JString.ReplaceAll(ce.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        //高危管理台账批量保存
        private void gltzPlSave(HighRiskMaternity gwycf, ArrayList List, ArrayList ListRz)
        {
            var modelgltz = new sj_ycf_gwycf_gltz();
            // Looks for an open ledger (gl_zz=0) belonging to the same high-risk record and the
            // same ycfid. Only the first match is used.
            var gltzList = bSjycfgwycfgltz.GetModelFilter(Czy.yhid, " and gwycfid='" + gwycf.gwycfid + "' and ycfid='" + gwycf.ycfid + "' and gl_zz=0");
            if (gltzList.Count > 0)
            {
                modelgltz = gltzList[0];
                // The edit log is built before any field changes, so it comes from the ledger as
                // it was loaded.
                ListRz.Add(bRzsjycfgwycfgltz.WrieteRzSql(modelgltz, Czy, "edit", "高危管理台账新增"));
                // last_modified is stamped on every update. The if/else-if chain below changes at
                // most one level group: the first one whose level equals Czy.czyjb and whose _qr
                // flag is still false. Level 3 also needs topcolor red or purple, and level 4
                // needs any topcolor except yellow. Levels 5 and 6 have no colour rule.
                modelgltz.last_modified = DateTime.Now;
                //高危实时管理状态【3】
                if (!modelgltz.gl_shi_qr && (gwycf.topcolor == "red" || gwycf.topcolor == "purple") && Czy.czyjb == 3)
                {
                    // The level flag is set even when nobody confirms. The _qr fields are filled
                    // only when LoadCzyByJs returns an operator for the region at level 3 of the
                    // operator's dqid. Their values come from the dwid, xm and ryid keys of the
                    // returned object.
                    modelgltz.gl_shi = true;
                    JObject QrCzy = bDmxtglqxglczy.LoadCzyByJs(Czy.yhid, JString.GetRegionIdByLevel(3, Czy.dqid), "3", "09002");
                    if (QrCzy != null)
                    {
                        modelgltz.gl_shi_qr = true;
                        modelgltz.gl_shi_qr_sj = DateTime.Now;
                        modelgltz.gl_shi_qr_dwid = QrCzy["dwid"].ToString();
                        modelgltz.gl_shi_qr_qrr = QrCzy["xm"].ToString();
                        modelgltz.gl_shi_qr_qrrid = QrCzy["ryid"].ToString();
                    }
                    List.Add(bSjycfgwycfgltz.UpdateSql(modelgltz));
                }
                //高危县管理状态【4】
                else if (!modelgltz.gl_xian_qr && gwycf.topcolor != "yellow" && Czy.czyjb == 4)
                {
                    // Level 4 follows the same pattern: the flag is set first, and the
                    // confirmation is copied from the operator found for the level-4 region.
                    modelgltz.gl_xian = true;
                    JObject QrCzy = bDmxtglqxglczy.LoadCzyByJs(Czy.yhid, JString.GetRegionIdByLevel(4, Czy.dqid), "4", "09002");
                    if (QrCzy != null)
                    {
                        modelgltz.gl_xian_qr = true;
                        modelgltz.gl_xian_qr_sj = DateTime.Now;
                        modelgltz.gl_xian_qr_dwid = QrCzy["dwid"].ToString();
                        modelgltz.gl_xian_qr_qrr = QrCzy["xm"].ToString();
                        modelgltz.gl_xian_qr_qrrid = QrCzy["ryid"].ToString();
                    }                    
                    List.Add(bSjycfgwycfgltz.UpdateSql(modelgltz));
                }
                //高危乡管理状态【5】
                else if (!modelgltz.gl_xiang_qr && Czy.czyjb == 5)
                {
                    // Level 5 follows the same pattern, using the level-5 region of the operator's
                    // dqid.
                    modelgltz.gl_xiang = true;
                    JObject QrCzy = bDmxtglqxglczy.LoadCzyByJs(Czy.yhid, JString.GetRegionIdByLevel(5, Czy.dqid), "5", "09002");
                    if (QrCzy != null)
                    {
                        modelgltz.gl_xiang_qr = true;
                        modelgltz.gl_xiang_qr_sj = DateTime.Now;
                        modelgltz.gl_xiang_qr_dwid = QrCzy["dwid"].ToString();
                        modelgltz.gl_xiang_qr_qrr = QrCzy["xm"].ToString();
                        modelgltz.gl_xiang_qr_qrrid = QrCzy["ryid"].ToString();
                    }                    
                    List.Add(bSjycfgwycfgltz.UpdateSql(modelgltz));
                }
                //高危村管理状态【6】
                else if (!modelgltz.gl_cun_qr && Czy.czyjb == 6)
                {
                    // Level 6 follows the same pattern, using the level-6 region of the operator's
                    // dqid.
                    modelgltz.gl_cun = true;
                    JObject QrCzy = bDmxtglqxglczy.LoadCzyByJs(Czy.yhid, JString.GetRegionIdByLevel(6, Czy.dqid), "6", "09002");
                    if (QrCzy != null)
                    {
                        modelgltz.gl_cun_qr = true;
                        modelgltz.gl_cun_qr_sj = DateTime.Now;
                        modelgltz.gl_cun_qr_dwid = QrCzy["dwid"].ToString();
                        modelgltz.gl_cun_qr_qrr = QrCzy["xm"].ToString();
                        modelgltz.gl_cun_qr_qrrid = QrCzy["ryid"].ToString();
                    }                    
                    List.Add(bSjycfgwycfgltz.UpdateSql(modelgltz));
                }
                // An update for the existing ledger is also queued after the chain, so the
                // refreshed last_modified is written even when no level branch matched.
                List.Add(bSjycfgwycfgltz.UpdateSql(modelgltz));
            }
            else
            {
                // Builds a new ledger. Its tzid comes from JImportData.GetTableid for the
                // operator's unit, tjbb and sfdj start true, and zt starts at 0.
                modelgltz = new sj_ycf_gwycf_gltz();
                modelgltz.yhid = Czy.yhid;
                modelgltz.tzid = JImportData.GetTableid(Czy.dwid);
                modelgltz.gwycfid = gwycf.gwycfid;
                modelgltz.ycfid = gwycf.ycfid;
                modelgltz.tjbb = true;
                modelgltz.sfdj = true;
                modelgltz.dwid = Czy.dwid;
                modelgltz.zt = 0;
                modelgltz.last_modified = DateTime.Now;
                #region 设置高危管理状态
                // Unlike the update path, these checks are separate ifs, so one new ledger can get
                // several level groups at once. QrCzy is reused and overwritten by each lookup.
                JObject QrCzy = null;
                // Worked example: topcolor "red" sets both gl_shi and gl_xian, "yellow" sets
                // neither, and any other colour sets only gl_xian. gl_xiang and gl_cun are set on
                // every new ledger.
                if (gwycf.topcolor == "red" || gwycf.topcolor == "purple")
                {
                    modelgltz.gl_shi = true;
                    // A confirmer is looked up only when the operator's dqid is long enough for
                    // that level: more than 3 characters for level 3, 5 for level 4, 8 for level 5
                    // and 12 for level 6. With a 9-character dqid, levels 3 to 5 are looked up,
                    // and level 6 gets only its flag.
                    if (Czy.dqid.Length > 3)
                    {
                        QrCzy = bDmxtglqxglczy.LoadCzyByJs(Czy.yhid, JString.GetRegionIdByLevel(3, Czy.dqid), "3", "09002");
                        if (QrCzy != null)
                        {
                            modelgltz.gl_shi_qr = true;
                            modelgltz.gl_shi_qr_sj = DateTime.Now;
                            modelgltz.gl_shi_qr_dwid = QrCzy["dwid"].ToString();
                            modelgltz.gl_shi_qr_qrr = QrCzy["xm"].ToString();
                            modelgltz.gl_shi_qr_qrrid = QrCzy["ryid"].ToString();
                        }
                    }
                }
                if (gwycf.topcolor != "yellow")
                {
                    modelgltz.gl_xian = true;
                    if (Czy.dqid.Length > 5)
                    {
                        // Level-4 confirmer lookup. It runs only when gl_xian was set, that is,
                        // for any colour other than yellow.
                        QrCzy = bDmxtglqxglczy.LoadCzyByJs(Czy.yhid, JString.GetRegionIdByLevel(4, Czy.dqid), "4", "09002");
                        if (QrCzy != null)
                        {
                            modelgltz.gl_xian_qr = true;
                            modelgltz.gl_xian_qr_sj = DateTime.Now;
                            modelgltz.gl_xian_qr_dwid = QrCzy["dwid"].ToString();
                            modelgltz.gl_xian_qr_qrr = QrCzy["xm"].ToString();
                            modelgltz.gl_xian_qr_qrrid = QrCzy["ryid"].ToString();
                        }
                    }                    
                }
                modelgltz.gl_xiang = true;
                if (Czy.dqid.Length > 8)
                {
                    // Level-5 confirmer lookup. It runs for every new ledger whose operator dqid
                    // is longer than 8 characters.
                    QrCzy = bDmxtglqxglczy.LoadCzyByJs(Czy.yhid, JString.GetRegionIdByLevel(5, Czy.dqid), "5", "09002");
                    if (QrCzy != null)
                    {
                        modelgltz.gl_xiang_qr = true;
                        modelgltz.gl_xiang_qr_sj = DateTime.Now;
                        modelgltz.gl_xiang_qr_dwid = QrCzy["dwid"].ToString();
                        modelgltz.gl_xiang_qr_qrr = QrCzy["xm"].ToString();
                        modelgltz.gl_xiang_qr_qrrid = QrCzy["ryid"].ToString();
                    }
                }
                modelgltz.gl_cun = true;
                if (Czy.dqid.Length > 12)
                {
                    // Level-6 confirmer lookup. It needs a dqid of more than 12 characters.
                    QrCzy = bDmxtglqxglczy.LoadCzyByJs(Czy.yhid, JString.GetRegionIdByLevel(6, Czy.dqid), "6", "09002");
                    if (QrCzy != null)
                    {
                        modelgltz.gl_cun_qr = true;
                        modelgltz.gl_cun_qr_sj = DateTime.Now;
                        modelgltz.gl_cun_qr_dwid = QrCzy["dwid"].ToString();
                        modelgltz.gl_cun_qr_qrr = QrCzy["xm"].ToString();
                        modelgltz.gl_cun_qr_qrrid = QrCzy["ryid"].ToString();
                    }
                }
                #endregion
                // The insert and its add log are queued after all fields are set, so the log is
                // built from the finished record.
                List.Add(bSjycfgwycfgltz.AddSql(modelgltz));
                ListRz.Add(bRzsjycfgwycfgltz.WrieteRzSql(modelgltz, Czy, "add", "高危管理台账新增"));
            }
        }
        /// <summary>
        /// 静态 台账上报时，高危管理台账保存
        /// </summary>
        private static void gltzPlSaveStatic(HighRiskMaternity gwycf, ArrayList List, ArrayList ListRz)
        {
            var modelgltz = new sj_ycf_gwycf_gltz();
            // Uses the record's own yhid for the lookup, with the same open-ledger filter as
            // gltzPlSave.
            var gltzList = bSjycfgwycfgltz.GetModelFilter(gwycf.yhid, " and gwycfid='" + gwycf.gwycfid + "' and ycfid='" + gwycf.ycfid + "' and gl_zz=0");
            // An existing open ledger is left untouched. Only when none exists is a bare ledger
            // queued, with no level flags and no confirmations.
            if (gltzList.Count == 0)
            {
                modelgltz = new sj_ycf_gwycf_gltz();
                modelgltz.yhid = gwycf.yhid;
                modelgltz.tzid = JImportData.GetTableid(gwycf.dwid);
                modelgltz.gwycfid = gwycf.gwycfid;
                modelgltz.ycfid = gwycf.ycfid;
                modelgltz.tjbb = true;
                modelgltz.sfdj = true;
                modelgltz.dwid = gwycf.dwid;
                modelgltz.zt = 0;
                modelgltz.last_modified = DateTime.Now;
                List.Add(bSjycfgwycfgltz.AddSql(modelgltz));
            }
        }

        /// <summary>
        /// 高危管理台账终止
        /// </summary>
        private void glzzPlSave(sj_ycf_gwycf_gltz gltz, string bzsm, ArrayList List, ArrayList ListRz)
        {
            // The log is queued before the termination fields change. The operator's unit, name,
            // czyid and the current time are recorded, and bzsm becomes the reason.
            ListRz.Add(bRzsjycfgwycfgltz.WrieteRzSql(gltz, Czy, "edit", "终止管理"));
            // Once gl_zz is true, later work skips this ledger. BatchManageLedgers and
            // BatchTransferLedgers filter out terminated ledgers, and gltzPlSave and
            // ReplyReminders only look for gl_zz=0.
            gltz.gl_zz = true;
            gltz.gl_zz_dwid = Czy.dwid;
            gltz.gl_zz_sj = DateTime.Now;
            gltz.gl_zz_yy = bzsm;
            gltz.gl_zz_zzr = Czy.xm;
            gltz.gl_zz_zzrid = Czy.czyid;
            List.Add(bSjycfgwycfgltz.UpdateSql(gltz));
        }

        /// <summary>
        /// 高危管理台账结案
        /// </summary>
        private void gljaPlSave(sj_ycf_gwycf_gltz _gltz, string bzsm, ArrayList List, ArrayList ListRz)
        {
            // The log statement is queued first. The changes below happen only when the operator's
            // unit equals the confirming unit at any one of the four levels.
            ListRz.Add(bRzsjycfgwycfgltz.WrieteRzSql(_gltz, Czy, "edit", "批量结案"));
            //判断对于是否有操作权限
            if (_gltz.gl_cun_qr_dwid == Czy.dwid || _gltz.gl_xiang_qr_dwid == Czy.dwid || _gltz.gl_xian_qr_dwid == Czy.dwid || _gltz.gl_shi_qr_dwid == Czy.dwid)
            {
                // Closing terminates the ledger with the same gl_zz fields that glzzPlSave uses
                // and also stamps last_modified.
                _gltz.gl_zz = true;
                _gltz.gl_zz_dwid = Czy.dwid;
                _gltz.gl_zz_sj = DateTime.Now;
                _gltz.gl_zz_zzr = Czy.xm;
                _gltz.gl_zz_zzrid = Czy.ryid;
                _gltz.gl_zz_yy = bzsm;
                _gltz.last_modified = DateTime.Now;
                List.Add(bSjycfgwycfgltz.UpdateSql(_gltz));
                //更新高危工作初始化信息
                var modelgw = bSjycfgwycf.GetModel(Czy.yhid, _gltz.gwycfid);
                // The high-risk record is reloaded by gwycfid. When it is found, it gets gwja true
                // with the operator's unit name, name, bzsm and the time, which also drops it from
                // the gl action of later batches. Both updates go into the same List, so they run
                // in the caller's single ExecuteSqlTran.
                if (modelgw != null)
                {
                    ListRz.Add(bRzsjycfgwycf.WrieteRzSql(modelgw, Czy, "edit", "批量结案"));
                    modelgw.gwja = true;
                    modelgw.gwjadw = Czy.dwmc;
                    modelgw.gwjarq = DateTime.Now;
                    modelgw.gwjasm = bzsm;
                    modelgw.gwjayy = Czy.dwmc;
                    modelgw.gwjays = Czy.xm;
                    modelgw.last_modified = DateTime.Now;
                    List.Add(bSjycfgwycf.UpdateSql(modelgw));
                }
            }
        }
        /// <summary>
        /// 高危管理台账督导
        /// </summary>
        private void glddPlSave(sj_ycf_gwycf_gltz _gltz, string bzsm, ArrayList List, ArrayList ListRz)
        {
            // Loaded by gwycfid; the steps below read nothing from it.
            var modelgwycf = bSjycfgwycf.GetModel(Czy.yhid, _gltz.gwycfid);
            List<StaffCode> ListRydm = new List<StaffCode>();
            var modelrydm = new StaffCode();
            // Recipients are the confirmers at the levels below the operator. czyjb 3 reaches
            // levels 4, 5 and 6, czyjb 4 reaches 5 and 6, czyjb 5 reaches 6 only, and czyjb 6
            // reaches no one. Staff are looked up by the stored _qr_qrrid values, and a null
            // result is skipped.
            if (Czy.czyjb < 4)
            {
                modelrydm = StaffCodeLogic.GetModel(Czy.yhid, _gltz.gl_xian_qr_qrrid);
                if (modelrydm != null)
                {
                    ListRydm.Add(modelrydm);
                }
            }
            if (Czy.czyjb < 5)
            {
                modelrydm = StaffCodeLogic.GetModel(Czy.yhid, _gltz.gl_xiang_qr_qrrid);
                if (modelrydm != null)
                {
                    ListRydm.Add(modelrydm);
                }
            }
            if (Czy.czyjb < 6)
            {
                modelrydm = StaffCodeLogic.GetModel(Czy.yhid, _gltz.gl_cun_qr_qrrid);
                if (modelrydm != null)
                {
                    ListRydm.Add(modelrydm);
                }
            }
            // With no recipients, nothing at all is queued for this ledger. Otherwise each
            // recipient gets one record, and then one bSjfybjtzxx.tzxxSave call sends a
            // notification to all of them, adding its statements to the same List and ListRz.
            if (ListRydm.Count > 0)
            {
                foreach (var rydm in ListRydm)
                {
                    // The recipient's unit must exist. Reading dwid and mc from a null result
                    // throws, and that aborts the whole BatchManageLedgers call before its
                    // transaction runs.
                    var modeljsdw = OrgUnitLogic.GetModel(Czy.yhid, rydm.dwid);
                    //督导记录
                    var modelddjl = new sj_fybj_ddjl();
                    modelddjl.yhid = Czy.yhid;
                    // Each record is linked to the ledger through dyb (the table name) and dybid
                    // (the tzid), with ywlx gwtz. gwtzDdList and ReplyReminders find records by
                    // that link.
                    modelddjl.ddid = JImportData.GetTableid(Czy.dwid);
                    modelddjl.ywlx = "gwtz";
                    modelddjl.dyb = "sj_ycf_gwycf_gltz";
                    modelddjl.dybid = _gltz.tzid;
                    modelddjl.dd_dwid = Czy.dwid;
                    modelddjl.dd_dwmc = Czy.dwmc;
                    modelddjl.dd_ryid = Czy.ryid;
                    modelddjl.dd_xm = Czy.xm;
                    modelddjl.dd_rq = DateTime.Now;
                    modelddjl.dd_title = "高危管理工作督导提醒";
                    modelddjl.dd_sm = bzsm;
                    modelddjl.dd_fs = "主动督导";
                    modelddjl.js_ryid = rydm.ryid;
                    modelddjl.js_xm = rydm.xm;
                    modelddjl.js_dwid = modeljsdw.dwid;
                    modelddjl.js_dwmc = modeljsdw.mc;
                    // fk and fk_qr start false, so the record shows as unanswered to its recipient
                    // in gwtzDdSearch until ReplyReminders marks it.
                    modelddjl.fk = false;
                    modelddjl.fk_qr = false;
                    modelddjl.zt = 0;
                    modelddjl.dwid = Czy.dwid;
                    modelddjl.last_modified = DateTime.Now;
                    List.Add(bSjfybjddjl.AddSql(modelddjl));
                }
                //提醒督导
                bSjfybjtzxx.tzxxSave(Czy, "tips", "sj_ycf_gwycf_gltz", _gltz.tzid, "高危管理工作督导提醒", bzsm, ListRydm, List, ListRz);
            }
        }
        /// <summary>
        /// 查询登记
        /// </summary>
        /// <returns></returns>
        public string ddjlStatus()
        {
            try
            {
                // Loads the supervision record named by the ddid parameter.
                var ddjl = bSjfybjddjl.GetModel(Czy.yhid, requst["ddid"]);
                if (ddjl != null)
                {
                    // Only the person who sent the reminder (dd_ryid) may acknowledge its reply.
                    // Anyone else gets a message and the code stays at 400.
                    if (ddjl.dd_ryid != Czy.ryid)
                    {
                        strMsg = "非本人发出督导不能查询登记";
                    }
                    else
                    {
                        // Setting fk_qr removes the record from the ddfklist of gwtzDdSearch.
                        ddjl.fk_qr = true;
                        // This writes directly through bSjfybjddjl.Update rather than through a
                        // queued transaction, and no log statement is produced.
                        bSjfybjddjl.Update(ddjl);
                        strCode = StatusCode._200;
                        strMsg = "查询登记完成";
                    }
                }
                else
                {
                    strMsg = "没有找到对应的数据";
                }
            }
            catch (Exception ce)
            {
                strMsg = JString.ReplaceAll(ce.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        /// <summary>
        /// 管理台账批量处理转出，转入
        /// </summary>
        /// <returns></returns>
        public string BatchTransferLedgers()
        {
            try
            {
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_gwycf", "edit", ref strCode, ref strMsg))
                {
                    // tzid is a comma-separated list of ledgers, and sm becomes the reason on
                    // every transfer record created here.
                    string tzids = requst["tzid"];
                    string type = requst["status"];
                    string shdwid = requst["sq_fc_dwid"];//被转档机构
                    string jsdwid = requst["sq_js_dwid"];//接收机构
                    string clyy = requst["sm"];
                    ArrayList List = new ArrayList();
                    ArrayList ListRz = new ArrayList();
                    List<sj_ycf_gwycf_gltz> listgltz = new List<sj_ycf_gwycf_gltz>();
                    foreach (string stzid in tzids.Split(','))
                    {
                        sj_ycf_gwycf_gltz modelgltz = bSjycfgwycfgltz.GetModel(Czy.yhid, stzid);
                        if (modelgltz != null)
                        {
                            // A ledger is kept only when it is not terminated and when sq_fc_dwid
                            // differs from the operator's unit. If the two are equal, no ledger is
                            // selected, and the branch below runs with an empty list.
                            if (!modelgltz.gl_zz && shdwid != Czy.dwid)
                            {
                                listgltz.Add(modelgltz);
                            }
                        }
                    }
                    // zc handles transfer out and zr handles transfer in. Any other status
                    // executes nothing.
                    switch (type)
                    {
                        case "zc":
                            foreach (var item in listgltz)
                            {
                                // With no receiving unit, the ledger is released at once. The
                                // levels are checked in order 3, 4, 5, 6, and only the first group
                                // whose confirming unit equals sq_fc_dwid is cleared. Dates reset
                                // to DefaultValue.DefaultValueForNullDate and texts become empty.
                                if (string.IsNullOrEmpty(jsdwid))
                                {
                                    var modeljsdw = OrgUnitLogic.GetModel(Czy.yhid, shdwid);
                                    if (item.gl_shi_qr_dwid == shdwid)
                                    {
                                        item.gl_shi = false;
                                        item.gl_shi_qr = false;
                                        item.gl_shi_qr_sj = DefaultValue.DefaultValueForNullDate;
                                        item.gl_shi_qr_qrr = string.Empty;
                                        item.gl_shi_qr_qrrid = string.Empty;
                                        item.gl_shi_qr_dwid = string.Empty;
                                    }
                                    else if (item.gl_xian_qr_dwid == shdwid)
                                    {
                                        item.gl_xian = false;
                                        item.gl_xian_qr = false;
                                        item.gl_xian_qr_sj = DefaultValue.DefaultValueForNullDate;
                                        item.gl_xian_qr_qrr = string.Empty;
                                        item.gl_xian_qr_qrrid = string.Empty;
                                        item.gl_xian_qr_dwid = string.Empty;
                                    }
                                    else if (item.gl_xiang_qr_dwid == shdwid)
                                    {
                                        item.gl_xiang = false;
                                        item.gl_xiang_qr = false;
                                        item.gl_xiang_qr_sj = DefaultValue.DefaultValueForNullDate;
                                        item.gl_xiang_qr_qrr = string.Empty;
                                        item.gl_xiang_qr_qrrid = string.Empty;
                                        item.gl_xiang_qr_dwid = string.Empty;
                                    }
                                    else if (item.gl_cun_qr_dwid == shdwid)
                                    {
                                        item.gl_cun = false;
                                        item.gl_cun_qr = false;
                                        item.gl_cun_qr_sj = DefaultValue.DefaultValueForNullDate;
                                        item.gl_cun_qr_qrr = string.Empty;
                                        item.gl_cun_qr_qrrid = string.Empty;
                                        item.gl_cun_qr_dwid = string.Empty;
                                    }
                                    // The ledger update is queued even when no group matched
                                    // sq_fc_dwid, in which case it changes no level field.
                                    List.Add(bSjycfgwycfgltz.UpdateSql(item));
                                    // This transfer record of type sqzc is stored already answered
                                    // (sq_js true) and read (yd true). Neither query in
                                    // gwtzZdSearch returns it.
                                    sj_ycf_gwycf_gltz_zd zd = new sj_ycf_gwycf_gltz_zd();
                                    zd.yhid = Czy.yhid;
                                    zd.sjid = JImportData.GetTableid(Czy.dwid);
                                    zd.tzid = item.tzid;
                                    zd.ycfid = item.ycfid;
                                    zd.gwycfid = item.gwycfid;
                                    zd.sqlx = "sqzc";
                                    // The sender fields are filled only when the sq_fc_dwid unit
                                    // exists. Otherwise they keep the model's defaults.
                                    if (modeljsdw != null)
                                    {
                                        zd.sq_fc_dwid = modeljsdw.dwid;
                                        zd.sq_fc_dwmc = modeljsdw.mc;
                                        zd.sq_fc_rq = DateTime.Now;
                                        zd.sq_fc_ys = Czy.xm;
                                        zd.sq_fc_ysid = Czy.ryid;
                                        zd.sq_fc_yy = clyy;
                                    }
                                    zd.sq_js = true;
                                    zd.sq_js_sm = "转出不再管理";
                                    zd.yd = true;
                                    zd.zt = 0;
                                    zd.dwid = Czy.dwid;
                                    zd.last_modified = DateTime.Now;
                                    List.Add(bSjycfgwycfgltzzd.AddSql(zd));
                                    ListRz.Add(bRzsjycfgwycfgltzzd.WrieteRzSql(zd, Czy, "add", "新建高危台账转出信息"));
                                }
                                else
                                {
                                    // With a receiving unit, no ledger field changes here. Only a
                                    // pending transfer record is added.
                                    var modeljsdw = OrgUnitLogic.GetModel(Czy.yhid, jsdwid);
                                    sj_ycf_gwycf_gltz_zd zd = new sj_ycf_gwycf_gltz_zd();
                                    // GetSingle looks for a pending record (zt 0, sq_js 0) for
                                    // this ledger whose sq_fc_dwid is the sq_js_dwid value. A null
                                    // result means there is none, and only then is a new record
                                    // queued, so repeating the batch does not stack copies.
                                    object obj = DbHelper.GetSingle("select sjid from " + DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_gwycf_gltz_zd where zt=0 and sq_fc_dwid='" + SqlText(jsdwid) + "' and sq_js=0 and tzid='" + item.tzid + "'");
                                    if (obj == null)
                                    {
                                        zd.yhid = Czy.yhid;
                                        zd.sjid = JImportData.GetTableid(Czy.dwid);
                                        zd.tzid = item.tzid;
                                        zd.ycfid = item.ycfid;
                                        zd.gwycfid = item.gwycfid;
                                        zd.sqlx = "sqzc";
                                        if (modeljsdw != null)
                                        {
                                            zd.sq_fc_dwid = modeljsdw.dwid;
                                            zd.sq_fc_dwmc = modeljsdw.mc;
                                            zd.sq_fc_rq = DateTime.Now;
                                            zd.sq_fc_ys = Czy.xm;
                                            zd.sq_fc_ysid = Czy.ryid;
                                            zd.sq_fc_yy = clyy;
                                        }
                                        // Both the sender and receiver unit fields come from the
                                        // unit named by sq_js_dwid. All of them stay unset when
                                        // that unit is not found.
                                        if (modeljsdw != null)
                                        {
                                            zd.sq_js = false;
                                            zd.sq_js_dwid = modeljsdw.dwid;
                                            zd.sq_js_dwmc = modeljsdw.mc;
                                        }
                                        zd.zt = 0;
                                        zd.dwid = Czy.dwid;
                                        zd.last_modified = DateTime.Now;
                                        List.Add(bSjycfgwycfgltzzd.AddSql(zd));
                                        ListRz.Add(bRzsjycfgwycfgltzzd.WrieteRzSql(zd, Czy, "add", "新建高危台账转入申请"));
                                    }
                                }
                            }

                            DbHelper.ExecuteSqlTran(List);
                            strMsg = "批量转出成功";
                            strCode = StatusCode._200;
                            break;
                        case "zr":
                            foreach (var item in listgltz)
                            {
                                // For the operator's level, an empty confirming unit means the
                                // ledger is taken over directly (isZr). A filled one means a
                                // request is sent to the current holder (jscze). Example for czyjb
                                // 4: if gl_xian_qr_dwid is empty, the operator's unit becomes the
                                // level-4 confirmer at once. If it holds unit A, a request
                                // addressed to A is queued instead.
                                bool jscze = true;//机构可操作值
                                bool isZr = false;
                                switch (Czy.czyjb)
                                {
                                    case 3:
                                        if (string.IsNullOrEmpty(item.gl_shi_qr_dwid))
                                        {
                                            isZr = true;
                                            jscze = false;
                                        }
                                        else
                                        {
                                            isZr = false;
                                            jscze = true;
                                        }
                                        break;
                                    case 4:
                                        if (string.IsNullOrEmpty(item.gl_xian_qr_dwid))
                                        {
                                            isZr = true;
                                            jscze = false;
                                        }
                                        else
                                        {
                                            isZr = false;
                                            jscze = true;
                                        }
                                        break;
                                    case 5:
                                        if (string.IsNullOrEmpty(item.gl_xiang_qr_dwid))
                                        {
                                            isZr = true;
                                            jscze = false;
                                        }
                                        else
                                        {
                                            isZr = false;
                                            jscze = true;
                                        }
                                        break;
                                    case 6:
                                        if (string.IsNullOrEmpty(item.gl_cun_qr_dwid))
                                        {
                                            isZr = true;
                                            jscze = false;
                                        }
                                        else
                                        {
                                            isZr = false;
                                            jscze = true;
                                        }
                                        break;
                                    default:
                                        break;
                                }
                                if (jscze)
                                {
                                    #region 申请处理
                                    sj_ycf_gwycf_gltz_zd zd = new sj_ycf_gwycf_gltz_zd();
                                    // The request is skipped when the operator's unit already has
                                    // a pending request for this ledger.
                                    object obj = DbHelper.GetSingle("select sjid from " + DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_gwycf_gltz_zd where zt=0 and sq_fc_dwid='" + SqlText(Czy.dwid) + "' and sq_js=0 and tzid='" + item.tzid + "'");
                                    if (obj == null)
                                    {
                                        zd.yhid = Czy.yhid;
                                        zd.sjid = JImportData.GetTableid(Czy.dwid);
                                        zd.tzid = item.tzid;
                                        zd.ycfid = item.ycfid;
                                        zd.gwycfid = item.gwycfid;
                                        // The sqzr record names the operator as sender. With sq_js
                                        // false it stays pending until the receiving unit accepts
                                        // or rejects it in gwtzZdStatus.
                                        zd.sqlx = "sqzr";
                                        zd.sq_fc_dwid = Czy.dwid;
                                        zd.sq_fc_dwmc = Czy.dwmc;
                                        zd.sq_fc_rq = DateTime.Now;
                                        zd.sq_fc_ys = Czy.xm;
                                        zd.sq_fc_ysid = Czy.ryid;
                                        zd.sq_fc_yy = clyy;
                                        zd.sq_js = false;
                                        // The receiver is the confirming unit at the operator's
                                        // level. Its name is added only when OrgUnitLogic finds
                                        // that unit.
                                        if (Czy.czyjb == 3 && item.gl_shi_qr_dwid != Czy.dwid)
                                        {
                                            zd.sq_js_dwid = item.gl_shi_qr_dwid;
                                            var modeljsdw = OrgUnitLogic.GetModel(Czy.yhid, item.gl_shi_qr_dwid);
                                            if (modeljsdw != null)
                                            {
                                                zd.sq_js_dwmc = modeljsdw.mc;
                                            }
                                        }
                                        else if (Czy.czyjb == 4 && item.gl_xian_qr_dwid != Czy.dwid)
                                        {
                                            zd.sq_js_dwid = item.gl_xian_qr_dwid;
                                            var modeljsdw = OrgUnitLogic.GetModel(Czy.yhid, item.gl_xian_qr_dwid);
                                            if (modeljsdw != null)
                                            {
                                                zd.sq_js_dwmc = modeljsdw.mc;
                                            }
                                        }
                                        else if (Czy.czyjb == 5 && item.gl_xiang_qr_dwid != Czy.dwid)
                                        {
                                            zd.sq_js_dwid = item.gl_xiang_qr_dwid;
                                            var modeljsdw = OrgUnitLogic.GetModel(Czy.yhid, item.gl_xiang_qr_dwid);
                                            if (modeljsdw != null)
                                            {
                                                zd.sq_js_dwmc = modeljsdw.mc;
                                            }
                                        }
                                        else if (Czy.czyjb == 6 && item.gl_cun_qr_dwid != Czy.dwid)
                                        {
                                            zd.sq_js_dwid = item.gl_cun_qr_dwid;
                                            var modeljsdw = OrgUnitLogic.GetModel(Czy.yhid, item.gl_cun_qr_dwid);
                                            if (modeljsdw != null)
                                            {
                                                zd.sq_js_dwmc = modeljsdw.mc;
                                            }
                                        }
                                        zd.zt = 0;
                                        zd.dwid = Czy.dwid;
                                        zd.last_modified = DateTime.Now;
                                        List.Add(bSjycfgwycfgltzzd.AddSql(zd));
                                        ListRz.Add(bRzsjycfgwycfgltzzd.WrieteRzSql(zd, Czy, "add", "新建高危台账转入申请"));
                                    }
                                    #endregion
                                }
                                if (isZr)
                                {
                                    #region 转入 操作
                                    // The ledger is logged before it changes. The take-over then
                                    // writes the operator's unit, name, ryid and the current time
                                    // into the _qr fields of the operator's own level. The
                                    // matching gl_ flag is not changed here.
                                    ListRz.Add(bRzsjycfgwycfgltz.WrieteRzSql(item, Czy, "edit", "档案转入"));
                                    switch (Czy.czyjb)
                                    {
                                        case 3:
                                            item.gl_shi_qr = true;
                                            item.gl_shi_qr_sj = DateTime.Now;
                                            item.gl_shi_qr_dwid = Czy.dwid;
                                            item.gl_shi_qr_qrr = Czy.xm;
                                            item.gl_shi_qr_qrrid = Czy.ryid;
                                            break;
                                        case 4:
                                            item.gl_xian_qr = true;
                                            item.gl_xian_qr_sj = DateTime.Now;
                                            item.gl_xian_qr_dwid = Czy.dwid;
                                            item.gl_xian_qr_qrr = Czy.xm;
                                            item.gl_xian_qr_qrrid = Czy.ryid;
                                            break;
                                        case 5:
                                            item.gl_xiang_qr = true;
                                            item.gl_xiang_qr_sj = DateTime.Now;
                                            item.gl_xiang_qr_dwid = Czy.dwid;
                                            item.gl_xiang_qr_qrr = Czy.xm;
                                            item.gl_xiang_qr_qrrid = Czy.ryid;
                                            break;
                                        case 6:
                                            item.gl_cun_qr = true;
                                            item.gl_cun_qr_sj = DateTime.Now;
                                            item.gl_cun_qr_dwid = Czy.dwid;
                                            item.gl_cun_qr_qrr = Czy.xm;
                                            item.gl_cun_qr_qrrid = Czy.ryid;
                                            break;
                                        default:
                                            break;
                                    }
                                    // Only taken-over ledgers are updated. Ledgers that went
                                    // through the request path stay as they were until the
                                    // receiver answers.
                                    List.Add(bSjycfgwycfgltz.UpdateSql(item));
                                    #endregion
                                }
                            }
                            DbHelper.ExecuteSqlTran(List);
                            strMsg = "批量转入完成";
                            strCode = StatusCode._200;
                            break;
                    }
                    // The log statements from both branches run afterwards on a background Task,
                    // with errors ignored.
                    Task t = new Task(delegate
                    {
                        try
                        {
                            DbHelper.ExecuteSqlTran(ListRz);
                        }
                        catch (Exception) { }
                    });
                    t.Start();
                }
            }
            catch (Exception ce)
            {
                strMsg = JString.ReplaceAll(ce.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        public string gwtzZdSearch()
        {
            // Two queries run in one batch and return two tables. The first holds pending sqzr
            // requests addressed to the operator's unit. The second holds requests sent by the
            // operator's unit that have been answered (sq_js 1) but not yet read (yd 0).
            StringBuilder optsql = new StringBuilder();
            optsql.Append("select * from " + DbHelper.FreeServiceDatabase + ".dbo.vw_ycf_gwycf_gltz_zd where zt=0 and sqlx='sqzr' and sq_js=0 and sq_js_dwid='" + Czy.dwid + "';");
            optsql.Append("select * from " + DbHelper.FreeServiceDatabase + ".dbo.vw_ycf_gwycf_gltz_zd where zt=0 and sq_js=1 and sq_fc_dwid='" + Czy.dwid + "' and yd=0");
            DataSet ds = DbHelper.Query(optsql.ToString());
            ds.Dispose();
            JObject objj = new JObject();
            JArray jsonzr = new JArray();
            JArray jsonzc = new JArray();
            // An empty table yields an empty array, so both zrlist and zclist are present even
            // when there are no rows.
            if (ds.Tables[0].Rows.Count > 0)
            {
                jsonzr = JArray.Parse(JsonHelper.SerializeObject(ds.Tables[0]));
            }
            if (ds.Tables[1].Rows.Count > 0)
            {
                jsonzc = JArray.Parse(JsonHelper.SerializeObject(ds.Tables[1]));

            }
            objj.Add("zrlist", jsonzr);
            objj.Add("zclist", jsonzc);
            // This method has no try/catch, so a query error propagates to the caller instead of
            // becoming an error reply.
            _json.Append(JsonHelper.SerializeObject(objj));
            strCode = StatusCode._200;
            strMsg = "数据读取成功";
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        /// <summary>
        /// 档案转入转出处理
        /// </summary>
        /// <returns></returns>
        public string gwtzZdStatus()
        {
            try
            {
                ArrayList list = new ArrayList();
                // Loads the transfer record named by sjid and then its ledger. If either is
                // missing, the method ends with a message and writes nothing.
                var model = bSjycfgwycfgltzzd.GetModel(Czy.yhid, requst["sjid"]);
                if (model != null)
                {
                    var modelgltz = bSjycfgwycfgltz.GetModel(Czy.yhid, model.tzid);
                    if (modelgltz != null)
                    {
                        // lx selects the action: yd, ok or abort. Any other value queues nothing,
                        // so the reply keeps the 400 code with an empty message.
                        string type = requst["lx"];
                        if (type == "yd")
                        {
                            // yd: only the sending unit may mark a request as read, and only after
                            // the receiver has answered it. Setting yd drops the request from
                            // zclist in gwtzZdSearch.
                            if (model.sq_fc_dwid != Czy.dwid)
                            {
                                strMsg = "非本机构发出申请不能处理";
                            }
                            else if (!model.sq_js)
                            {
                                strMsg = "申请还未被受理";
                            }
                            else
                            {
                                list.Add(bRzsjycfgwycfgltzzd.WrieteRzSql(model, Czy, "edit", "转档信息查阅"));
                                model.yd = true;
                                list.Add(bSjycfgwycfgltzzd.UpdateSql(model));
                            }
                        }
                        else if (type == "ok")//档案转入
                        {
                            // ok: the already-answered check comes before the receiver check, so
                            // an answered request reports that even to another unit.
                            if (model.sq_js)
                            {
                                strMsg = "申请已受理";
                            }
                            else if (model.sq_js_dwid != Czy.dwid)
                            {
                                strMsg = "非接收机构不能处理";
                            }
                            else
                            {
                                // The sending unit is loaded to read its xzjb level. Accepting
                                // marks the request answered and writes the sender's unit, staff
                                // name and staff id into the confirm fields of that level, and
                                // sets that level's gl_ flag. For example, a sender with xzjb 5
                                // becomes the gl_xiang confirmer.
                                var modelDw = OrgUnitLogic.GetModel(Czy.yhid, model.sq_fc_dwid);
                                if (modelDw != null)
                                {
                                    list.Add(bRzsjycfgwycfgltzzd.WrieteRzSql(model, Czy, "edit", "转档申请受理"));
                                    model.sq_js = true;
                                    model.sq_js_rq = DateTime.Now;
                                    model.sq_js_ys = Czy.xm;
                                    model.sq_js_sm = "申请受理";
                                    list.Add(bSjycfgwycfgltzzd.UpdateSql(model));
                                    // An xzjb outside 3 to 6 leaves every ledger field as it was,
                                    // although the ledger update is still queued.
                                    switch (modelDw.xzjb)
                                    {
                                        case 3:
                                            modelgltz.gl_shi = true;
                                            modelgltz.gl_shi_qr = true;
                                            modelgltz.gl_shi_qr_dwid = model.sq_fc_dwid;
                                            modelgltz.gl_shi_qr_sj = DateTime.Now;
                                            modelgltz.gl_shi_qr_qrr = model.sq_fc_ys;
                                            modelgltz.gl_shi_qr_qrrid = model.sq_fc_ysid;
                                            break;
                                        case 4:
                                            modelgltz.gl_xian = true;
                                            modelgltz.gl_xian_qr = true;
                                            modelgltz.gl_xian_qr_dwid = model.sq_fc_dwid;
                                            modelgltz.gl_xian_qr_sj = DateTime.Now;
                                            modelgltz.gl_xian_qr_qrr = model.sq_fc_ys;
                                            modelgltz.gl_xian_qr_qrrid = model.sq_fc_ysid;
                                            break;
                                        case 5:
                                            modelgltz.gl_xiang = true;
                                            modelgltz.gl_xiang_qr = true;
                                            modelgltz.gl_xiang_qr_dwid = model.sq_fc_dwid;
                                            modelgltz.gl_xiang_qr_sj = DateTime.Now;
                                            modelgltz.gl_xiang_qr_qrr = model.sq_fc_ys;
                                            modelgltz.gl_xiang_qr_qrrid = model.sq_fc_ysid;
                                            break;
                                        case 6:
                                            modelgltz.gl_cun = true;
                                            modelgltz.gl_cun_qr = true;
                                            modelgltz.gl_cun_qr_dwid = model.sq_fc_dwid;
                                            modelgltz.gl_cun_qr_sj = DateTime.Now;
                                            modelgltz.gl_cun_qr_qrr = model.sq_fc_ys;
                                            modelgltz.gl_cun_qr_qrrid = model.sq_fc_ysid;
                                            break;
                                        default:
                                            break;
                                    }
                                    list.Add(bSjycfgwycfgltz.UpdateSql(modelgltz));
                                }
                                else
                                {
                                    // When the sending unit is missing, nothing is queued and only
                                    // this message is returned.
                                    strMsg = "申请机构不存在";
                                }
                            }
                        }
                        else if (type == "abort")
                        {
                            // abort: the receiver check comes first here, and the answered check
                            // second.
                            if (model.sq_js_dwid != Czy.dwid)
                            {
                                strMsg = "非接收机构发出不能处理";
                            }
                            else if (model.sq_js)
                            {
                                strMsg = "申请已受理";
                            }
                            else
                            {
                                list.Add(bRzsjycfgwycfgltzzd.WrieteRzSql(model, Czy, "edit", "转档申请拒绝"));
                                // A rejection also sets sq_js true, with the sm parameter as the
                                // reason and no ledger change. The sender sees it in zclist the
                                // same way as an acceptance.
                                model.sq_js = true;
                                model.sq_js_rq = DateTime.Now;
                                model.sq_js_ys = Czy.xm;
                                model.sq_js_sm = requst["sm"];
                                list.Add(bSjycfgwycfgltzzd.UpdateSql(model));
                            }
                        }
                        // Writes happen only when an action queued statements. Unlike in the batch
                        // methods, the log statements and updates here run in the same
                        // transaction.
                        if (list.Count > 0)
                        {
                            DbHelper.ExecuteSqlTran(list);
                            strCode = StatusCode._200;
                            strMsg = "数据处理成功";
                        }
                    }
                    else
                    {
                        strMsg = "没有找到对应的管理台账";
                    }
                }
                else
                {
                    strMsg = "没有找到对应的数据";
                }
            }
            catch (Exception ce)
            {
                strMsg = JString.ReplaceAll(ce.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        /// <summary>
        /// 高危工作提醒列表查询
        /// </summary>
        /// <returns></returns>
        public string gwtzDdSearch()
        {
            // The first query lists reminders received by the operator (js_ryid) that have no
            // reply yet. dd_rq is converted with SQL Server style 23 to a yyyy-mm-dd string and
            // distinct is applied, so identical reminders from the same day collapse into one row.
            // The second query lists reminders the operator sent whose reply has not been
            // acknowledged through ddjlStatus.
            DataSet ds = DbHelper.Query("select distinct convert(varchar,dd_rq,23) as dd_rq,dd_dwmc,dd_xm,dd_sm,dd_fs from " + DbHelper.FreeServiceDatabase + ".dbo.sj_fybj_ddjl where 1=1 and fk=0 and js_ryid='" + Czy.ryid + "' and yhid='" + Czy.yhid + "' order by dd_rq asc;" +
                "select ddid,dd_rq,dd_dwmc,dd_xm,dd_sm,dd_fs,fk,fk_rq,fk_sm from " + DbHelper.FreeServiceDatabase + ".dbo.sj_fybj_ddjl where 1=1 and fk=1 and dd_ryid='" + Czy.ryid + "' and yhid='" + Czy.yhid + "' and fk_qr=0 order by dd_rq asc");
            ds.Dispose();
            JObject obj = new JObject();
            JArray array = new JArray();
            JArray arrayFk = new JArray();
            if (ds.Tables[0].Rows.Count > 0)
            {
                array = JArray.Parse(JsonHelper.SerializeObject(ds.Tables[0]));
            }
            if (ds.Tables[1].Rows.Count > 0)
            {
                arrayFk = JArray.Parse(JsonHelper.SerializeObject(ds.Tables[1]));
            }
            // Empty tables give empty arrays, so both ddjslist and ddfklist are always in the
            // reply.
            obj.Add("ddjslist", array);
            obj.Add("ddfklist", arrayFk);
            _json.Append(JsonHelper.SerializeObject(obj));
            strCode = StatusCode._200;
            strMsg = "数据读取成功";
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        /// <summary>
        /// 高危工作管理提醒列表
        /// </summary>
        /// <returns></returns>
        public string gwtzDdList()
        {
            try
            {
                // Returns every supervision record linked to the ledger in the tzid parameter,
                // oldest first. Sender, receiver and reply state are not filtered.
                List<sj_fybj_ddjl> list = bSjfybjddjl.GetModelFilter(Czy.yhid, " and dyb='sj_ycf_gwycf_gltz' and dybid='" + SqlText(requst["tzid"]) + "' order by dd_rq asc");
                JArray arrayZc = new JArray();
                // With no records, data is an empty JSON array. Otherwise the models are
                // serialized with JsonConvert and re-parsed into the array.
                if (list.Count > 0)
                {
                    arrayZc = JArray.Parse(JsonConvert.SerializeObject(list));
                }
                strCode = StatusCode._200;
                strMsg = "数据获取成功";
                _json.Append(JsonConvert.SerializeObject(arrayZc));
            }
            catch (Exception e)
            {
                strMsg = JString.ReplaceAll(e.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        /// <summary>
        /// 高危工作管理督导反馈
        /// </summary>
        public void ReplyReminders(FollowUpVisit _sfb)
        {
            try
            {
                // The work runs on a background Task, so the method returns before any update. The
                // surrounding try only covers creating and starting the task, so an exception
                // inside the delegate stays on the Task and is not reported.
                Task t = new Task(delegate
                {
                    ArrayList list = new ArrayList();
                    // A follow-up visit counts as the reply to reminders. For each open ledger of
                    // the visit's gwycfid, every supervision record whose receiving unit equals
                    // the visit's sfyyid is marked replied, with the visit date and notes.
                    var gltz = bSjycfgwycfgltz.GetModelFilter(Czy.yhid, " and gwycfid='" + SqlText(_sfb.gwycfid) + "' and gl_zz=0");
                    foreach (var modelt in gltz)
                    {
                        var ddjlz = bSjfybjddjl.GetModelFilter(Czy.yhid, " and dyb='sj_ycf_gwycf_gltz' and dybid='" + modelt.tzid + "' and js_dwid='" + SqlText(_sfb.sfyyid) + "'");
                        foreach (var item in ddjlz)
                        {
                            item.fk = true;
                            item.fk_rq = _sfb.sfrq;
                            item.fk_sm = _sfb.sfsm;
                            list.Add(bSjfybjddjl.UpdateSql(item));
                        }
                    }
                    // The updates run in one ExecuteSqlTran, and only when something matched. No
                    // log statements are written here.
                    if (list.Count > 0)
                    {
                        DbHelper.ExecuteSqlTran(list);
                    }
                });
                t.Start();
            }
            catch (Exception e)
            {
                strMsg = JString.ReplaceAll(e.Message.ToString());
            }

        }
    }
}
