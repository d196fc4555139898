/*
 * Keeps a process-wide stack of cleanup handlers and runs them when the application domain unloads
 * or the process exits. The static constructor creates the lock and the single instance, and the
 * instance constructor subscribes SingletonDomainUnload to both AppDomain events. AddHandler
 * pushes handlers under that lock. On either event, each registered handler is invoked in reverse
 * order of registration, because the Stack enumerator starts at the most recently pushed item.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Threading;
using System;
namespace CrtImplementationDetails
{
    internal class ModuleUninitializer : System.Collections.Stack
    {
        /// <summary>
        /// Guards both the pushes and the enumeration in SingletonDomainUnload, so no handler is
        /// added while the stack is being walked.
        /// </summary>
        static object @lock;

        internal static ModuleUninitializer _ModuleUninitializer;

        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            var lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                // The ref flag becomes true only once the monitor is held, so the finally block
                // releases the monitor only when it was actually taken.
                Monitor.Enter(@lock, ref lockTaken);
                // Prepares the delegate in advance so it can later be invoked from the constrained
                // shutdown path.
                RuntimeHelpers.PrepareDelegate(handler);
                Push(handler);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(@lock);
                }
            }
        }
        [SecurityCritical]
        static ModuleUninitializer()
        {
            // The lock is created before the instance, so it exists before any AddHandler call can
            // run.
            @lock = new object();
            _ModuleUninitializer = new ModuleUninitializer();
        }


        [SecuritySafeCritical]
        ModuleUninitializer()
        {
            EventHandler @event = new EventHandler(SingletonDomainUnload);
            // Because the handler is subscribed to both events, it runs twice if both events fire.
            // DomainUnload in Module1 guards against the repeat with its own flag.
            AppDomain.CurrentDomain.DomainUnload += @event;
            AppDomain.CurrentDomain.ProcessExit += @event;
        }


        [PrePrepareMethod]
        [SecurityCritical]
        void SingletonDomainUnload(object source, EventArgs arguments)
        {
            bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(@lock, ref lockTaken);
                IEnumerator enumerator = GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        ((EventHandler)enumerator.Current).Invoke(source, arguments);
                    }
                }
                finally
                {
                    if (enumerator is IDisposable disposable)
                    {
                        disposable.Dispose();
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(@lock);
                }
            }
        }
    }
}
