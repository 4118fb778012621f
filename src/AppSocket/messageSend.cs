using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using Newtonsoft.Json.Linq;
using Data2;
namespace AppSocket
{
    public class messageSend
    {
        public messageSend(string p0, string p1) { }
        public messageSend() { }
        public void socketMessageSend(string yhid, JArray jArray) {  throw new NotImplementedException(); }
    }
}
