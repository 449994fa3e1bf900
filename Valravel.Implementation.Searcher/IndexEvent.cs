using System;

namespace Valravel.Implementation.Searcher {
    public class IndexEvent {
        //声明一个发生在采集前需要触发事件的行为,里面的动作需要采集的词作为参数传进去
        public Action<object, string> Actions;

        //定义一个 采样事件 ,以实现采集词前需要触发其他事件的目的
        public event SampleEventHandler SampleEvent;

        public delegate void SampleEventHandler(object sender, string e);

        //激发采样事件
        public virtual void RaiseSampleEvent(string word) {
            // With no subscribers SampleEvent is null, so raising it without this check would
            // throw; the sender passed on is this IndexEvent. Each subscriber is called on its own,
            // so one that throws has its message printed and the others still answer.
            if(SampleEvent != null)
                foreach(SampleEventHandler handler in SampleEvent.GetInvocationList()) {
                    try {
                        handler(this, word);
                    } catch(Exception ex) {
                        Console.WriteLine(ex.Message);
                    }
                }
        }
    }
}
