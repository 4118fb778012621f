using System;
using System.Linq;
using System.Reflection;
using System.Web;

namespace AppYcf
{
    /// <summary>
    /// 程序入口 api.ashx?class=类名&amp;method=方法名: 以(Request, null)(构造函数只有一个参数时以Request)创建该类并调用该方法, 写出其返回的JSON;
    /// 静态方法(如 MaternalBasicInfo.WriteData)以 Request 调用
    /// </summary>
    public class ApiHandler : IHttpHandler
    {
        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            HttpRequest request = context.Request;
            Type type = typeof(ApiHandler).Assembly.GetType("AppYcf." + request.QueryString["class"], true);
            // 同名的重载中, 取无参数的实例方法或以 Request 为参数的静态方法
            MethodInfo method = type.GetMethods().First(m => m.Name == request.QueryString["method"]
                && m.GetParameters().Length == (m.IsStatic ? 1 : 0));
            object result = method.IsStatic
                ? method.Invoke(null, new object[] { request })
                : method.Invoke(Activator.CreateInstance(type, type.GetConstructors()[0].GetParameters().Length == 1 ? new object[] { request } : new object[] { request, null }), null);
            context.Response.ContentType = "application/json";
            context.Response.Write(result);
        }
    }
}
