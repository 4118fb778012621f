namespace Data2
{
    /// <summary>
    /// 医嘱记录状态
    /// </summary>
    public enum iZt
    {
        acquiescent = 0,
        deleted = 1
    }
}
