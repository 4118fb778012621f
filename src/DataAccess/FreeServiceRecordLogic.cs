/*
 * Gives table access to FreeServiceRecord with two operations. Delete runs its log and delete
 * statements together through DbHelper.ExecuteSqlTran. Save turns a JSON array into insert or
 * update SQL plus log SQL, appending to the caller's list, so the caller decides when they run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Data2;
using JDBGeneral;
using JGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_fybj_gmsfw
    /// </summary>
    public class FreeServiceRecordLogic : TableAccess<FreeServiceRecord>
    {
        /// <summary>
        /// 删除已享受的免费服务(已审核统计的不能删除), 写日志
        /// </summary>
        public static void GmsfwDelete(string sjid, loginCzy Czy)
        {
            // Lookup uses the operator's yhid. A missing row or one with tj set throws before any
            // SQL is built, so a refused delete logs nothing.
            FreeServiceRecord model = GetModel(Czy.yhid, sjid);
            if (model == null)
            {
                throw new Exception("没有找到对应的免费服务");
            }
            if (model.tj)
            {
                throw new Exception("已审核统计的免费服务不能删除");
            }
            // The log statement goes first in the list, ahead of the delete statements.
            ArrayList list = new ArrayList { FreeServiceLogLogic.WrieteRzSql(model, Czy, "delete", "免费服务删除") };
            list.AddRange(DeleteArr(new List<FreeServiceRecord> { model }));
            DbHelper.ExecuteSqlTran(list);
        }

        /// <summary>
        /// 登记本次服务(dyb, dybid)享受的免费服务: freeData 为 jzjlFreeService 给出的项目中选中的各项
        /// (sjid 为 temp_… 的新增, 其余更新; disabled 或已审核统计的不动), SQL 及日志加入 list
        /// </summary>
        public static void GmsfwSave(loginCzy Czy, string daid, string dyb, string dybid, DateTime fwrq, string fwjgid, string fwrid, string fwsd, int sdz, string freeData, ArrayList list)
        {
            if (string.IsNullOrEmpty(freeData))
            {
                return;
            }
            // Names fall back to the operator's dwmc or xm when a lookup finds nothing, while the
            // given fwjgid and fwrid are still stored.
            UnitCode fwjg = OrgUnitLogic.GetModel(Czy.yhid, fwjgid);
            StaffCode fwr = StaffCodeLogic.GetModel(Czy.yhid, fwrid);
            foreach (JObject item in JArray.Parse(freeData))
            {
                if (JString.GetValueOrDefault(item["disabled"], false))
                {
                    continue;
                }
                string sjid = JString.ToObjStr(item["sjid"]);
                // A temp_ sjid skips the lookup. Any id that finds no row also counts as new and
                // gets a fresh sjid from JImportData.GetTableid.
                FreeServiceRecord model = sjid.StartsWith("temp_") ? null : GetModel(Czy.yhid, sjid);
                bool isNew = model == null;
                if (isNew)
                {
                    model = new FreeServiceRecord();
                    model.yhid = Czy.yhid;
                    model.sjid = JImportData.GetTableid(Czy.dwid);
                    model.daid = daid;
                    model.dqid = JString.ToObjStr(item["dqid"]);
                    model.nf = JString.GetValueOrDefault(item["nf"], eroStandComm.DefaultValue.DefaultValueForInt);
                    model.dm = JString.ToObjStr(item["dm"]);
                    model.fwdm = JString.ToObjStr(item["fwdm"]);
                }
                else if (model.tj)
                {
                    // A stored row with tj set is left as it is and gets no log entry.
                    continue;
                }
                model.dyb = dyb;
                model.dybid = dybid;
                model.fwjgid = fwjgid;
                model.fwjgmc = fwjg == null ? Czy.dwmc : fwjg.mc;
                model.fwrid = fwrid;
                model.fwr = fwr == null ? Czy.xm : fwr.xm;
                model.fwrq = fwrq;
                model.fwsd = fwsd;
                model.fw_cs = JString.GetValueOrDefault(item["fw_cs"], 1);
                // Each kept item adds two entries, its insert or update and then its log, so three
                // kept items add six.
                list.Add(isNew ? AddSql(model) : UpdateSql(model));
                list.Add(FreeServiceLogLogic.WrieteRzSql(model, Czy, isNew.boolToCzfs(), "免费服务登记"));
            }
        }
    }

    /// <summary>
    /// 日志 rz_sj_fybj_gmsfw
    /// </summary>
    public class FreeServiceLogLogic : LogAccess<FreeServiceRecord>
    {
    }
}
