// Stand-in for the servers of the three search engines (www.baidu.com, www.google.cn, www.soso.com),
// which can't be reached here. It answers on 127.0.0.1 as an HTTP proxy does: the searchers' requests
// keep their full URLs and reach it through http_proxy. The count in a page is the number of lines of
// <pages folder>/<host>.txt that hold the word, ignoring case.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

namespace Stubs
{
    public static class SearchEngines
    {
        // host: the query parameter that holds the word, and the engine's count phrase
        static readonly Dictionary<string, string[]> Engines = new Dictionary<string, string[]>
        {
            { "www.baidu.com", new[] { "wd", "相关网页约{0}篇，" } },
            { "www.google.cn", new[] { "q", "获得约 <b>{0}</b> 条结果" } },
            { "www.soso.com", new[] { "w", "搜索到约{0}项结果，用" } },
        };

        // Not registered process-wide: the searchers' own library must do that for itself.
        static readonly Encoding Gb2312 = CodePagesEncodingProvider.Instance.GetEncoding("gb2312");

        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8118;
            string pages = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "pages");
            Start(port, pages);
            Console.WriteLine("Search engines stand-in on 127.0.0.1:" + port + ", pages: " + pages);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Listens on 127.0.0.1:port and answers on a background thread until the listener is stopped.
        /// </summary>
        public static TcpListener Start(int port, string pages)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Thread thread = new Thread(() =>
            {
                while (true)
                {
                    TcpClient client;
                    try
                    {
                        client = listener.AcceptTcpClient();
                    }
                    catch (SocketException)
                    {
                        return; // the listener was stopped
                    }
                    using (client)
                    {
                        try
                        {
                            Answer(client.GetStream(), pages);
                        }
                        catch (IOException)
                        {
                        }
                    }
                }
            });
            thread.IsBackground = true;
            thread.Start();
            return listener;
        }

        static void Answer(NetworkStream stream, string pages)
        {
            StreamReader reader = new StreamReader(stream, Encoding.ASCII);
            // GET http://host/path?query HTTP/1.1, then the headers up to an empty line
            Uri uri = new Uri(reader.ReadLine().Split(' ')[1]);
            while (!string.IsNullOrEmpty(reader.ReadLine()))
            {
            }
            string status = "404 Not Found", body = "";
            string[] engine;
            if (Engines.TryGetValue(uri.Host, out engine))
            {
                string word = HttpUtility.ParseQueryString(uri.Query, Gb2312)[engine[0]] ?? "";
                int count = File.ReadLines(Path.Combine(pages, uri.Host + ".txt"))
                    .Count(line => line.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0);
                status = "200 OK";
                body = "<html><body>" + (count > 0
                    ? string.Format(engine[1], count.ToString("N0", CultureInfo.InvariantCulture))
                    : "没有找到与“" + HttpUtility.HtmlEncode(word) + "”相关的结果。") + "</body></html>";
            }
            byte[] content = Gb2312.GetBytes(body);
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: text/html\r\nContent-Length: "
                + content.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(head, 0, head.Length);
            stream.Write(content, 0, content.Length);
        }
    }
}
