/*
 * Stands in for a System.Timers.Timer: the next Timer constructed is swapped for a TypeMock fake,
 * the handler attached to its Elapsed event is captured, and Elapsed() invokes that handler so a
 * test can fire the timer on demand.
 */
using System.Timers;
using TypeMock;
using TypeMock.ArrangeActAssert;

namespace Obtanix.Servlink.Serial
{
    internal class FakeTimer
    {
        private readonly Timer _timer;
        private ElapsedEventHandler _elapsed;
        public FakeTimer()
        {
            _timer = Isolate.Fake.Instance<Timer>();
            Isolate.WhenCalled(()=>_timer.Elapsed += null).DoInstead(Elapsed_Add);
            ReplaceNextInstance();
        }

        public void Elapsed()
        {
            // Passes a null sender and null args, and throws NullReferenceException if no handler
            // has been attached yet.
            _elapsed.Invoke(null, null);
        }


        private void ReplaceNextInstance()
        {
            Isolate.Swap.NextInstance<Timer>().With(_timer);
        }

        private void Elapsed_Add(MethodCallContext call)
        {
            // Only the most recently attached handler is kept.
            _elapsed = (ElapsedEventHandler) call.Parameters[0];
        }

    }
}
