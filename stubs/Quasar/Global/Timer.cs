// Stand-in for the engine's timers and pools (Quasar.Global). Times are in milliseconds; the
// engine's frame is a fixed 1/60 s, so runs repeat.
using System.Collections.Generic;

namespace Quasar.Global
{
    public class Timer
    {
        /// <summary>
        /// The game's clock, advanced once a frame by the engine.
        /// </summary>
        public static Timer DefaultTimer { get; internal set; } = new Timer();

        double total;
        long lastInterval;
        bool paused;

        public long TotalTime
        {
            get { return (long)total; }
        }

        public long CurrentTotalTime
        {
            get { return TotalTime; }
        }

        public float TotalTimeSeconds
        {
            get { return (float)(total / 1000.0); }
        }

        /// <summary>
        /// Milliseconds the last Clock added (0 while paused).
        /// </summary>
        public long LastInterval
        {
            get { return lastInterval; }
        }

        public float LastIntervalSeconds
        {
            get { return lastInterval / 1000f; }
        }

        /// <summary>
        /// Advances a running timer by the engine's frame interval.
        /// </summary>
        public void Clock()
        {
            long before = TotalTime;
            if (!paused)
                total += Engine.FrameInterval;
            lastInterval = TotalTime - before;
        }

        public void Pause()
        {
            paused = true;
        }

        public void Resume()
        {
            paused = false;
        }

        public void Reset()
        {
            total = 0;
            lastInterval = 0;
        }

        public long TimeSince(long time)
        {
            return TotalTime - time;
        }
    }

    /// <summary>
    /// One shared pool of reusable objects per type.
    /// </summary>
    public static class Pool<T> where T : new()
    {
        static readonly Stack<T> items = new Stack<T>();
        static int capacity = int.MaxValue;

        public static void SetCapacity(int value)
        {
            capacity = value;
        }

        public static T Fetch()
        {
            return items.Count > 0 ? items.Pop() : new T();
        }

        public static void Insert(T item)
        {
            if (items.Count < capacity)
                items.Push(item);
        }
    }
}

namespace Quasar.GameUtils.Logic
{
    public interface ICreator<T>
    {
        T Create();
    }

    /// <summary>
    /// A pool that makes its objects through a creator: it starts with the given number and
    /// creates more when empty.
    /// </summary>
    public class CustomPool<T>
    {
        readonly Stack<T> items = new Stack<T>();
        readonly ICreator<T> creator;

        public CustomPool(ICreator<T> creator, int initialCount)
        {
            this.creator = creator;
            for (int i = 0; i < initialCount; i++)
                items.Push(creator.Create());
        }

        public T Fetch()
        {
            return items.Count > 0 ? items.Pop() : creator.Create();
        }

        public void Insert(T item)
        {
            items.Push(item);
        }
    }
}
