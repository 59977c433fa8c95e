/*
 * A Stopwatch that cannot be constructed without a high-resolution counter and that converts raw
 * ticks into whole elapsed microseconds.
 */
using System;
using System.Diagnostics;

public class MicroStopwatch : Stopwatch
{
  readonly double microSecPerTick = 
    1000000D / Frequency;
  
  public MicroStopwatch()
  {
    if (!IsHighResolution)
    {
      throw new Exception("On this system the high-resolution " + 
         "performance counter is not available");
    }
 }
  
  public long ElapsedMicroseconds
  {
    get
    {
      return (long)(ElapsedTicks * microSecPerTick);
    }
  }
}
