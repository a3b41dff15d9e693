// 替身：Windows Phone 8 SDK 的 DispatcherTimer；手機等待輸入時，在同一條執行緒上觸發 Tick
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace System.Windows.Threading
{
    public class DispatcherTimer
    {
        internal static readonly List<DispatcherTimer> Running = new List<DispatcherTimer>();
        static readonly Stopwatch clock = Stopwatch.StartNew();
        TimeSpan due;

        public TimeSpan Interval { get; set; }
        public event EventHandler Tick;

        public void Start()
        {
            due = clock.Elapsed + Interval;
            if (!Running.Contains(this))
                Running.Add(this);
        }

        public void Stop()
        {
            Running.Remove(this);
        }

        /// <summary>
        /// 距離下一次 Tick 的時間，沒有執行中的 Timer 時為無限
        /// </summary>
        internal static TimeSpan UntilNext()
        {
            if (Running.Count == 0)
                return Timeout.InfiniteTimeSpan;
            TimeSpan wait = Running.Min(t => t.due) - clock.Elapsed;
            return wait > TimeSpan.Zero ? wait : TimeSpan.Zero;
        }

        /// <summary>
        /// 觸發到期的 Tick
        /// </summary>
        internal static void TickDue()
        {
            // Ticks fire only when Phone calls this while waiting, unlike Windows Phone, where the
            // UI dispatcher raises them whenever it is free.
            foreach (DispatcherTimer timer in Running.ToArray())
            {
                if (timer.due <= clock.Elapsed && Running.Contains(timer))
                {
                    timer.due += timer.Interval;
                    timer.Tick?.Invoke(timer, EventArgs.Empty);
                }
            }
        }
    }
}
