using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    public class LocalSettingsLogic
    {
        public static string getDqz(string yhid, string dwid, string p2) { throw new NotImplementedException(); }
    }
}
