using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_photo_yzjl
    /// </summary>
    public class bSjphotoyzjl : TableAccess<sj_photo_yzjl>
    {
    }

    /// <summary>
    /// 日志 rz_sj_photo_yzjl
    /// </summary>
    public class bRzsjphotoyzjl : LogAccess<sj_photo_yzjl>
    {
    }
}
