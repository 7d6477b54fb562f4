/*
 * Tracks one request/reply exchange. Send wraps the request in a packet under a sequence number
 * and sets a reply deadline. Resend and ResendIf rewrite that same packet, StoreReply accepts the
 * first reply whose sequence number matches, and DeliverReply passes it to the completion
 * delegate. Send must come first, because the other calls read the packet it builds.
 */
using System;
using System.Diagnostics;
using System.IO;
using Obtanix.Servlink.Serial.Encoding;

namespace Obtanix.Servlink.Serial
{
    sealed class MessageExchange
    {
        public delegate void CompletedDelegate (ushort exchangeId,byte[] serverMessage,DateTime whenCompleted);

        public MessageExchange (ushort exchangeId,byte[] requestMessage,TimeSpan maxResponseTime
                               ,int maxRetryCount,int priority,CompletedDelegate messagesExchanged)
        {
            _exchangeId = exchangeId;
            _requestMessage = requestMessage;
            _maxResponseTime = maxResponseTime;
            RetriesRemaining = maxRetryCount;
            Priority = priority;
            _completed = messagesExchanged;
        }

        public int Priority { get; private set; }

        public bool IsPending => _outPacket != null && _replyData == null;

        public void Abort ()
        {
            _completed = null;
        }

        public bool Aborted => _completed == null;

        /// <summary>
        /// A negative count turns retry limiting off, so RetryLimitExceeded stays false; a count of
        /// 0 keeps limiting on and makes RetryLimitExceeded true before any resend.
        /// </summary>
        int RetriesRemaining { set {
                _retryLimitingEnabled = value >= 0;
                _retriesRemaining = value;
                }
            }

        public void Send (Stream output,int sequenceNumber)
        {
            _outPacket = Packet.CreateMessage(sequenceNumber,_requestMessage);
            Send(output);
        }

        void Send (Stream output)
        {
            Debug.Assert(_replyData == null);

            try
            {
                _outPacket.WriteTo(output);
                // The deadline counts from the last successful write, so every resend restarts it.
                _timeoutTime = DateTime.Now.Add(_maxResponseTime);
            }
            catch (IOException e)
            {
                throw new IOException(GetType() + ".send( ) failure",e);
            }
        }

        /// <summary>
        /// Returns false when the sequence number belongs to another packet or a reply has already
        /// arrived; unlike Resend, it leaves the retry count unchanged.
        /// </summary>
        public bool ResendIf (int sequenceNumber,Stream output)
        {
            if (!_outPacket.HasSequenceNumber(sequenceNumber) || _replyData != null)
                return false;

            Send(output);
            return true;
        }

        public void Resend (Stream output)
        {
            Send(output);

            // With 3 retries, three calls bring the count to 0 and RetryLimitExceeded turns true;
            // further calls still send but keep the count at 0.
            if (_retriesRemaining > 0)
                _retriesRemaining -= 1;
        }

        public bool TimedOut (DateTime now)
        {
            // True only once now is strictly past the deadline.
            return now.CompareTo(_timeoutTime) > 0;
        }

        public bool RetryLimitExceeded => _retryLimitingEnabled && !(_retriesRemaining > 0);

        public bool StoreReply (int sequenceNumber,byte[] replyData)
        {
            // A second reply for the same sequence number is refused, so the first one wins and
            // its arrival time is kept.
            if (!_outPacket.HasSequenceNumber(sequenceNumber) || _replyData != null)
                return false;

            _completedTime = DateTime.Now;
            _replyData = replyData;
            return true;
        }

        public void DeliverReply ()
        {
            if (_replyData == null)
                return;

            _completed(_exchangeId,_replyData,_completedTime);
        }

        readonly ushort _exchangeId;
        readonly byte[] _requestMessage;
        readonly TimeSpan _maxResponseTime;

        CompletedDelegate _completed;
        DateTime _timeoutTime;
        bool _retryLimitingEnabled;
        int _retriesRemaining;

        byte[] _replyData;
        Packet _outPacket;
        DateTime _completedTime;
    }
}
