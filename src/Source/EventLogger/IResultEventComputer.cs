namespace Source.EventLogger
{
    /// <summary>Logs an analytics event for one figure of a finished run.</summary>
    public interface IResultEventComputer
    {
        void LogEvent(int value);
    }

    /// <summary>Logs one event whose name says which range the value falls in.</summary>
    public abstract class RangeEventComputer : IResultEventComputer
    {
        private readonly string eventName;
        private readonly string unit;
        private readonly int[] bounds;

        protected RangeEventComputer(string eventName, string unit, params int[] bounds)
        {
            this.eventName = eventName;
            this.unit = unit;
            this.bounds = bounds;
        }

        public void LogEvent(int value)
        {
            int lower = 0;
            foreach (int upper in bounds)
            {
                if (value < upper)
                {
                    TSPlugin.Instance.LogEvent(eventName + "-" + lower + "-" + upper + unit, false);
                    return;
                }
                lower = upper;
            }
            TSPlugin.Instance.LogEvent(eventName + "-" + lower + unit + "-plus", false);
        }
    }

    public class TimeEventComputer : RangeEventComputer
    {
        public TimeEventComputer() : base("run-time", "s", 30, 60, 120, 300)
        {
        }
    }

    public class DistanceEventComputer : RangeEventComputer
    {
        public DistanceEventComputer() : base("run-distance", "m", 500, 1000, 2500, 5000)
        {
        }
    }

    public class CoinEventComputer : RangeEventComputer
    {
        public CoinEventComputer() : base("run-coins", "", 100, 250, 500, 1000)
        {
        }
    }
}
