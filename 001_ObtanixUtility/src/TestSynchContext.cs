/*
 * Test synchronization context whose Post runs the callback immediately on the calling thread,
 * installing itself as current during the call and then restoring the previous context.
 */
using System.Threading;

namespace Obtanix.Utility
{
    public class TestSynchContext : SynchronizationContext
    {
        public override void Post(SendOrPostCallback callback, object state)
        {
            SynchronizationContext currentContext = Current;

            SetSynchronizationContext(this);
            callback(state);
            SetSynchronizationContext(currentContext);
        }
    }
}
