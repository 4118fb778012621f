using Data2;

namespace DataAccess
{
    /// <summary>
    /// vw_fybj_yzjl_bgd
    /// </summary>
    public class bVwfybjyzjlbgd : TableAccess<vw_fybj_yzjl_bgd>
    {
    }
}
