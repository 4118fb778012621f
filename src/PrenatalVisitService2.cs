/*
 * Serves prenatal follow-up visit records over HTTP. Each public method reads parameters from the
 * request held by the instance, queries or writes through the b-prefixed repositories and
 * DbHelper, and returns a status-coded JSON string built by JString.CallBackCode. sfbDefault
 * builds the form for a new or existing visit, sfbSaveCallBack validates and stores it together
 * with appointment changes and photos, sfbList lists visits, and sfbDeleteCallBack marks one as
 * deleted. All methods share the instance fields strCode, strMsg and _json, so one instance
 * answers one call. Writes are gathered as SQL items in ArrayLists and run as a transaction, and
 * log entries from WrieteRzSql are queued alongside them.
 */
using System;
using System.Linq;
using Data2;
using DataAccess;
using System.Data.Odbc;
using System.Data.SqlClient;
using eroStandComm;
using System.Web;
using System.Threading.Tasks;
using System.Collections;
using System.Collections.Generic;
using JGeneral;
using JDBGeneral;
using Newtonsoft.Json.Linq;

namespace AppYcf
{
    public class PrenatalVisitService2
    {
        #region 变量
        /// <summary>
        /// Operator whose yhid, dwid, ryid and xm scope every query and every ownership check
        /// below.
        /// </summary>
        Data2.loginCzy Czy;
        HttpRequest requst;
        /// <summary>
        /// strCode starts as StatusCode._400 in the constructor and only becomes _200 on a success
        /// path, so any early exit or exception reports the failure code with strMsg as the reason.
        /// AppCheckOperator may also set both through its ref parameters.
        /// </summary>
        string strCode = string.Empty, strMsg = string.Empty;
        /// <summary>
        /// Methods append their payload here, and the final CallBackCode call trims trailing commas
        /// off it. It is never cleared, so a second call on the same instance would append to the
        /// first payload.
        /// </summary>
        System.Text.StringBuilder _json = new System.Text.StringBuilder();
        int _pageCurrent = 1, _pageSize = 15, _ym1 = 1, _ym2 = 15;
        #endregion

