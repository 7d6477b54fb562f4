using System;
using System.Timers;
using System.ComponentModel;

namespace Obtanix.Utility
{
    /// <summary>
    /// Wrapper on a native thread timer that runs the elapsed action on the main
    /// thread (UI thread).
    /// </summary>
    public class Timer : IDisposable
    {
        /// <summary>
        /// Elapsed on System.Timers.Timer runs on a pool thread unless SynchronizingObject marshals
        /// it.
        /// </summary>
        private System.Timers.Timer _timer;

        private Action _elapsedAction;

        private readonly Action<Exception> _exceptionAction;

        /// <summary>
        /// Starts false, so Enabled reads true before Start is ever called.
        /// </summary>
        private bool _timerStopped;

        /// <summary>
        /// Constructor.  
        /// </summary>
        /// <param name="elapsedAction">action to execute when timer has elapsed</param>
        /// <param name="exceptionAction">action to execute when there is a problem in the elapsed action</param>
        public Timer(Action elapsedAction, Action<Exception> exceptionAction)
        {
            _elapsedAction = elapsedAction;
            _timer = new System.Timers.Timer();
            _timer.Elapsed += TimerElapsed;
            // One-shot: each Start yields at most one elapsed event.
            _timer.AutoReset = false;
            _exceptionAction = exceptionAction;
        }

        /// <summary>
        /// Kill the timer.
        /// </summary>
        public void Dispose()
        {
            if (_timer != null)
            {
                Stop();
                // Unhooked so a queued event cannot reach this object after disposal.
                _timer.Elapsed -= TimerElapsed;
                _timer.Dispose();
                _timer = null;
                // Dispose on an already disposed timer does nothing; other members throw once
                // _timer is null.
                _elapsedAction = null;
            }
        }

        /// <summary>
        /// Test if the timer has been disposed
        /// </summary>
        public bool IsDisposed
        {
            get { return _timer == null; }
        }

        /// <summary>
        /// Indicates if the timer is enabled
        /// </summary>
        public bool Enabled
        {
            get { return !_timerStopped; }
        }

        /// <summary>
        /// The object used to marshal the event handler calls issued when the timer elapsed
        /// event occurs.
        /// </summary>
        public ISynchronizeInvoke SynchronizingObject
        {
            get { return _timer.SynchronizingObject; }
            set { _timer.SynchronizingObject = value; }
        }

        /// <summary>
        /// The number of milliseconds between elapsed events.
        /// </summary>
        public double Interval
        {
            set { _timer.Interval = value; }
        }

        /// <summary>
        /// Start the timer.  Synchronizing object must be set before start
        /// is called.
        /// </summary>
        public void Start()
        {
            // Without a synchronizing object the action would run on a pool thread instead of the
            // UI thread.
            if (_timer.SynchronizingObject == null)
            {
                throw new Exception("Synchronizing object cannot be null");
            }

            _timer.Start();
            _timerStopped = false;
        }

        /// <summary>
        /// Stop the timer
        /// </summary>
        public void Stop()
        {
            _timer.Stop();
            _timerStopped = true;
        }

        private void TimerElapsed(object sender, ElapsedEventArgs e)
        {
            // Drops an event already raised or queued when Stop was called.
            if (_timerStopped)
            {
                return;
            }

            try
            {
                _elapsedAction();
            }
            catch (Exception x)
            {
                if (_exceptionAction == null)
                {
                    // With no exception action the exception is rethrown with its original stack.
                    throw ;
                }

                _exceptionAction(x);
            }
        }
    }
}
