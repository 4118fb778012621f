using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// dm_xtgl_zdxm
    /// </summary>
    public class DictionaryItemRepository : TableAccess<DictionaryItem>
    {
    }
}
