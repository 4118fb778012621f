/*
 * Closes a pregnant woman's perinatal care file. After a permission check, it confirms that the
 * file exists, was created by the operator's unit and is still open. It then marks the main record
 * closed, copies closing and termination details to the basic-condition record, closes open
 * high-risk entries, and commits those updates in one transaction. Linked records of another
 * module are closed in a second transaction. Audit-log SQL gathered along the way runs last on a
 * background task, and the result returns as a callback string.
 */
using JGeneral;
using System;
using System.Collections;
using System.Threading.Tasks;
using System.Web;
using Data2;
using DataAccess;
using JDBGeneral;
namespace AppYcf
{
    public partial class MaternalBasicInfo : AppInterFace.BzInterFace
    {
        /// <summary>
        /// Any exception, from a missing request value to a failed transaction, is caught at the
        /// end and turned into strMsg, so a callback string is always returned.
        /// </summary>
        public string jbzlZzrsCallBack()
        {
            try
            {
                // strCode and strMsg are passed by ref to the check. When it fails, nothing else
                // here runs, and whatever they hold is returned.
                if (bLoginCzy.AppCheckOperator(currentOperator, "sj_ycf_jbzl", "edit", ref this.strCode, ref this.strMsg))
                {
                    // sql collects the updates for the transaction, while ListRz collects
                    // audit-log statements that run only after every update has committed.
                    ArrayList sql = new ArrayList();
                    ArrayList ListRz = new ArrayList();
                    Data2.MaternityBasicRecord jbzlModel = DataAccess.CaseFileRepository.GetModel(currentOperator.yhid, requst["ycfid"]);
                    if (jbzlModel != null)
                    {
                        if (jbzlModel.jdyyid != this.currentOperator.dwid)
                        {
                            this.strMsg = "非本单位建档不能结案";
                        }
                        else if (jbzlModel.ja)
                        {
                            this.strMsg = "孕产妇档案已结案，不能重复结案";
                        }
                        else
                        {

                            string ja_yy = requst["ja_yy"];
                            // The log entry is built before any field changes. A null ja_yy still
                            // concatenates here, but IndexOf below then throws, and the outer
                            // catch reports it before anything is written.
                            ListRz.Add(DataAccess.bRzsjycfjbzl.WrieteRzSql(jbzlModel, currentOperator, "edit", "孕产妇" + ja_yy + ",围产保健档案结案"));
                            if (ja_yy.IndexOf("流产") > -1)
                            {
                                jbzlModel.zzrc = true;
                                jbzlModel.zzrc_sj = System.DateTime.Now;
                            }
                            jbzlModel.ja = true;
                            jbzlModel.ja_sj = System.DateTime.Now;
                            sql.Add(DataAccess.CaseFileRepository.UpdateSql(jbzlModel));

                            //孕产时间及孕周
                            string ja_yzdd = string.Empty;
                            int ja_yzdd2 = 0;
                            string ja_yzdd_fl = string.Empty;
                            // Runs after ja_sj is set, so the week is counted from mcyj to the
                            // closing time. ja_yzdd and ja_yzdd2 feed the termination fields
                            // below.
                            JString.GetYzNlYl("yz", jbzlModel.mcyj, jbzlModel.ja_sj,out ja_yzdd, out ja_yzdd2, out ja_yzdd_fl);

                            //*********开始同步*********
                            Data2.BasicConditionRecord jbqkModel = DataAccess.bSjycfjbqk.GetModel(currentOperator.yhid, jbzlModel.ycfid);
                            if (jbqkModel != null)
                            {
                                ListRz.Add(DataAccess.bRzsjycfjbqk.WrieteRzSql(jbqkModel, currentOperator, "edit", "孕产妇" + ja_yy + ",围产保健档案结案"));
                                // Tests the stored flag, so a file marked terminated earlier also
                                // has its termination fields overwritten, not only one closed for
                                // an abortion reason now.
                                if (jbzlModel.zzrc)
                                {
                                    jbqkModel.zzrc_yz = ja_yzdd;
                                    // Convert.ToByte throws OverflowException for values outside
                                    // 0–255. That lands in the outer catch, and nothing is
                                    // committed.
                                    jbqkModel.zzrc_yz2 = Convert.ToByte(ja_yzdd2);
                                    jbqkModel.zzrc_dd = requst["zzrc_dd"] == null ? "不祥" : Convert.ToString(requst["zzrc_dd"]);
                                    jbqkModel.zzrc_ddfl = jbqkModel.zzrc_dd;
                                    jbqkModel.zzrc_yy = requst["ja_yy"];
                                    jbqkModel.zzrc_fs =jbqkModel.zzrc_yy;
                                    jbqkModel.zzrc_djdwid = currentOperator.dwid;
                                    jbqkModel.zzrc_djdwmc = currentOperator.dwmc;
                                    jbqkModel.zzrc_djczyid = currentOperator.czyid;
                                    jbqkModel.zcrc_djczyxm = currentOperator.xm;
                                }
                                // When a request value is absent, the record keeps its existing
                                // reason or note.
                                jbqkModel.ja_yy = requst["ja_yy"] == null ? jbqkModel.ja_yy : Convert.ToString(requst["ja_yy"]);
                                jbqkModel.ja_sm = requst["ja_sm"] == null ? jbqkModel.ja_sm : Convert.ToString(requst["ja_sm"]);
                                jbqkModel.ja_djdwid = currentOperator.dwid;
                                jbqkModel.ja_djdwmc = currentOperator.dwmc;
                                jbqkModel.ja_djczyid = currentOperator.czyid;
                                jbqkModel.ja_djczyxm = currentOperator.xm;

                                sql.Add(DataAccess.bSjycfjbqk.UpdateSql(jbqkModel));
                            }
                            //*********同步结束*********

                            //*******同步高危管理***
                            if (jbzlModel.gwycf)
                            {
                                // Only open entries (zt=0, gwja=0) for this file are selected, so
                                // entries already closed are left as they are.
                                var tmpList = DataAccess.bSjycfgwycf.GetModelFilter(this.currentOperator.yhid, " and zt=0 and ycfid='" + EscapeSqlLiteral(jbzlModel.ycfid) + "' and gwja=0");
                                if (tmpList.Count > 0)
                                {
                                    foreach (var tmp in tmpList)
                                    {
                                        ListRz.Add(DataAccess.bRzsjycfgwycf.WrieteRzSql(tmp, currentOperator, "edit", "孕产妇" + ja_yy + ",围产保健档案结案"));

                                        tmp.gwja = true;
                                        tmp.gwjadw = currentOperator.dwmc;
                                        tmp.gwjadwid = currentOperator.dwid;
                                        tmp.gwjarq = DateTime.Now;
                                        // Takes its reason and note from jbqkModel, or from the
                                        // request when no basic-condition record exists.
                                        tmp.gwjasm = jbqkModel == null ? Convert.ToString(requst["ja_sm"]) : jbqkModel.ja_sm;
                                        tmp.gwjayy = jbqkModel == null ? ja_yy : jbqkModel.ja_yy;
                                        tmp.gwjays = currentOperator.xm;
                                        tmp.gwjaysid = currentOperator.ryid;
                                        sql.Add(DataAccess.bSjycfgwycf.UpdateSql(tmp));
                                    }
                                }
                            }

                            //事务提交
                            DbHelper.ExecuteSqlTran(sql);

                            // Runs after the first commit. A failure from here on leaves that
                            // commit in place while the caller gets the exception message, and the
                            // audit log is never written.
                            var MyzdList = DataAccess.bSjmyzdjbzl.GetModelFilter(this.currentOperator.yhid, " and ja=0 and dyb='sj_ycf_jbzl' and dybid='" + EscapeSqlLiteral(jbzlModel.ycfid) + "'");
                            if (MyzdList.Count > 0)
                            {
                                JString.ArrayListConcat(ListRz, DataAccess.bRzsjmyzdjbzl.WrieteRzTotalSql(MyzdList, this.currentOperator, "edit", "围产保健档案结案"));
                                // sql is reused for the second transaction, and clearing it keeps
                                // the already committed statements from running again.
                                sql.Clear();
                                foreach (var mod in MyzdList)
                                {
                                    mod.ja = true;
                                    mod.ja_yy = jbqkModel == null ? ja_yy : jbqkModel.ja_yy;
                                    sql.Add(DataAccess.bSjmyzdjbzl.UpdateSql(mod));
                                }
                                DbHelper.ExecuteSqlTran(sql);
                            }

                            // Success is reported once both transactions finish, and the log write
                            // below cannot change it.
                            this.strCode = StatusCode._200;
                            this.strMsg = "数据提交成功";

                            // The task starts without being awaited, so the response can return
                            // before the logs are written. Log failures go only to bRzexcption and
                            // never reach the caller.
                            Task logTask = new Task(() =>
                            {
                                try
                                {
                                    DbHelper.ExecuteSqlTran(ListRz);
                                }
                                catch (Exception ex)
                                {
                                    DataAccess.bRzexcption.WriteExcption("jbzlZzrsCallBack", ex, currentOperator);
                                }
                            });
                            logTask.Start();
                        }
                    }
                    else
                    {
                        this.strMsg = "没有找到对应的围产档案";
                    }
                }
            }
            catch (Exception ex)
            {
                this.strMsg = JString.ReplaceAll(ex.Message.ToString());
            }

            // TrimEnd drops a trailing comma from whatever _json has accumulated.
            string newStr = JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
            return newStr;
        }
    }
}
