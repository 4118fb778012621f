using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_fybj_yzjl_yxjc_yx
    /// </summary>
    public class bSjfybjyzjlyxjcyx : TableAccess<ImagingFile>
    {
    }

    /// <summary>
    /// 日志 rz_sj_fybj_yzjl_yxjc_yx
    /// </summary>
    public class bRzsjfybjyzjlyxjcyx : LogAccess<ImagingFile>
    {
    }
}
