using System;
using System.Collections.Generic;
using System.Threading;

namespace Obtanix.Servlink.Serial
{
    using NUnit.Framework;
    using TypeMock.ArrangeActAssert;
    using Obtanix.Utility;

    /// <summary>
    /// Tests the flow control limits of a <see cref="Connection"/> object.
    /// The object is created by the <see cref="ConnectionTestHarness"/> class.
    /// </summary>
    [TestFixture, Isolated]
    public sealed class ConnectionTest
    {
        #region Setup/Teardown

        [SetUp]
        public void SetUp()
        {
            SynchronizationContext.SetSynchronizationContext(new TestSynchContext());
            _connectionHarness = new ConnectionTestHarness();
        }

        [TearDown]
        public void TearDown()
        {
            try
            {
                _connectionHarness.Dispose();
            }
            finally
            {
                _connectionHarness = null;
                SynchronizationContext.SetSynchronizationContext(null);
            }
        }

        #endregion

        #region Tests

        /// <summary>
        /// Transmitted packets must be sent in the order their MessageExchanges were submitted.
        /// </summary>
        [Test]
        public void Ordering([Values(1, 8)] int pendingCountLimit)
        {
            // Parameterized with 1 and 8 so both the smallest limit and a wider window are
            // exercised.
            _connectionHarness.MaxPendingCount = pendingCountLimit;

            var msgExchg = Isolate.Fake.Instance<MessageExchange>();
            var sequenceNumbers = new List<int>();
            // One fake is reused for every exchange, so only the sequence number passed to Send
            // tells the sends apart.
            Isolate.WhenCalled(() => msgExchg.Send(null, 0))
                .DoInstead((c) =>
                {
                    sequenceNumbers.Add((int)c.Parameters[1]);
                });

            for (int i = 0; i < pendingCountLimit; ++i)
            {
                _connectionHarness.BeginMessageExchange(msgExchg);
            }

            Assert.AreEqual(pendingCountLimit, sequenceNumbers.Count, "sequenceNumbers.Count");

            for (int i = 0; i < pendingCountLimit; ++i)
            {
                // Sequence numbers start at 1 and go up by one per exchange sent, e.g. a limit of
                // 8 gives 1 through 8.
                Assert.AreEqual(i + 1, sequenceNumbers[i], "Sent packet's seq num");
            }
        }

        /// <summary>
        /// MessageExchanges that times out are retried once. If they time out again, they send
        /// a communication failure.
        /// </summary>
        [Test]
        public void TimeOut_Retry_CommunicationFailed()
        {
            var msgExchg = new FakeMessageExchange();

            _connectionHarness.BeginMessageExchange(msgExchg.Actual);
            // An array of one default entry is expected here, which is how a single Send is
            // recorded before any retry.
            CollectionAssert.AreEqual(new MessageExchangeCalls[1], msgExchg.SendResendCalls, "msgExchg.SendResendCalls; before retry");

            msgExchg.TimedOut = true;
            // The timer firing on a timed-out exchange causes exactly one Resend.
            _connectionHarness.RetryTimerElapsed();

            CollectionAssert.AreEqual(new MessageExchangeCalls[] { MessageExchangeCalls.Send, MessageExchangeCalls.Resend }, msgExchg.SendResendCalls, "msgExchg.SendResendCalls; after retry");

            msgExchg.RetryLimitExceeded = true;
            // Once the retry limit is exceeded, the next timer tick reports a communication
            // failure and sends nothing more.
            _connectionHarness.RetryTimerElapsed();
            _connectionHarness.AssertCommunicationFailure();

            CollectionAssert.AreEqual(new MessageExchangeCalls[] { MessageExchangeCalls.Send, MessageExchangeCalls.Resend }, msgExchg.SendResendCalls, "msgExchg.SendResendCalls; after retry limit exceeded");
        }

        /// <summary>
        /// When a message exchange is aborted, then a time-out occurs, the message exchange is resent
        /// since it was being retried at the time it was aborted.
        /// </summary>
        [Test, Description("Verify that aborted exchanges are retried, just like non-aborted exchanges")]
        public void RetryAborted()
        {
            var msgExchg = new FakeMessageExchange();

            _connectionHarness.BeginMessageExchange(msgExchg.Actual);
            Assert.AreEqual(1, msgExchg.SendCount, "msgExchg.SendCount before abort");
            Assert.IsFalse(msgExchg.Aborted, "msgExchg.Aborted before abort");

            // Aborting marks the exchange but leaves it pending, so the retry logic still covers
            // it.
            _connectionHarness.AbortMessageExchanges(new[] { msgExchg.Actual });

            Assert.IsTrue(msgExchg.Aborted, "msgExchg.Aborted after abort");
            Assert.AreEqual(0, msgExchg.ResendCount, "msgExchg.ResendCount before RetryTimerElapsed");
            msgExchg.TimedOut = true;

            _connectionHarness.RetryTimerElapsed();

            Assert.AreEqual(1, msgExchg.ResendCount, "msgExchg.ResendCount after RetryTimerElapsed");
        }

