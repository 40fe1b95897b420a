// Stand-in for Tencent Cloud's domain check API (CheckDomainAvailable), for running NorveRa on this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Web;

namespace DomainApi
{
    /// <summary>
    /// Answers each form-posted CheckDomainAvailable request from a fixed price table and
    /// registered.txt without checking any request signature, unlike the real Tencent Cloud API,
    /// which rejects unsigned calls; any other action gets a 400 with body null.
    /// </summary>
    class Program
    {
        private static Dictionary<string, decimal> prices = new Dictionary<string, decimal>() //后缀首年价格
        {
            { ".com", 55 }, { ".net", 65 }, { ".club", 9 }, { ".vip", 19 }, { ".top", 9 },
            { ".xyz", 9 }, { ".icu", 9 }, { ".cn", 29 }, { ".net.cn", 29 }
        };
        private static Regex label = new Regex("^[a-z0-9]([a-z0-9-]{0,61}[a-z0-9])?$");

        static void Main(string[] args)
        {
            var registered = new HashSet<string>(File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "registered.txt")));
            var listener = new HttpListener();
            listener.Prefixes.Add(args.Length > 0 ? args[0] : "http://localhost:5080/");
            listener.Start();
            Console.WriteLine("DomainApi listening on " + string.Join(" ", listener.Prefixes));
            while (true)
            {
                var context = listener.GetContext();
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                var form = HttpUtility.ParseQueryString(body);
                var answer = form["action"] == "CheckDomainAvailable" ? Check(form["DomainName"] ?? "", registered) : null;
                var bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(answer));
                context.Response.StatusCode = answer == null ? 400 : 200;
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        static object Check(string name, HashSet<string> registered)
        {
            int dot = name.IndexOf('.');
            string suffix = dot < 0 ? "" : name.Substring(dot);
            if (dot < 0 || !label.IsMatch(name.Substring(0, dot)) || !prices.ContainsKey(suffix))
            {
                return new { result = new { Available = false, Error = new { Code = "InvalidParameter.DomainName", Message = "请输入正确域名" } } };
            }
            return new { result = new { Available = !registered.Contains(name), RealPrice = prices[suffix] } };
        }
    }
}
