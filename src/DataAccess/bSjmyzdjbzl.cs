using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_myzd_jbzl
    /// </summary>
    public class bSjmyzdjbzl : TableAccess<CustomFieldRecord>
    {
        public static void myzdJbzlSave(MaternityBasicRecord _jbzl, loginCzy Czy) { throw new NotImplementedException(); }
    }

    /// <summary>
    /// 日志 rz_sj_myzd_jbzl
    /// </summary>
    public class bRzsjmyzdjbzl : LogAccess<CustomFieldRecord>
    {
    }
}
