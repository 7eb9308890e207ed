/*
 * Runs registered EventHandler callbacks when the current AppDomain unloads or the process exits.
 * Callers register on the single shared instance through AddHandler. That instance subscribes
 * itself to both AppDomain events when the static constructor builds it. Registration and the
 * unload pass take the same lock. Handlers run newest first, because a Stack enumerates from its
 * most recently pushed item.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.Serialization;
using System.Security;
using System.Threading;

namespace Lifecycle {
    internal class ModuleUninitializer : Stack {
        /// <summary>
        /// Guards the handler stack; created in the static constructor before the instance, so it
        /// exists before any AddHandler call.
        /// </summary>
        private static object @lock;

        internal static ModuleUninitializer _ModuleUninitializer;

        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler) {
            bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try {
                RuntimeHelpers.PrepareConstrainedRegions();
                // The ref overload sets lockTaken only once the lock is held, so the finally block
                // exits the monitor only when it was actually entered.
                Monitor.Enter(@lock, ref lockTaken);
                // Prepares the delegate ahead of time so it can run during shutdown.
                RuntimeHelpers.PrepareDelegate(handler);
                this.Push(handler);
            } finally {
                if (lockTaken) {
                    Monitor.Exit(@lock);
                }
            }
        }

        [SecurityCritical]
        static ModuleUninitializer() {
            ModuleUninitializer.@lock = new object();
            ModuleUninitializer._ModuleUninitializer = new ModuleUninitializer();
        }

        [SecuritySafeCritical]
        private ModuleUninitializer() {
            // One delegate is subscribed to both events, so each event that fires triggers a full
            // pass over the stack.
            EventHandler unloadHandler = new EventHandler(this.SingletonDomainUnload);
            AppDomain.CurrentDomain.DomainUnload += unloadHandler;
            AppDomain.CurrentDomain.ProcessExit += unloadHandler;
        }

        [PrePrepareMethod]
        [SecurityCritical]
        private void SingletonDomainUnload(object source, EventArgs arguments) {
            bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(ModuleUninitializer.@lock, ref lockTaken);
                IEnumerator enumerator = this.GetEnumerator();
                try {
                    // If a handler throws, the loop ends, the lock is released and any handlers
                    // below it on the stack do not run.
                    while (enumerator.MoveNext()) {
                        EventHandler eventHandler = (EventHandler)enumerator.Current;
                        eventHandler(source, arguments);
                    }
                } finally {
                    (enumerator as IDisposable)?.Dispose();
                }
            } finally {
                if (lockTaken) {
                    Monitor.Exit(ModuleUninitializer.@lock);
                }
            }
        }
    }

    [Serializable]
    internal class OpenMPWithMultipleAppdomainsException : Exception {
        protected OpenMPWithMultipleAppdomainsException(SerializationInfo info, StreamingContext context) : base(info, context) {
        }

        public OpenMPWithMultipleAppdomainsException() {
        }
    }
}
