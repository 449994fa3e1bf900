using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Valravel.Implementation.Searcher;
using Valravel.Searcher.BaiduSearcher;
using Valravel.Searcher.GoogleSearcher;
using Valravel.Searcher.SosoSearcher;
using Xunit;

namespace Valravel.Tests
{
    // One stand-in for all tests: the proxy and Console.Out are process-wide, so this one class runs them in turn.
    public class StandIn : IDisposable
    {
        public readonly int Port;
        readonly TcpListener listener;
        /// <summary>
        /// Temporary folder holding one &lt;host&gt;.txt per engine; Dispose deletes it with its
        /// contents.
        /// </summary>
        readonly string pages = Directory.CreateTempSubdirectory().FullName;

        public StandIn()
        {
            Write("www.baidu.com", 1234, "中文 搜索", "中文");
            Write("www.google.cn", 1001);
            Write("www.soso.com", 1500);
            // Port 0 lets the system pick a free port, and the real one is read back from the
            // listener's endpoint.
            listener = Stubs.SearchEngines.Start(0, pages);
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + Port);
        }

        void Write(string host, int valravelLines, params string[] others)
        {
            // Each of the valravelLines lines matches "valravel" ignoring case and the extra lines
            // don't, so Baidu counts 1234 for "valravel" and 2 for "中文".
            File.WriteAllLines(Path.Combine(pages, host + ".txt"), Enumerable.Repeat("Valravel 的主页", valravelLines).Concat(others));
        }

        public void Dispose()
        {
            listener.Stop();
            Directory.Delete(pages, true);
        }
    }

    public class SearcherTests : IClassFixture<StandIn>
    {
        const string BaiduUri = "http://www.baidu.com/s?wd={0}", BaiduPattern = @"相关网页约([\d,]*)篇，";
        readonly StandIn standIn;

        public SearcherTests(StandIn standIn)
        {
            this.standIn = standIn;
        }

        [Fact]
        public void ProgramPrintsEveryPluginsCount()
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "Valravel.ConsoleApplication.dll")
            {
                WorkingDirectory = AppContext.BaseDirectory,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            start.Environment["http_proxy"] = "http://127.0.0.1:" + standIn.Port;
            using (Process program = Process.Start(start))
            {
                // Closing standard input means any read from it ends at once instead of waiting.
                program.StandardInput.Close();
                string output = program.StandardOutput.ReadToEnd();
                // Output is read to its end first, so the wait only covers the exit, and a hang
                // past 60 seconds fails the test.
                Assert.True(program.WaitForExit(60000));
                // Splitting on \n and trimming \r lets whole-line matches work with either line
                // ending.
                string[] lines = output.Split('\n').Select(line => line.TrimEnd('\r')).ToArray();
                Assert.Contains("Baidu Searched result count:1,234", lines);
                Assert.Contains("Google searched result count:1,001", lines);
                Assert.Contains("Soso searched result count:1,500", lines);
                Assert.Contains("BaiduSearcher:1,234", lines);
                Assert.Contains("GoogleSearcher:1,001", lines);
                Assert.Contains("SosoSearcher:1,500", lines);
            }
        }

        [Theory]
        [InlineData(typeof(BaiduSearcher), "1,234")]
        [InlineData(typeof(GoogleSearcher), "1,001")]
        [InlineData(typeof(SosoSearcher), "1,500")]
        public void SearcherReadsItsEnginesCount(Type searcherType, string count)
        {
            object sender = null;
            string answer = null;
            IndexEvent indexEvent = new IndexEvent();
            indexEvent.Actions = (s, a) => { sender = s; answer = a; };
            object searcher = Activator.CreateInstance(searcherType, new object[] { indexEvent });
            indexEvent.RaiseSampleEvent("valravel");
            // The sender must be the searcher instance itself.
            Assert.Same(searcher, sender);
            Assert.Equal(count, answer);
        }

        [Fact]
        public void AnalyzerEncodesTheWordInGb2312AndMarksNoMatch()
        {
            Assert.Equal("2", CodeAnalyzer.Analyzer(BaiduUri, "中文", BaiduPattern, "gb2312"));
            Assert.Equal("[未分析到]", CodeAnalyzer.Analyzer(BaiduUri, "nowhere", BaiduPattern, "gb2312"));
        }

        [Fact]
        public void EventWorksWithoutActionsOrSubscribersAndPastAFailingOne()
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            // Console output is captured to check what the searchers print, and the finally block
            // restores it even when an assertion fails.
            Console.SetOut(output);
            try
            {
                IndexEvent alone = new IndexEvent();
                bool called = false;
                alone.Actions = (s, a) => called = true;
                alone.RaiseSampleEvent("valravel");
                // With no subscribers, raising the event calls no Actions and prints nothing.
                Assert.False(called);
                Assert.Equal("", output.ToString());

                IndexEvent withoutActions = new IndexEvent();
                new BaiduSearcher(withoutActions);
                new GoogleSearcher(withoutActions);
                new SosoSearcher(withoutActions);
                // Without Actions the searchers still print their count lines, which are checked
                // after the console is restored.
                withoutActions.RaiseSampleEvent("valravel");

                // A subscriber whose site fails: its message is printed and the next one still answers.
                IndexEvent oneFails = new IndexEvent();
                string answer = null;
                oneFails.Actions = (s, a) => answer = a;
                // This handler is added before SosoSearcher subscribes, so it fails before Soso
                // answers.
                oneFails.SampleEvent += (s, w) => throw new WebException("www.google.cn unreachable");
                new SosoSearcher(oneFails);
                oneFails.RaiseSampleEvent("valravel");
                Assert.Equal("1,500", answer);
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("Baidu Searched result count:1,234", output.ToString());
            Assert.Contains("Google searched result count:1,001", output.ToString());
            Assert.Contains("Soso searched result count:1,500", output.ToString());
            Assert.Contains("www.google.cn unreachable", output.ToString());
        }
    }
}
