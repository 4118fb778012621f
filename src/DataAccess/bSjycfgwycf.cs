/*
 * Works out a maternity record's high-risk case from its screening results and age, and lets an
 * operator add risk factors to a case by hand. gwycfSave loads the case still under management and
 * its factors, turns the record into factor codes with results, and adds dictionary factors that
 * are positive and not yet present (a sub-factor brings its parent). Codes that are now negative
 * are collected for removal, and the case colour is recomputed. It runs no statement itself: it
 * fills the caller's ref lists and returns the case. gwycfGwysSave goes through the same
 * AddEntry/NewFactor path and appends insert, update and log statements to the caller's lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Data2;
using eroStandComm;
using JDBGeneral;
using JGeneral;
using Newtonsoft.Json.Linq;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_gwycf
    /// </summary>
    public class bSjycfgwycf : TableAccess<HighRiskMaternity>
    {
        /// <summary>
        /// 档案上可判定的因素: 因素代码及其筛查结果(已筛查时 HIV 704, 梅毒 701, HBsAg 6030101), 及分析日rq的年龄(101, 满35岁为阳性, 没有出生日期时不判)
        /// </summary>
        private static Dictionary<string, string> Screening(MaternityBasicRecord jbzl, DateTime rq)
        {
            // When sbsc is false no screening code is produced, so only the age code 101 is
            // judged; null or empty results are later skipped by gwycfSave rather than treated as
            // negative.
            Dictionary<string, string> sc = jbzl.sbsc ? new Dictionary<string, string> { { "704", jbzl.sbsc_hiv_jg }, { "701", jbzl.sbsc_tp_jg }, { "6030101", jbzl.sbsc_hbsag } } : new Dictionary<string, string>();
            // Positive once the 35th birthday falls on or before rq. A woman whose 35th birthday
            // is exactly rq gets 阳性; one day later it is 阴性. A birth date equal to the null-date
            // sentinel gives null, so age is neither added nor removed.
            sc.Add("101", jbzl.csrq == DefaultValue.DefaultValueForNullDate ? null : jbzl.csrq.AddYears(35) <= rq ? "阳性" : "阴性");
            return sc;
        }

        /// <summary>
        /// 档案的在管专案(未删除、未结案、未转归), 没有时为null
        /// </summary>
        private static HighRiskMaternity ActiveCase(string yhid, string ycfid)
        {
            // More than one row may match; ordering by gwjdrq descending makes FirstOrDefault
            // return the most recently established case, or null when none is open.
            SqlItem item = new SqlItem("select * from sj_ycf_gwycf where yhid=@yhid and ycfid=@ycfid and zt=0 and gwja=0 and gwzg=0 order by gwjdrq desc");
            item.Parameters["@yhid"] = yhid;
            item.Parameters["@ycfid"] = ycfid;
            return Models(item).FirstOrDefault();
        }

        /// <summary>
        /// 专案的有效因素(zt=0)
        /// </summary>
        private static List<RiskFactor> ActiveFactors(string yhid, string gwycfid)
        {
            SqlItem item = new SqlItem("select * from sj_ycf_gwycf_gwys where yhid=@yhid and gwycfid=@gwycfid and zt=0");
            item.Parameters["@yhid"] = yhid;
            item.Parameters["@gwycfid"] = gwycfid;
            // Only zt is filtered, so factors already marked zg are included; they still block
            // re-adding the same code in AddEntry but are left out of removal and colour.
            return bSjycfgwycfgwys.Models(item);
        }

        /// <summary>
        /// 字典中的有效因素, 没有时为null
        /// </summary>
        private static FactorDictionaryEntry Entry(string yhid, string dm)
        {
            FactorDictionaryEntry entry = bDmxtglycfgwys.GetModel(yhid, dm);
            // An unknown code and a disabled entry both give null, which AddEntry ignores, so such
            // codes are skipped without error.
            return entry != null && entry.zt == 0 ? entry : null;
        }

        /// <summary>
        /// 字典因素entry在专案中尚无时加入add; 子因素(zx)连同其上级因素(dm_f)
        /// </summary>
        private static void AddEntry(FactorDictionaryEntry entry, List<RiskFactor> active, List<RiskFactor> add, Func<FactorDictionaryEntry, RiskFactor> create)
        {
            // Checks both the existing factors and the pending add list by code, so a parent
            // shared by two positive children, or a code requested twice, is added only once; this
            // also ends the parent recursion.
            if (entry == null || active.Concat(add).Any(f => f.ysid == entry.dm))
            {
                return;
            }
            if (entry.zx)
            {
                // The parent is added before the child, and its own parent first if it is also a
                // sub-factor. A parent that is missing or disabled gives null and stops the climb,
                // but the child is still added.
                AddEntry(Entry(entry.yhid, entry.dm_f), active, add, create);
            }
            add.Add(create(entry));
        }

        /// <summary>
        /// 新因素: 发现时间与孕周(yz, 单位yzdw: 周为孕周, 天为产后天数), 诊断单位和医生
        /// </summary>
        private static RiskFactor NewFactor(FactorDictionaryEntry entry, string gwycfid, DateTime fxrq, string yz, string yzdw, string dwid, string dwmc, string ys, string ysid)
        {
            int yz2;
            // fxyz2 keeps the whole weeks before '+': "12+3" gives 12, while null or text that is
            // not a number gives the int sentinel. fxsj reads "产后5天" for yzdw 天 and "孕12+3周"
            // otherwise. Fixed (gd) factors are confirmed at once in the diagnosing unit's name;
            // others get empty confirmation fields and the null-date sentinel.
            return new RiskFactor
            {
                yhid = entry.yhid,
                gwycfysid = JImportData.GetTableid(dwid),
                gwycfid = gwycfid,
                gwlb = entry.ys,
                gwys = entry.mc,
                ysid = entry.dm,
                ysdm = entry.jb,
                pf = entry.pf,
                fxrq = fxrq,
                fxyz = yz,
                fxyz2 = int.TryParse((yz ?? "").Split('+')[0], out yz2) ? yz2 : DefaultValue.DefaultValueForInt,
                fxyzdw = yzdw,
                fxsj = yzdw == "天" ? "产后" + yz + "天" : "孕" + yz + "周",
                zdyyid = dwid,
                zdyymc = dwmc,
                zdys = ys,
                zdysid = ysid,
                gwzg = "存在",
                zg = false,
                qzyx = entry.gd,
                qzys_qzjg = entry.gd ? dwmc : string.Empty,
                qzys_qzys = entry.gd ? ys : string.Empty,
                qzys_qzyy = entry.gd ? "固定因素不需上级机构确诊" : string.Empty,
                qzyx_sj = entry.gd ? DateTime.Now : DefaultValue.DefaultValueForNullDate,
                zt = 0,
                dwid = dwid,
                last_modified = DateTime.Now
            };
        }

        /// <summary>
        /// The array position is the severity: yellow 0 up to purple 3. A colour not in the list
        /// gets IndexOf −1 and ranks below yellow.
        /// </summary>
        private static readonly string[] Colours = { "yellow", "orange", "red", "purple" };

        /// <summary>
        /// 专案的颜色和级别取最重的未转归因素(颜色依 黄、橙、红、紫 加重); 没有因素时不变
        /// </summary>
        private static void SetColour(HighRiskMaternity gwycf, IEnumerable<RiskFactor> factors)
        {
            // OrderByDescending is stable, so among equally severe factors the first in the input
            // wins. gwycfSave passes existing factors before new ones, so an existing orange
            // factor's level beats a new orange one.
            RiskFactor worst = factors.Where(f => !f.zg).OrderByDescending(f => Array.IndexOf(Colours, f.gwlb)).FirstOrDefault();
            // With no untransformed factor left the case keeps its old colour and level, even when
            // every factor was removed.
            if (worst != null)
            {
                gwycf.topcolor = worst.gwlb;
                gwycf.gwjb = worst.ysdm;
            }
        }

        /// <summary>
        /// 高危分析: 档案上的筛查结果(阳性: 含"阳性"或"+")对照因素字典(dm_xtgl_ycf_gwys)。阳性而在管专案中没有的因素加入
        /// ListGwycfGwys(及其日志ListGwycfGwysRz), 结果已为阴性的未转归因素加入ListGwycfGwysRemove; 专案颜色和级别取最重的因素。
        /// 没有在管专案时新建(_bgwycf为true), 否则_ogwycf为分析前的专案。没有要新增或去除的因素时返回null。dybid不用(调用方均为null)
        /// </summary>
        public static HighRiskMaternity gwycfSave(MaternityBasicRecord _jbzl, ConsultationObject Obj, string dybid, ref bool _bgwycf, ref HighRiskMaternity _ogwycf, ref List<RiskFactor> ListGwycfGwys, ref List<RiskFactor> ListGwycfGwysRz, ref List<RiskFactor> ListGwycfGwysRemove)
        {
            HighRiskMaternity gwycf = ActiveCase(_jbzl.yhid, _jbzl.ycfid);
            List<RiskFactor> active = gwycf == null ? new List<RiskFactor>() : ActiveFactors(_jbzl.yhid, gwycf.gwycfid);
            // The new case key is made before the case exists so new factors can carry it as
            // gwycfid.
            string gwycfid = gwycf == null ? JImportData.GetTableid(Obj.dwid) : gwycf.gwycfid;
            List<RiskFactor> add = new List<RiskFactor>();
            List<RiskFactor> remove = new List<RiskFactor>();
            foreach (var sc in Screening(_jbzl, Obj.rq))
            {
                // A null or empty result, such as unscreened or no birth date, neither adds nor
                // removes.
                if (string.IsNullOrEmpty(sc.Value))
                {
                    continue;
                }
                // "+" also counts as positive, so "2+" or "(+)" add the factor; any other
                // non-empty text such as 阴性 sends the code to removal.
                if (sc.Value.Contains("阳性") || sc.Value.Contains("+"))
                {
                    // The factory captures Obj, so every new factor records this visit's date,
                    // gestation, unit and doctor.
                    AddEntry(Entry(_jbzl.yhid, sc.Key), active, add, e => NewFactor(e, gwycfid, Obj.rq, Obj.yz, Obj.yzdw, Obj.dwid, Obj.dwmc, Obj.ys, Obj.ysid));
                }
                else
                {
                    // Only untransformed factors whose code equals the screening key are removed;
                    // a parent added together with it stays.
                    remove.AddRange(active.Where(f => f.ysid == sc.Key && !f.zg));
                }
            }
            if (add.Count == 0 && remove.Count == 0)
            {
                // Returning here leaves _bgwycf, _ogwycf and all three lists exactly as the caller
                // passed them.
                return null;
            }
            if (gwycf == null)
            {
                _bgwycf = true;
                // The visit's unit becomes both owner and managing unit, and its date, doctor and
                // gestation become the case's establishment data.
                gwycf = new HighRiskMaternity
                {
                    yhid = _jbzl.yhid,
                    gwycfid = gwycfid,
                    ycfid = _jbzl.ycfid,
                    dwid = Obj.dwid,
                    gldwid = Obj.dwid,
                    gldwmc = Obj.dwmc,
                    gwjdrq = Obj.rq,
                    gwjdys = Obj.ys,
                    gwjdysid = Obj.ysid,
                    gwjdyy = Obj.dwmc,
                    gwjdyyid = Obj.dwid,
                    gwjdyz = Obj.yz,
                    yzdw = Obj.yzdw,
                    gwqz = 0,
                    zt = 0
                };
            }
            else
            {
                _bgwycf = false;
                // The stored case is loaded by key before gwycf's colour and last_modified are
                // changed below.
                _ogwycf = GetModel(gwycf.yhid, gwycf.gwycfid);
            }
            // Example: active yellow A and orange B; B is now negative and new red C is positive,
            // so the colour is taken from A and C and becomes red.
            SetColour(gwycf, active.Except(remove).Concat(add));
            gwycf.last_modified = DateTime.Now;
            ListGwycfGwys.AddRange(add);
            // The same factor objects go into both the factor list and its log list.
            ListGwycfGwysRz.AddRange(add);
            ListGwycfGwysRemove.AddRange(remove);
            return gwycf;
        }

        /// <summary>
        /// 保存因素调整: list(JSON数组, 每项的ysid为字典因素代码)中专案gwycfid尚无的因素, 由操作员在当前孕周(已产后为产后天数)加入,
        /// 直接确诊的规则同转归追加的因素(固定因素, 或单位级别不为"其它"、"无"); 专案颜色和级别重算。语句加入ListStr, 日志加入ListRz
        /// </summary>
        public static void gwycfGwysSave(loginCzy currentOperator, string _list, string ycfid, string gwycfid, ArrayList ListStr, ArrayList ListRz)
        {
            HighRiskMaternity gwycf = GetModel(currentOperator.yhid, gwycfid);
            if (gwycf == null)
            {
                throw new Exception("没有找到对应的高危专案");
            }
            // An empty ycfid falls back to the record the case belongs to.
            MaternityBasicRecord jbzl = CaseFileRepository.GetModel(currentOperator.yhid, string.IsNullOrEmpty(ycfid) ? gwycf.ycfid : ycfid);
            string yz, detail;
            int yz2;
            // Gestation is counted from mcyj to today: days after delivery when ckdj is set,
            // otherwise "weeks+days" text such as "12+3", which NewFactor stores as 12 whole
            // weeks.
            JString.GetYzNlYl(jbzl.ckdj ? "day" : "yz", jbzl.mcyj, DateTime.Now, out yz, out yz2, out detail);
            // This includes transformed factors, so a code already on the case in any state is not
            // added again.
            List<RiskFactor> active = ActiveFactors(gwycf.yhid, gwycf.gwycfid);
            List<RiskFactor> add = new List<RiskFactor>();
            foreach (JToken item in JArray.Parse(_list))
            {
                // Each item's ysid is a dictionary code; unknown or disabled codes are skipped and
                // repeats are added once.
                AddEntry(Entry(gwycf.yhid, (string)item["ysid"]), active, add, e =>
                {
                    RiskFactor f = NewFactor(e, gwycf.gwycfid, DateTime.Now, yz, jbzl.ckdj ? "天" : "周", currentOperator.dwid, currentOperator.dwmc, currentOperator.xm, currentOperator.ryid);
                    // A fixed factor was already confirmed by NewFactor; other factors are
                    // confirmed at once only when the operator's yyjb is not 其它 or 无, with yyjb
                    // written into the reason.
                    if (!e.gd && currentOperator.yyjb != "其它" && currentOperator.yyjb != "无")
                    {
                        f.qzyx = true;
                        f.qzys_qzjg = currentOperator.dwmc;
                        f.qzys_qzys = currentOperator.xm;
                        f.qzys_qzyy = currentOperator.yyjb + "因素直接确诊";
                        f.qzyx_sj = DateTime.Now;
                    }
                    return f;
                });
            }
            foreach (RiskFactor f in add)
            {
                ListStr.Add(bSjycfgwycfgwys.AddSql(f));
                ListRz.Add(bRzsjycfgwycfgwys.WrieteRzSql(f, currentOperator, "add", "高危因素调整"));
            }
            // Nothing new means no statements or log are added and the case is left unchanged.
            if (add.Count > 0)
            {
                // The case log entry is built before the colour and last_modified change below.
                ListRz.Add(bRzsjycfgwycf.WrieteRzSql(gwycf, currentOperator, "edit", "高危因素调整"));
                SetColour(gwycf, active.Concat(add));
                gwycf.last_modified = DateTime.Now;
                ListStr.Add(UpdateSql(gwycf));
            }
        }
    }

    /// <summary>
    /// 日志 rz_sj_ycf_gwycf
    /// </summary>
    public class bRzsjycfgwycf : LogAccess<HighRiskMaternity>
    {
    }
}
