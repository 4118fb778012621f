using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_photo_img
    /// </summary>
    public class bSjphotoimg : TableAccess<sj_photo_img>
    {
    }
}
