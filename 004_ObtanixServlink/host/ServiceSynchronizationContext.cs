using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;

namespace Obtanix.Servlink.Serial
{
    /// <summary>
    /// One thread that runs posted work in order, so the service, its sessions and their timers
    /// all run one at a time on it (WCF under Mono gives the service no context of its own).
    /// </summary>
    public sealed class ServiceSynchronizationContext : SynchronizationContext, IDisposable
    {
        public ServiceSynchronizationContext()
        {
            _thread = new Thread(Run) { IsBackground = true, Name = "Servlink service" };
            _thread.Start();
        }

        public override void Post(SendOrPostCallback callback, object state)
        {
            // Timers and port threads may still post while the context shuts down.
            if (!_work.IsAddingCompleted)
                _work.Add(() => callback(state));
        }

        public override void Send(SendOrPostCallback callback, object state)
        {
            if (Thread.CurrentThread == _thread)
            {
                callback(state);
                return;
            }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                _work.Add(() =>
                {
                    try { callback(state); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null)
                throw error;
        }

        public void Dispose()
        {
            _work.CompleteAdding();
        }

        void Run()
        {
            SetSynchronizationContext(this);
            foreach (var work in _work.GetConsumingEnumerable())
            {
                try
                {
                    work();
                }
                catch (Exception e)
                {
                    Trace.WriteLine(e, "Servlink service");
                }
            }
        }

        readonly BlockingCollection<Action> _work = new BlockingCollection<Action>();
        readonly Thread _thread;
    }
}
