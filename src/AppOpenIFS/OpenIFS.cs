using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using Newtonsoft.Json.Linq;
using Data2;
namespace AppOpenIFS
{
    public class OpenIFS
    {
        public static void MessageInfoSend(VisitRecord _jzjl, OrderRecord item, string p2) {  throw new NotImplementedException(); }
        public static void ServiceScoreSend(string xm, string sfz_hm, VisitRecord _jzjl) {  throw new NotImplementedException(); }
    }
}
