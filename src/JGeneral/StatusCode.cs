/*
 * String status codes for API responses, here "200" and "400".
 */
namespace JGeneral
{
    /// <summary>
    /// 接口返回状态码
    /// </summary>
    public static class StatusCode
    {
        public const string _200 = "200";
        public const string _400 = "400";
    }
}
