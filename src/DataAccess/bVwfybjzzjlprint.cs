using Data2;

namespace DataAccess
{
    /// <summary>
    /// vw_fybj_zzjl_print
    /// </summary>
    public class bVwfybjzzjlprint : TableAccess<vw_fybj_zzjl_print>
    {
    }
}
