namespace Data2
{
    /// <summary>
    /// 护理记录状态
    /// </summary>
    public enum eZt
    {
        valid = 0,
        del = 1
    }
}
