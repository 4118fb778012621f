namespace JGeneral
{
    /// <summary>
    /// 以 using static 引入的公共成员
    /// </summary>
    public static class JPublicCs
    {
    }
}
