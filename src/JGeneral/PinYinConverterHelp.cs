using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Data2;
using DataAccess;
using JGeneral;
using JDBGeneral;
using AppInterFace;
using AppOpenIFS;
using AppSocket;
using eroStandComm;
using AppEtbj;
using AppPhoto;
namespace JGeneral
{
    public class PinYinConverterHelp
    {
        public static string GetTotalPingYin(string Name) { throw new NotImplementedException(); }
    }
}
