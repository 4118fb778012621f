using System;
using System.Web;
using Data2;
using Newtonsoft.Json.Linq;

namespace AppYcf
{
    /// <summary>
    /// 新生儿登记
    /// </summary>
    public class sj_ycf_ck_xsedj
    {
        private loginCzy Czy;
        private HttpRequest requst;

        public sj_ycf_ck_xsedj(HttpRequest res, loginCzy _Czy)
        {
            requst = res;
            Czy = _Czy;
        }

        public JObject XseObj(NewbornRecord xse, string tc, DeliveryRecord fmdj) { throw new NotImplementedException(); }
    }
}
