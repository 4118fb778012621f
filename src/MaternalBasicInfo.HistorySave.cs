/*
 * Saves one step of the maternal history interview, or every step at once, for the case file named
 * by the posted ycfid. After an edit permission check, the method loads the case file. It then
 * either runs the one step picked by "current" or, when "formType" is set, all sections together.
 * Each helper's result becomes insert or update SQL in one list that runs in a single
 * ExecuteSqlTran call. Change-log SQL is built afterwards from copies loaded before the save and
 * runs in a background task. A second background task then runs the high-risk analysis for the
 * case file.
 */
using System.Collections;
using System.Web;
using System.Threading.Tasks;
using System;
using Newtonsoft.Json;
using JGeneral;
using DataAccess;
using Data2;
using AppInterFace;
using JDBGeneral;
using System.Collections.Generic;
using eroStandComm;

namespace AppYcf
{
    public partial class MaternalBasicInfo : AppInterFace.BzInterFace
    {
        /// <summary>
        /// 病史询问回调
        /// </summary>
        /// <returns></returns>
        public string bsxwSaveCallBack()
        {
            // Any exception from parsing, loading, saving or the transaction lands in the catch at
            // the end, and its message becomes the response text. The log task and the high-risk
            // task start only if the code before them completes.
            try
            {
                string _mainApp = "sj_ycf_jbzl";
                // When this check refuses the operator, nothing is loaded or saved. The response
                // then carries whatever the check left in strCode and strMsg through its ref
                // arguments.
                if (DataAccess.bLoginCzy.AppCheckOperator(currentOperator, _mainApp, "edit", ref strCode, ref strMsg))
                {
                    // s holds the data SQL that is committed together. ListRz holds change-log SQL
                    // that runs separately, later, in a background task.
                    ArrayList s = new ArrayList();
                    ArrayList ListRz = new ArrayList();
                    // Picks the form step, 0 to 5. A missing value converts to 0, and a
                    // non-numeric one throws FormatException, which the outer catch turns into the
                    // response message.
                    int current = Convert.ToInt32(this.requst["current"]);
                    // Empty or missing selects step mode below. Any other value takes the
                    // all-in-one branch, which saves steps 0 to 4 in one request.
                    string formType = this.requst["formType"];
                    // Every helper gets the same request and operator. Each save method below
                    // returns records built from posted fields, and this method decides whether
                    // each record becomes insert or update SQL.
                    PersonRecordService grxxMd = new PersonRecordService(this.requst, this.currentOperator);
                    PersonalInfoHandler grxxArMd = new PersonalInfoHandler(this.requst, this.currentOperator);
                    BasicInfoHandler jbqkMd = new BasicInfoHandler(this.requst, this.currentOperator);
                    MaternityStatusForm stqkMd = new MaternityStatusForm(this.requst, this.currentOperator);
                    PregnancyPhysicalExam tgMd = new PregnancyPhysicalExam(this.requst, this.currentOperator);
                    SelectionSaver gmsjMd = new SelectionSaver(this.requst, this.currentOperator);
                    DiagnosisHandler jbsjMd = new DiagnosisHandler(this.requst, this.currentOperator);
                    MedicalHistoryHandler bsjlMd = new MedicalHistoryHandler(this.requst, this.currentOperator);
                    // The case file ties the rest together: its grid keys the personal, history
                    // and allergy rows, and its ycfid keys the condition and exam rows.
                    MaternityBasicRecord jbzlMd = CaseFileRepository.GetModel(this.currentOperator.yhid, this.requst["ycfid"]);
                    // These start as empty instances so that the switch and log calls always have
                    // an object, even in steps that never load or save that section. The *Mdrz
                    // variables hold the state before the save, for the change log.
                    BasicConditionRecord jbqkRecord = new BasicConditionRecord();
                    PatientInfo grxxRecord = new PatientInfo();
                    PartnerPersonalInfo grxxArRecord = new PartnerPersonalInfo();
                    BodyConditionRecord stqkRecord = new BodyConditionRecord();
                    PhysicalExamRecord tgRecord = new PhysicalExamRecord();
                    BasicConditionRecord jbqkMdrz = new BasicConditionRecord();
                    PatientInfo grxxMdrz = new PatientInfo();
                    PartnerPersonalInfo grxxArMdrz = new PartnerPersonalInfo();
                    BodyConditionRecord stqkMdrz = new BodyConditionRecord();
                    PhysicalExamRecord tgMdrz = new PhysicalExamRecord();
                    // Set through out parameters by stqkSave and tgclSave. They choose between
                    // AddSql and UpdateSql, and between logging the new record or the prior copy.
                    bool isAdd = false;
                    bool tgIsAdd = false;
                    if (jbzlMd != null)
                    {
                        // Loaded twice so the log copy is a separate object from the record that
                        // later steps pass on or replace.
                        jbqkRecord = bSjycfjbqk.GetModel(this.currentOperator.yhid, jbzlMd.ycfid);
                        jbqkMdrz = bSjycfjbqk.GetModel(this.currentOperator.yhid, jbzlMd.ycfid);
                        if (string.IsNullOrEmpty(formType))
                        {
                            // Steps 0 and 1 both save the personal record. The first load is
                            // replaced at once by grxxSave's result, while grxxMdrz keeps the
                            // stored state for the log.
                            if (current == 0 || current == 1)
                            {
                                grxxRecord = PersonRecordRepository.GetModel(this.currentOperator.yhid, jbzlMd.grid);
                                grxxMdrz = PersonRecordRepository.GetModel(this.currentOperator.yhid, jbzlMd.grid);
                                bool _grAdd = false;
                                grxxRecord = grxxMd.grxxSave(jbzlMd.grid, out _grAdd);
                            }
                            if (current == 2)
                            {
                                string yznl = string.Empty;
                                int yztianshu = 0;
                                string yzshuoming = string.Empty;
                                // Works out gestational age from jbzlMd.mcyj as of now. The
                                // results are yznl (weeks, as text), yztianshu (extra days) and
                                // yzshuoming (descriptive text).
                                JString.GetYzNlYl("yz", jbzlMd.mcyj, DateTime.Now, out yznl, out yztianshu, out yzshuoming);
                                // For example, yznl "12" gives fxsj "孕12周", the label stamped on
                                // every allergy row below.
                                string fxsj = "孕" + yznl + "周";
                                // bsjlSave turns the posted "jbs" value into history rows for this
                                // person, and each row becomes one insert. An empty list adds
                                // nothing.
                                List<MedicalHistoryRecord> bsL = bsjlMd.bsjlSave(this.requst["jbs"], jbzlMd.grid);
                                if (bsL.Count > 0)
                                {
                                    foreach (MedicalHistoryRecord item in bsL)
                                    {
                                        s.Add(bSjfybjbsjl.AddSql(item));
                                    }
                                }
                                // Each allergy row is stamped with the gestational age, a link to
                                // the personal record (table name plus grid), a check state of 1,
                                // and the current time, unit and operator.
                                List<AllergyRecord> gmL = gmsjMd.gmsjSave(this.requst["gmy"], jbzlMd.grid);
                                if (gmL.Count > 0)
                                {
                                    foreach (AllergyRecord item in gmL)
                                    {
                                        item.fxsj = fxsj;
                                        item.fxsd = yzshuoming;
                                        item.dyb = "sj_fybj_grxx";
                                        item.dybid = jbzlMd.grid;
                                        item.fxyz = yznl;
                                        // Convert.ToByte throws OverflowException for a day count
                                        // outside 0 to 255, and that aborts the whole save through
                                        // the outer catch.
                                        item.fxyz2 = Convert.ToByte(yztianshu);
                                        item.jczt = 1;
                                        item.jcsj = DateTime.Now;
                                        item.jcdw = currentOperator.dwmc;
                                        item.jcys = currentOperator.xm;
                                        s.Add(SelectionRecordRepository.AddSql(item));
                                    }
                                }
                            }
                            else if (current == 3)
                            {
                                // Step 3 stores the posted "jzs" value through the same history
                                // helper and insert SQL that step 2 uses for "jbs".
                                List<MedicalHistoryRecord> jzsL = bsjlMd.bsjlSave(this.requst["jzs"], jbzlMd.grid);
                                if (jzsL.Count > 0)
                                {
                                    foreach (MedicalHistoryRecord item in jzsL)
                                    {
                                        s.Add(bSjfybjbsjl.AddSql(item));
                                    }
                                }
                            }
                            else if (current == 4)
                            {
                                // Step 4 saves the basic condition, which always becomes an
                                // update, and the body condition, which stqkSave marks as new or
                                // existing through isAdd.
                                jbqkRecord = jbqkMd.jbqkSave(jbzlMd.ycfid);
                                stqkRecord = stqkMd.stqkSave(jbzlMd.ycfid, out isAdd);
                                // A prior copy is needed only when an existing row is updated. An
                                // insert logs the new record instead.
                                if (!isAdd)
                                {
                                    stqkMdrz = bSjycfstqk.GetModel(jbzlMd.yhid, jbzlMd.ycfid);
                                }
                            }
                            else if (current == 5)
                            {
                                // Step 5 saves body condition, the interview-date exam and basic
                                // condition. tgclSave receives jbqkRecord as loaded at the top,
                                // because jbqkSave for this step runs after it.
                                stqkRecord = stqkMd.stqkSave(jbzlMd.ycfid, out isAdd);
                                // The exam row of the interview date is edited, else a new one is
                                // made; an edit logs that row as loaded before the save.
                                PhysicalExamRecord tgOld = bSjycftgcl.GetModel(jbzlMd.yhid, jbzlMd.ycfid, "bsxw", jbzlMd.jdrq.ToString("yyyy-MM-dd"));
                                // tgOld?.clid passes a null id when no exam row exists for that
                                // date. The unnamed out value is discarded.
                                tgRecord = tgMd.tgclSave(jbzlMd, jbqkRecord, jbzlMd.ycfid, "bsxw", tgOld?.clid, out tgIsAdd, out _);
                                if (!tgIsAdd)
                                {
                                    // If tgclSave reports an update but tgOld is null, the empty
                                    // instance stays as the log copy.
                                    tgMdrz = tgOld ?? tgMdrz;
                                }
                                jbqkRecord = jbqkMd.jbqkSave(jbzlMd.ycfid);
                            }
                            // Turns the step's records into SQL; steps 2 and 3 have already added
                            // their inserts. Case 0 writes back the basic-condition row exactly as
                            // loaded at the top, because jbqkSave runs only in steps 4 and 5.
                            switch (current)
                            {
                                case 0:
                                    s.Add(bSjycfjbqk.UpdateSql(jbqkRecord));
                                    s.Add(PersonRecordRepository.UpdateSql(grxxRecord));
                                    break;
                                case 1:
                                    s.Add(PersonRecordRepository.UpdateSql(grxxRecord));
                                    break;
                                case 4:
                                    s.Add(bSjycfjbqk.UpdateSql(jbqkRecord));
                                    if (isAdd)
                                    {
                                        s.Add(bSjycfstqk.AddSql(stqkRecord));
                                    }
                                    else
                                    {
                                        s.Add(bSjycfstqk.UpdateSql(stqkRecord));
                                    }
                                    break;
                                case 5:
                                    s.Add(bSjycfjbqk.UpdateSql(jbqkRecord));
                                    if (isAdd)
                                    {
                                        s.Add(bSjycfstqk.AddSql(stqkRecord));
                                    }
                                    else
                                    {
                                        s.Add(bSjycfstqk.UpdateSql(stqkRecord));
                                    }
                                    if (tgIsAdd)
                                    {
                                        s.Add(bSjycftgcl.AddSql(tgRecord));
                                    }
                                    else
                                    {
                                        s.Add(bSjycftgcl.UpdateSql(tgRecord));
                                    }
                                    break;
                            }
                            // Steps 0, 1, 4 and 5 always add statements here, so s is empty only
                            // for steps 2 and 3 with nothing posted, or for a current value
                            // outside 0 to 5.
                            if (s.Count > 0)
                            {
                                // The first save that has data sets the case file's bsxw flag. The
                                // case-file update joins the same statement list, and the case
                                // file's prior state is queued for the log.
                                if (!jbzlMd.bsxw)
                                {
                                    ListRz.Add(bRzsjycfjbzl.WrieteRzSql(jbzlMd, currentOperator, "edit", "病史询问状态变更"));
                                    jbzlMd.bsxw = true;
                                    jbzlMd.last_modified = DateTime.Now;
                                    s.Add(CaseFileRepository.UpdateSql(jbzlMd));
                                }
                                // The whole list goes to ExecuteSqlTran in one call. If it throws,
                                // the success code is never set and neither background task
                                // starts.
                                DbHelper.ExecuteSqlTran(s);
                                strCode = StatusCode._200;
                                strMsg = "数据提交成功";
                            }
                            else
                            {
                                // Steps 2 and 3 only add rows for posted entries, so an empty list
                                // there still counts as success. For example, current = 6 adds
                                // nothing and gets the not-found message.
                                if (current == 2 || current == 3)
                                {
                                    strCode = StatusCode._200;
                                    strMsg = "数据提交成功";
                                }
                                else
                                {
                                    strMsg = "没有找到对应的档案数据";
                                }
                            }
                            // Log entries are built after the save, so each one carries the
                            // outcome in strMsg. Updates log the copy loaded before the save, and
                            // inserts log the new record.
                            switch (current)
                            {
                                case 0:
                                    ListRz.Add(bRzsjycfjbqk.WrieteRzSql(jbqkMdrz, currentOperator, "edit", strMsg));
                                    ListRz.Add(bRzsjfybjgrxx.WrieteRzSql(grxxMdrz, currentOperator, "edit", strMsg));
                                    break;
                                case 1:
                                    ListRz.Add(bRzsjfybjgrxx.WrieteRzSql(grxxMdrz, currentOperator, "edit", strMsg));
                                    break;
                                case 4:
                                    ListRz.Add(bRzsjycfjbqk.WrieteRzSql(jbqkMdrz, currentOperator, "edit", strMsg));
                                    if (isAdd)
                                    {
                                        ListRz.Add(bRzsjycfstqk.WrieteRzSql(stqkRecord, currentOperator, "edit", strMsg));
                                    }
                                    else
                                    {
                                        ListRz.Add(bRzsjycfstqk.WrieteRzSql(stqkMdrz, currentOperator, "edit", strMsg));
                                    }
                                    break;
                                case 5:
                                    ListRz.Add(bRzsjycfjbqk.WrieteRzSql(jbqkMdrz, currentOperator, "edit", strMsg));
                                    if (tgIsAdd)
                                    {
                                        ListRz.Add(bRzsjycftgcl.WrieteRzSql(tgRecord, currentOperator, "edit", strMsg));
                                    }
                                    else
                                    {
                                        ListRz.Add(bRzsjycftgcl.WrieteRzSql(tgMdrz, currentOperator, "edit", strMsg));
                                    }
                                    break;
                            }
                            // The log batch runs on its own thread and the response does not wait
                            // for it. A failure there is written only to the exception log and
                            // never reaches the caller.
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
                                        bRzexcption.WriteExcption("bsxwSaveCallBack", ex, currentOperator);
                                    }
                                });
                                task.Start();
                            }
                        }
                        else
                        {
                            // The all-in-one mode repeats steps 0 to 4 in order: personal record,
                            // history, allergies, family history, basic and body condition. The
                            // interview-date exam of step 5 is not included.
                            grxxRecord = PersonRecordRepository.GetModel(this.currentOperator.yhid, jbzlMd.grid);
                            grxxMdrz = PersonRecordRepository.GetModel(this.currentOperator.yhid, jbzlMd.grid);
                            bool _grAdd = false;
                            grxxRecord = grxxMd.grxxSave(jbzlMd.grid, out _grAdd);
                            string yznl = string.Empty;
                            int yztianshu = 0;
                            string yzshuoming = string.Empty;
                            JString.GetYzNlYl("yz", jbzlMd.mcyj, DateTime.Now, out yznl, out yztianshu, out yzshuoming);
                            string fxsj = "孕" + yznl + "周";
                            List<MedicalHistoryRecord> bsL = bsjlMd.bsjlSave(this.requst["jbs"], jbzlMd.grid);
                            if (bsL.Count > 0)
                            {
                                foreach (MedicalHistoryRecord item in bsL)
                                {
                                    s.Add(bSjfybjbsjl.AddSql(item));
                                }
                            }
                            List<AllergyRecord> gmL = gmsjMd.gmsjSave(this.requst["gmy"], jbzlMd.grid);
                            if (gmL.Count > 0)
                            {
                                foreach (AllergyRecord item in gmL)
                                {
                                    item.fxsj = fxsj;
                                    item.fxsd = yzshuoming;
                                    item.dyb = "sj_fybj_grxx";
                                    item.dybid = jbzlMd.grid;
                                    item.fxyz = yznl;
                                    item.fxyz2 = Convert.ToByte(yztianshu);
                                    item.jczt = 1;
                                    item.jcsj = DateTime.Now;
                                    item.jcdw = currentOperator.dwmc;
                                    item.jcys = currentOperator.xm;
                                    s.Add(SelectionRecordRepository.AddSql(item));
                                }
                            }
                            List<MedicalHistoryRecord> jzsL = bsjlMd.bsjlSave(this.requst["jzs"], jbzlMd.grid);
                            if (jzsL.Count > 0)
                            {
                                foreach (MedicalHistoryRecord item in jzsL)
                                {
                                    s.Add(bSjfybjbsjl.AddSql(item));
                                }
                            }
                            // jbqkSave and stqkSave run here as in step 4. The stored
                            // body-condition row is loaded for the log only when stqkSave reports
                            // an existing row.
                            jbqkRecord = jbqkMd.jbqkSave(jbzlMd.ycfid);
                            stqkRecord = stqkMd.stqkSave(jbzlMd.ycfid, out isAdd);
                            if (!isAdd)
                            {
                                stqkMdrz = bSjycfstqk.GetModel(jbzlMd.yhid, jbzlMd.ycfid);
                            }
                            // These three statements are always added, so the s.Count check below
                            // always passes in this branch.
                            s.Add(PersonRecordRepository.UpdateSql(grxxRecord));
                            s.Add(bSjycfjbqk.UpdateSql(jbqkRecord));
                            if (isAdd)
                            {
                                s.Add(bSjycfstqk.AddSql(stqkRecord));
                            }
                            else
                            {
                                s.Add(bSjycfstqk.UpdateSql(stqkRecord));
                            }
                            if (s.Count > 0)
                            {
                                // As in step mode, the bsxw flag is set only once, in the same
                                // statement list, with a log entry of the case file before the
                                // change.
                                if (!jbzlMd.bsxw)
                                {
                                    ListRz.Add(bRzsjycfjbzl.WrieteRzSql(jbzlMd, currentOperator, "edit", "病史询问状态变更"));
                                    jbzlMd.bsxw = true;
                                    jbzlMd.last_modified = DateTime.Now;
                                    s.Add(CaseFileRepository.UpdateSql(jbzlMd));
                                }
                                DbHelper.ExecuteSqlTran(s);
                                strCode = StatusCode._200;
                                strMsg = "数据提交成功";
                            }
                            // Basic-condition and personal entries use the copies loaded before
                            // the save. The body-condition entry follows isAdd, as in step 4.
                            ListRz.Add(bRzsjycfjbqk.WrieteRzSql(jbqkMdrz, currentOperator, "edit", strMsg));
                            ListRz.Add(bRzsjfybjgrxx.WrieteRzSql(grxxMdrz, currentOperator, "edit", strMsg));
                            if (isAdd)
                            {
                                ListRz.Add(bRzsjycfstqk.WrieteRzSql(stqkRecord, currentOperator, "edit", strMsg));
                            }
                            else
                            {
                                ListRz.Add(bRzsjycfstqk.WrieteRzSql(stqkMdrz, currentOperator, "edit", strMsg));
                            }
                            // ListRz always holds at least three entries here, so the background
                            // log batch starts whenever the transaction did not throw.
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
                                        bRzexcption.WriteExcption("bsxwSaveCallBack", ex, currentOperator);
                                    }
                                });
                                task.Start();
                            }
                        }

                        // The high-risk analysis starts whenever the case file was found, in
                        // either mode, even when nothing was saved. It sees jbzlMd after any bsxw
                        // change above.
                        Task task_gw = new Task(() =>
                        {
                            try
                            {
                                GwycfHandler gwyObj = new GwycfHandler(requst, currentOperator);
                                ConsultationObject jdysObj = new ConsultationObject();
                                // The consultation object copies the case file's jd* date, doctor,
                                // unit and week values, with the week unit fixed as "周".
                                jdysObj.rq = jbzlMd.jdrq;
                                jdysObj.ys = jbzlMd.jdys;
                                jdysObj.ysid = jbzlMd.jdysid;
                                jdysObj.dwmc = jbzlMd.jdyy;
                                jdysObj.dwid = jbzlMd.jdyyid;
                                jdysObj.yzdw = "周";
                                jdysObj.yz = jbzlMd.jdyz;
                                gwyObj.gwycfSaveTask(jbzlMd, jdysObj);
                            }
                            catch (Exception ex)
                            {
                                // Failures of the analysis go only to the exception log under a
                                // tagged method name, so the response never reports them.
                                bRzexcption.WriteExcption("bsxwSaveCallBack[高危分析]", ex, currentOperator);
                            }
                        });
                        task_gw.Start();
                    }
                    else
                    {
                        // Without a case file nothing is saved and no background task starts.
                        // strCode keeps the value it had before this method ran.
                        strMsg = "没有找到对应的孕产妇档案";
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message changes here. strCode is not reset, so it keeps whatever value
                // it held when the exception occurred.
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            // The response combines the status code, the message and _json with trailing commas
            // trimmed under the key "data".
            string result = JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
            return result;
        }
    }
}
