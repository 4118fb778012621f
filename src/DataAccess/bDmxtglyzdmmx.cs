using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// dm_xtgl_yzdm_mx
    /// </summary>
    public class bDmxtglyzdmmx : TableAccess<OrderCatalogItemDetail>
    {
    }
}
