using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_user_command
    /// </summary>
    public class bSjusercommand : TableAccess<sj_user_command>
    {
    }
}
