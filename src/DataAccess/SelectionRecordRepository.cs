using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_fybj_gmsj
    /// </summary>
    public class SelectionRecordRepository : TableAccess<AllergyRecord>
    {
    }
}
