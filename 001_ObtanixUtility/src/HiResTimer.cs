/*
 * Measures repeated intervals with the Windows performance counter and reports the sample count,
 * the longest interval and the average in seconds. Each Start records the counter value and counts
 * a sample. Stop adds the elapsed counts to a running total and updates the maximum. ToString
 * converts counts to seconds using the counter frequency, so the average divides by the number of
 * Start calls.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Obtanix.Utility
{
    public class HiResTimer
    {
        [SuppressUnmanagedCodeSecurity]
        [DllImport("kernel32.dll")]
        private static extern bool QueryPerformanceCounter(out long count);

        [SuppressUnmanagedCodeSecurity]
        [DllImport("kernel32.dll")]
        private static extern bool QueryPerformanceFrequency(out long frequency);

        private long _initialCount;
        private long _accumulatedCounts;
        private long _max;
        private int _sampleCount;
        private string _name;

        public HiResTimer(string name)
        {
            _name = name;
        }

        public void Start()
        {
            QueryPerformanceCounter(out _initialCount);
            _sampleCount++;
        }

        public void Stop()
        {
            // A Stop before any Start is ignored, so nothing is added to the totals.
            if (_sampleCount <= 0)
                return;

            long stop;
            QueryPerformanceCounter(out stop);
            var current = stop - _initialCount;

            _max = Math.Max(_max, current);
            _accumulatedCounts += current;
        }

        public override string ToString()
        {
            if (_sampleCount < 1)
            {
                return _name + " never started";
            }

            long frequency;
            QueryPerformanceFrequency(out frequency);

            // Average counts per sample divided by counts per second; for example, 3,000,000
            // counts over 3 samples at 10,000,000 per second gives 0.1 seconds.
            var seconds = ((double) _accumulatedCounts/_sampleCount)/frequency;

            return _name + "\n" +
                "\tSamples: " + _sampleCount + "\n" +
                "\tMax Seconds: " + ((double) _max / frequency) + "\n" +
                "\tAverage Seconds: " + seconds + "\n";
        }
    }
}
