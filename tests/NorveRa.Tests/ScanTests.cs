using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace NorveRa.Tests
{
    // Starts the stand-in domain API for the tests, and sets the built program's ThreadTime to 0, so that the look-ups
    // of a suffix run at once, as they do when the API answers slower than ThreadTime.
    public class DomainApiServer : IDisposable
    {
        private Process stub;

        public DomainApiServer()
        {
            string config = Path.Combine(AppContext.BaseDirectory, "NorveRa.dll.config");
            File.WriteAllText(config, Regex.Replace(File.ReadAllText(config), "key=\"ThreadTime\" value=\"\\d+\"", "key=\"ThreadTime\" value=\"0\""));
            stub = Process.Start(new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "DomainApi.dll") + "\"") { RedirectStandardOutput = true });
            // The stub prints this line only after its listener has started, so waiting for it
            // keeps tests from running before the API can answer.
            stub.StandardOutput.ReadLine(); //DomainApi listening on ...
        }

        public void Dispose()
        {
            // True kills the whole process tree started through the dotnet host.
            stub.Kill(true);
            stub.WaitForExit();
        }
    }

    public class ScanTests : IClassFixture<DomainApiServer>, IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own empty folder, and
        /// Dispose deletes it.
        /// </summary>
        private string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "norvera-" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private string Run(string input)
        {
            var program = Process.Start(new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "NorveRa.dll") + "\"")
            {
                WorkingDirectory = folder,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                StandardOutputEncoding = System.Text.Encoding.UTF8
            });
            program.StandardInput.Write(input);
            // Closing standard input gives the program end of input after the last answer. Output
            // is read to the end before WaitForExit so a full pipe cannot block the program.
            program.StandardInput.Close();
            string output = program.StandardOutput.ReadToEnd();
            program.WaitForExit();
            return output;
        }

        private string[] Names(string answer)
        {
            string dir = Path.Combine(folder, answer);
            // A folder the program never made gives an empty array. Sorting lets tests compare
            // against a fixed array.
            return Directory.Exists(dir) ? Directory.GetDirectories(dir).Select(Path.GetFileName).OrderBy(n => n).ToArray() : new string[0];
        }

        [Fact]
        public void ScanOneListedSuffix()
        {
            string output = Run("ab\n3\n1\n\n");

            Assert.Contains("0ab.com可以注册,第一年价格：55", output);
            Assert.Contains("abx.com可以注册,第一年价格：55", output);
            Assert.DoesNotContain("abc.com可以注册", output);
            Assert.Equal(new[] { "aab.com", "abc.com", "abz.com" }, Names("bcz"));
            // With "ab" and length 3 there are 36 names of the form .ab and 36 of the form ab., so
            // 72 in all; 72 minus the 3 in bcz gives 69.
            Assert.Equal(69, Names("cz").Length);
            Assert.All(Names("cz"), n => Assert.Matches("^(.ab|ab.)\\.com$", n));
        }

        [Fact]
        public void FullLengthNameIsLookedUpWithTheSuffix()
        {
            // The length equals the typed text, so the only candidate is the text itself plus the
            // suffix.
            string output = Run("abcd\n4\n1\n\n");

            Assert.Contains("abcd.com可以注册,第一年价格：55", output);
            Assert.Equal(new[] { "abcd.com" }, Names("cz"));
        }

        [Fact]
        public void UnreachableApiLeavesTheNamesForARerun()
        {
            string config = Path.Combine(AppContext.BaseDirectory, "NorveRa.dll.config");
            string settings = File.ReadAllText(config);
            // Points the program away from the stub so no look-up is answered.
            File.WriteAllText(config, settings.Replace("localhost:5080", "localhost:9"));
            string output;
            try
            {
                output = Run("ab\n3\n1\n\n");
            }
            finally
            {
                // Restored in finally so later tests reach the stub even if Run throws.
                File.WriteAllText(config, settings);
            }

            Assert.Contains("查找完毕", output);
            // Unanswered names get no folder, so a rerun looks them up again.
            Assert.Empty(Names("cz"));
            Assert.Empty(Names("bcz"));
        }

        [Fact]
        public void ScanAllSuffixes()
        {
            Run("ab\n3\n0\n\n");

            // 72 names for each of the 9 suffixes in the stub's price table gives 648.
            Assert.Equal(648, Names("cz").Length + Names("bcz").Length);
            Assert.Contains("0ab.net", Names("cz"));
            Assert.Contains("xab.net", Names("bcz"));
            Assert.Contains("zab.net.cn", Names("cz"));
        }

        [Fact]
        public void ScanTypedSuffix()
        {
            string output = Run("ab\n3\n10\n.top\n\n");

            Assert.Contains("0ab.top可以注册,第一年价格：9", output);
            Assert.Equal(72, Names("cz").Count(n => n.EndsWith(".top")));
        }

        [Fact]
        public void UnknownTypedSuffixIsAnsweredDomainError()
        {
            string output = Run("ab\n3\n10\n.foo\n\n");

            // The stub has no price for .foo and answers with an error, which the program shows as
            // 域名错误.
            Assert.Contains("域名错误", output);
            Assert.Empty(Names("cz"));
            Assert.Empty(Names("bcz"));
        }

        [Fact]
        public void RerunSkipsNamesAlreadyAnswered()
        {
            Directory.CreateDirectory(Path.Combine(folder, "bcz", "0ab.com"));
            Directory.CreateDirectory(Path.Combine(folder, "cz", "abc.com"));

            string output = Run("ab\n3\n1\n\n");

            Assert.DoesNotContain("0ab.com", output);
            Assert.DoesNotContain("abc.com", output);
            Assert.DoesNotContain("0ab.com", Names("cz"));
            Assert.DoesNotContain("abc.com", Names("bcz"));
            // The two folders made beforehand still count, so the program made the other 70 and
            // skipped these two.
            Assert.Equal(72, Names("cz").Length + Names("bcz").Length);
        }

        [Fact]
        public void WrongMenuChoiceIsAnsweredRetry()
        {
            // Only 0 to 10 are accepted; no further input follows 11.
            string output = Run("ab\n3\n11\n");

            Assert.Contains("错误，请重试", output);
            Assert.False(Directory.Exists(Path.Combine(folder, "cz")));
        }
    }
}
