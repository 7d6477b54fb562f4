/*
 * Tests host activation with Typemock isolation: process lookup, file checks, process start,
 * DateTime.Now and the client proxy are faked, so no real host or WCF endpoint takes part. The
 * sync tests drive Open through a delegate that fails a set number of times, and freeze or jump
 * the clock to reach success or the 30-second limit. The async tests step each fake Open from the
 * test thread while activation runs on a worker task, then wait for the success or failure
 * delegate.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using System.Threading;
using NUnit.Framework;
using Typemock.ArrangeActAssert;

namespace Obtanix.Servlink.Serial {
  [TestFixture, Isolated, Timeout(35000)] // Activation test may take awhile - especially after a timeout.
  public class SharedSerialHostActivationTest {
    [Test]
    public void ActivateHostSync_HostProgramDoesNotExist()
    {
      // With no host process found and no host program file, StartHost throws before any proxy is
      // created.
      Isolate.WhenCalled(() => Process.GetProcessesByName(string.Empty)).WillReturn(new Process[0]);
      Isolate.WhenCalled(() => File.Exists(string.Empty)).WillReturn(false);
      Isolate.WhenCalled(() => Process.Start(string.Empty))
        .WillThrow(new FileNotFoundException("Starting a non-existent program"));
      var clientCreateCalled = false;
      Isolate.WhenCalled(() => SharedSerialClient.Create(null, TimeSpan.MinValue)).DoInstead(c => {
        clientCreateCalled = true;
        throw new Exception();
      });

      // A null synchronizer means nothing is marshalled and the result returns directly.
      var activationResult = SharedSerialHostActivation.ActivateHostSync(null);

      Assert.False(clientCreateCalled, "SharedSerialClient.Create called");
      Assert.That(activationResult, Is.Null, @"invalid return value");
    }

    [Test]
    public void ActivateHostSync()
    {
      FakeHostProcess();
      var now = DateTime.Now;
      // The frozen clock never reaches the open limit, so only the fake Open decides when the loop
      // ends.
      Isolate.WhenCalled(() => DateTime.Now).DoInstead(c => now);
      var openCallCount = 0;
      var fakeClient = new FakeClientProxy(state => {
        // Opens 1 and 2 throw, so activation aborts and sleeps 200 then 300 ms; open 3 returns
        // Opened, ending the loop with the same faked client, which Create always returns.
        if (++openCallCount < 3) {
          throw new EndpointNotFoundException();
        }
        return CommunicationState.Opened;
      });

      var result = SharedSerialHostActivation.ActivateHostSync(null);

      Assert.That(result, Is.SameAs(fakeClient.Client), @"Shared serial host not created.");
    }

    [Test]
    public void ActivateHostSync_Timeout()
    {
      FakeHostProcess();
      var now = DateTime.Now;
      Isolate.WhenCalled(() => DateTime.Now).DoInstead(c => now);
      var openCallCount = 0;
      var fakeClient = new FakeClientProxy(state => {
        // From the third Open the clock jumps to DateTime.MaxValue, so that failure passes the
        // open limit and activation returns null.
        if (++openCallCount > 2) {
          now = DateTime.MaxValue;
        }
        throw new EndpointNotFoundException();
      });

      var result = SharedSerialHostActivation.ActivateHostSync(null);

      Assert.That(result, Is.Null, @"activation result.");
    }

    [Test]
    public void ActivateHostAsync()
    {
      // With the clock held at DateTime.MinValue, no failure passes the limit of MinValue plus 30
      // seconds.
      VerifyAsyncActivation(
        () => DateTime.MinValue,
        fakeClient => {
          // The first Open fails, so activation aborts, sleeps and opens again; the second Open
          // succeeds.
          fakeClient.AssertOpening();
          fakeClient.FailOpen();
          fakeClient.AssertOpening();
          fakeClient.FinishOpen();
        },
        (fakeClient, activationResult) => Assert.That(activationResult, Is.SameAs(fakeClient.Client), @"activation result.")
      );
    }

    [Test]
    public void ActivateHostAsync_Fails()
    {
      var now = DateTime.MinValue;
      VerifyAsyncActivation(
        () => now,
        fakeClient => {
          fakeClient.AssertOpening();
          fakeClient.FailOpen();
          fakeClient.AssertOpening();
          // Moving the clock before the second failure makes that failure exceed the limit.
          now = DateTime.MaxValue;
          fakeClient.FailOpen();
        },
        (fakeClient, activationResult) => {
          Assert.IsTrue(fakeClient.AbortCalled, @"client proxy should get aborted");
          Assert.That(activationResult, Is.Null, @"activation result.");
          }
      );
    }

    /// <summary>
    /// Starts async activation with a null synchronizer, so the delegates run on the worker task;
    /// simulate steps the fake Open from the test thread, then the test waits up to 10 s for either
    /// delegate before asserting.
    /// </summary>
    private void VerifyAsyncActivation(Func<DateTime> getNow, 
      Action<FakeClientProxy> simulate, Action<FakeClientProxy, SharedSerialClient> assertOutcome)
    {
      FakeHostProcess();
      var fakeClient = new FakeClientProxy();
      Isolate.WhenCalled(() => DateTime.Now).DoInstead(call => getNow());
      var activationFinished = new ManualResetEventSlim(false);
      SharedSerialClient activationResult = null;
      Action<SharedSerialClient> hostActivated = client => {
        activationResult = client;
        activationFinished.Set();
      };
      Action hostActivationFailed = () => activationFinished.Set();

      SharedSerialHostActivation.ActivateHostAsync(null, hostActivated, hostActivationFailed);

      simulate.Invoke(fakeClient);
      Assert.True(activationFinished.Wait(TimeSpan.FromSeconds(10)), @"Activation did not finish");
      assertOutcome.Invoke(fakeClient, activationResult);
    }

    /// <summary>
    /// Fakes one SharedSerialClient that Create always returns. With the default constructor, Open
    /// blocks until the test calls FinishOpen or FailOpen; the other constructor runs a delegate
    /// that returns the new state or throws.
    /// </summary>
    private class FakeClientProxy {
      public FakeClientProxy()
      {
        Isolate.WhenCalled(() => Client.State).DoInstead(c => _clientState);
        Isolate.WhenCalled(() => Client.Abort()).DoInstead(call => {
          AbortCalled = true;
          _clientState = CommunicationState.Faulted;
        });
        // Open signals the test, blocks until released, and throws when the test has set Faulted,
        // as a failed connection would.
        Isolate.WhenCalled(() => Client.Open()).DoInstead(c => {
          _clientState = CommunicationState.Opening;
          clientOpenCalled.Set();
          returnFromClientOpen.Wait();
          // Resetting the gate makes the next Open block again.
          returnFromClientOpen.Reset();
          if (_clientState == CommunicationState.Faulted) {
            throw new EndpointNotFoundException();
          }
        });
        Isolate.WhenCalled(() => SharedSerialClient.Create(null, TimeSpan.MinValue)).WillReturn(Client);
      }

      public FakeClientProxy(Func<CommunicationState, CommunicationState> onOpen)
      {
        Isolate.WhenCalled(() => Client.State).DoInstead(c => _clientState);
        Isolate.WhenCalled(() => Client.Abort()).DoInstead(call => {
          AbortCalled = true;
          _clientState = CommunicationState.Faulted;
        });
        // The delegate's return becomes the new state; when it throws, the state stays as it was
        // and activation's Abort sets Faulted.
        Isolate.WhenCalled(() => Client.Open()).DoInstead(c => _clientState = onOpen(_clientState));
        Isolate.WhenCalled(() => SharedSerialClient.Create(null, TimeSpan.MinValue)).WillReturn(Client);
      }

      public bool AbortCalled { get; private set; }
      /// <summary>
      /// Field initializers run before the constructor body, which fakes members of this instance.
      /// </summary>
      public SharedSerialClient Client = Isolate.Fake.Instance<SharedSerialClient>();

      public void AssertOpening()
      {
        Assert.True(clientOpenCalled.Wait(TimeSpan.FromSeconds(10)), @"client proxy not opened");
        // Reset so the next AssertOpening waits for a fresh Open.
        clientOpenCalled.Reset();
      }

      public void FinishOpen()
      {
        ReturnFromOpen(CommunicationState.Opened);
      }

      public void FailOpen()
      {
        ReturnFromOpen(CommunicationState.Faulted);
      }

      private void ReturnFromOpen(CommunicationState clientState)
      {
        _clientState = clientState;
        returnFromClientOpen.Set();
      }

      private CommunicationState _clientState = CommunicationState.Created;

      private readonly ManualResetEventSlim clientOpenCalled = new ManualResetEventSlim(false);
      private readonly ManualResetEventSlim returnFromClientOpen = new ManualResetEventSlim(false);
    }

    private static void FakeHostProcess()
    {
      // One faked live process makes HostIsRunning true, so activation never starts a host.
      var mockProcess = Isolate.Fake.Instance<Process>();
      Isolate.WhenCalled(() => mockProcess.HasExited).WillReturn(false);
      Isolate.WhenCalled(() => Process.GetProcessesByName(string.Empty)).WillReturn(new[] { mockProcess });
      Isolate.WhenCalled(() => File.Exists(string.Empty)).WillReturn(true);
      Isolate.WhenCalled(() => Process.Start(string.Empty)).WillReturn((Process)null);
    }
  }
}
