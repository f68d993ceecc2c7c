/*
 * Helpers for Windows Forms timers: a Tick handler that stops the timer that raised it, and a
 * restart of a timer's countdown.
 */
using System;
using System.Windows.Forms;

namespace Utils
{
  public static class TimerHelper
  {

    public static void DisableTimerTickEvent( Object sender, EventArgs ea )
    {
      Timer timer = sender as Timer;
      if( timer != null )
      {
        timer.Enabled = false;
      }
    }
    public static void RestartTimerAtFullIntervall( Timer timer )
    {
      // Disabling and then enabling again restarts the countdown from the full interval.
      timer.Enabled  = false ;
      timer.Interval = timer.Interval ;
      timer.Enabled  = true ;
    }
  }
}
