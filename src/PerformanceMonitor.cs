/*
 * Collects named timing samples in one shared dictionary, locked on itself for every access. The
 * first sample for a name creates its Counter and later samples add to it. Counters returns a new
 * list sorted by name, but its entries are the live Counter objects, so values read from them can
 * change as more samples arrive.
 */
using System;
using System.Collections.Generic;
using System.Linq;

static class PerformanceMonitor
{
  private static readonly Dictionary<string, Counter> counters = new Dictionary<string, Counter>();

  public static List<Counter> Counters
  {
    get
    {
      lock (counters)
      {
        return counters.Values.OrderBy(counter => counter.Name).ToList();
      }
    }
  }

  public static void IncrementCounter(string name, long ms)
  {
    lock (counters)
    {
      Counter counter;

      if (counters.TryGetValue(name, out counter))
      {
        counter.Increment(ms);
      }
      else
      {
        counters.Add(name, new Counter(name, ms));
      }
    }
  }

  public static void Clear()
  {
    lock (counters) { counters.Clear(); }
  }

  public class Counter : IComparable<Counter>
  {
    public Counter(string name, long time)
    {
      Name = name;
      Time = time;
      Last = time;
      Max = time;
      Count = 1;
    }

    public string Name { get; private set; }
    public long Time { get; private set; }
    public long Last { get; private set; }
    public long Max { get; private set; }
    public int Count { get; private set; }
    /// <summary>
    /// Count starts at 1, so this never divides by zero; samples of 10 and 30 give Time 40, Count
    /// 2, Average 20.
    /// </summary>
    public float Average { get { return (float)Time / Count; } }

    public void Increment(long ms)
    {
      Time += ms;
      Last = ms;

      if (ms > Max)
      {
        Max = ms;
      }

      Count++;
    }

    public int CompareTo(Counter other)
    {
      return string.Compare(Name, other.Name, StringComparison.Ordinal);
    }
  }
}
