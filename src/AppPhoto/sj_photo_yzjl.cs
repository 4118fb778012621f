/*
 * Prepares, without saving, the one image row a report keeps in sj_photo_yzjl. photoWriteModel
 * looks the row up by the operator's yhid, tjbmc and tjid, then either reuses it or starts a new
 * one with the operator's dwid, and finally overwrites img, bz and last_modified. Only the
 * operator passed to the constructor is kept; the request argument is ignored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using Newtonsoft.Json.Linq;
using Data2;
using DataAccess;
namespace AppPhoto
{
    /// <summary>
    /// 医嘱报告的图像记录(sj_photo_yzjl): 一条报告(tjbmc 表, tjid 记录)一张图
    /// </summary>
    public class sj_photo_yzjl
    {
        private loginCzy Czy;

        public sj_photo_yzjl(HttpRequest res, loginCzy _Czy)
        {
            Czy = _Czy;
        }

        /// <summary>
        /// Czy stays null here, so photoWriteModel cannot run on such an instance.
        /// </summary>
        public sj_photo_yzjl() { }

        /// <summary>
        /// 报告的图像记录: 已有时更新其地址(_bGengxin 为 true), 没有时新建
        /// </summary>
        public Data2.sj_photo_yzjl photoWriteModel(string _tjbmc, string _tjid, string _photoPath, string _bz, ref bool _bGengxin)
        {
            Data2.sj_photo_yzjl model = bSjphotoyzjl.GetModel(Czy.yhid, _tjbmc, _tjid);
            _bGengxin = model != null;
            if (model == null)
            {
                model = new Data2.sj_photo_yzjl();
                model.yhid = Czy.yhid;
                model.tjbmc = _tjbmc;
                model.tjid = _tjid;
                model.dwid = Czy.dwid;
            }
            model.img = _photoPath;
            model.bz = _bz;
            model.last_modified = DateTime.Now;
            return model;
        }
    }
}
