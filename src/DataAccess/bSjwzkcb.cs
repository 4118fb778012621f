using Data2;

namespace DataAccess
{
    /// <summary>
    /// sj_wz_kcb
    /// </summary>
    public class bSjwzkcb : TableAccess<sj_wz_kcb>
    {
    }
}
