using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// vw_ycf_mzgzt_grxx
    /// </summary>
    public class bVwycfmzgztgrxx : TableAccess<PregnancyHistoryView>
    {
    }
}