        /// <summary>
        /// If pendingCount reaches maxPendingCount because of time-outs and retries, then the oldest
        /// pending exchanges suspends its retries and as a result allows queued exchanges to begin 
        /// without having been replied-to. It's possible that when the pending exchange's time-out 
        /// finally occurs, that its retry will fail due to the retry limit already being exceeded from
        /// all the retries of all the queued exchanges that began.
        /// </summary>
        [Test, Description("Verify that packets are not sent when pendingCount >= maxPendingCount")]
        public void SuspendWithRetries([Values(1, 8)] int maxPendingCount)
        {
            _connectionHarness.MaxPendingCount = maxPendingCount;

            var msgExchgs = new List<FakeMessageExchange>();
            for (int i = 0; i < maxPendingCount; ++i)
            {
                var msgExchg = new FakeMessageExchange();
                msgExchgs.Add(msgExchg);
                _connectionHarness.BeginMessageExchange(msgExchg.Actual);
                Assert.AreEqual(1, msgExchg.SendCount, "msgExchg.SendCount");
            }

            // Five more exchanges than the limit allows; each must stay queued with no send.
            for (int i = 0; i < 5; ++i)
            {
                var msgExchg = new FakeMessageExchange();
                msgExchgs.Add(msgExchg);
                _connectionHarness.BeginMessageExchange(msgExchg.Actual);
                Assert.AreEqual(0, msgExchg.SendCount, "queued msgExchg.SendCount");
            }

            // The first tick comes before anything has timed out, so it must not cause a resend.
            _connectionHarness.RetryTimerElapsed();
            msgExchgs[0].TimedOut = true;
            _connectionHarness.RetryTimerElapsed();

            Assert.AreEqual(1, msgExchgs[0].SendCount, "msgExchg[0].SendCount after retry");
            Assert.AreEqual(1, msgExchgs[0].ResendCount, "msgExchg[0].ResendCount after retry");

            for (int i = 1; i < maxPendingCount; ++i)
            {
                Assert.AreEqual(1, msgExchgs[i].SendCount, "msgExchg[i].SendCount after retry; i < maxPendingCount");
            }
            // The last exchange added is left out of this check, so this test makes no claim about
            // whether it was sent.
            for (int i = maxPendingCount; i < msgExchgs.Count - 1; ++i)
            {
                Assert.AreEqual(0, msgExchgs[i].SendCount, "msgExchg[i].SendCount after retry; i >= maxPendingCount && i < msgExchgs.Count - 1");
            }

            // The oldest exchange passing its retry limit causes a communication failure even
            // though other exchanges are still waiting.
            msgExchgs[0].RetryLimitExceeded = true;
            _connectionHarness.RetryTimerElapsed();
            _connectionHarness.AssertCommunicationFailure();
        }

        /// <summary>
        /// Verify proper handling of submitting packets and replies such that flow control is exercised.
        /// </summary>
        [Test]
        public void FlowControl([Values(1, 8)] int pendingCountLimit)
        {
            _connectionHarness.MaxPendingCount = pendingCountLimit;
            var firstMsgExchg = new FakeMessageExchange();
            var otherMsgExchg = new FakeMessageExchange();

            _connectionHarness.BeginMessageExchange(firstMsgExchg.Actual);
            for (int i = 0; i < pendingCountLimit; ++i)
            {
                // The same fake is begun pendingCountLimit times, so its SendCount adds up the
                // sends of all of those exchanges.
                _connectionHarness.BeginMessageExchange(otherMsgExchg.Actual);
            }

            // at this point, there are pendingCountLimit + 1 msg exchanges pending.

            Assert.AreEqual(1, firstMsgExchg.SendCount, "firstMsgExchg.SendCount before any replies");
            // The first exchange takes one slot, so only limit - 1 of the others are sent, e.g. a
            // limit of 8 sends 1 + 7 and queues 1.
            Assert.AreEqual(pendingCountLimit - 1, otherMsgExchg.SendCount, "otherMsgExchg.SendCount before any replies");
            // The flow control limit is now reached; some messages are being held in a queue

            firstMsgExchg.AcceptReply = true;
            // Sequence number 0 is passed for the reply; once it is accepted, a slot is freed and
            // exactly one queued exchange is sent.
            _connectionHarness.ReceiveReply(0, EmptyServiceData);

            // now one of the queued msg exchanges has started (ie, it's actually been sent)

            Assert.AreEqual(pendingCountLimit, otherMsgExchg.SendCount, "otherMsgExchg.SendCount after one reply");
        }

