/*
 * Queues a notice and one read-tracking row per recipient into caller-supplied SQL lists, along
 * with matching log inserts, without running anything itself. The caller executes sqlList and
 * listRz, so the notice and its recipients are written together in whatever transaction it
 * chooses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// 通知消息 sj_fybj_tzxx
    /// </summary>
    public class bSjfybjtzxx : TableAccess<Notice>
    {
        /// <summary>
        /// 发送通知: 通知及每个接收人的阅读记录加入sqlList, 日志加入listRz, 由调用方一并执行
        /// </summary>
        public static void tzxxSave(loginCzy czy, string xxlx, string dyb, string dybid, string bt, string nr, List<StaffCode> jsry, ArrayList sqlList, ArrayList listRz)
        {
            // The notice id comes from JImportData.GetTableid for the operator's unit and is
            // reused as tzid in every recipient row.
            Notice tzxx = new Notice
            {
                tzid = JImportData.GetTableid(czy.dwid),
                yhid = czy.yhid,
                dwid = czy.dwid,
                xxlx = xxlx,
                dyb = dyb,
                dybid = dybid,
                bt = bt,
                nr = nr,
                fsrid = czy.ryid,
                fsr = czy.xm,
                fsrq = DateTime.Now,
                last_modified = DateTime.Now
            };
            // The notice insert is queued before its recipient rows, which refer to it through
            // tzid.
            sqlList.Add(AddSql(tzxx));
            // The log entry uses "add" as the operation and the notice title as its description.
            listRz.Add(bRzsjfybjtzxx.WrieteRzSql(tzxx, czy, "add", bt));
            // An empty recipient list queues only the notice and its log entry.
            foreach (StaffCode ry in jsry)
            {
                NoticeRead yd = new NoticeRead { tzid = tzxx.tzid, yhid = czy.yhid, ryid = ry.ryid, xm = ry.xm, last_modified = DateTime.Now };
                sqlList.Add(bSjfybjtzxxyd.AddSql(yd));
                listRz.Add(bRzsjfybjtzxxyd.WrieteRzSql(yd, czy, "add", bt));
            }
        }
    }

    /// <summary>
    /// Log writer for notices, filling rz_sj_fybj_tzxx.
    /// </summary>
    public class bRzsjfybjtzxx : LogAccess<Notice>
    {
    }

    /// <summary>
    /// 通知消息接收人 sj_fybj_tzxx_yd
    /// </summary>
    public class bSjfybjtzxxyd : TableAccess<NoticeRead>
    {
    }

    /// <summary>
    /// Log writer for notice recipient rows, filling rz_sj_fybj_tzxx_yd.
    /// </summary>
    public class bRzsjfybjtzxxyd : LogAccess<NoticeRead>
    {
    }
}
