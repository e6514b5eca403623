/*
 * Declares the Win32 and COM entry points this module calls, each bound to the WinHost library as
 * stdcall with SetLastError set. The nested MethodImplOptions shadows the framework enum inside
 * Module1, so each [MethodImpl(MethodImplOptions.Unmanaged)] here resolves to value 0.
 * OnDataChange and OnEvent carry group and event callbacks to a client's sink, and AddRef and
 * Release pair up across the advise and teardown methods.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
	// The host runs these entry points as plain P/Invoke: CoreCLR refuses MethodImplOptions.Unmanaged.
	internal static class MethodImplOptions
	{
		/// <summary>
		/// Zero sets no implementation flags, so the attribute has no effect.
		/// </summary>
		internal const System.Runtime.CompilerServices.MethodImplOptions Unmanaged = 0;

		/// <summary>
		/// Passes the framework value through under the same name.
		/// </summary>
		internal const System.Runtime.CompilerServices.MethodImplOptions PreserveSig = System.Runtime.CompilerServices.MethodImplOptions.PreserveSig;
	}

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe uint SetTimer(HWND__* p0, uint p1, uint p2, void* p3);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* CoTaskMemAlloc(uint p0);

	/// <summary>
	/// Arguments as NotifyGroupClients passes them: sink, transaction id, client group handle,
	/// master quality, master error, count, then the client handle, value, quality, timestamp and
	/// error arrays.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int OnDataChange(IUnknown* p0, uint p1, uint p2, int p3, int p4, uint p5, uint* p6, tagVARIANT* p7, ushort* p8, _FILETIME* p9, int* p10);

	/// <summary>
	/// Sink, client subscription handle, refresh flag, last-refresh flag, event count and the event
	/// array.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int OnEvent(IUnknown* p0, uint p1, int p2, int p3, uint p4, __MIDL___MIDL_itf_opc_ae_0209_0004* p5);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int ShutdownRequest(IUnknown* p0, char* p1);

	/// <summary>
	/// Each advise takes one reference here, and the matching Release runs when the connection
	/// point is released or destroyed.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe uint AddRef(IUnknown* p0);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe uint Release(IUnknown* p0);
}
