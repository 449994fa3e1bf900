using System;

using Valravel.Implementation.Searcher;

namespace Valravel.Searcher.BaiduSearcher
{
    public class BaiduSearcher
    {
        public BaiduSearcher(IndexEvent e)
        {
            // Each SampleEvent raised by e will now run e_SampleEvent on this instance.
            e.SampleEvent += new IndexEvent.SampleEventHandler(e_SampleEvent);
        }

        void e_SampleEvent(object sender, string e)
        {
            //搜索结果数
            string result = CodeAnalyzer.Analyzer("http://www.baidu.com/s?wd={0}", e, @"相关网页约([\d,]*)篇，", "gb2312");

            // Requires an IndexEvent sender; any other sender throws InvalidCastException.
            IndexEvent index = (IndexEvent)sender;
            // Actions may be unset, so it is only invoked when present.
            if (null != index.Actions)
            {
                index.Actions(this, result);
            }

            Console.WriteLine("Baidu Searched result count:" + result);
        }


    }
}
