/*
 * Stores and serves medical-history entries, each tied to an ICD code and to either a person row
 * or that person's partner row. bsjlSave turns a JSON list into new records without saving them,
 * and bsjlListLoad reads stored records back into the same JSON shape. bsjlGrid and bsjlDelete
 * wrap reading and deleting into a response string. They share strCode, strMsg and the _json
 * buffer: strCode starts at 400 and is set to 200 on success, and CallBackCode packs all three.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.OleDb;
using eroStandComm;
using JDBGeneral;
using Newtonsoft.Json.Linq;
using JGeneral;


namespace AppYcf
{
    public class MedicalHistoryHandler
    {
        Data2.loginCzy Czy;
        System.Web.HttpRequest requst;
        string strCode = string.Empty;
        string strMsg = string.Empty;
        System.Text.StringBuilder _json = new System.Text.StringBuilder();

        /// <summary>
        /// Same operator setup as FollowUpRecordHandler: a passed loginCzy is cast, otherwise the
        /// operator is loaded from czyid and czy_ksid.
        /// </summary>
        public MedicalHistoryHandler(System.Web.HttpRequest res, Object _Czy)
        {
            requst = res;
            strCode = StatusCode._400;
            strMsg = string.Empty;
            if (_Czy != null)
            {
                Czy = (Data2.loginCzy)_Czy;
            }
            else
            {
                Czy = DataAccess.bLoginCzy.LoadCzy(requst["czyid"], requst["czy_ksid"]);
            }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal: a'b becomes
        /// a''b. Null stays null, which concatenates as an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns only entries that should be added; nothing is saved here. An entry is dropped
        /// when its code is not in the ICD table, when its target already has an active (zt=0)
        /// record with the same code, or, for partner categories, when no partner row exists. An
        /// empty or null jbJson returns an empty list.
        /// </summary>
        public List<Data2.MedicalHistoryRecord> bsjlSave(string jbJson,string grid)
        {
            List<Data2.MedicalHistoryRecord> bsjlArr = new List<Data2.MedicalHistoryRecord>();
            if (!string.IsNullOrEmpty(jbJson) && jbJson != null)
            {
                List<Data2.ConsultationLogJson> jbArr = JGeneral.JsonHelper.DeserializeJsonToObject<List<Data2.ConsultationLogJson>>(jbJson);
                foreach (Data2.ConsultationLogJson bs in jbArr)
                {
                    Data2.IcdCode icdModel = DataAccess.bDmxtglicd.GetModel(Czy.yhid, bs.bsmc.key);
                    if (icdModel != null)
                    {
                        Data2.MedicalHistoryRecord model = new Data2.MedicalHistoryRecord();
                        // The ar_jzs_mq and ar_jzs_fq categories attach to the newest active
                        // sj_fybj_grxx_ar row whose fn_grid is this person and whose fn_gx is 妻子
                        // or 夫妻.
                        if (bs.lbmc == "ar_jzs_mq" || bs.lbmc == "ar_jzs_fq")
                        {
                            object arGrid = DbHelper.GetSingle("select top 1 grid from " + DbHelper.FreeServiceDatabase + ".dbo.sj_fybj_grxx_ar where zt=0 and (fn_gx='妻子' or fn_gx='夫妻') and fn_grid='" + SqlText(grid) + "' and yhid='" + Czy.yhid + "' order by last_modified desc");
                            if (arGrid != null)
                            {
                                List<Data2.MedicalHistoryRecord> list = DataAccess.bSjfybjbsjl.GetModelFilter(Czy.yhid, " and zt=0 and dyb='sj_fybj_grxx_ar' and dybid='" + arGrid + "' and yhid='" + Czy.yhid + "' and bsdm='" + SqlText(bs.bsmc.key) + "'");
                                if (list.Count == 0)
                                {
                                    model.yhid = Czy.yhid;
                                    model.dyb = "sj_fybj_grxx_ar";
                                    model.dybid = arGrid.ToString();
                                    // sjid is a new id from GetTableid. Code and name come from
                                    // the ICD row, not the posted label. dwid and djys hold the
                                    // operator's unit and name, which bsjlDelete compares before
                                    // deleting.
                                    model.sjid = JImportData.GetTableid(Czy.dwid);
                                    model.dl = icdModel.lb;
                                    model.lbmc = bs.lbmc;
                                    model.bsdm = icdModel.dm;
                                    model.bsmc = icdModel.mc;
                                    model.sm = bs.sm;
                                    model.zy = bs.zy;
                                    model.zt = 0;
                                    model.dwid = Czy.dwid;
                                    model.last_modified = DateTime.Now;
                                    model.djsj = DateTime.Now;
                                    model.djys = Czy.xm;
                                    model.djyy = Czy.dwmc;
                                    bsjlArr.Add(model);
                                }
                            }
                        }
                        else
                        {
                            // All other categories attach directly to the person row: dyb is
                            // sj_fybj_grxx and dybid is grid.
                            List<Data2.MedicalHistoryRecord> list = DataAccess.bSjfybjbsjl.GetModelFilter(Czy.yhid, " and zt=0 and dyb='sj_fybj_grxx' and dybid='" + SqlText(grid) + "' and yhid='" + Czy.yhid + "' and bsdm='" + SqlText(bs.bsmc.key) + "'");
                            if (list.Count == 0)
                            {
                                model.yhid = Czy.yhid;
                                model.dyb = "sj_fybj_grxx";
                                model.dybid = grid;
                                model.sjid = JImportData.GetTableid(Czy.dwid);
                                model.dl = icdModel.lb;
                                model.lbmc = bs.lbmc;
                                model.bsdm = icdModel.dm;
                                model.bsmc = icdModel.mc;
                                model.sm = bs.sm;
                                model.zy = bs.zy;
                                model.zt = 0;
                                model.dwid = Czy.dwid;
                                model.last_modified = DateTime.Now;
                                model.djsj = DateTime.Now;
                                model.djys = Czy.xm;
                                model.djyy = Czy.dwmc;
                                bsjlArr.Add(model);
                            }
                        }
                    }
                }
            }
            return bsjlArr;
        }

        /// <summary>
        /// Deletes the entry named by the sjid request value. This needs the edit right on
        /// sj_ycf_jbzl, and the entry's dwid and djys must match the operator's unit and name. A
        /// missing record or a failed check leaves strCode at 400.
        /// </summary>
        public string bsjlDelete()
        {
            try
            {
                if (DataAccess.bLoginCzy.AppCheckOperator(Czy, "sj_ycf_jbzl", "edit", ref strCode, ref strMsg))
                {
                    string _sjid = requst["sjid"];
                    Data2.MedicalHistoryRecord model = DataAccess.bSjfybjbsjl.GetModel(Czy.yhid, _sjid);
                    // A second copy of the same record is loaded and passed to the log call after
                    // the delete.
                    Data2.MedicalHistoryRecord _model = DataAccess.bSjfybjbsjl.GetModel(Czy.yhid, _sjid);
                    if (model != null)
                    {
                        if (model.dwid != Czy.dwid)
                        {
                            strMsg = "非本单位建立病史不能删除";
                        }
                        else if (model.djys != Czy.xm)
                        {
                            strMsg = "非本人建立病史不能删除";
                        }
                        else
                        {
                            DataAccess.bSjfybjbsjl.Delete(Czy.yhid, model.sjid);
                            strCode = StatusCode._200;
                            strMsg = "病史删除成功";
                            DataAccess.bRzsjfybjbsjl.WrieteRz(_model, Czy, "delete", strMsg);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception becomes the response message, passed through ReplaceAll, and
                // strCode keeps whatever value it had at that point.
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            // _json is not filled in this method, so the data part of the response is empty.
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// Reads dyb, dybid and bstype from the request and returns the matching entries as a JSON
        /// array, or [] when none match, with strCode 200.
        /// </summary>
        public string bsjlGrid()
        {
            try
            {
                string dyb = requst["dyb"];
                string dybid = requst["dybid"];
                string bstype = requst["bstype"];
                List<Data2.ConsultationLogJson> bsjlArr = bsjlListLoad(dyb, dybid, bstype);
                if (bsjlArr.Count > 0)
                {
                    _json.Append(JGeneral.JsonHelper.SerializeObject(bsjlArr));
                }
                else
                {
                    _json.Append("[]");
                }
                strCode = StatusCode._200;
                strMsg = "病史获取成功";
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// A bstype of grs returns the personal categories for the given dyb and dybid, sorted by
        /// lbmc. A bstype of jzs merges family-history entries from the person row (dyb fixed to
        /// sj_fybj_grxx, so _dyb is ignored) with those on the newest partner row. Any other bstype
        /// yields an empty list.
        /// </summary>
        public  List<Data2.ConsultationLogJson> bsjlListLoad(string _dyb,string _dybid,string _bstype)
        {
            string filterStr = string.Empty;
            List<Data2.MedicalHistoryRecord> bsjlList = new List<Data2.MedicalHistoryRecord>();
            if (_bstype == "grs")
            {
                filterStr = " and lbmc in ('jws','jbs','sxs','sss','gms')";
                bsjlList = DataAccess.bSjfybjbsjl.GetModelFilter(Czy.yhid, " and zt=0 and dyb='" + SqlText(_dyb) + "' and dybid='" + SqlText(_dybid) + "' " + filterStr+" order by lbmc asc");
            }
            else if(_bstype=="jzs"){
                filterStr = " and lbmc in ('jzs_mq','jzs_fq','ar_jzs_mq','ar_jzs_fq')";
                List<Data2.MedicalHistoryRecord> bsjlList_0 = new List<Data2.MedicalHistoryRecord>();
                List<Data2.MedicalHistoryRecord> bsjlList_1 = new List<Data2.MedicalHistoryRecord>();
                // This partner lookup matches fn_gx 妻子 only. If no partner row exists, arGrid is
                // null and the filter below becomes dybid=''.
                object arGrid = DbHelper.GetSingle("select top 1 grid from " + DbHelper.FreeServiceDatabase + ".dbo.sj_fybj_grxx_ar where yhid='" + Czy.yhid + "' and fn_grid='" + SqlText(_dybid) + "' and fn_gx='妻子' and zt=0 order by last_modified desc ");
                bsjlList_0 = DataAccess.bSjfybjbsjl.GetModelFilter(Czy.yhid, " and zt=0 and dyb='sj_fybj_grxx' and dybid='" + SqlText(_dybid) + "' and lbmc in ('jzs_mq','jzs_fq') order by lbmc asc");
                bsjlList_1 = DataAccess.bSjfybjbsjl.GetModelFilter(Czy.yhid, " and zt=0 and dyb='sj_fybj_grxx_ar' and dybid='" + arGrid + "'  and lbmc in ('ar_jzs_mq','ar_jzs_fq') order by lbmc asc");
                // Union drops duplicates by the records' equality and keeps the order: the
                // person's own entries first, then the partner's.
                bsjlList = bsjlList_0.Union(bsjlList_1).ToList();
            }
             
            List<Data2.ConsultationLogJson> dataList = new List<Data2.ConsultationLogJson>();
            foreach (var item in bsjlList)
            {
                Data2.ConsultationLogJson _bsjlJson = new Data2.ConsultationLogJson();
                Data2.selectJson bsmc = new Data2.selectJson();
                // key carries the record's sjid, the same id bsjlDelete takes in its sjid request
                // value. xh is fixed at 1, and bsmc pairs the stored code and name as key and
                // label.
                _bsjlJson.key = item.sjid;
                _bsjlJson.sm = item.sm;
                _bsjlJson.xh = 1;
                _bsjlJson.lbmc = item.lbmc;
                _bsjlJson.zy = item.zy;
                bsmc.key = item.bsdm;
                bsmc.label = item.bsmc;
                _bsjlJson.bsmc = bsmc;
                dataList.Add(_bsjlJson);
            }
            return dataList;
        }
       
    }
}
