using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    public class bDmxtgldwbcxxyhry
    {
        public static List<StaffCode> bcysList(loginCzy Czy, string ry_bcid) { throw new NotImplementedException(); }
    }
}
