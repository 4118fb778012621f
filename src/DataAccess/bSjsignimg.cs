using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_sign_img
    /// </summary>
    public class bSjsignimg : TableAccess<sj_sign_img>
    {
    }
}
