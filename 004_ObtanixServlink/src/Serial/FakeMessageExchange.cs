/*
 * Wraps a TypeMock fake of MessageExchange whose members are redirected to settable or recorded
 * state on this class. A test can script timeouts, retry-limit results and whether a reply is
 * accepted, and afterwards inspect the order of Send and Resend calls, the abort flag and the
 * number of reply deliveries. The test hands Actual to the code under test and reads the counters
 * once it has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TypeMock;
using TypeMock.ArrangeActAssert;

namespace Obtanix.Servlink.Serial
{
    internal class FakeMessageExchange
    {
        private byte[] _reply;

        public FakeMessageExchange()
        {
            SendResendCalls = new List<MessageExchangeCalls>();
            
            Actual = Isolate.Fake.Instance<MessageExchange>();
            // TimedOut answers with the TimedOut property, whatever time is passed in.
            Isolate.WhenCalled(() => Actual.TimedOut(DateTime.MinValue)).DoInstead(call => TimedOut);
            Isolate.WhenCalled(() => Actual.RetryLimitExceeded).DoInstead(call => RetryLimitExceeded);
            Isolate.WhenCalled(() => Actual.Send(null, 0)).DoInstead(call => SendResendCalls.Add(MessageExchangeCalls.Send));
            Isolate.WhenCalled(() => Actual.Resend(null)).DoInstead(call => SendResendCalls.Add(MessageExchangeCalls.Resend));
            Isolate.WhenCalled(() => Actual.Abort()).DoInstead(call => Aborted = true);
            Isolate.WhenCalled(() => Actual.Aborted).DoInstead(call => Aborted);
            Isolate.WhenCalled(() => Actual.StoreReply(0, null)).DoInstead(call =>
                                                                               {
                                                                                   // The reply bytes are kept even when AcceptReply is
                                                                                   // false, so IsPending turns false either way.
                                                                                   _reply = (byte[]) call.Parameters[1];
                                                                                   return AcceptReply;
                                                                               });
            // Pending means at least one Send has been recorded and no reply has been stored yet;
            // a Resend on its own does not make the exchange pending.
            Isolate.WhenCalled(() => Actual.IsPending).DoInstead(call => SendCount > 0 && _reply == null);
            Isolate.WhenCalled(() => Actual.DeliverReply()).DoInstead(call => DeliverReplyCount++);
        }

        public List<MessageExchangeCalls> SendResendCalls { get; private set; }

        public int SendCount
        {
            get { return SendResendCalls.Count(call=>call==MessageExchangeCalls.Send ); }
        }

        public int ResendCount
        {
            get { return SendResendCalls.Count(call=>call==MessageExchangeCalls.Resend ); }
        }

        public bool Aborted { get; private set; }

        public MessageExchange Actual { get; private set; }

        public bool AcceptReply { get; set; }

        public int DeliverReplyCount { get; private set; }

        public bool TimedOut { get; set; }

        public bool RetryLimitExceeded { get; set; }
    }
}