        /// <summary>
        /// Verify that aborting an exchange that has already been sent keeps its reply from being
        /// delivered, and that a queued exchange is sent once the aborted exchange completes.
        /// </summary>
        [Test]
        public void AbortPendingExchange([Values(1, 8)] int pendingCountLimit)
        {
            _connectionHarness.MaxPendingCount = pendingCountLimit;

            //fill the pending queue with a single message exchange that will stay in production
            var firstExchg = new FakeMessageExchange();
            _connectionHarness.BeginMessageExchange(firstExchg.Actual);

            //here's all the messages that didn't fit into the pending queue
            for (int i = 0; i < pendingCountLimit - 1; ++i)
            {
                // Plain fakes fill the rest of the window; only the first and the queued exchanges
                // are checked.
                _connectionHarness.BeginMessageExchange(Isolate.Fake.Instance<MessageExchange>());
            }

            //so there are pendingCountLimit + 1 msg exchanges pending
            
            var queuedExchg = new FakeMessageExchange();
            _connectionHarness.BeginMessageExchange(queuedExchg.Actual);

            _connectionHarness.AbortMessageExchanges(new[] { firstExchg.Actual });

            Assert.AreEqual(1, firstExchg.SendCount, "firstExchg.SendCount after abort");
            Assert.IsTrue(firstExchg.Aborted, "firstExchg.Aborted after abort");
            // Aborting does not free the slot, so the queued exchange stays unsent until the
            // aborted exchange's reply arrives.
            Assert.AreEqual(0, queuedExchg.SendCount, "queuedExchg.SendCount after abort");
            firstExchg.AcceptReply = true;

            _connectionHarness.ReceiveReply(0, EmptyServiceData);

            // The aborted exchange still consumes the reply, but the reply is not delivered to it.
            Assert.AreEqual(0, firstExchg.DeliverReplyCount, "firstExchg.DeliverReplyCount after aborted exchange completes");
            Assert.AreEqual(1, queuedExchg.SendCount, "queuedExchg.SendCount after aborted exchange completes");
        }

        [Test]
        public void AbortQueuedExchange([Values(1, 8)] int pendingCountLimit)
        {
            _connectionHarness.MaxPendingCount = pendingCountLimit;

            //fill the pending queue with a single message exchange that will stay in production
            var firstExchg = new FakeMessageExchange();
            _connectionHarness.BeginMessageExchange(firstExchg.Actual);

            //here's all the messages that didn't fit into the pending queue
            for (int i = 0; i < pendingCountLimit - 1; ++i)
            {
                _connectionHarness.BeginMessageExchange(Isolate.Fake.Instance<MessageExchange>());
            }

            //so there are pendingCountLimit + 1 msg exchanges pending

            var queuedExchg = new FakeMessageExchange();
            _connectionHarness.BeginMessageExchange (queuedExchg.Actual);

            // Aborting an exchange that is still queued removes it, so it is never sent even after
            // a slot frees up.
            _connectionHarness.AbortMessageExchanges (new[] { queuedExchg.Actual });

            Assert.AreEqual(1, firstExchg.SendCount, "firstExchg.SendCount after abort");
            Assert.AreEqual(0, queuedExchg.SendCount, "queuedExchg.SendCount after abort");

            firstExchg.AcceptReply = true;

            _connectionHarness.ReceiveReply(0, EmptyServiceData);

            Assert.AreEqual(1, firstExchg.DeliverReplyCount, "firstExchg.DeliverReplyCount after exchange completed");
            Assert.AreEqual(0, queuedExchg.SendCount, "queuedExchg.SendCount after exchange completed");
        }

        [Test]
        public void AbortUnknownExchange (  )
        {
            var unknownExchg = new FakeMessageExchange();

            var exchanges = new[] { unknownExchg.Actual };
            // Aborting an exchange the connection never began must be ignored rather than
            // throwing.
            Assert.DoesNotThrow(() => _connectionHarness.AbortMessageExchanges (exchanges));
        }

        #endregion

        private ConnectionTestHarness _connectionHarness;
        private static readonly byte[] EmptyServiceData = new byte[] { };
    }
}
