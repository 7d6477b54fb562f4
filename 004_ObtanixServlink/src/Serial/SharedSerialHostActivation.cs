/*
 * Makes sure the separate SharedSerialHost process is running and opens a client proxy to its
 * service, either blocking or on a worker task. ActivateHost loops: it starts the host if none is
 * found, creates a proxy with a short open timeout, and after a failed open aborts it, sleeps, and
 * retries with a growing timeout until 30 seconds have passed, when it gives up and returns null.
 * The async path marshals that result through the synchronizing object, when one is given, before
 * calling the success or failure delegate. One activation object launches the host at most once.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace Obtanix.Servlink.Serial {
  public class SharedSerialHostActivation : IDisposable {
    public static void ActivateHostAsync(ISynchronizeInvoke synchronizingObject,
      Action<SharedSerialClient> hostActivated, Action hostActivationFailed)
    {
      var activation = new SharedSerialHostActivation(synchronizingObject, hostActivated, hostActivationFailed);
      activation.ActivateHostAsync();
    }

    public static SharedSerialClient ActivateHostSync(ISynchronizeInvoke synchronizingObject)
    {
      var activation = new SharedSerialHostActivation(synchronizingObject);
      return activation.ActivateHost();
    }

    private SharedSerialHostActivation(ISynchronizeInvoke synchronizingObject)
    {
      _synchronizingObject = synchronizingObject;
    }

    private SharedSerialHostActivation(ISynchronizeInvoke synchronizingObject,
      Action<SharedSerialClient> hostActivated, Action hostActivationFailed)
      : this(synchronizingObject)
    {
      _hostActivated = hostActivated;
      _hostActivationFailed = hostActivationFailed;
    }
    
    public void Dispose()
    { }

    private void ActivateHostAsync()
    {
      // Activation runs off the calling thread; its result, or null on failure, is handed to
      // ActivationCallback.
      Task.Run(() => ActivationCallback(ActivateHost(), _synchronizingObject));
    }

    private void ActivationCallback(SharedSerialClient client, ISynchronizeInvoke synchronizingObject)
    {
      // With a synchronizer, the method reposts itself to that object's thread with a null
      // synchronizer, so the second pass calls the user's delegate on that thread.
      if (synchronizingObject != null) {
        synchronizingObject.BeginInvoke(new Action<SharedSerialClient, ISynchronizeInvoke>(ActivationCallback),
          new object[] { client, null });
        return;
      }

      if (client != null) {
        _hostActivated(client);
      }
      else {
        _hostActivationFailed();
      }
    }

    private SharedSerialClient ActivateHost()
    {
      try {
        SharedSerialClient client = null;
        var openTimeout = TimeSpan.FromMilliseconds(200);
        // The first open timeout is 200 ms, and the whole attempt is bounded by MaxWaitTime from
        // this moment.
        var openLimit = DateTime.Now + MaxWaitTime;
        // Repeats until a proxy reports Opened; each failed open either throws past the limit or
        // sleeps and retries.
        do {
          EnsureHostIsRunning();
          client = SharedSerialClient.Create(_synchronizingObject, openTimeout);
          try {
            client.Open();
          }
          catch (Exception e) {
            // A proxy that failed to open cannot be reused, so a new one is created on the next
            // pass. Under Mono, aborting a proxy that never connected throws again; it is dropped.
            try {
              client.Abort();
            }
            catch (Exception) { }
            // Past the limit, the error is wrapped and thrown, and the outer catch turns it into a
            // null result.
            if (DateTime.Now > openLimit) {
              throw new Exception("Failed to open serial service proxy: " + e.Message);
            }
            Thread.Sleep(openTimeout);
            openTimeout = NextOpenTimeout(openTimeout);
          }

        } while (client.State != CommunicationState.Opened);
        return client;
      }
      catch (Exception e) {
        Trace.WriteLine(e);
        return null;
      }
    }

    private void EnsureHostIsRunning()
    {
      // _hostStarted keeps one activation from launching the host again while the new process is
      // still starting up.
      if (!_hostStarted && !HostIsRunning()) {
        StartHost();
        _hostStarted = true;
      }
    }

    private static bool HostIsRunning()
    {
      var hostProcesses = Process.GetProcessesByName("SharedSerialHost");
      // Falls back to the .vshost process name when no live SharedSerialHost is found; only the
      // first process of each name is checked.
      if (hostProcesses.Length == 0 || hostProcesses[0].HasExited) {
        hostProcesses = Process.GetProcessesByName("SharedSerialHost.vshost");
      }
      // && binds tighter than ||, so the Mono check runs only when neither name gives a live
      // process.
      return hostProcesses.Length != 0 && !hostProcesses[0].HasExited || MonoHostIsRunning();
    }

    /// <summary>
    /// Under Mono the host's process is the runtime's, so the host is the process whose command
    /// line names the host program and whose port setting (8731 when unset) is this one's.
    /// </summary>
    private static bool MonoHostIsRunning()
    {
      const string portSetting = EndpointConfiguration.PortSetting + "=";
      // The expected environment entry is the setting name, '=', then the port of the configured
      // service address.
      var port = portSetting + new Uri(EndpointConfiguration.AddressString).Port;
      // Without /proc there is nothing to scan, so the result is false.
      foreach (var process in Directory.Exists("/proc") ? Process.GetProcesses() : new Process[0]) {
        // A process that exits or can't be read during the scan is skipped by the catches below.
        try {
          // cmdline and environ hold NUL-separated entries; a process without the port setting
          // counts as using the default port, so it matches only when this address uses that
          // default.
          if (File.ReadAllText("/proc/" + process.Id + "/cmdline").Split('\0').Any(a => Path.GetFileName(a) == HostProgramName)
            && (File.ReadAllText("/proc/" + process.Id + "/environ").Split('\0').FirstOrDefault(v => v.StartsWith(portSetting)) ?? portSetting + EndpointConfiguration.DefaultPort) == port) {
            return true;
          }
        }
        catch (IOException) { }
        catch (UnauthorizedAccessException) { }
      }
      return false;
    }

    private static void StartHost()
    {
      // The host program is built beside this assembly.
      var hostPath = Path.Combine(Path.GetDirectoryName(typeof(SharedSerialHostActivation).Assembly.Location), HostProgramName);
      // A missing host program fails activation: the exception reaches ActivateHost's catch, which
      // returns null.
      if (!File.Exists(hostPath)) {
        throw new Exception(hostPath + " doesn't exist.");
      }
      Trace.WriteLine("Starting " + hostPath, "Servlink Serial Host Activation");
      // The host runs under the mono runtime, with its path quoted so spaces survive;
      // Process.Start runs on a task, so this method returns at once.
      Task.Run(() => Process.Start(new ProcessStartInfo("mono", "\"" + hostPath + "\"") { UseShellExecute = false }));
    }

    private static TimeSpan NextOpenTimeout(TimeSpan openTimeout)
    {
      // Each timeout grows by half and is capped at a quarter of MaxWaitTime: 200, 300, 450, 675,
      // about 1013 ms and so on, never above 7500 ms.
      var nextOpenTimeoutTotalMilliseconds = Math.Min(openTimeout.TotalMilliseconds * 1.5,
        MaxWaitTime.TotalMilliseconds/4);
      return TimeSpan.FromMilliseconds(nextOpenTimeoutTotalMilliseconds);
    }

    private readonly Action<SharedSerialClient> _hostActivated;
    private readonly Action _hostActivationFailed;
    private readonly ISynchronizeInvoke _synchronizingObject;
    /// <summary>
    /// Once set, later passes skip both the running check and the start.
    /// </summary>
    private bool _hostStarted;

    private static readonly TimeSpan MaxWaitTime = TimeSpan.FromSeconds(30);
    private const string HostProgramName = "SharedSerialHost.exe";
  }
}
