/*
 * Dispatches requests by reflection: the class query value names a type under AppYcf in this
 * assembly, and the method value names a method on that type. Static methods get the request;
 * instance methods run on a new object built from it. A Task<string> result is unwrapped before it
 * is written as the JSON body.
 */
using System;
using System.Reflection;
using System.Web;

namespace AppYcf
{
    /// <summary>
    /// 程序入口 api.ashx?class=类名&amp;method=方法名: 以(Request, null)(构造函数只有一个参数时以Request)创建该类并调用该方法, 写出其返回的JSON;
    /// 静态方法(如 MaternalBasicInfo.WriteData)以 Request 调用; 同名的方法取无参数的, 否则取以 Request 为参数的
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
            // If neither overload exists, method is null and the next statement throws.
            MethodInfo method = type.GetMethod(request.QueryString["method"], Type.EmptyTypes)
                ?? type.GetMethod(request.QueryString["method"], new[] { typeof(HttpRequest) });
            object result = method.IsStatic
                ? method.Invoke(null, new object[] { request })
                : method.Invoke(Activator.CreateInstance(type, type.GetConstructors()[0].GetParameters().Length == 1 ? new object[] { request } : new object[] { request, null }), null);
            result = (result as System.Threading.Tasks.Task<string>)?.Result ?? result;
            context.Response.ContentType = "application/json";
            context.Response.Write(result);
        }
    }
}
