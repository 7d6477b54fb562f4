/*
 * A channel builder yields, through one of two callbacks, either a channel or the exception that
 * prevented it, and can be aborted; a channel then reports incoming data and diagnostics as events
 * and writes through its Output stream.
 */
using System;
using System.IO;

namespace Obtanix.Servlink.Serial {
  internal interface IChannelBuilder : IDisposable {
    void CreateChannel(Action<IChannel> created, Action<Exception> failed);
    void Abort();
    string ChannelName { get; }
  }

  public interface IChannel {
    event Action<int> DataAvailable;
    event Action<string> DiagnosticEventOccurred;
    Stream Output { get; }
    void Close();
    void AbortPendingIo();
  }
}
