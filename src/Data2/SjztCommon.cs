namespace Data2
{
    /// <summary>
    /// 数据状态: WSC 未删除, ISC 已删除
    /// </summary>
    public enum SjztCommon
    {
        WSC = 0,
        ISC = 1
    }
}
