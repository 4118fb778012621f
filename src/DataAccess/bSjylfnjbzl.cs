using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ylfn_jbzl
    /// </summary>
    public class bSjylfnjbzl : TableAccess<sj_ylfn_jbzl>
    {
    }
}
