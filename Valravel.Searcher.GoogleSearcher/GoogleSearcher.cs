/*
 * Subscribes to an IndexEvent's SampleEvent, hands each search term with a search URL template,
 * pattern and encoding to CodeAnalyzer.Analyzer, then returns the resulting text through the
 * sender's Actions delegate and prints it.
 */
using System;
using Valravel.Implementation.Searcher;

namespace Valravel.Searcher.GoogleSearcher
{
    // 实现Google Searcher
    public class GoogleSearcher
    {
        /// <summary>
        /// 构造函数，注册事件
        /// </summary>
        /// <param name="e"></param>
        public GoogleSearcher(IndexEvent e) 
        {
            // 注册事件
            e.SampleEvent += e_SampleEvent;
        }

        /// <summary>
        /// 事件，来自IndexEvent事件：SampleEvent
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void e_SampleEvent(object sender, string e)
        {
            // The pattern's group captures digits and commas only.
            string strBackData = CodeAnalyzer.Analyzer(@"http://www.google.cn/search?hl=zh-CN&source=hp&q={0}&aq=f&aqi=g10&aql=&oq=", e,
                "获得约 <b>([\\d,]*)</b> 条结果", "gb2312");
            // The cast throws InvalidCastException if SampleEvent's sender isn't an IndexEvent.
            IndexEvent index = (IndexEvent)sender;
            // Nothing is passed back when Actions has no handlers.
            index.Actions?.Invoke(this, strBackData);
            Console.WriteLine("Google searched result count:" + strBackData);
        }
    }
}
