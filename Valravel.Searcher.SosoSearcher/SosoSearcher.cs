/*
 * Subscribes to an IndexEvent and, for each sample event, runs CodeAnalyzer.Analyzer on the
 * event's string, then passes the result to the sender's Actions and prints it.
 */
using Valravel.Implementation.Searcher;
using System;

namespace Valravel.Searcher.SosoSearcher
{
    public class SosoSearcher
    {
        public SosoSearcher(IndexEvent e)
        {
            e.SampleEvent += new IndexEvent.SampleEventHandler(e_SampleEvent);
        }

        void e_SampleEvent(object sender, string e)
        {
            var result = CodeAnalyzer.Analyzer("http://www.soso.com/q?pid=s.idx&w={0}", e, "搜索到约([\\d,]*)项结果，用", "gb2312");
            var index = (IndexEvent)sender;
            // Actions may be null; then the result is only printed.
            if (null != index.Actions)
                index.Actions(this, result);
            Console.WriteLine("Soso searched result count:" + result);
        }
    }
}
