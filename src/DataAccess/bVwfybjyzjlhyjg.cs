using Data2;

namespace DataAccess
{
    /// <summary>
    /// vw_fybj_jzjl_hyjg
    /// </summary>
    public class bVwfybjyzjlhyjg : TableAccess<vw_fybj_jzjl_hyjg>
    {
    }
}
