/*
 * Creates a new maternal filing, or updates an existing one, from the fields of an HTTP request,
 * and returns a callback string built from a status code, a message and JSON data. The constructor
 * stores the request and resolves the operator. jbzlSaveCallBack then checks permission and builds
 * the person, partner, card, filing and condition models through helper handlers. It validates
 * them, collects every write into one list that runs as a single transaction, and after that
 * starts log writing and follow-up work on background tasks. strCode, strMsg and _json are shared
 * instance state that the callback string is built from at the end.
 */
using System;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JGeneral;
using JDBGeneral;
using DataAccess;
using Data2;
using AppInterFace;
using System.Threading.Tasks;

namespace AppYcf
{
  public partial class MaternalBasicInfo : BzInterFace
  {
    /// <summary>
    /// 登陆用户信息
    /// </summary>
    private loginCzy currentOperator;
    /// <summary>
    /// 网页请求
    /// </summary>
    private HttpRequest requst;
    /// <summary>
    /// 返回代码
    /// </summary>
    private string strCode = string.Empty;
    /// <summary>
    /// 信息提示
    /// </summary>
    private string strMsg = string.Empty;
    /// <summary>
    /// 返回JSON
    /// </summary>
    private StringBuilder _json = new StringBuilder();
    /// <summary>
    /// 构造函数
    /// </summary>
    public MaternalBasicInfo(HttpRequest res,object _Czy)
    {
      requst = res;
      // Status starts at 400 and becomes 200 only after the main transaction succeeds, so every
      // early exit and every caught exception returns a non-success code.
      strCode = JGeneral.StatusCode._400;
      strMsg = string.Empty;
      if (_Czy != null)
      {
        currentOperator = (loginCzy)_Czy;
      }
      else
      {
        // With no operator object passed in, the operator is loaded from the request's czyid and
        // czy_ksid fields.
        currentOperator = bLoginCzy.LoadCzy(requst["czyid"],requst["czy_ksid"]);
      }
    }
    /// <summary>
    /// 孕产妇建档提交
    /// </summary>
    public string jbzlSaveCallBack() {
      try {
        // sffx true means a new filing; any non-empty ycfid in the request switches to editing
        // that existing filing.
        bool sffx = true;
        string strycfid = requst["ycfid"];
        if (!string.IsNullOrEmpty(strycfid)) {
          sffx = false;
        }
        ArrayList ListSql = new ArrayList();
        ArrayList ListRz = new ArrayList();
        // The operation-type string derived from sffx is used both for the permission check and
        // for every log entry written later.
        string strczfs = JGeneral.JString.boolToCzfs(sffx);
        MaternityBasicRecord _jbzl = new MaternityBasicRecord();
        BasicConditionRecord _jbqk = new BasicConditionRecord();
        Data2.MaternalBasicInfo _kxx = new Data2.MaternalBasicInfo();
        PatientInfo _grxx = new PatientInfo();
        PartnerPersonalInfo _grxxar = new PartnerPersonalInfo();
        sj_photo_img _photo1 = new sj_photo_img();
        sj_photo_img _photo2 = new sj_photo_img();
        MaternityBasicRecord _jbzlold = new MaternityBasicRecord();
        BasicConditionRecord _jbqkold = new BasicConditionRecord();
        PatientInfo _grxxold = new PatientInfo();
        PartnerPersonalInfo _grxxarold = new PartnerPersonalInfo();
        PersonRecordService sauGrxx = new PersonRecordService(requst,currentOperator);
        PersonalInfoHandler _sauGrxxAr = new PersonalInfoHandler(requst, currentOperator);
        BasicInfoHandler sauJbqk = new BasicInfoHandler(requst,currentOperator);
        AppEtbj.sj_fybj_kxx sauKxx = new AppEtbj.sj_fybj_kxx(requst,currentOperator);
        AppPhoto.sj_photo_img sauImg = new AppPhoto.sj_photo_img(requst,currentOperator);
        // If the permission check fails, it can set strCode and strMsg through ref, nothing is
        // built or saved, and those values go straight into the callback.
        if (DataAccess.bLoginCzy.AppCheckOperator(currentOperator, "sj_ycf_jbzl", strczfs, ref strCode, ref strMsg))
        {
          bool sffxGrxx = false;
          // grxxSave reports through its out flag whether the person is new; the old snapshot is
          // loaded only for an existing person, because the log later records that snapshot
          // instead of the edited model.
          _grxx = sauGrxx.grxxSave(out sffxGrxx);
          //是否修改
          if (!sffxGrxx)
          {
            _grxxold = DataAccess.PersonRecordRepository.GetModel(currentOperator.yhid,_grxx.grid);
          }
          // An empty remark is filled with the current time followed by the registration note
          // text.
          if (string.IsNullOrEmpty(_grxx.bz))
          {
            _grxx.bz = DateTime.Now.ToString() + "孕产妇建档登记";
          }
          //丈夫个人信息
          bool sffxar = false;
          // The partner record is tied to the woman's grid and given a fixed relation value,
          // whether it is new or existing.
          _grxxar = _sauGrxxAr.grxxarSave(out sffxar);
          _grxxar.fn_grid = _grxx.grid;
          _grxxar.fn_gx = "妻子";
          if (string.IsNullOrEmpty(_grxxar.bz))
          {
            _grxxar.bz = DateTime.Now.ToString()+"孕产妇建档登记";
          }
          //是否修改
          if (!sffxar)
          {
            _grxxarold = DataAccess.bSjfybjgrxxar.GetModel(currentOperator.yhid,_grxxar.grid);
          }
          bool gdxgsf = false;
          // Only a new filing builds a card record; gdxgsf is set by kxxWriteModel and later
          // decides whether the card is updated and logged.
          if (sffx)
          {
            // The card number setting is read under one key and falls back to a second key when
            // the first is empty.
            string strjzksh = DataAccess.LocalSettingsLogic.getDqz(currentOperator.yhid, currentOperator.dwid, "204001");
            if (string.IsNullOrEmpty(strjzksh)) {
              strjzksh = DataAccess.LocalSettingsLogic.getDqz(currentOperator.yhid, currentOperator.dwid, "203001");
            }
            _kxx = sauKxx.kxxWriteModel(_grxx.grid,"ycf",strjzksh,requst["kh"],ref gdxgsf);
            //获取his门诊号
            if (string.IsNullOrEmpty(_kxx.patientid)) {
              // The HIS patient lookup runs only when the card has no patientid and the setting is
              // exactly "True" or "true"; any other spelling skips it.
              string strtylx = DataAccess.LocalSettingsLogic.getDqz(currentOperator.yhid, currentOperator.dwid, "109040");
              if (strtylx == "True" || strtylx == "true") {
                // The query is a list of name/value pairs: patient type, name and ID number, with
                // the department name added only when the operator's department is found.
                JArray strInpData = new JArray();
                JObject onejson = new JObject();
                onejson.Add("paramename", "PatientType");
                onejson.Add("paramevalue", "门诊");
                strInpData.Add(onejson);
                onejson = new JObject();
                onejson.Add("paramename", "Name");
                onejson.Add("paramevalue", _grxx.xm);
                strInpData.Add(onejson);
                onejson = new JObject();
                onejson.Add("paramename", "ContactID");
                onejson.Add("paramevalue", _grxx.sfz_hm);
                strInpData.Add(onejson);
                Department bmks = DataAccess.bDmxtgldwdmbmks.GetModel(currentOperator.yhid,currentOperator.ksid,currentOperator.dwid);
                if (bmks != null) {
                  onejson = new JObject();
                  onejson.Add("paramename", "DepartmentsName");
                  onejson.Add("paramevalue", bmks.mc);
                  strInpData.Add(onejson);
                }
                List<I_Patiens> listPaiens = BzInterFace.BZ_IO_PatienList(currentOperator,strInpData);
                // Only an exact single match is used; zero or several matches leave patientid
                // empty, and the card number is replaced only when the match returns a non-empty
                // Number.
                if (listPaiens.Count == 1) {
                  _kxx.patientid = listPaiens[0].PatientID;
                  if (!string.IsNullOrEmpty(listPaiens[0].Number)) {
                    _kxx.kh = listPaiens[0].Number;
                  }
                }
              }
            }
          }
          else {
            // When editing, the existing card is found by the stored filing's kxxid, fkdwid and
            // kh, with quotes doubled by EscapeSqlText; if no filing or card is found, _kxx stays
            // the empty new model.
            _jbzlold = DataAccess.CaseFileRepository.GetModel(currentOperator.yhid,strycfid);
            if (_jbzlold != null) {
              List<Data2.MaternalBasicInfo> data = DataAccess.bSjfybjkxx.GetModelFilter(currentOperator.yhid," and kxxid='"+EscapeSqlText(_jbzlold.kxxid)+"' and fkdwid='"+EscapeSqlText(_jbzlold.dwid)+"' and kh='"+EscapeSqlText(_jbzlold.kh)+"'");
              if (data.Count>0) {
                _kxx = data[0]; //取出的孕产妇卡信息
              }
            }
          }
          //孕产妇信息
          _jbzl = this.jbzlSave();
          if (!sffx) {
            // For an edit, the old filing is reloaded by the built record's own ycfid so the log
            // gets the pre-edit values.
            _jbzlold = DataAccess.CaseFileRepository.GetModel(currentOperator.yhid,_jbzl.ycfid);
          }
          else {
            // A new filing is linked to the card and person created above, so those must be built
            // before this point.
            _jbzl.kxxid = _kxx.kxxid;
            _jbzl.grid = _grxx.grid;
          }
          // Pregnancy and delivery counts from the filing are copied onto the person record before
          // it is written.
          _grxx.ycs_yc = _jbzl.yc;
          _grxx.ycs_cc = _jbzl.cc;
          //孕产妇情况
          _jbqk = sauJbqk.jbqkSave(_jbzl.ycfid);
          if (!sffx) {
            _jbqkold = DataAccess.bSjycfjbqk.GetModel(currentOperator.yhid,_jbzl.ycfid);
          }
          // A non-empty validation message stops everything before any SQL runs; strCode keeps its
          // current value, so the caller gets no success.
          strMsg = jbzlSaveVal(sffx, _jbzl, _kxx);
          if (string.IsNullOrEmpty(strMsg)) {
            //结案超过3个月修改未结案的
            List<MaternityBasicRecord> mList = DataAccess.CaseFileRepository.GetModelFilter(currentOperator.yhid, "and ja=0 and sfz_hm='"+EscapeSqlText(_jbzl.sfz_hm)+"' and jd=1 and ycfid<>'"+EscapeSqlText(_jbzl.ycfid)+"' and DATEADD(MONTH,3,ycq)<GETDATE()");
            if (mList.Count > 0) {
              foreach (MaternityBasicRecord one in mList) {
                one.ja = true;
                one.ja_sj = DateTime.Now;
                ListSql.Add(DataAccess.CaseFileRepository.UpdateSql(one));
                // The closing operator and reason are stamped on each closed filing's condition
                // record, if one exists, in the same transaction.
                var sjycfjbqk = DataAccess.bSjycfjbqk.GetModel(one.yhid,one.ycfid);
                if (sjycfjbqk != null) {
                  sjycfjbqk.ja_djczyid = currentOperator.ryid;
                  sjycfjbqk.ja_djczyxm = currentOperator.xm;
                  sjycfjbqk.ja_djdwid = currentOperator.dwid;
                  sjycfjbqk.ja_djdwmc = currentOperator.dwmc;
                  sjycfjbqk.ja_sm = "异常未结案再次建档";
                  sjycfjbqk.ja_yy = "二次建档自动结案";
                  ListSql.Add(DataAccess.bSjycfjbqk.UpdateSql(sjycfjbqk));
                }
              }
            }
            if (sffxGrxx)
            {
              // Appointment data is copied into the person record only when the person is new. The
              // appointment is marked accepted and linked to this filing's ycfid.
              if (!string.IsNullOrEmpty(requst["swid"])) {
                //接受预约围产回写
                AppointmentRecord makeYysw = DataAccess.bSjfybjyyswwcbj.GetModel(currentOperator.yhid, requst["swid"]);
                if (makeYysw != null) {
                  _grxx.yjs_cc = makeYysw.yjs_cc;
                  _grxx.yjs_jq = makeYysw.yjs_jq.ToString();
                  _grxx.yjs_zq = makeYysw.yjs_zq.ToString();
                  _grxx.yjs_s = makeYysw.yjs_s;
                  _grxx.yjs_l = makeYysw.yjs_l;
                  _grxx.yjs_tj = makeYysw.yjs_tj;
                  _grxx.yjs_xk = makeYysw.yjs_xk;
                  _grxx.ycs_ydzc = makeYysw.ycs_ydzc;
                  _grxx.ycs_pgc = makeYysw.ycs_pgc;
                  _grxx.ycs_zrlc = makeYysw.ycs_zrlc;
                  _grxx.ycs_rglc = makeYysw.ycs_rglc;
                  _grxx.ycs_ywlc = makeYysw.ycs_ywlc;
                  _grxx.ycs_zqyc = makeYysw.ycs_zqyc;
                  _grxx.ycs_zc = makeYysw.ycs_zc;
                  makeYysw.qr = true;
                  makeYysw.qrjd = true;
                  makeYysw.qr_dyb = "sj_ycf_jbzl";
                  makeYysw.qr_dybid =  _jbzl.ycfid;
                  makeYysw.qr_rq = DateTime.Now;
                  makeYysw.qr_status = "受理";
                  makeYysw.qr_sm = "围产保健建档";
                  makeYysw.qr_ys = currentOperator.xm;
                  makeYysw.qr_ysid = currentOperator.ryid;
                  ListSql.Add(DataAccess.bSjfybjyyswwcbj.UpdateSql(makeYysw));
                }
              }
              ListSql.Add(DataAccess.PersonRecordRepository.AddSql(_grxx));
            }
            else
              ListSql.Add(DataAccess.PersonRecordRepository.UpdateSql(_grxx));
            if (sffxar)
              ListSql.Add(DataAccess.bSjfybjgrxxar.AddSql(_grxxar));
            else
              ListSql.Add(DataAccess.bSjfybjgrxxar.UpdateSql(_grxxar));
            // A new filing inserts the filing, condition and card; an edit updates the filing and
            // condition, and updates the card only when gdxgsf was set.
            if (sffx)
            {
              ListSql.Add(DataAccess.CaseFileRepository.AddSql(_jbzl));
              ListSql.Add(DataAccess.bSjycfjbqk.AddSql(_jbqk));
              ListSql.Add(DataAccess.bSjfybjkxx.AddSql(_kxx));
            }
            else
            {
              ListSql.Add(DataAccess.CaseFileRepository.UpdateSql(_jbzl));
              ListSql.Add(DataAccess.bSjycfjbqk.UpdateSql(_jbqk));
              if (gdxgsf)
              {
                ListSql.Add(DataAccess.bSjfybjkxx.UpdateSql(_kxx));
              }
            }
            #region 照片保存
            // A photo is written only when the img field is present and non-empty; photoWriteModel
            // sets sffxImg to choose between insert and update.
            if (requst["img"]!=null)
            {
              bool sffxImg = false;
              if (!string.IsNullOrEmpty(requst["img"]))
              {
                _photo1 = sauImg.photoWriteModel("sj_fybj_grxx", _grxx.grid, "", requst["img"],ref sffxImg);
                if (sffxImg)
                {
                  ListSql.Add(DataAccess.bSjphotoimg.AddSql(_photo1));
                }
                else {
                  ListSql.Add(DataAccess.bSjphotoimg.UpdateSql(_photo1)); //更新照片
                }
              }
            }
            // The partner photo follows the same rule, keyed to the partner's grid.
            if (requst["imgar"]!=null)
            {
              bool sffxImg = false;
              if (!string.IsNullOrEmpty(requst["imgar"]))
              {
                _photo2 = sauImg.photoWriteModel("sj_fybj_grxx_ar", _grxxar.grid, "", requst["imgar"], ref sffxImg);
                if (sffxImg)
                {
                  ListSql.Add(DataAccess.bSjphotoimg.AddSql(_photo2));
                }
                else {
                  ListSql.Add(DataAccess.bSjphotoimg.UpdateSql(_photo2)); //更新照片
                }
              }
            }
            #endregion
            // mzjkscSave appends to both the statement list and the log list, so it must run
            // before either is executed.
            mzjkscSave(_grxx, _jbzl, ListSql, ListRz);
            if (!string.IsNullOrEmpty(requst["freeData"])) {
              // Free-service records go into the same statement list, so they commit or fail
              // together with the filing.
              DataAccess.FreeServiceRecordLogic.GmsfwSave(currentOperator,_jbzl.ycfid,"sj_ycf_jbzl",_jbzl.ycfid,_jbzl.jdrq,_jbzl.jdyyid,_jbzl.jdysid,"孕"+_jbzl.jdyz+"周",_jbzl.jdyz2,requst["freeData"],ListSql);
            }
            // All collected statements run in one transaction; if it throws, the catch below sets
            // the message, strCode stays unchanged, and no logs or background tasks start.
            DbHelper.ExecuteSqlTran(ListSql);
            strCode = StatusCode._200;
            strMsg = "数据提交成功";
            // The saved filing is serialized as the response data; a trailing comma is trimmed
            // when the callback is built.
            _json.Append(JsonHelper.SerializeObject(_jbzl));
            //措施日志
            if (sffxGrxx)
              ListRz.Add(bRzsjfybjgrxx.WrieteRzSql(_grxx, currentOperator, strczfs, strMsg));
            else
              ListRz.Add(bRzsjfybjgrxx.WrieteRzSql(_grxxold, currentOperator, strczfs, strMsg));
            if (sffxar)
              ListRz.Add(bRzsjfybjgrxxar.WrieteRzSql(_grxxar, currentOperator, strczfs, strMsg));
            else
              ListRz.Add(bRzsjfybjgrxxar.WrieteRzSql(_grxxarold, currentOperator, strczfs, strMsg));
            if (gdxgsf)
              ListRz.Add(bRzsjfybjkxx.WrieteRzSql(_kxx, currentOperator, strczfs, strMsg));
            if (sffx)
            {
              ListRz.Add(bRzsjycfjbzl.WrieteRzSql(_jbzl, currentOperator, strczfs, strMsg));
              ListRz.Add(bRzsjycfjbqk.WrieteRzSql(_jbqk, currentOperator, strczfs, strMsg));
            }
            else
            {
              ListRz.Add(bRzsjycfjbzl.WrieteRzSql(_jbzlold, currentOperator, strczfs, strMsg));
              ListRz.Add(bRzsjycfjbqk.WrieteRzSql(_jbqkold, currentOperator, strczfs, strMsg));
            }
            // Log statements run on a background task that the response does not wait for;
            // failures go only to the exception log.
            Task taskRz = new Task(() =>
            {
              try
              {
                DbHelper.ExecuteSqlTran(ListRz);
              }
              catch (Exception ex)
              {
                bRzexcption.WriteExcption("jbzlSaveCallBack", ex, currentOperator);
              }
            });
            taskRz.Start();
            // High-risk analysis runs in the background using the filing date, doctor, hospital
            // and gestational week, with the unit set to 周.
            Task taskFX = new Task(() =>
            {
              try {
                GwycfHandler gwycf = new GwycfHandler(requst, currentOperator);
                ConsultationObject gwys = new ConsultationObject();
                gwys.rq = _jbzl.jdrq;
                gwys.ys = _jbzl.jdys;
                gwys.ysid = _jbzl.jdysid;
                gwys.dwmc = _jbzl.jdyy;
                gwys.dwid = _jbzl.jdyyid;
                gwys.yzdw = "周";
                gwys.yz = _jbzl.jdyz;
                gwycf.gwycfSaveTask(_jbzl, gwys);
              } catch (Exception ex) {
                bRzexcption.WriteExcption("jbzlSaveCallBack[高危分析]", ex, currentOperator);
              }
            });
            taskFX.Start();
            // For new filings only, the ycfid is written back to another record set, matched by ID
            // number.
            if (sffx) {
              Task taskHx = new Task(()=> {
                try {
                  DataAccess.bSjhjyyjbzl.ycfidHx(_jbzl.sfz_hm,"ycfid",_jbzl.ycfid,currentOperator);
                } catch (Exception ex) {
                  bRzexcption.WriteExcption("jbzlSaveCallBack",ex,currentOperator);
                }
              });
              taskHx.Start();
            }
            // The acceptance notice is posted whenever swid is present, for both new and edited
            // filings, while the appointment record itself is updated only when the person is new.
            if (!string.IsNullOrEmpty(requst["swid"])) {
              //接受预约围产回写
              Task taskSw = new Task(() => {
                try {
                  Dictionary<string, string> swpars = new Dictionary<string, string>();
                  swpars.Add("sw_dyb","sj_fybj_yysw_wcbj");
                  swpars.Add("sw_dybid",requst["swid"]);
                  swpars.Add("sw_qrr",_jbzl.jdys);
                  swpars.Add("sw_qrsm","围产保健建档");
                  swpars.Add("sw_qrzt","受理");
                  swpars.Add("sw_qr_dyb","sj_ycf_jbzl");
                  swpars.Add("sw_qr_dybid",_jbzl.ycfid);
                  swpars.Add("idnumber",_jbzl.sfz_hm);
                  swpars.Add("name",_jbzl.xm);
                  // The birthday is sent as yyyy-MM-dd.
                  swpars.Add("birthday",_jbzl.csrq.ToString("yyyy-MM-dd"));
                  swpars.Add("telnumber",_jbzl.lxdh);
                  swpars.Add("tagtype","围产保健");
                  HttpHelper.HttpPost( DbHelper._WXURL + "api/User/yyswQr",swpars);//调用微信通知
                }catch(Exception ex) {
                  bRzexcption.WriteExcption("自助建档回写", ex, currentOperator);
                }
              });
              taskSw.Start();
            }
          }
        }
      }
      catch (Exception exp) {
        // Any exception's message, passed through ReplaceAll, becomes the response message;
        // strCode is not changed here.
        strMsg = JGeneral.JString.ReplaceAll(exp.Message.ToString());
      }
      // The response is built the same way on every path, so a failed run still returns the code,
      // the message and whatever was appended to _json.
      string strCallBack = JGeneral.JString.CallBackCode(strCode, strMsg,"data",_json.ToString().TrimEnd(','));
      return strCallBack;
    }
    /// <summary>
    /// SQL文本转义
    /// </summary>
    private static string EscapeSqlText(string value)
    {
      // Doubles every single quote so the value can sit inside a quoted SQL literal; null is
      // returned as null.
      return value == null ? null : value.Replace("'", "''");
    }
  }
}
