using Data2;

namespace DataAccess
{
    /// <summary>
    /// sj_fybj_tsqkdj
    /// </summary>
    public class bSjfybjtsqkdj : TableAccess<sj_fybj_tsqkdj>
    {
    }

    /// <summary>
    /// 日志 rz_sj_fybj_tsqkdj
    /// </summary>
    public class bRzsjfybjtsqkdj : LogAccess<sj_fybj_tsqkdj>
    {
    }
}