        #region 类初始化
        /// <summary>
        /// Uses the operator object passed in when there is one; otherwise it loads the operator
        /// from the czyid and czy_ksid request values.
        /// </summary>
        public PrenatalVisitService2(HttpRequest res, object _Czy)
        {
            requst = res;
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
        #endregion

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal in the filter
        /// strings built below; for example a'b becomes a''b, and null becomes an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        /// <summary>
        /// 保存随访信息
        /// </summary>
        /// <returns></returns>
        public string sfbSaveCallBack()
        {
            // Decides between insert and edit from sjid and checks permission for that mode. It
            // then merges request values onto the record, queues the appointment action and
            // validates. Only if every check passes does it run the visit, appointment and photo
            // SQL in one transaction, and the log SQL runs afterwards on a background task.
            try
            {
                ArrayList list = new ArrayList();
                ArrayList ListRz = new ArrayList();
                // An empty or missing sjid means a new record; any other value means an edit of
                // that record.
                bool isInsert = true;
                if (!string.IsNullOrEmpty(requst["sjid"]))
                {
                    isInsert = false;
                }
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_sfb", JString.boolToCzfs(isInsert), ref strCode, ref strMsg))
                {
                    PrenatalVisitRecord entity = new PrenatalVisitRecord(), sody = new PrenatalVisitRecord();
                    // The visit must belong to an existing case file looked up by ycfid; without
                    // one, nothing is saved and strMsg reports it.
                    MaternityBasicRecord jbzl = CaseFileRepository.GetModel(Czy.yhid, requst["ycfid"]);
                    if (jbzl != null)
                    {
                        if (isInsert)
                        {
                            // New records take unit, doctor and owner from the operator, so the
                            // unit and doctor ownership checks further down always pass for
                            // inserts.
                            entity.yhid = Czy.yhid;
                            entity.sjid = JImportData.GetTableid(Czy.dwid);
                            entity.ycfid = jbzl.ycfid;
                            entity.zt = 0;
                            entity.dwid = Czy.dwid;
                            entity.sfyyid = Czy.dwid;
                            entity.sfyy = Czy.dwmc;
                            entity.sfysid = Czy.ryid;
                            entity.sfys = Czy.xm;
                            entity.dyb = requst["dyb"] == null ? entity.dyb : System.Convert.ToString(requst["dyb"]);
                            entity.dybid = requst["dybid"] == null ? entity.dybid : System.Convert.ToString(requst["dybid"]);
                        }
                        else
                        {
                            entity = bSjycfsfb.GetModel(Czy.yhid, requst["sjid"]);
                            // sody is loaded by a separate GetModel call, and the edit log entry
                            // is written from it, while entity receives the request values.
                            sody = bSjycfsfb.GetModel(Czy.yhid, requst["sjid"]);
                        }
                        // Every field follows the same rule: a missing request value keeps the
                        // current value, which is the stored one on edit or the default on insert.
                        entity.sfrq = requst["sfrq"] != null && !string.IsNullOrEmpty(requst["sfrq"]) ? JString.GMTToLocal(requst["sfrq"]) : entity.sfrq;
                        // Strips the prefix and unit words so only the number part is stored. For
                        // example "孕12+3周" becomes "12+3", and the next line takes the whole part
                        // before '+', giving yz2 = 12; "产后5天" gives "5" and yz2 = 5.
                        entity.yz = requst["yz"] == null ? entity.yz : System.Convert.ToString(requst["yz"]).Replace("孕", "").Replace("产后", "").Replace("周", "").Replace("天", "");
                        entity.yz2 = string.IsNullOrEmpty(entity.yz) ? entity.yz2 : Convert.ToInt32(entity.yz.Split('+')[0]);
                        entity.sffs = requst["sffs"] == null ? entity.sffs : System.Convert.ToString(requst["sffs"]);
                        entity.sfsm = requst["sfsm"] == null ? entity.sfsm : System.Convert.ToString(requst["sfsm"]);
                        entity.bzsm = requst["bzsm"] == null ? entity.bzsm : System.Convert.ToString(requst["bzsm"]);
                        entity.last_modified = DateTime.Now;

                        // The appointment action needs both yyStatus and yyid. Only gb and gq are
                        // handled; any other status queues nothing.
                        if (!string.IsNullOrEmpty(requst["yyStatus"]) && !string.IsNullOrEmpty(requst["yyid"]))
                        {
                            AppointmentNotice fyOdy = bSjfybjyytz.GetModel(entity.yhid, requst["yyid"]);
                            if (requst["yyStatus"] == "gb")//关闭预约
                            {
                                ListRz.Add(bRzsjfybjyytz.WrieteRzSql(fyOdy, Czy, "edit", "预约随访关闭预约"));
                                fyOdy.gb = true; fyOdy.last_modified = DateTime.Now;
                                list.Add(bSjfybjyytz.UpdateSql(fyOdy));
                            }
                            else if (requst["yyStatus"] == "gq")//关闭预约并且创建新的随访预约记录
                            {
                                // gq flags the current appointment and, when yyrq is given, also
                                // queues a new one. The update for the current row is queued
                                // first, and then the same object is given a fresh yyid, a cleared
                                // gq and the new date and is queued as an insert.
                                ListRz.Add(bRzsjfybjyytz.WrieteRzSql(fyOdy, Czy, "edit", "预约随访关闭预约"));
                                fyOdy.gq = true; fyOdy.last_modified = DateTime.Now;
                                list.Add(bSjfybjyytz.UpdateSql(fyOdy));
                                if (!string.IsNullOrEmpty(requst["yyrq"]))
                                {
                                    fyOdy.gq = false;
                                    fyOdy.yyid = JImportData.GetTableid(Czy.dwid);
                                    fyOdy.yyrq = JString.GMTToLocal(requst["yyrq"]);
                                    // Time-of-day slot: the request value if present, otherwise
                                    // the existing one, otherwise "上午".
                                    fyOdy.yyrq_sj = requst["yyrq_sj"] == null ? string.IsNullOrEmpty(fyOdy.yyrq_sj) ? "上午" : fyOdy.yyrq_sj : System.Convert.ToString(requst["yyrq_sj"]);
                                    // Without yyrq_xqi, the weekday number comes from DayOfWeek
                                    // formatted with "d", which counts Sunday as 0 and Saturday as
                                    // 6; a Wednesday gives 3.
                                    fyOdy.yyrq_xqi = requst["yyrq_xqi"] != null ? Convert.ToByte(requst["yyrq_xqi"]) : Convert.ToByte(fyOdy.yyrq.DayOfWeek.ToString("d"));
                                    ListRz.Add(bRzsjfybjyytz.WrieteRzSql(fyOdy, Czy, "add", "预约延期"));
                                    list.Add(bSjfybjyytz.AddSql(fyOdy));
                                }
                            }
                        }
                        // Only the first failing rule sets strMsg. Appointment SQL is already in
                        // list at this point, but nothing runs unless strMsg is still empty at the
                        // commit step.
                        if (string.IsNullOrEmpty(entity.sffs))
                            strMsg = "随访方式不能为空";
                        else if (string.IsNullOrEmpty(entity.sfsm))
                            strMsg = "随访说明不能为空";
                        else if (entity.sfrq == DefaultValue.DefaultValueForNullDate)
                            strMsg = "随访日期不能为空";
                        else if (DateTime.Compare(DateTime.Now, entity.sfrq) < 0)
                            strMsg = "随访日期不能大于当前日期";
                        else if (entity.sfyyid != Czy.dwid)
                            strMsg = "非本单位数据不能修改";
                        else if (entity.sfysid != Czy.ryid)
                            strMsg = "非本人提交数据不能修改";
                        // Allows one visit per case file per calendar day: the filter spans from
                        // midnight of sfrq to the next midnight, and for edits it excludes the
                        // record being edited. A duplicate replaces any earlier validation
                        // message.
                        if (isInsert)
                        {
                            var ls1 = bSjycfsfb.GetModelFilter(Czy.yhid," and ycfid='"+SqlText(jbzl.ycfid)+ "' and yhid='" + SqlText(Czy.yhid) + "' and sfrq>='" + entity.sfrq.ToString("yyyy-MM-dd") + "' and sfrq<'" + entity.sfrq.AddDays(1).ToString("yyyy-MM-dd") + "'");
                            if (ls1.Count > 0)
                            {
                                strMsg = "当前已有随访记录，不能重复添加";
                            }
                        }
                        else
                        {
                            var ls1 = bSjycfsfb.GetModelFilter(Czy.yhid, " and ycfid='" + SqlText(jbzl.ycfid) + "' and yhid='" + SqlText(Czy.yhid) + "' and sfrq>='" + entity.sfrq.ToString("yyyy-MM-dd") + "' and sfrq<'" + entity.sfrq.AddDays(1).ToString("yyyy-MM-dd") + "' and sjid<>'"+SqlText(entity.sjid)+"'");
                            if (ls1.Count > 0)
                            {
                                strMsg = "当前已有随访记录，不能重复添加";
                            }
                        }
                        if (string.IsNullOrEmpty(strMsg))
                        {
                            if (isInsert)
                            {
                                // Inserts are logged from entity as an add, while edits log the
                                // pre-edit sody.
                                list.Add(bSjycfsfb.AddSql(entity));
                                ListRz.Add(bRzsjycfsfb.WrieteRzSql(entity, Czy, "add", "新建高危随访表"));
                            }
                            else
                            {
                                list.Add(bSjycfsfb.UpdateSql(entity));
                                ListRz.Add(bRzsjycfsfb.WrieteRzSql(sody, Czy, "edit", "修改高危随访表"));
                            }

                            // fileList is a JSON array. sfdjImageParse receives list, so its photo
                            // SQL joins the same transaction.
                            if (!string.IsNullOrEmpty(requst["fileList"]))
                            {
                                AppPhoto.sj_photo_img image = new AppPhoto.sj_photo_img(requst, Czy);
                                image.sfdjImageParse("SFDJ", Czy.yhid, Czy.dwid, "sj_ycf_sfb", entity.sjid, Newtonsoft.Json.Linq.JArray.Parse(requst["fileList"]), Czy.xm, Czy.ryid, list);
                            }
                            // Visit, appointment and photo SQL commit or fail together; an
                            // exception here is caught below and reported through strMsg.
                            DbHelper.ExecuteSqlTran(list);
                            strCode = StatusCode._200;
                            strMsg = "随访记录提交成功";
                            // Log SQL runs after the success state is set, on its own task and
                            // transaction. A failure there is only recorded through bRzexcption
                            // and never changes the result returned.
                            Task t = new Task(() =>
                            {
                                try
                                {
                                    DbHelper.ExecuteSqlTran(ListRz);
                                }
                                catch (Exception ex)
                                {
                                    bRzexcption.WriteExcption("sfbSaveCallBack[日志记录]", ex, Czy);
                                }
                            });
                            t.Start();
                        }
                    }
                    else
                    {
                        strMsg = "没有找到对应的围产保健档案";
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions leave strCode at whatever failure value it holds and pass the message
                // through JString.ReplaceAll into strMsg.
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            // Returned for every outcome; data stays empty unless a method appended to _json.
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
        }

        /// <summary>
        /// 获取随访新建时候的内容
        /// </summary>
        /// <returns></returns>
        public string sfbDefault()
        {
            // Builds the form JSON. For an existing visit it uses the stored record plus its
            // appointment state and photos; for a new one it uses defaults. Case-file details,
            // delivery details when ckdj is set, and the most recent other visit are then added.
            // Both sjid and ycfid come from the request.
            try
            {
                PrenatalVisitRecord sody = bSjycfsfb.GetModel(Czy.yhid, requst["sjid"]);
                MaternityBasicRecord jbzl = CaseFileRepository.GetModel(Czy.yhid, requst["ycfid"]);
                string pregDate = string.Empty;int day=0; string sMccz = string.Empty;
                // When ckdj is set, the age is shown as days after delivery counted from
                // ckdj_fmrq; otherwise it is shown as pregnancy weeks from mcyj. The pregDate
                // output of GetYzNlYl is wrapped in the matching prefix and unit.
                var yz = jbzl.ckdj?"产后":"孕";
                var yzDw = jbzl.ckdj ? "天" : "周";
                JString.GetYzNlYl(jbzl.ckdj ? "day" : "yz", jbzl.ckdj ? jbzl.ckdj_fmrq : jbzl.mcyj, DateTime.Now, out pregDate, out day, out sMccz);
                JObject jobj = new JObject();
                if (sody != null)
                {
                    jobj = JObject.Parse(JsonHelper.SerializeObject(sody));
                    // Finds the latest appointment for the same linked record dated on or before
                    // the visit. Its gb or gq flag becomes yyStatus, which are the same values
                    // sfbSaveCallBack accepts.
                    var gqyz=bSjfybjyytz.GetModelFilter(sody.yhid, " and daid='" + SqlText(sody.ycfid)+"' and dyb='"+SqlText(sody.dyb)+"' and dybid='"+SqlText(sody.dybid)+"' and yyrq<='"+sody.sfrq.ToString()+"' order by yyrq desc");
                    if (gqyz.Count>0)
                    {
                        jobj.Add("yyStatus", gqyz[0].gb ? "gb" : (gqyz[0].gq ? "gq" : ""));
                        if (gqyz[0].gq)
                        {
                            // For gq, the rescheduled appointment is the earliest one dated after
                            // the visit, matching how save inserts the new appointment under the
                            // new yyrq.
                            var gqyz2 = bSjfybjyytz.GetModelFilter(sody.yhid, " and daid='" + SqlText(sody.ycfid) + "' and dyb='" + SqlText(sody.dyb) + "' and dybid='" + SqlText(sody.dybid) + "' and yyrq>'" + sody.sfrq.ToString() + "' order by yyrq asc");
                            if (gqyz2.Count>0)
                            {
                                jobj.Add("yyrq", gqyz2[0].yyrq);
                                jobj.Add("yyrq_sj", gqyz2[0].yyrq_sj);
                                jobj.Add("yyrq_xqi", JString.DayOfWeek(gqyz2[0].yyrq));
                            }
                        }
                    }
                    AppPhoto.sj_photo_img image = new AppPhoto.sj_photo_img(requst, Czy);
                    jobj.Add("fileList", image.sfdjImageList("sj_ycf_sfb", sody.sjid, ""));
                }
                else
                {
                    // New-visit defaults are today, method "电话", the current age, and the operator
                    // as doctor. The visit is linked to the case file itself through dyb
                    // sj_ycf_jbzl, with a gq action proposing an afternoon appointment seven days
                    // ahead.
                    jobj.Add("sfrq", JString.DefulteValue(DateTime.Now));
                    jobj.Add("sffs", JString.DefulteValue("电话"));
                    jobj.Add("yz", yz + JString.DefulteValue(pregDate) + yzDw);
                    jobj.Add("sfysid", Czy.ryid);
                    jobj.Add("ycfid", jbzl.ycfid);
                    jobj.Add("dyb", "sj_ycf_jbzl");
                    jobj.Add("dybid", jbzl.ycfid);
                    jobj.Add("yyStatus", "gq");
                    jobj.Add("yyrq", DateTime.Now.AddDays(7));
                    jobj.Add("yyrq_sj", "下午");
                    jobj.Add("yyrq_xqi", JString.DayOfWeek(DateTime.Now.AddDays(7)));
                }

                jobj.Add("xm", jbzl.xm);
                jobj.Add("csrq", jbzl.csrq.ToString("yyyy-MM-dd"));
                jobj.Add("lxdh", jbzl.lxdh);
                jobj.Add("mcyj", jbzl.mcyj);
                jobj.Add("dqyz", yz + JString.DefulteValue(pregDate) + yzDw);
                jobj.Add("hkdz_dqfhmc", JString.DefulteValue(jbzl.hkdz_dqfhmc)+ JString.DefulteValue(jbzl.hkdz_mx));
                jobj.Add("jtzz_dqfhmc", JString.DefulteValue(jbzl.jtzz_dqfhmc) + JString.DefulteValue(jbzl.jtzz_mx));
                jobj.Add("ckdj", jbzl.ckdj);
                jobj.Add("fmrq", JString.DefulteValue(jbzl.ckdj_fmrq));
                // Delivery details come from the first admission record of this case file, through
                // its ckid; with no admission record they are left out.
                if (jbzl.ckdj)
                {
                    //根据当前产科ID读取分娩等级依据
                    List<AdmissionRecord> gry = AdmissionRecordLogic.GetModelFilter(Czy.yhid, " and daid='" + SqlText(jbzl.ycfid) + "'");
                    if (gry.Count>0)
                    {
                        DeliveryRecord fmdj = bSjycfckfmdj.GetModel(Czy.yhid, gry[0].ckid);
                        jobj.Add("fmfs",JString.DefulteValue(fmdj.fmfs));
                        jobj.Add("fmyz", JString.DefulteValue(fmdj.fmyz));
                        jobj.Add("jsyy", JString.DefulteValue(fmdj.jsyy));
                    }
                }
                // Adds the most recent other visit of this case file, taking the newest sfrq first
                // and excluding the record being edited.
                var mcsfb = bSjycfsfb.GetModelFilter(Czy.yhid, " and ycfid='"+ SqlText(jbzl.ycfid)+"' and sjid<>'"+SqlText(requst["sjid"])+ "' order by sfrq desc");
                if (mcsfb.Count>0)
                {
                    jobj.Add("mc_sfrq", JString.DefulteValue(mcsfb[0].sfrq));
                    jobj.Add("mc_sffs", JString.DefulteValue(mcsfb[0].sffs));
                    jobj.Add("mc_yz", yz + JString.DefulteValue(mcsfb[0].yz) + yzDw);
                    jobj.Add("mc_sfys", JString.DefulteValue(mcsfb[0].sfys));
                    jobj.Add("mc_sfyy", JString.DefulteValue(mcsfb[0].sfyy));
                }
                strCode = StatusCode._200;
                strMsg = "数据获取成功";
                _json.Append(JsonHelper.SerializeObject(jobj));
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
        }

        /// <summary>
        /// 获取随访记录列表
        /// </summary>
        /// <returns></returns>
        public string sfbList()
        {
            // Lists visits with zt 0, newest first. It selects by case file when ycfid is given,
            // and otherwise by the linked record named by dyb and dybid. Each item gets a 1-based
            // xh in that order plus its photo list, and no match yields an empty array.
            try
            {
                var ycfid = requst["ycfid"];
                var dybid = requst["dybid"];
                string where = string.Empty;
                if (!string.IsNullOrEmpty(ycfid))
                {
                    where = " and ycfid='" + SqlText(ycfid) + "' order by sfrq desc";
                }
                else
                {
                    where = " and dyb='" + SqlText(requst["dyb"]) + "' and dybid='" + SqlText(requst["dybid"]) + "' order by sfrq desc";
                }
                JArray jarray = new JArray();
                var ls = bSjycfsfb.GetModelFilter(Czy.yhid, " and zt=0" + where);
                AppPhoto.sj_photo_img image = new AppPhoto.sj_photo_img(requst, Czy);
                if (ls.Count>0)
                {
                    jarray = JArray.Parse(JsonHelper.SerializeObject(ls));
                    int indexO = 1;
                    foreach (JObject jobj in jarray)
                    {
                        jobj.Add("xh", indexO);
                        jobj.Add("fileList", image.sfdjImageList("sj_ycf_sfb", jobj["sjid"].ToString(), ""));
                        indexO += 1;
                    }
                }
                _json.Append(JsonHelper.SerializeObject(jarray));
                strCode = StatusCode._200;
                strMsg = "数据加载完成";
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
        }

        /// <summary>
        /// 删除随访记录
        /// </summary>
        /// <returns></returns>
        public string sfbDeleteCallBack()
        {
            // Only the unit and doctor that own the visit may delete it. The row is kept: zt is
            // set to 1, which sfbList filters out. The log entry is queued in the same
            // transaction, so the log and the update are written together or not at all.
            try
            {
                ArrayList list = new ArrayList();
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_sfb", "delete", ref strCode, ref strMsg))
                {
                    PrenatalVisitRecord sody = bSjycfsfb.GetModel(Czy.yhid, requst["sjid"]);
                    if (sody != null)
                    {
                        if (sody.dwid != Czy.dwid)
                        {
                            strMsg = "非本单位随访记录不能删除";
                        }
                        else if (sody.sfysid != Czy.ryid)
                        {
                            strMsg = "非随访人不能删除";
                        }
                        else
                        {
                            list.Add(bRzsjycfsfb.WrieteRzSql(sody, Czy, "delete", "随访记录删除"));
                            sody.zt = 1; sody.last_modified = DateTime.Now;
                            list.Add(bSjycfsfb.UpdateSql(sody));
                            DbHelper.ExecuteSqlTran(list);
                            strCode = StatusCode._200;
                            strMsg = "数据删除完成";
                        }
                    }
                    else
                    {
                        strMsg = "没有找到对应的随访记录";
                    }
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
        }
    }
}
