using System.Diagnostics;

namespace Utils.Timers
{
  /// <summary>
  /// Measures the time between a start and later splits with the high resolution Stopwatch
  /// </summary>
  public class TimerHighRes
  {
    Stopwatch stopwatch = new Stopwatch();

    /// <summary>
    /// Starts timing afresh.
    /// </summary>
    public void StpWatchStart()
    {
      stopwatch.Restart();
    }

    /// <summary>
    /// Time since the last StpWatchStart in microseconds; the timing goes on.
    /// </summary>
    public long StpWatchSplit()
    {
      return stopwatch.ElapsedTicks * 1000000 / Stopwatch.Frequency;
    }
  }
}
