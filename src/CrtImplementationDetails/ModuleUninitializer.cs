/*
 * Keeps one process-wide stack of cleanup handlers and runs them when the application domain
 * unloads or the process exits. The static constructor creates the lock and then the single
 * instance, whose constructor hooks SingletonDomainUnload to both events. AddHandler pushes a
 * handler while holding the shared lock. The unload handler takes the same lock and walks the
 * stack from its top, so handlers run newest first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Management;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Threading;
using System.Windows;


namespace CrtImplementationDetails
{
    internal class ModuleUninitializer : Stack
    {
		[SecuritySafeCritical]
		internal void AddHandler(EventHandler handler)
		{
			bool lockTaken = false;
			RuntimeHelpers.PrepareConstrainedRegions();
			try 
			{
				RuntimeHelpers.PrepareConstrainedRegions();
				Monitor.Enter(ModuleUninitializer.@lock, ref lockTaken);
				// Prepares the handler ahead of time so it can be called from the constrained
				// region at unload.
				RuntimeHelpers.PrepareDelegate(handler);
				base.Push(handler);
			}
			finally
			{
				// lockTaken shows whether Enter actually acquired the lock, so Exit runs only when
				// it did.
				if (lockTaken)
				{
					Monitor.Exit(ModuleUninitializer.@lock);
				}
			}
		}

		[SecurityCritical]
        static ModuleUninitializer()
        {
			// The lock is created before the instance exists, because both AddHandler and the
			// unload handler enter it.
			ModuleUninitializer.@lock = new object();
			ModuleUninitializer._ModuleUninitializer = new ModuleUninitializer();
        }
		private static object @lock;

        internal static ModuleUninitializer _ModuleUninitializer;
		[SecuritySafeCritical]
		private ModuleUninitializer()
		{
			EventHandler handler = new EventHandler(this.SingletonDomainUnload);
			AppDomain.CurrentDomain.DomainUnload += handler;
			AppDomain.CurrentDomain.ProcessExit += handler;
		}

		[PrePrepareMethod, SecurityCritical]
		private void SingletonDomainUnload(object source, EventArgs arguments)
		{
			bool lockTaken = false;
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
				RuntimeHelpers.PrepareConstrainedRegions();
				Monitor.Enter(ModuleUninitializer.@lock, ref lockTaken);
				IEnumerator enumerator = base.GetEnumerator();
				try 
				{
					while (enumerator.MoveNext())
					{
						((EventHandler) enumerator.Current)(source, arguments);
					}
				}
				finally 
				{
					IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
				}
			}
			finally
			{
				if (lockTaken) 
				{
					Monitor.Exit(ModuleUninitializer.@lock);
				}
			}
		}
	}
}
