/*
 * Times from construction to Dispose, adding elapsed microseconds to PerformanceMonitor's counter
 * under its name.
 */
using System;

class Timer : MicroStopwatch, IDisposable {
    private readonly string name;

    public Timer(string name) {
        this.name = name;
        Start();
    }

    public void Dispose() {
        PerformanceMonitor.IncrementCounter(name, ElapsedMicroseconds);
    }
}
