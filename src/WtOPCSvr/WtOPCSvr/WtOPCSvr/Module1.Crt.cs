/*
 * Holds the module's start-up state and its exit lists: InitializeProcess and
 * InitializeLanguageSupport mark the process and module as initialized, _atexit_m appends a
 * function to the module list, and each exit callback runs its list and frees it. The list bounds
 * are stored encoded and are decoded before each use. The last three methods keep one managed
 * object alive through a GCHandle held in a native pointer slot.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// The C++/CLI runtime's module support, which the start-up code in Module1.cs reads. It is not started here:
// the CLR loads this assembly itself, and the GC-handle slots of that code are 4 bytes.
internal partial class Module1
{
	/// <summary>
	/// FixedAddressValueType keeps each of these statics at one address, so native code can keep
	/// pointers to them.
	/// </summary>
	[FixedAddressValueTypeAttribute()]
	internal static uint __native_dllmain_reason = uint.MaxValue;

	[FixedAddressValueTypeAttribute()]
	internal static uint __native_vcclrit_reason = uint.MaxValue;

	[FixedAddressValueTypeAttribute()]
	internal static __enative_startup_state __native_startup_state;

	[FixedAddressValueTypeAttribute()]
	internal static bool moduleInitialized;

	[FixedAddressValueTypeAttribute()]
	internal static bool processInitialized;

	[FixedAddressValueTypeAttribute()]
	internal static bool crtExitRequired;

	[FixedAddressValueTypeAttribute()]
	internal static bool managedStartupFlag;

	[FixedAddressValueTypeAttribute()]
	internal static int appDomainCount;

	[FixedAddressValueTypeAttribute()]
	internal static uint onExitListSize;

	[FixedAddressValueTypeAttribute()]
	internal static unsafe delegate*<void>* onExitBegin;

	[FixedAddressValueTypeAttribute()]
	internal static unsafe delegate*<void>* onExitEnd;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsModuleInitNeeded()
	{
		return !startupComplete;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsProcessInitNeeded()
	{
		// True until InitializeProcess has run once.
		return __native_startup_state != __enative_startup_state.Initialized;
	}

	/// <summary>
	/// Sets up the default domain, the domain exit list and unload handling before it arms the exit
	/// hook and marks the module initialized.
	/// </summary>
	internal static unsafe void InitializeLanguageSupport(CrtImplementationDetails.LanguageSupport* support)
	{
		InitializeDefaultAppDomain(support);
		_initatexit_app_domain();
		InitializeDomainUnload(support);
		exitHookArmed = 1;
		moduleInitialized = true;
	}

	internal static void InitializeProcess()
	{
		// The state check makes a second call do nothing.
		if (IsProcessInitNeeded())
		{
			_initatexit_m();
			__native_startup_state = __enative_startup_state.Initialized;
			processInitialized = true;
		}
	}

	internal static unsafe void OnLastAppDomainUnloaded()
	{
		OnExitCallback(null);
	}

	/// <summary>
	/// Stores func at the decoded end and saves end + 1 re-encoded. Returns -1 when no list is
	/// allocated or the list is full: with onExitListSize 32 and 32 entries, end - begin is 32 and
	/// the call fails.
	/// </summary>
	internal static unsafe int _atexit_m(delegate*<void> func)
	{
		delegate*<void>* begin = (delegate*<void>*)_decode_pointer(onExitBegin);
		delegate*<void>* end = (delegate*<void>*)_decode_pointer(onExitEnd);
		if (begin == null || end - begin >= onExitListSize)
		{
			return -1;
		}
		*end = func;
		onExitEnd = (delegate*<void>*)_encode_pointer(end + 1);
		return 0;
	}

	internal static unsafe void _exit_callback()
	{
		RunExitList((delegate*<void>*)_decode_pointer(onExitBegin), (delegate*<void>*)_decode_pointer(onExitEnd));
		// Both bounds are cleared so the freed block is not reached again.
		onExitBegin = null;
		onExitEnd = null;
	}

	internal static unsafe void _app_exit_callback()
	{
		RunExitList((delegate*<void>*)_decode_pointer(__onexitbegin_app_domain), (delegate*<void>*)_decode_pointer(__onexitend_app_domain));
		__onexitbegin_app_domain = null;
		__onexitend_app_domain = null;
	}

	/// <summary>
	/// Calls entries from last to first, skipping null slots, then frees the block with
	/// FreeHGlobal, so a list must come from the HGlobal allocator. A null begin returns at once.
	/// </summary>
	internal static unsafe void RunExitList(delegate*<void>* begin, delegate*<void>* end)
	{
		if (begin == null)
		{
			return;
		}
		while (--end >= begin)
		{
			if (*end != null)
			{
				(*end)();
			}
		}
		Marshal.FreeHGlobal((IntPtr)begin);
	}

	internal static unsafe void StoreManagedObject(object value)
	{
		// A normal handle keeps value alive until ClearManagedObject frees it.
		managedHandle = GCHandle.ToIntPtr(GCHandle.Alloc(value)).ToPointer();
	}

	internal static unsafe object GetManagedObject()
	{
		return (managedHandle != null) ? GCHandle.FromIntPtr((IntPtr)managedHandle).Target : null;
	}

	internal static unsafe void ClearManagedObject()
	{
		// Frees the handle and nulls the slot, so GetManagedObject then returns null and a second
		// call does nothing.
		if (managedHandle != null)
		{
			GCHandle.FromIntPtr((IntPtr)managedHandle).Free();
			managedHandle = null;
		}
	}
}
