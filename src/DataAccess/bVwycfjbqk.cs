using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// vw_ycf_jbqk
    /// </summary>
    public class bVwycfjbqk : TableAccess<vw_ycf_jbqk>
    {
    }
}
