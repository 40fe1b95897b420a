/*
 * Builds candidate domain names by padding a typed name with one to four characters from the
 * digits and lowercase letters, placed before or after it, for each chosen suffix. It then asks an
 * HTTP API from the config file whether each name can be registered. Main collects the inputs and
 * builds the shared key list for one suffix at a time. It starts one CheckDomain thread per list
 * index and joins them all before the list is rebuilt for the next suffix. CheckDomain sends the
 * query through Post, reads the JSON reply into apimodel, and records the outcome as an empty
 * directory under cz (available) or bcz (not available) in the working directory.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace ConsoleApp3
{
    class Program
    {
        /// <summary>
        /// The 36 padding symbols, digits first and then lowercase letters, so each padded position
        /// multiplies the candidate count by 36.
        /// </summary>
        private static List<string> constant = new List<string>()  //常量号码
        {
            "0","1","2","3","4","5","6","7","8","9","a","b","c","d","e","f","g","h","i","j","k","l","m","n","o","p","q","r","s","t","u","v","w","x","y","z"
        };
        /// <summary>
        /// Candidate names for the suffix being scanned, with the suffix included. Worker threads
        /// read it by index, so it may only be replaced after every thread started for it has been
        /// joined.
        /// </summary>
        static List<string> key = new List<string>(); //域名名称
        private static string keyname;
        /// <summary>
        /// Kept as the raw console text and parsed with Convert.ToInt32 only when padding is worked
        /// out, so non-numeric input throws there.
        /// </summary>
        private static string keylength = "4"; //域名键长度
        private static string suffixInput = "1"; //输入的后缀选项或后缀
        static List<string> suffixes = new List<string>(); //域名后缀
        /// <summary>
        /// Console row where the progress line is drawn. It starts below the prompt lines, moves
        /// down one row when the custom-suffix prompt adds a line, and moves down once for each
        /// available name printed.
        /// </summary>
        private static int editInfo = 8;
        /// <summary>
        /// Milliseconds to wait between starting worker threads. Convert.ToInt32 turns a missing
        /// setting (null) into 0, which means no delay.
        /// </summary>
        private static int TTime = Convert.ToInt32(ConfigurationManager.AppSettings["ThreadTime"]);
        /// <summary>
        /// Multiplier applied to TTime for the longer pause after a thread fails to start.
        /// </summary>
        private static int ErrTTime = Convert.ToInt32(ConfigurationManager.AppSettings["ErrThreadTime"]);
        private static string czym = string.Empty;
        private static string bczym = string.Empty;
        static StreamWriter sw;
        static StreamWriter sw1;
        /// <summary>
        /// Runs everything on the main thread. It reads inputs, picks suffixes, builds the
        /// candidates for each suffix, and fans the API checks out to threads. Any suffix choice
        /// outside "0" to "10" prints an error and returns before any scanning.
        /// </summary>
        static void Main(string[] args)
        {
            Console.WriteLine("----------欢迎使用域名扫描【by：TelroRix】----------");
            Console.WriteLine("请输入需要自定义的名称");
            keyname = Console.ReadLine();
            keyname = string.IsNullOrEmpty(keyname) ? "" : keyname;
            Console.WriteLine("请输入域名的最大长度(最大为4)");
            keylength = Console.ReadLine();

            Console.WriteLine("请选择域名后缀：0全部,1.com,2.net,3.club,4.vip,5.top,6.xyz,7.icu,8.cn,9.net.cn,10:手动输入");
            suffixInput = Console.ReadLine();
            suffixes = new List<string>();
            switch (suffixInput)
            {
                case "1":
                    suffixes.Add(".com");
                    break;
                case "2":
                    suffixes.Add(".net");
                    break;
                case "3":
                    suffixes.Add(".club");
                    break;
                case "4":
                    suffixes.Add(".vip");
                    break;
                case "5":
                    suffixes.Add(".top");
                    break;
                case "6":
                    suffixes.Add(".xyz");
                    break;
                case "7":
                    suffixes.Add(".icu");
                    break;
                case "8":
                    suffixes.Add(".cn");
                    break;
                case "9":
                    suffixes.Add(".net.cn");
                    break;
                // The custom suffix is used exactly as typed, so it must include the leading dot.
                // The extra prompt line is why editInfo moves down one row here.
                case "10":
                    Console.WriteLine("请输入域名后缀，带.");
                    suffixInput = Console.ReadLine();
                    suffixes.Add(suffixInput);
                    editInfo = editInfo + 1;
                    break;
                case "0":
                    suffixes.Add(".com");
                    suffixes.Add(".net");
                    suffixes.Add(".club");
                    suffixes.Add(".vip");
                    suffixes.Add(".top");
                    suffixes.Add(".xyz");
                    suffixes.Add(".icu");
                    suffixes.Add(".cn");
                    suffixes.Add(".net.cn");
                    break;
                default:
                    Console.WriteLine("错误，请重试");
                    return;
            }
            if (keyname.Length > 4)
            {
                key.Add(keyname);
            }
            else
            {
                // addAfter selects the layout of the padding: 0 puts the generated characters
                // before keyname and 1 puts them after it. It is set back to 0 for every suffix so
                // each scan starts with the prefixed pass.
                int addAfter = 0;
                // Number of characters to generate. For example, keyname "ab" with length "4"
                // gives 2. A negative result, when keyname is longer than the requested length,
                // matches no case.
                int addCount = Convert.ToInt32(keylength) - keyname.Length;
                for (int suffixIndex = 0; suffixIndex < suffixes.Count; suffixIndex++)
                {
                    addAfter = 0;
                    switch (addCount)
                    {
                        // No padding: the name itself is the only candidate, unless a cz or bcz
                        // directory for it already exists from an earlier run.
                        case 0:
                            key = new List<string>();
                            if (!Directory.Exists(Environment.CurrentDirectory + "/bcz/" + keyname + suffixes[suffixIndex])
                                && !Directory.Exists(Environment.CurrentDirectory + "/cz/" + keyname + suffixes[suffixIndex]))
                                key.Add(keyname + suffixes[suffixIndex]);
                            break;
                        case 1:
                            // Lists up to 72 names per suffix. With keyname "ab" and suffix ".com"
                            // these are "0ab.com" to "zab.com", then "ab0.com" to "abz.com". With
                            // an empty keyname both passes give the same strings, so each appears
                            // twice.
                            key = new List<string>();
                            for (int i = 0; i < constant.Count; i++)
                            {
                                if (addAfter == 0) //先往前加一个，再往后加一个
                                {
                                    if (!Directory.Exists(Environment.CurrentDirectory + "/bcz/" + constant[i] + keyname + suffixes[suffixIndex])
                                        && !Directory.Exists(Environment.CurrentDirectory + "/cz/" + constant[i] + keyname + suffixes[suffixIndex]))
                                        key.Add(constant[i] + keyname + suffixes[suffixIndex]);
                                }
                                else
                                {
                                    if (!Directory.Exists(Environment.CurrentDirectory + "/bcz/" + keyname + constant[i] + suffixes[suffixIndex])
                                        && !Directory.Exists(Environment.CurrentDirectory + "/cz/" + keyname + constant[i] + suffixes[suffixIndex]))
                                        key.Add(keyname + constant[i] + suffixes[suffixIndex]);
                                }
                                // After the last symbol of the prefixed pass, i is set to -1 so
                                // the loop increment brings it back to 0, and the same loop makes
                                // a second pass with the characters appended instead.
                                if (i == constant.Count - 1 && addAfter == 0)
                                {
                                    i = -1;
                                    addAfter = 1;
                                }
                            }
                            break;
                        case 2:
                            key = new List<string>();
                            for (int i = 0; i < constant.Count; i++)
                            {
                                // addAfter is reset for each first character, so each i lists all
                                // 36 prefixed pairs before its 36 appended pairs. That gives 36 ×
                                // 72 = 2592 candidates per suffix.
                                addAfter = 0;
                                for (int q = 0; q < constant.Count; q++)
                                {
                                    if (addAfter == 0) //先往前加一个，再往后加一个
                                    {
                                        if (!Directory.Exists(Environment.CurrentDirectory + "/bcz/" + constant[i] + constant[q] + keyname + suffixes[suffixIndex])
                                            && !Directory.Exists(Environment.CurrentDirectory + "/cz/" + constant[i] + constant[q] + keyname + suffixes[suffixIndex]))
                                            key.Add(constant[i] + constant[q] + keyname + suffixes[suffixIndex]);
                                    }
                                    else
                                    {
                                        if (!Directory.Exists(Environment.CurrentDirectory + "/bcz/" + keyname + constant[i] + constant[q] + suffixes[suffixIndex])
                                            && !Directory.Exists(Environment.CurrentDirectory + "/cz/" + keyname + constant[i] + constant[q] + suffixes[suffixIndex]))
                                            key.Add(keyname + constant[i] + constant[q] + suffixes[suffixIndex]);
                                    }
                                    if (q == constant.Count - 1 && addAfter == 0)
                                    {
                                        q = -1;
                                        addAfter = 1;
                                    }
                                }
                            }
                            break;
                        case 3:
                            key = new List<string>();
                            for (int i = 0; i < constant.Count; i++)
                            {
                                for (int q = 0; q < constant.Count; q++)
                                {
                                    for (int r = 0; r < constant.Count; r++)
                                    {
                                        if (addAfter == 0) //先往前加一个，再往后加一个
                                        {
                                            if (!Directory.Exists(Environment.CurrentDirectory + "/bcz/" + constant[i] + constant[q] + constant[r] + keyname + suffixes[suffixIndex])
                                                && !Directory.Exists(Environment.CurrentDirectory + "/cz/" + constant[i] + constant[q] + constant[r] + keyname + suffixes[suffixIndex]))
                                                key.Add(constant[i] + constant[q] + constant[r] + keyname + suffixes[suffixIndex]);
                                        }
                                        else
                                        {
                                            if (!Directory.Exists(Environment.CurrentDirectory + "/bcz/" + keyname + constant[i] + constant[q] + constant[r] + suffixes[suffixIndex])
                                                && !Directory.Exists(Environment.CurrentDirectory + "/cz/" + keyname + constant[i] + constant[q] + constant[r] + suffixes[suffixIndex]))
                                                key.Add(keyname + constant[i] + constant[q] + constant[r] + suffixes[suffixIndex]);
                                        }

                                        // Only the very last combination of the prefixed pass (i,
                                        // q and r all 35) ends that pass. Resetting i to -1 lets
                                        // the inner loops finish and then restarts the whole nest
                                        // in appended mode. That gives 2 × 36³ = 93312 candidates
                                        // per suffix.
                                        if (r == constant.Count - 1 && q == constant.Count - 1 && i == constant.Count - 1 && addAfter == 0)
                                        {
                                            i = -1;
                                            addAfter = 1;
                                        }

                                    }
                                }
                            }
                            break;
                        case 4:
                            key = new List<string>();
                            for (int i = 0; i < constant.Count; i++)
                            {
                                for (int q = 0; q < constant.Count; q++)
                                {
                                    for (int r = 0; r < constant.Count; r++)
                                    {
                                        for (int t = 0; t < constant.Count; t++)
                                        {
                                            if (addAfter == 0) //先往前加一个，再往后加一个
                                            {
                                                if (!Directory.Exists(Environment.CurrentDirectory + "/bcz/" + constant[i] + constant[q] + constant[r] + constant[t] + keyname + suffixes[suffixIndex])
                                                    && !Directory.Exists(Environment.CurrentDirectory + "/cz/" + constant[i] + constant[q] + constant[r] + constant[t] + keyname + suffixes[suffixIndex]))
                                                    key.Add(constant[i] + constant[q] + constant[r] + constant[t] + keyname + suffixes[suffixIndex]);
                                            }
                                            else
                                            {
                                                if (!Directory.Exists(Environment.CurrentDirectory + "/bcz/" + keyname + constant[i] + constant[q] + constant[r] + constant[t] + suffixes[suffixIndex])
                                                    && !Directory.Exists(Environment.CurrentDirectory + "/cz/" + keyname + constant[i] + constant[q] + constant[r] + constant[t] + suffixes[suffixIndex]))
                                                    key.Add(keyname + constant[i] + constant[q] + constant[r] + constant[t] + suffixes[suffixIndex]);
                                            }

                                            // Same restart as the three-character case, over four
                                            // nested loops. That gives 2 × 36⁴ = 3359232
                                            // candidates per suffix, all held in key at once.
                                            if (t == constant.Count - 1 && r == constant.Count - 1 && q == constant.Count - 1 && i == constant.Count - 1 && addAfter == 0)
                                            {
                                                i = -1;
                                                addAfter = 1;
                                            }

                                        }
                                    }
                                }
                            }
                            break;
                        default:
                            break;
                    }
                    Console.WriteLine("查找" + suffixes[suffixIndex] + "后缀中，查询到的会直接输出出来");
                    int i1 = 0;
                    List<Thread> threads = new List<Thread>();
                    // Each thread receives its list index as a boxed int rather than the name, so
                    // CheckDomain must read from the same key instance that was current here.
                    while (i1 < key.Count)
                    {
                        try
                        {
                            ParameterizedThreadStart t1 = new ParameterizedThreadStart(CheckDomain);
                            Thread t = new Thread(t1);
                            t.Start(i1);
                            threads.Add(t);
                            // The sleep after each start spaces out the API requests. It is the
                            // only throttle, since nothing limits how many threads run at once.
                            Thread.Sleep(TTime);
                        }
                        catch (Exception e)
                        {
                            // If a thread cannot be created or started, the loop waits longer and
                            // then still advances i1, so that candidate is not queried in this
                            // run.
                            Thread.Sleep(TTime * ErrTTime);
                        }
                        i1++;
                    };
                    // Joining here is required because the next suffix replaces key. A thread
                    // still running would otherwise index into the new list.
                    foreach (var thread in threads) //等本后缀查完再换下一个后缀的 key
                        thread.Join();
                }
            }

            // Writes the closing banner at the current progress row, over the last progress
            // message.
            Console.SetCursorPosition(0, editInfo);
            Console.Write("--------------------查找完毕--------------------");
            Console.WriteLine("");
            Console.ReadLine();
        }
        /// <summary>
        /// Queries one candidate by its index in key. It skips the query only when both result
        /// directories already exist, and otherwise writes progress and the outcome to the console
        /// and the file system.
        /// </summary>
        public static void CheckDomain(Object i) //查询域名并记录结果
        {
                if (!Directory.Exists(Environment.CurrentDirectory + "/bcz/" + key[Convert.ToInt32(i)])
                || !Directory.Exists(Environment.CurrentDirectory + "/cz/" + key[Convert.ToInt32(i)]))
            {
                // The cursor is moved before each write so the progress line keeps getting
                // overwritten in place. Threads share editInfo and the console cursor, so the
                // output from parallel checks can interleave.
                Console.SetCursorPosition(0, editInfo);
                Console.Write("-----正在查找域名：" + key[Convert.ToInt32(i)] + "中-----");
                //API
                string url = ConfigurationManager.AppSettings["ApiUrl"];
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("action", "CheckDomainAvailable");
                dic.Add("DomainName", key[Convert.ToInt32(i)]);
                dic.Add("Period", "1");
                dic.Add("RequestFrom", "buy");
                dic.Add("sys_type", "1");
                // Stays empty if Post throws. JsonConvert.DeserializeObject returns null for an
                // empty string, so a failed request leaves no trace and the name is queried again
                // on the next run.
                var data = "";
                try
                {
                    data = Post(url, dic);
                }
                catch (Exception e2)
                {
                }
                var model = Newtonsoft.Json.JsonConvert.DeserializeObject<apimodel>(data);
                if (model != null)
                {
                    // An available name gets a cz directory. Because the candidate lists skip
                    // names that already have one, it is not queried again on later runs.
                    if (model.result.Available)
                    {
                        //写入文件夹
                        if (!Directory.Exists(Environment.CurrentDirectory + "/cz/" + key[Convert.ToInt32(i)]))
                        {
                            Directory.CreateDirectory(Environment.CurrentDirectory + "/cz/" + key[Convert.ToInt32(i)]);
                        }
						// Once the row counter reaches a multiple of 100, the console is cleared
						// and printing starts again from the top row.
						if (editInfo % 100 == 0) { Console.Clear();editInfo = 0;}
                        Console.Write(key[Convert.ToInt32(i)] + "可以注册,第一年价格：" + model.result.RealPrice);
                        editInfo = editInfo + 1;
                    }
                    else if (model.result.Error != null)
                    {
                        // Only this error message is reported. Any other error creates no
                        // directory, so the name stays eligible for the next run.
                        if (model.result.Error.Message.Contains("请输入正确域名"))
                        {
                            Console.WriteLine("域名错误");
                        }
                    }
                    else
                    {
                        try
                        {
                            // Backslashes in the path are turned into forward slashes before the
                            // directory is created. Any failure here is ignored, which only means
                            // the name is queried again later.
                            Directory.CreateDirectory((Environment.CurrentDirectory + "/bcz/" + key[Convert.ToInt32(i)]).Replace("\\", "/"));
                        }
                        catch (Exception e1)
                        {
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Sends the fields as a form-encoded POST and returns the whole response body as a UTF-8
        /// string. Keys and values are joined as they are, without URL encoding, so they must
        /// already be safe in a form body. For example:
        /// action=CheckDomainAvailable&amp;DomainName=ab.com&amp;Period=1&amp;RequestFrom=buy&amp;sys_type=1.
        /// </summary>
        public static string Post(string url, Dictionary<string, string> dic)  //腾讯
        {
            try
            {
                var resultString = "";
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                // Sends the body straight away instead of waiting for an HTTP 100 Continue reply
                // first.
                request.ServicePoint.Expect100Continue = false;
                var buffer = new StringBuilder();
                var index = 0;
                foreach (var i in dic)
                {
                    // An ampersand goes before every field except the first, so the body has no
                    // leading or trailing separator.
                    if (index > 0)
                        buffer.Append("&");
                    buffer.AppendFormat("{0}={1}", i.Key, i.Value);
                    index++;
                }
                byte[] btData = Encoding.UTF8.GetBytes(buffer.ToString());
                // The length is counted in UTF-8 bytes, not characters, so that a name with
                // non-ASCII characters still declares the right body size.
                request.ContentLength = btData.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(btData, 0, btData.Length);
                    stream.Close();
                }
                var response = (HttpWebResponse)request.GetResponse();
                var stre = response.GetResponseStream();
                using (var streamReader = new StreamReader(stre, Encoding.UTF8))
                {
                    resultString = streamReader.ReadToEnd();
                }

                return resultString;
            }
            catch (Exception ex)
            {
                // On any failure the same request is rebuilt and sent once more, this time without
                // the Expect100Continue setting. An exception from this second attempt goes back
                // to the caller, where CheckDomain ignores it.
                var resultString = "";
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                var buffer = new StringBuilder();
                var index = 0;
                foreach (var i in dic)
                {
                    if (index > 0)
                        buffer.Append("&");
                    buffer.AppendFormat("{0}={1}", i.Key, i.Value);
                    index++;
                }
                byte[] btData = Encoding.UTF8.GetBytes(buffer.ToString());
                request.ContentLength = btData.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(btData, 0, btData.Length);
                    stream.Close();
                }
                var response = (HttpWebResponse)request.GetResponse();
                var stre = response.GetResponseStream();
                using (var streamReader = new StreamReader(stre, Encoding.UTF8))
                {
                    resultString = streamReader.ReadToEnd();
                }

                return resultString;
            }

        }
        /// <summary>
        /// Root of the JSON reply. Its single result property must be present, because CheckDomain
        /// reads model.result without checking it for null.
        /// </summary>
        public class apimodel
        {
            public result result { get; set; }
        }
        /// <summary>
        /// Availability verdict, the first-year price shown for available names, and an optional
        /// error object that CheckDomain checks only when Available is false.
        /// </summary>
        public class result
        {
            public bool Available { get; set; }
            public decimal RealPrice { get; set; }
            public Error Error { get; set; }
        }
        /// <summary>
        /// Error details from the API. Only Message is read, and it is compared by substring
        /// against a fixed message text.
        /// </summary>
        public class Error
        {
            public string Code { get; set; }
            public string Message { get; set; }
        }
    }
}
