using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    public class bDmxtglqxglczy
    {
        public static JObject LoadCzyByJs(string yhid, string p1, string p2, string p3) { throw new NotImplementedException(); }
    }
}
