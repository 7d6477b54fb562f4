/*
 * Wires a WCF service host so that service objects are built, and every operation runs, on the one
 * SynchronizationContext passed in. ApplyDispatchBehavior installs this object as the instance
 * provider of every endpoint and wraps each operation's invoker. Both paths then marshal their
 * work with a blocking Send, so the WCF thread waits until the context has run it.
 */
using System;
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading;

namespace Obtanix.Servlink.Serial
{
    /// <summary>
    /// Creates the service instances and runs every operation on the given context, with the
    /// caller's OperationContext, which WCF under Mono does not do for UseSynchronizationContext.
    /// </summary>
    sealed class SynchronizationContextBehavior : IServiceBehavior, IInstanceProvider
    {
        public SynchronizationContextBehavior(SynchronizationContext context)
        {
            _context = context;
        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            foreach (ChannelDispatcher channelDispatcher in serviceHostBase.ChannelDispatchers)
                foreach (var endpoint in channelDispatcher.Endpoints)
                {
                    // Every dispatch runtime now asks GetInstance below for its service objects.
                    endpoint.DispatchRuntime.InstanceProvider = this;
                    foreach (var operation in endpoint.DispatchRuntime.Operations)
                        operation.Invoker = new Invoker(operation.Invoker, _context);
                }
        }

        public object GetInstance(InstanceContext instanceContext, Message message)
        {
            object instance = null;
            // Send blocks until the constructor has run on the context, so instance is assigned
            // before it is returned; each request for an instance builds a new SharedSerial.
            _context.Send(s => instance = new SharedSerial(), null);
            return instance;
        }

        public object GetInstance(InstanceContext instanceContext) => GetInstance(instanceContext, null);

        public void ReleaseInstance(InstanceContext instanceContext, object instance)
        {
        }

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase,
            Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }

        sealed class Invoker : IOperationInvoker
        {
            public Invoker(IOperationInvoker inner, SynchronizationContext context)
            {
                _inner = inner;
                _context = context;
            }

            /// <summary>
            /// Reporting synchronous makes WCF call Invoke rather than the Begin/End pair, which
            /// both throw.
            /// </summary>
            public bool IsSynchronous => true;

            public object[] AllocateInputs() => _inner.AllocateInputs();

            public object Invoke(object instance, object[] inputs, out object[] outputs)
            {
                // Read on the WCF thread and reinstalled by the scope inside the callback, so the
                // operation sees the caller's OperationContext on the context's thread.
                var operationContext = OperationContext.Current;
                object result = null;
                object[] results = null;
                _context.Send(s =>
                {
                    using (new OperationContextScope(operationContext))
                        result = _inner.Invoke(instance, inputs, out results);
                }, null);
                // The out value is copied out after Send returns because a lambda cannot assign an
                // out parameter.
                outputs = results;
                return result;
            }

            public IAsyncResult InvokeBegin(object instance, object[] inputs, AsyncCallback callback, object state) =>
                throw new NotSupportedException();

            public object InvokeEnd(object instance, out object[] outputs, IAsyncResult result) =>
                throw new NotSupportedException();

            readonly IOperationInvoker _inner;
            readonly SynchronizationContext _context;
        }

        readonly SynchronizationContext _context;
    }
}
