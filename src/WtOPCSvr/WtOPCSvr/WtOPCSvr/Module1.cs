/*
 * Static glue for a native OPC server: P/Invoke declarations into the WinHost library for MFC
 * collections, ATL strings, COM, Win32 timing, security and messaging, then small methods that
 * read and write native objects at fixed int offsets. Interface casts return their pointer
 * unchanged, every Get...App helper returns the shared TheApp, and each Delete... helper destroys
 * and then frees when flag bit 0 is set. Group update methods add up elapsed time and push data
 * through a data object or connection point, filtered by IsValueChangeSignificant. StartUpdateTags
 * and EndUpdateTagsLeaveCriticalSection must be paired around tag updates. The tail tracks module
 * start-up, app-domain unload and exit-callback lists.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
	/// <summary>
	/// One-shot guard for OnAppDomainUnload: Interlocked.Exchange sets it to 1 and only the caller
	/// that saw 0 runs the exit work, so concurrent or repeated unload events do it once until
	/// ResetExitGuard writes 0 back.
	/// </summary>
	[FixedAddressValueTypeAttribute()]
	internal static int exitHookGuard;

	/// <summary>
	/// Start-up progress marker of the CRT support state; ResetProgressStateCurrent returns it to
	/// NotStarted.
	/// </summary>
	[FixedAddressValueTypeAttribute()]
	internal static CrtImplementationDetails.Progress.State progressStateCurrent;

	/// <summary>
	/// Start-up completion flag; ClearStartupComplete sets it back to false.
	/// </summary>
	[FixedAddressValueTypeAttribute()]
	internal static bool startupComplete;

	/// <summary>
	/// Saved copy of a start-up progress marker; ResetProgressStateSaved returns it to NotStarted.
	/// </summary>
	[FixedAddressValueTypeAttribute()]
	internal static CrtImplementationDetails.Progress.State progressStateSaved;

	/// <summary>
	/// Arming flag for the unload hook: while it is 0, OnAppDomainUnload returns without touching
	/// appDomainCount or running exit callbacks. ResetExitCounter clears it.
	/// </summary>
	[FixedAddressValueTypeAttribute()]
	internal static int exitHookArmed;

	/// <summary>
	/// Backup start-up progress marker; ResetProgressStateBackup returns it to NotStarted.
	/// </summary>
	[FixedAddressValueTypeAttribute()]
	internal static CrtImplementationDetails.Progress.State progressStateBackup;

	/// <summary>
	/// Last recorded start-up progress marker; ResetProgressStateLast returns it to NotStarted.
	/// </summary>
	[FixedAddressValueTypeAttribute()]
	internal static CrtImplementationDetails.Progress.State progressStateLast;

	/// <summary>
	/// Capacity, in entries, of the per-app-domain exit list; _initatexit_app_domain sets it to 32
	/// after allocating 128 bytes, which is 32 slots at 4 bytes per pointer.
	/// </summary>
	[FixedAddressValueTypeAttribute()]
	internal static uint __exit_list_size_app_domain;

	/// <summary>
	/// Start of the per-app-domain exit list, stored encoded through _encode_pointer, so it must go
	/// through _decode_pointer before it is used as an address.
	/// </summary>
	[FixedAddressValueTypeAttribute()]
	internal static unsafe delegate*<void>* __onexitbegin_app_domain;

	/// <summary>
	/// End of the filled part of the per-app-domain exit list; set equal to the begin pointer on
	/// creation, which means the list starts empty.
	/// </summary>
	[FixedAddressValueTypeAttribute()]
	internal static unsafe delegate*<void>* __onexitend_app_domain;

	/// <summary>
	/// Raw GCHandle value for the lock object behind the managed scope helpers; null means no
	/// object is held, and GetManagedValue relies on that to return null.
	/// </summary>
	[FixedAddressValueTypeAttribute()]
	internal static unsafe void* managedHandle;

	/// <summary>
	/// Nesting depth of EnterManagedScope calls; ExitManagedScope and ExitManagedScopeOnce
	/// decrement it and drop the lock object when it reaches 0, so entries and exits must balance.
	/// </summary>
	[FixedAddressValueTypeAttribute()]
	internal static int lockDepth;

	/// <summary>
	/// ThisCall imports like this one take the native object as their first pointer. A result of 0
	/// means equal, which IsEqualString, IsNotEqualString and their CStringT-to-CStringT siblings
	/// test.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int CompareStrings(ATL.CStringT* p0, sbyte* p1);

	/// <summary>
	/// Assigns a wide (UTF-16) string into an existing CStringT; the ANSI counterpart is
	/// AssignFromAnsiString, which SetVendorInfo uses.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe ATL.CStringT* AssignFromWideString(ATL.CStringT* p0, char* p1);

	/// <summary>
	/// Destroys a CStringT in caller-owned storage without freeing that storage; pairs with
	/// CreateString or the other Create... constructors below.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void DestroyString(ATL.CStringT* p0);

	/// <summary>
	/// Constructs an empty CStringT in storage the caller supplies; AssignArchive uses it on a
	/// string embedded at byte 20 of an archive.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe ATL.CStringT* CreateString(ATL.CStringT* p0);

	/// <summary>
	/// Fills a FILETIME with the current time through COM; returns an HRESULT.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int CoFileTimeNow(_FILETIME* p0);

	/// <summary>
	/// Returns the character buffer of a CSimpleStringT; IsEqualStringObject and FillItemAttributes
	/// pass this buffer on as a plain ANSI pointer.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe sbyte* GetCharBuffer(ATL.CSimpleStringT* p0);

	/// <summary>
	/// Cdecl memory release; it differs from delete below, which is the release every Delete...
	/// helper and DeleteBuffer use.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void ReleaseMemory(void* p0);

	/// <summary>
	/// Native operator delete; each Delete... helper calls it only after the matching destroy step
	/// and only when flag bit 0 is set.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void delete(void* p0);

	/// <summary>
	/// Declared as an unmanaged method with no DllImport entry, unlike the imports around it;
	/// reserves a buffer of the given length inside a CStringT.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* AllocateStringBuffer(ATL.CStringT* p0, uint p1);

	/// <summary>
	/// Raises the MFC invalid-argument exception; the indexed accessors call it when an index is
	/// negative or not below the element count.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void AfxThrowInvalidArgException();

	/// <summary>
	/// Inserts one DWORD at an index; AppendDword passes the current count so the value lands at
	/// the end.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void InsertDwordAt(CDWordArray* p0, int p1, uint p2);

	/// <summary>
	/// Copies one CStringT into another through the native assignment operator.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe ATL.CStringT* AssignStringObject(ATL.CStringT* p0, ATL.CStringT* p1);

	/// <summary>
	/// Raw allocation by byte count; AllocateBuffer goes through AllocateMemory below instead.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* AllocateRaw(uint p0);

	/// <summary>
	/// Inserts one object pointer at an index; AppendObject, AddServerSubscription and
	/// RemoveGroupByHandle all pass the current count to append.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void InsertObjectAt(CObArray* p0, int p1, CObject* p2);

	/// <summary>
	/// Allocation used by AllocateBuffer; memory from it is paired with delete in DeleteBuffer.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* AllocateMemory(uint p0);

	/// <summary>
	/// Copy-constructs a CStringT into caller storage from another CStringT.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe ATL.CStringT* CreateStringFrom(ATL.CStringT* p0, ATL.CStringT* p1);

	/// <summary>
	/// Constructs a CStringT in caller storage from an ANSI C string.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe ATL.CStringT* CreateStringFromAnsi(ATL.CStringT* p0, sbyte* p1);

	/// <summary>
	/// Stores an element into an object array at an index; the element travels as a plain 32-bit
	/// int.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void SetObjectAt(CObArray* p0, int p1, int p2);

	/// <summary>
	/// First of four ConcatString overloads; they differ only in the right-hand type:
	/// CSimpleStringT, ANSI pointer, single ANSI char and wide pointer.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe ATL.CStringT* ConcatString(ATL.CStringT* p0, ATL.CSimpleStringT* p1);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe ATL.CStringT* ConcatString(ATL.CStringT* p0, sbyte* p1);

	/// <summary>
	/// Finds the first occurrence of a char in a CStringT; FindCharFrom below starts the search at
	/// a given index.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int FindCharInString(ATL.CStringT* p0, sbyte p1);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe ATL.CStringT* ConcatStringAt(ATL.CStringT* p0, ATL.CStringT* p1, int p2);

	/// <summary>
	/// Cdecl helper that copies a byte range between two buffers, each passed with its length.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void CopyBytesRange(ATL.CSimpleStringT* p0, sbyte* p1, int p2, sbyte* p3, int p4);

	/// <summary>
	/// Constructs an empty CStringT bound to an explicit string manager, such as the one
	/// AfxGetStringManager returns.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe ATL.CStringT* CreateStringWithManager(ATL.CStringT* p0, ATL.IAtlStringMgr* p1);

	/// <summary>
	/// Returns the string manager a CStringT was built with.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe ATL.IAtlStringMgr* GetStringManager(ATL.CStringT* p0);

	/// <summary>
	/// Constructs a CStringT in caller storage from a wide C string.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe ATL.CStringT* CreateStringFromWide(ATL.CStringT* p0, char* p1);

	/// <summary>
	/// Destroys an MFC object array in place; CreateObjectArray is its constructor.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void FreeObjectArray(CObArray* p0);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe CObArray* CreateObjectArray(CObArray* p0);

	/// <summary>
	/// Destroys an MFC string array in place; CreateStringArray is its constructor.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void FreeStringArray(CStringArray* p0);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe CStringArray* CreateStringArray(CStringArray* p0);

	/// <summary>
	/// Length query on a CSimpleStringT.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int GetBlobLength(ATL.CSimpleStringT* p0);

	/// <summary>
	/// Byte length of a BSTR; AssignBstr and CopyBstr use it so the copy keeps the exact byte
	/// count, embedded nulls included.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe uint SysStringByteLen(char* p0);

	/// <summary>
	/// Standard OLE call that frees a VARIANT's contents and resets it.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int VariantClear(tagVARIANT* p0);

	/// <summary>
	/// Standard Win32 conversion from SYSTEMTIME to FILETIME; returns non-zero on success.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int SystemTimeToFileTime(_SYSTEMTIME* p0, _FILETIME* p1);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void GetSystemTime(_SYSTEMTIME* p0);

	/// <summary>
	/// Standard OLE call that sets a VARIANT to empty.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void VariantInit(tagVARIANT* p0);

	/// <summary>
	/// Global-memory lock, alloc and free trio of the Win32 API.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* GlobalLock(void* p0);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* GlobalAlloc(uint p0, uint p1);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* GlobalFree(void* p0);

	/// <summary>
	/// Removes a run of object pointers from an array; RemoveAllObjects passes start 0 and count
	/// -1.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void RemoveObjectRange(CObArray* p0, int p1, int p2);

	/// <summary>
	/// Registers a named clipboard format and returns its format number.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe uint RegisterClipboardFormatA(sbyte* p0);

	/// <summary>
	/// Case-insensitive variant of CompareStrings, with the same 0-means-equal result.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int CompareStringsNoCase(ATL.CStringT* p0, sbyte* p1);

	/// <summary>
	/// Removes a run of strings from an array; RemoveAllStrings passes start 0 and count -1.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void RemoveStringRange(CStringArray* p0, int p1, int p2);

	/// <summary>
	/// Stores a string at an index and grows the array when needed; AppendString uses it with the
	/// current count.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void SetStringAtGrow(CStringArray* p0, int p1, ATL.CStringT* p2);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe ATL.CStringT* ConcatString(ATL.CStringT* p0, sbyte p1);

	/// <summary>
	/// Resizes a string array to a new size with a growth step.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void SetStringArraySize(CStringArray* p0, int p1, int p2);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe ATL.CStringT* AssignFromAnsiString(ATL.CStringT* p0, sbyte* p1);

	/// <summary>
	/// Writes one char at an index of a CSimpleStringT; GetCharAt below is the read side.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void SetCharAt(ATL.CSimpleStringT* p0, int p1, sbyte p2);

	/// <summary>
	/// Finds a char in a CStringT starting at a given index.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int FindCharFrom(ATL.CStringT* p0, sbyte p1, int p2);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe ATL.CStringT* NormalizeString(ATL.CStringT* p0);

	/// <summary>
	/// Builds a string from two strings and an int argument, returning the result object.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe ATL.CStringT* CombineStrings(ATL.CStringT* p0, ATL.CStringT* p1, int p2);

	/// <summary>
	/// Cdecl length of an ANSI C string.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int GetStringLength(sbyte* p0);

	/// <summary>
	/// Looks a string key up in a string-to-object map and writes the found object through the
	/// third pointer; returns non-zero when the key exists.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int LookupStringKey(CMapStringToOb* p0, sbyte* p1, CObject** p2);

	/// <summary>
	/// Returns the address of the value slot for a key; SetStringMapValue writes through that
	/// address.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe CObject** GetStringKeyValue(CMapStringToOb* p0, sbyte* p1);

	/// <summary>
	/// Finds the list position holding a given object in an object list.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe __POSITION* FindListPosition(CObList* p0, CObject* p1);

	/// <summary>
	/// Looks a key up in a string map and returns the stored key text through the third pointer.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int LookupStringKeyName(CMapStringToOb* p0, sbyte* p1, sbyte** p2);

	/// <summary>
	/// Destroys an object list in place.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void FreeObjectList(CObList* p0);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void FreeStringMap(CMapStringToOb* p0);

	/// <summary>
	/// Constructs a string map in caller storage with an int argument.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe CMapStringToOb* GetStringMapEntry(CMapStringToOb* p0, int p1);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void RemoveAllListItems(CObList* p0);

	/// <summary>
	/// Constructs an object list in caller storage with an int argument.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe CObList* GetListNode(CObList* p0, int p1);

	/// <summary>
	/// Non-blocking critical-section entry; TryAcquireServerLock records the lock only when this
	/// returns non-zero.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int TryEnterCriticalSection(_RTL_CRITICAL_SECTION* p0);

	/// <summary>
	/// Initializes string data for a CSimpleStringT from a string manager.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe ATL.CSimpleStringT* InitStringData(ATL.CSimpleStringT* p0, ATL.IAtlStringMgr* p1);

	/// <summary>
	/// MFC's process-wide string manager, also reachable through GetAfxStringManager.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe ATL.IAtlStringMgr* AfxGetStringManager();

	/// <summary>
	/// Releases the data block of a CSimpleStringT.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void ReleaseStringData(ATL.CSimpleStringT* p0);

	/// <summary>
	/// Sets the authentication settings on a COM proxy; returns an HRESULT.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int CoSetProxyBlanket(IUnknown* p0, uint p1, uint p2, char* p3, uint p4, uint p5, void* p6, uint p7);

	/// <summary>
	/// Standard OLE type coercion from one VARIANT into another, with flags and a target VARTYPE.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int VariantChangeType(tagVARIANT* p0, tagVARIANT* p1, ushort p2, ushort p3);

	/// <summary>
	/// Standard OLE deep copy; it clears the destination first, which is why AssignVariant empties
	/// the destination's type before calling it.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int VariantCopy(tagVARIANT* p0, tagVARIANT* p1);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe ATL.CStringT* ConcatString(ATL.CStringT* p0, char* p1);

	/// <summary>
	/// Reads one char at an index of a CSimpleStringT.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe sbyte GetCharAt(ATL.CSimpleStringT* p0, int p1);

	/// <summary>
	/// Removes a run of DWORDs from an array; RemoveAllDwords passes start 0 and count -1.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void RemoveDwordRange(CDWordArray* p0, int p1, int p2);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void FreeDwordArray(CDWordArray* p0);

	/// <summary>
	/// Constructs a DWORD array in caller storage.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe CDWordArray* CreateDwordArray(CDWordArray* p0);

	/// <summary>
	/// MFC address check: DisposeServerGroups calls it on each group with a 420-byte size before
	/// disposing that group.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int AfxIsValidAddress(void* p0, uint p1, int p2);

	/// <summary>
	/// Standard OLE call that copies one SAFEARRAY element at the given index vector into the
	/// caller's buffer.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int SafeArrayGetElement(tagSAFEARRAY* p0, int* p1, void* p2);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe uint SafeArrayGetElemsize(tagSAFEARRAY* p0);

	/// <summary>
	/// Bounded ANSI copy; the middle argument is the destination size in bytes.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int strcpy_s(sbyte* p0, uint p1, sbyte* p2);

	/// <summary>
	/// Removes a key from a pointer-to-pointer map; returns non-zero when the key was present.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int RemovePointerKey(CMapPtrToPtr* p0, void* p1);

	/// <summary>
	/// Returns the address of the value slot for a pointer key; SetPointerMapValue writes through
	/// it.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void** GetPointerKeyValue(CMapPtrToPtr* p0, void* p1);

	/// <summary>
	/// Looks a pointer key up and writes the value through the third pointer; returns non-zero when
	/// found.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int LookupPointerKey(CMapPtrToPtr* p0, void* p1, void** p2);

	/// <summary>
	/// Win32 critical-section teardown; the section must not be held when it runs.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void DeleteCriticalSection(_RTL_CRITICAL_SECTION* p0);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void FreePointerMap(CMapPtrToPtr* p0);

	/// <summary>
	/// Runtime-class information for the MFC object base type.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe CRuntimeClass* GetObjectRuntimeClass();

	/// <summary>
	/// MFC kind-of test of an object against a runtime class.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int IsObjectKindOf(CObject* p0, CRuntimeClass* p1);

	/// <summary>
	/// Advances a pointer-map iteration from the position that GetPointerMapStartPosition returns,
	/// writing out one key and value per call.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void GetNextPointerAssoc(CMapPtrToPtr* p0, __POSITION** p1, void** p2, void** p3);

	/// <summary>
	/// Win32 critical-section set-up; must run before any Enter, TryEnter or Leave on the same
	/// section.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void InitializeCriticalSection(_RTL_CRITICAL_SECTION* p0);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe CMapPtrToPtr* CreatePointerMap(CMapPtrToPtr* p0, int p1);

	/// <summary>
	/// Runtime-class information returned by GetItemRuntimeClass.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe CRuntimeClass* GetRuntimeClassInfo();

	/// <summary>
	/// Reads the security settings of the COM client that made the current call.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int CoQueryClientBlanket(uint* p0, uint* p1, char** p2, uint* p3, uint* p4, void** p5, uint* p6);

	/// <summary>
	/// Makes the current thread act under the identity of the COM caller.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int CoImpersonateClient();

	/// <summary>
	/// Fills a 64-bit timeb structure with the current time.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int _ftime64_s(__timeb64* p0);

	/// <summary>
	/// ANSI message formatter; FormatMessage below is a thin pass-through.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe uint FormatMessageA(uint p0, void* p1, uint p2, uint p3, sbyte* p4, uint p5, sbyte** p6);

	/// <summary>
	/// Blocking critical-section entry used by AcquireServerLock, StartUpdateTags and
	/// RemoveGroupByHandle.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void EnterCriticalSection(_RTL_CRITICAL_SECTION* p0);

	/// <summary>
	/// Returns a writable buffer of at least the given length inside a CSimpleStringT.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe sbyte* GetStringBufferSized(ATL.CSimpleStringT* p0, int p1);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void FreeMemory(void* p0);

	/// <summary>
	/// Frees a string returned by the ANSI RPC string functions.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int RpcStringFreeA(byte** p0);

	/// <summary>
	/// Forces COM to drop external connections to an object.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int CoDisconnectObject(IUnknown* p0, uint p1);

	/// <summary>
	/// Inserts a string at an index, repeated by the count argument.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void InsertStringAt(CStringArray* p0, int p1, ATL.CStringT* p2, int p3);

	/// <summary>
	/// Converts a UTC FILETIME into local time.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int FileTimeToLocalFileTime(_FILETIME* p0, _FILETIME* p1);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int FileTimeToSystemTime(_FILETIME* p0, _SYSTEMTIME* p1);

	/// <summary>
	/// Standard OLE conversion from SYSTEMTIME to an OLE date double.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int SystemTimeToVariantTime(_SYSTEMTIME* p0, double* p1);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int VariantTimeToSystemTime(double p0, _SYSTEMTIME* p1);

	/// <summary>
	/// Removes a WORD key from a word-to-pointer map.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int RemoveWordKey(CMapWordToPtr* p0, ushort p1);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int LookupWordKey(CMapWordToPtr* p0, ushort p1, void** p2);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void** GetWordKeyValue(CMapWordToPtr* p0, ushort p1);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void RemoveAllWordKeys(CMapWordToPtr* p0);

	/// <summary>
	/// Advances a word-map iteration from the position GetWordMapStartPosition returns.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void GetNextWordAssoc(CMapWordToPtr* p0, __POSITION** p1, ushort* p2, void** p3);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void FreeWordMap(CMapWordToPtr* p0);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe CMapWordToPtr* CreateWordMap(CMapWordToPtr* p0, int p1);

	/// <summary>
	/// Raises the MFC out-of-memory exception; ThrowOnFailedHResult calls it for the out-of-memory
	/// HRESULT.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void AfxThrowMemoryException();

	/// <summary>
	/// Raises an MFC OLE exception carrying the given HRESULT.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void AfxThrowOleException(int p0);

	/// <summary>
	/// Allocates a BSTR of an exact byte length and copies that many bytes from the source when the
	/// source is non-null.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe char* SysAllocStringByteLen(sbyte* p0, uint p1);

	/// <summary>
	/// Message-loop trio of the Win32 API; DispatchMessage and GetMessage below are ANSI
	/// pass-throughs.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int DispatchMessageA(tagMSG* p0);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int TranslateMessage(tagMSG* p0);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int GetMessageA(tagMSG* p0, HWND__* p1, uint p2, uint p3);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int UpdateWindow(HWND__* p0);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int ShowWindow(HWND__* p0, int p1);

	/// <summary>
	/// Creates a window, used with RegisterClassExA and DefWindowProcA for a window that receives
	/// messages.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe HWND__* CreateWindowExA(uint p0, sbyte* p1, sbyte* p2, uint p3, int p4, int p5, int p6, int p7, HWND__* p8, HMENU__* p9, HINSTANCE__* p10, void* p11);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe ushort RegisterClassExA(tagWNDCLASSEXA* p0);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int DefWindowProcA(HWND__* p0, uint p1, uint p2, int p3);

	/// <summary>
	/// Stops a timer on a window.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int KillTimer(HWND__* p0, uint p1);

	/// <summary>
	/// Sets and immediately resets an event, releasing threads already waiting on it; TimerProc and
	/// ShutdownServer use it on timerEvent.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int PulseEvent(void* p0);

	/// <summary>
	/// Returns a one-byte bool, hence the U1 return marshalling.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public static extern unsafe bool IsStringEmpty(ATL.CSimpleStringT* p0);

	/// <summary>
	/// Leaves a critical section entered by this thread; each call balances one Enter or successful
	/// TryEnter.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void LeaveCriticalSection(_RTL_CRITICAL_SECTION* p0);

	/// <summary>
	/// Win32 access check of a client token against a security descriptor.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int AccessCheck(void* p0, void* p1, uint p2, _GENERIC_MAPPING* p3, _PRIVILEGE_SET* p4, uint* p5, uint* p6, int* p7);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void MapGenericMask(uint* p0, _GENERIC_MAPPING* p1);

	/// <summary>
	/// Builds a self-relative security descriptor from trustees and explicit access entries.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe uint BuildSecurityDescriptorA(_TRUSTEE_A* p0, _TRUSTEE_A* p1, uint p2, _EXPLICIT_ACCESS_A* p3, uint p4, _EXPLICIT_ACCESS_A* p5, void* p6, uint* p7, void** p8);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void BuildTrusteeWithNameA(_TRUSTEE_A* p0, sbyte* p1);

	/// <summary>
	/// Frees local-heap memory, such as a descriptor built by BuildSecurityDescriptorA.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* LocalFree(void* p0);

	/// <summary>
	/// Thread handle and token opening, for reading the current thread's security token.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* GetCurrentThread();

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int OpenThreadToken(void* p0, uint p1, int p2, void** p3);

	/// <summary>
	/// Wide-to-multibyte conversion into a bounded buffer.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int wcstombs_s(uint* p0, sbyte* p1, uint p2, char* p3, uint p4);

	/// <summary>
	/// Cdecl C runtime allocation.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* malloc(uint p0);

	/// <summary>
	/// RPC binding helpers for finding and describing the binding a client call came in on.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int RpcBindingFree(void** p0);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int RpcStringBindingParseA(byte* p0, byte** p1, byte** p2, byte** p3, byte** p4, byte** p5);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int RpcBindingToStringBindingA(void* p0, byte** p1);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int RpcBindingServerFromClient(void* p0, void** p1);

	/// <summary>
	/// Tests whether a multibyte character is a digit; MatchWildcardPattern uses it for '#'.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int _ismbcdigit(uint p0);

	/// <summary>
	/// C runtime upper-casing, used by ConvertCase when matching is not case sensitive.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int toupper(int p0);

	/// <summary>
	/// Bounded wide and ANSI string copies with explicit destination and count sizes.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int wcscpy_s(char* p0, uint p1, char* p2);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int strncpy_s(sbyte* p0, uint p1, sbyte* p2, uint p3);

	/// <summary>
	/// Returns the calling thread's last Win32 error code.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern uint GetLastError();

	/// <summary>
	/// C++ exception bookkeeping helpers of the runtime.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void __CxxUnregisterExceptionObject(void* p0, int p1);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int __CxxQueryExceptionSize();

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int __CxxDetectRethrow(void* p0);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int __CxxRegisterExceptionObject(void* p0, void* p1);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

	/// <summary>
	/// Waits on a handle up to a timeout in milliseconds.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe uint WaitForSingleObject(void* p0, uint p1);

	/// <summary>
	/// Atomic increment; the server lock and StartUpdateTags use it on shared counters.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int InterlockedIncrement(int* p0);

	/// <summary>
	/// Ends COM on the calling thread; ShutdownServer calls it only when the app's COM flag is set.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void CoUninitialize();

	/// <summary>
	/// Runs the application's exit-instance step.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int RunAppExitInstance(CWinApp* p0);

	/// <summary>
	/// Revokes a class object registered through CoRegisterClassObject, by its registration cookie.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int CoRevokeClassObject(uint p0);

	/// <summary>
	/// Closes a kernel handle.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int CloseHandle(void* p0);

	/// <summary>
	/// Blocks the calling thread for the given milliseconds; ShutdownServer polls with 100.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void Sleep(uint p0);

	/// <summary>
	/// Runs the application's init-instance step.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int RunAppInitInstance(CWinApp* p0);

	/// <summary>
	/// Creates a Win32 event with reset mode and initial state flags.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* CreateEventA(_SECURITY_ATTRIBUTES* p0, int p1, int p2, sbyte* p3);

	/// <summary>
	/// Atomic decrement paired with InterlockedIncrement in ReleaseServerLock and
	/// EndUpdateTagsLeaveCriticalSection.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int InterlockedDecrement(int* p0);

	/// <summary>
	/// Destroys and constructs the application object in caller storage.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void DestroyApp(CWinApp* p0);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe CWinApp* ConstructApp(CWinApp* p0, sbyte* p1);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int wcsncpy_s(char* p0, uint p1, char* p2, uint p3);

	/// <summary>
	/// Creates a COM object from a class id and interface id.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int CoCreateInstance(_GUID* p0, IUnknown* p1, uint p2, _GUID* p3, void** p4);

	/// <summary>
	/// Registry calls with ANSI key names.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int RegDeleteKeyA(HKEY__* p0, sbyte* p1);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int RegOpenKeyExA(HKEY__* p0, sbyte* p1, uint p2, uint p3, HKEY__** p4);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int RegCloseKey(HKEY__* p0);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int RegSetValueExA(HKEY__* p0, sbyte* p1, uint p2, uint p3, byte* p4, uint p5);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int RegCreateKeyExA(HKEY__* p0, sbyte* p1, uint p2, sbyte* p3, uint p4, uint p5, _SECURITY_ATTRIBUTES* p6, HKEY__** p7, uint* p8);

	/// <summary>
	/// Posts a message without waiting; ResetServerRate sends message 1025 to hTimerWin with the
	/// new rate.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int PostMessageA(HWND__* p0, uint p1, uint p2, int p3);

	/// <summary>
	/// Registers a class factory with COM and returns a cookie through the last pointer.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int CoRegisterClassObject(_GUID* p0, IUnknown* p1, uint p2, uint p3, uint* p4);

	/// <summary>
	/// Obtains the COM task allocator.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int CoGetMalloc(uint p0, IMalloc** p1);

	/// <summary>
	/// Process-wide COM security set-up; COM accepts it only once per process.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int CoInitializeSecurity(void* p0, int p1, tagSOLE_AUTHENTICATION_SERVICE* p2, void* p3, uint p4, uint p5, void* p6, uint p7, void* p8);

	/// <summary>
	/// Starts COM on the calling thread, with or without an explicit threading model.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int CoInitializeEx(void* p0, uint p1);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int CoInitialize(void* p0);

	/// <summary>
	/// Security descriptor set-up: InitializeSecurityDescriptor must run before
	/// SetSecurityDescriptorDacl on the same block.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int SetSecurityDescriptorDacl(void* p0, int p1, _ACL* p2, int p3);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int InitializeSecurityDescriptor(void* p0, uint p1);

	/// <summary>
	/// Stops a waitable timer.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int CancelWaitableTimer(void* p0);

	/// <summary>
	/// Current time in seconds; SetTimeNow passes null and uses only the return value.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe long _time64(long* p0);

	/// <summary>
	/// Unmanaged entry with no DllImport; InitPostDllMain calls it with reason 1 and RunPostDllMain
	/// with reason 0.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int InternalDllMain(HINSTANCE__* p0, uint p1, void* p2);

	/// <summary>
	/// Reports whether the MFC module is a DLL; InitPostDllMain keeps this in its first int.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int AfxIsModuleDll();

	/// <summary>
	/// Instance handle of the current module.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe HINSTANCE__* AfxGetInstanceHandleHelper();

	/// <summary>
	/// Unmanaged entry with no DllImport; the PostRawDllMain pair and RegisterRawDllMainAtexit call
	/// it with a null instance.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int RawDllMain(HINSTANCE__* p0, uint p1, void* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* _getFiberPtrId();

	/// <summary>
	/// Runtime fatal-error exit with an error number.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void _amsg_exit(int p0);

	/// <summary>
	/// Sets up the stack-protection cookie of the runtime.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void __security_init_cookie();

	/// <summary>
	/// Throws the module-load exception; RegisterUnloadEvents passes the stored stage message and
	/// the caught exception.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void ThrowModuleLoadException(string p0, Exception p1);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void ThrowModuleLoadException(string p0);

	/// <summary>
	/// Reports a module failure without arguments.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void ReportModuleFailure();

	/// <summary>
	/// Throws the module-unload exception carrying both the original and the follow-up exception.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void ThrowModuleUnloadException(Exception p0, Exception p1);

	/// <summary>
	/// Subscribes a handler to app-domain unload; InitializeDomainUnload passes OnAppDomainUnload.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void RegisterDomainUnload(EventHandler p0);

	/// <summary>
	/// Runs C runtime exit processing without ending the process; OnExitCallback calls it only
	/// while crtExitRequired is set.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void _cexit();

	/// <summary>
	/// C++ runtime terminate.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void terminate();

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

	/// <summary>
	/// Pointer encoding trio; the exit-list begin pointers are kept encoded, and _encoded_null
	/// gives the encoded form of null.
	/// </summary>
	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* _encode_pointer(void* p0);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* _decode_pointer(void* p0);

	[DllImport("WinHost", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* _encoded_null();

	/// <summary>
	/// Assignment copies nothing from other: the target keeps its state and is returned for
	/// chaining.
	/// </summary>
	internal static unsafe CWtAExCallback* AssignAeCallback(CWtAExCallback* self, CWtAExCallback* other)
	{
		return self;
	}

	/// <summary>
	/// Destroys the callback object, then frees its memory only when flags bit 0 is set; with bit 0
	/// clear the object is torn down in place and the caller still owns the storage. The returned
	/// pointer must not be dereferenced after a free.
	/// </summary>
	internal static unsafe void* DeleteAeCallback(CWtAExCallback* self, uint flags)
	{
		DestroyAeCallback(self);
		if ((flags & 1u) != 0u)
		{
			delete(self);
		}
		return self;
	}

	/// <summary>
	/// Writes 0 to the mask and reports success; pdwFilterMask is written without a null check, so
	/// it must be valid.
	/// </summary>
	internal static unsafe int GetAeFilterMask(CWtAExCallback* self, uint* pdwFilterMask)
	{
		*((int*)pdwFilterMask) = 0;
		return 0;
	}

	/// <summary>
	/// From here to SetAeSubscriptionState each A&amp;E callback returns E_NOTIMPL and writes no
	/// out parameter, so callers must not read them afterwards.
	/// </summary>
	internal static unsafe int QueryAeConditionNames(CWtAExCallback* self, char* szSource, uint* pdwCount, char*** ppszConditionNames)
	{
		return -2147467263;
	}

	/// <summary>
	/// Returns E_NOTIMPL; the count and the three arrays are left unwritten.
	/// </summary>
	internal static unsafe int GetAeAttributeDescriptions(CWtAExCallback* self, uint dwEventCategory, uint* pdwCount, uint** ppdwAttrIDs, char*** ppszAttrDescs, ushort** ppvtAttrTypes)
	{
		return -2147467263;
	}

	/// <summary>
	/// Returns E_NOTIMPL; none of the three output arrays is allocated.
	/// </summary>
	internal static unsafe int TranslateAeToItemIds(CWtAExCallback* self, char* szSource, uint dwEventCategory, char* szConditionName, char* szSubconditionName, uint dwCount, uint* pdwAssocAttrIDs, char*** ppszAttrItemIDs, char*** ppszNodeNames, _GUID** ppCLSIDs)
	{
		return -2147467263;
	}

	/// <summary>
	/// Returns E_NOTIMPL; ppConditionState is not written.
	/// </summary>
	internal static unsafe int GetAeConditionState(CWtAExCallback* self, char* szSource, char* szConditionName, uint dwNumEventAttrs, uint* pdwAttributeIDs, __MIDL___MIDL_itf_opc_ae_0209_0006** ppConditionState)
	{
		return -2147467263;
	}

	internal static unsafe int EnableAeAreaConditions(CWtAExCallback* self, uint dwNumAreas, char** pszAreas)
	{
		return -2147467263;
	}

	internal static unsafe int EnableAeSourceConditions(CWtAExCallback* self, uint dwNumSources, char** pszSources)
	{
		return -2147467263;
	}

	internal static unsafe int DisableAeAreaConditions(CWtAExCallback* self, uint dwNumAreas, char** pszAreas)
	{
		return -2147467263;
	}

	internal static unsafe int DisableAeSourceConditions(CWtAExCallback* self, uint dwNumSources, char** pszSources)
	{
		return -2147467263;
	}

	/// <summary>
	/// Returns E_NOTIMPL and leaves ppUnk unwritten, so a caller must not release it.
	/// </summary>
	internal static unsafe int CreateAeAreaBrowser(CWtAExCallback* self, _GUID* riid, IUnknown** ppUnk)
	{
		return -2147467263;
	}

	/// <summary>
	/// Returns E_NOTIMPL whatever filter is passed; none of the arguments is checked.
	/// </summary>
	internal static unsafe int SetAeFilter(CWtAExCallback* self, uint hEventSubscription, uint dwEventType, uint dwNumCategories, uint* pdwEventCategories, uint dwLowSeverity, uint dwHighSeverity, uint dwNumAreas, char** pszAreaList, uint dwNumSources, char** pszSourceList)
	{
		return -2147467263;
	}

	/// <summary>
	/// Returns E_NOTIMPL; none of the ten out parameters is written.
	/// </summary>
	internal static unsafe int GetAeFilter(CWtAExCallback* self, uint hEventSubscription, uint* pdwEventType, uint* pdwNumCategories, uint** ppdwEventCategories, uint* pdwLowSeverity, uint* pdwHighSeverity, uint* pdwNumAreas, char*** ppszAreaList, uint* pdwNumSources, char*** ppszSourceList)
	{
		return -2147467263;
	}

	internal static unsafe int SelectAeReturnedAttributes(CWtAExCallback* self, uint hEventSubscription, uint dwEventCategory, uint dwCount, uint* dwAttributeIDs)
	{
		return -2147467263;
	}

	internal static unsafe int GetAeReturnedAttributes(CWtAExCallback* self, uint hEventSubscription, uint dwEventCategory, uint* pdwCount, uint** ppdwAttributeIDs)
	{
		return -2147467263;
	}

	internal static unsafe int RefreshAeSubscription(CWtAExCallback* self, uint hEventSubscription, uint dwConnection)
	{
		return -2147467263;
	}

	/// <summary>
	/// Returns E_NOTIMPL; the four state out parameters stay as the caller left them.
	/// </summary>
	internal static unsafe int GetAeSubscriptionState(CWtAExCallback* self, uint hEventSubscription, int* pbActive, uint* pdwBufferTime, uint* pdwMaxSize, uint* phClientSubscription)
	{
		return -2147467263;
	}

	/// <summary>
	/// Returns E_NOTIMPL; the revised buffer time and size are not written.
	/// </summary>
	internal static unsafe int SetAeSubscriptionState(CWtAExCallback* self, uint hEventSubscription, int* pbActive, uint* pdwBufferTime, uint* pdwMaxSize, uint hClientSubscription, uint* pdwRevisedBufferTime, uint* pdwRevisedMaxSize)
	{
		return -2147467263;
	}

	/// <summary>
	/// Reports success without acting on any argument; this and AcknowledgeAeSubscription are the
	/// only A&amp;E callbacks that do not return E_NOTIMPL.
	/// </summary>
	internal static unsafe int ReportAeSubscription(CWtAExCallback* self, uint hEventSubscription, uint dwBufferTime, uint dwMaxSize, uint hClientSubscription)
	{
		return 0;
	}

	/// <summary>
	/// Reports success without acting on the subscription handle.
	/// </summary>
	internal static unsafe int AcknowledgeAeSubscription(CWtAExCallback* self, uint hEventSubscription)
	{
		return 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsEqualString(ATL.CStringT* str1, sbyte* psz2)
	{
		// True only when CompareStrings returns exactly 0.
		return CompareStrings(str1, psz2) == 0;
	}

	/// <summary>
	/// Returns the pointer unchanged; the As... helpers all do this, handing an implementation
	/// pointer on under its interface type.
	/// </summary>
	internal static unsafe IOPCAsyncIO* AsAsyncIo(IOPCAsyncIO* self)
	{
		return self;
	}

	internal static unsafe IUnknown* AsUnknown(IUnknown* self)
	{
		return self;
	}

	/// <summary>
	/// The self argument is ignored; every Get...App helper returns the single shared TheApp.
	/// </summary>
	internal static unsafe CWTOPCsvrApp* GetAsyncIoApp(CIOPCASyncIO* self)
	{
		return TheApp;
	}

	/// <summary>
	/// Reads the element count from the array's third int and inserts at that index, so the value
	/// goes at the end and the old count comes back as its index; a 3-element array takes the value
	/// at index 3 and returns 3.
	/// </summary>
	internal static unsafe int AppendDword(CDWordArray* self, uint newElement)
	{
		int result = *((int*)self + 2);
		InsertDwordAt(self, result, newElement);
		return result;
	}

	/// <summary>
	/// Same append pattern as AppendDword: count from the third int, insertion at that index, old
	/// count returned.
	/// </summary>
	internal static unsafe int AppendObject(CObArray* self, CObject* newElement)
	{
		int result = *((int*)self + 2);
		InsertObjectAt(self, result, newElement);
		return result;
	}

	/// <summary>
	/// Frees with the native delete; the buffer should come from AllocateBuffer or another
	/// allocation delete accepts.
	/// </summary>
	internal static unsafe void DeleteBuffer(void* p)
	{
		delete(p);
	}

	/// <summary>
	/// Pass-through to AllocateMemory with the same byte count.
	/// </summary>
	internal static unsafe void* AllocateBuffer(uint nSize)
	{
		return AllocateMemory(nSize);
	}

	/// <summary>
	/// The element count lives in the array's third int; the accessors below bounds-check against
	/// this value.
	/// </summary>
	internal static unsafe int GetObjectArrayCount(CObArray* self)
	{
		return *((int*)self + 2);
	}

	internal static unsafe IOPCAsyncIO3* AsAsyncIo3(IOPCAsyncIO3* self)
	{
		return self;
	}

	internal static unsafe IOPCAsyncIO2* AsAsyncIo2(IOPCAsyncIO2* self)
	{
		return self;
	}

	internal static unsafe CWTOPCsvrApp* GetAsyncIo2App(CIOPCASyncIO2* self)
	{
		return TheApp;
	}

	/// <summary>
	/// Reaches the owning group through the second int of self; when that group has no active
	/// connection point it returns failure code -2147220992 and leaves the flag unchanged,
	/// otherwise it stores bEnable through SetGroupEnableFlag and returns success.
	/// </summary>
	internal static unsafe int SetAsyncEnabled(CIOPCASyncIO2* self, int bEnable)
	{
		if (IsGroupConnected((COPCGroup*)(*((int*)self + 1))) == 0)
		{
			return -2147220992;
		}
		SetGroupEnableFlag((COPCGroup*)(*((int*)self + 1)), bEnable);
		return 0;
	}

	/// <summary>
	/// The connection test runs before the null test, so a null pbEnable on an unconnected group
	/// gets the connection failure rather than E_INVALIDARG; only a connected group with a valid
	/// pointer receives the flag from GetGroupEnableFlag.
	/// </summary>
	internal static unsafe int GetAsyncEnabled(CIOPCASyncIO2* self, int* pbEnable)
	{
		if (IsGroupConnected((COPCGroup*)(*((int*)self + 1))) == 0)
		{
			return -2147220992;
		}
		if (pbEnable != null)
		{
			*pbEnable = GetGroupEnableFlag((COPCGroup*)(*((int*)self + 1)));
			return 0;
		}
		return -2147024809;
	}

	internal static unsafe IOPCBrowse* AsBrowseInterface(IOPCBrowse* self)
	{
		return self;
	}

	internal static unsafe CWTOPCsvrApp* GetDa3BrowseApp(CDA3Browse* self)
	{
		return TheApp;
	}

	/// <summary>
	/// Compares against the raw character buffer of str2 through the same CompareStrings call as
	/// IsEqualString, true only for a 0 result.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsEqualStringObject(ATL.CStringT* str1, ATL.CStringT* str2)
	{
		return CompareStrings(str1, GetCharBuffer((ATL.CSimpleStringT*)str2)) == 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsNotEqualString(ATL.CStringT* str1, sbyte* psz2)
	{
		// Logical inverse of IsEqualString: true for any non-zero comparison result.
		return CompareStrings(str1, psz2) != 0;
	}

	internal static unsafe IDataObject* AsDataObject(IDataObject* self)
	{
		return self;
	}

	internal static unsafe CWTOPCsvrApp* GetDataObjectApp(CIOPCDataObject* self)
	{
		return TheApp;
	}

	internal static unsafe int GetDataObjectConnectionState(CIOPCDataObject* self)
	{
		// Connected when either the fourth or the third int of the data object is non-zero, tested
		// in that order; 0 only when both are zero.
		if (*((int*)self + 3) != 0)
		{
			return 1;
		}
		return (*((int*)self + 2) != 0) ? 1 : 0;
	}

	internal static unsafe int GetDataObjectConnectionFlag(CIOPCDataObject* self)
	{
		// Normalizes the data object's fifth int to 0 or 1, so any non-zero value reads as 1.
		return (*((int*)self + 4) != 0) ? 1 : 0;
	}

	internal static unsafe void ProcessAsyncRequest(CIOPCDataObject* self, CAsyncRequest* pRequest)
	{
		// Acts only while the request's third int is zero; a non-zero value leaves the request
		// unprocessed.
		if (*((int*)pRequest + 2) == 0)
		{
			// The second int selects the handler: 1 read, 2 write, 3 refresh; any other kind falls
			// through the switch and is dropped without error.
			switch (*((int*)pRequest + 1))
			{
			case 1:
				HandleAsyncRead(self, pRequest);
				break;
			case 2:
				HandleAsyncWrite(self, pRequest);
				break;
			case 3:
				HandleAsyncRefresh(self, pRequest);
				break;
			}
		}
	}

	internal static unsafe int GetDwordArrayCount(CDWordArray* self)
	{
		// Element count from the third int, the same layout the object and string arrays use.
		return *((int*)self + 2);
	}

	internal static unsafe void RemoveAllObjects(CObArray* self)
	{
		// Start 0 with count -1, the same arguments RemoveAllStrings and RemoveAllDwords pass for
		// clearing a whole array.
		RemoveObjectRange(self, 0, -1);
	}

	internal static unsafe IOPCItemDeadbandMgt* AsItemDeadbandMgt(IOPCItemDeadbandMgt* self)
	{
		return self;
	}

	internal static unsafe CWTOPCsvrApp* GetDeadbandMgtApp(CIOPCItemDeadbandMgt* self)
	{
		return TheApp;
	}

	internal static unsafe IOPCEventAreaBrowser* AsEventAreaBrowser(IOPCEventAreaBrowser* self)
	{
		return self;
	}

	internal static unsafe CWTOPCsvrApp* GetAreaBrowserApp(CEventAreaBrowser* self)
	{
		return TheApp;
	}

	/// <summary>
	/// Returns E_FAIL rather than E_NOTIMPL, and leaves ppIENumString unwritten.
	/// </summary>
	internal static unsafe int BrowseEventAreas(CEventAreaBrowser* self, __MIDL___MIDL_itf_opc_ae_0209_0002 dwBrowseFilterType, char* szFilterCriteria, IEnumString** ppIENumString)
	{
		return -2147467259;
	}

	/// <summary>
	/// Returns E_FAIL and leaves the qualified-name pointer unwritten.
	/// </summary>
	internal static unsafe int QualifyAreaName(CEventAreaBrowser* self, char* szAreaName, char** pszQualifiedAreaName)
	{
		return -2147467259;
	}

	/// <summary>
	/// Returns E_FAIL and leaves the qualified-name pointer unwritten.
	/// </summary>
	internal static unsafe int QualifySourceName(CEventAreaBrowser* self, char* szSourceName, char** pszQualifiedSourceName)
	{
		return -2147467259;
	}

	internal static unsafe void RemoveAllStrings(CStringArray* self)
	{
		// Clears the whole string array with the 0, -1 range.
		RemoveStringRange(self, 0, -1);
	}

	/// <summary>
	/// Appends by storing at index count through SetStringAtGrow, which grows the array; returns
	/// the index used, equal to the old count.
	/// </summary>
	internal static unsafe int AppendString(CStringArray* self, ATL.CStringT* newElement)
	{
		int result = *((int*)self + 2);
		SetStringAtGrow(self, result, newElement);
		return result;
	}

	internal static unsafe ATL.CStringT* GetStringAt(CStringArray* self, int nIndex)
	{
		// Valid indexes run from 0 to count-1, with the count in the third int; negative values
		// fail this test as well.
		if (nIndex >= 0 && nIndex < *((int*)self + 2))
		{
			// Element address is the data pointer in the second int plus 4 bytes per index: index
			// 2 with data at 0x1000 gives 0x1008, so each CStringT takes one pointer-sized slot.
			return (ATL.CStringT*)(nIndex * 4 + *((int*)self + 1));
		}
		// Out-of-range indexes raise the MFC invalid-argument exception; the null return is only
		// reached if that call comes back.
		AfxThrowInvalidArgException();
		return null;
	}

	internal static unsafe int GetStringCount(CStringArray* self)
	{
		// Same count read as GetStringArrayCount: the third int of the array.
		return *((int*)self + 2);
	}

	/// <summary>
	/// Walks the chain through the pointer in each node's third int and returns the last node; with
	/// no successor it returns self. The chain must end in null or the walk never stops.
	/// </summary>
	internal static unsafe CEventProcessAreaNode* GetLastAreaNode(CEventProcessAreaNode* self)
	{
		CEventProcessAreaNode* next = *(CEventProcessAreaNode**)((int*)self + 2);
		CEventProcessAreaNode* result = self;
		if (next != null)
		{
			do
			{
				result = next;
				next = *(CEventProcessAreaNode**)((int*)next + 2);
			}
			while (next != null);
		}
		return result;
	}

	/// <summary>
	/// Empty override: dumping an object writes nothing to the dump context.
	/// </summary>
	internal static unsafe void DumpObject(CObject* self, CDumpContext* dc)
	{
	}

	/// <summary>
	/// Empty override: validity checking does nothing.
	/// </summary>
	internal static unsafe void AssertObjectValid(CObject* self)
	{
	}

	/// <summary>
	/// Empty override: serialization neither reads nor writes anything.
	/// </summary>
	internal static unsafe void SerializeObject(CObject* self, CArchive* ar)
	{
	}

	/// <summary>
	/// Same bounds check and 4-byte slot arithmetic as GetStringAt.
	/// </summary>
	internal static unsafe ATL.CStringT* GetStringSlotAt(CStringArray* self, int nIndex)
	{
		if (nIndex >= 0 && nIndex < *((int*)self + 2))
		{
			return (ATL.CStringT*)(nIndex * 4 + *((int*)self + 1));
		}
		AfxThrowInvalidArgException();
		return null;
	}

	/// <summary>
	/// Same bounds check and 4-byte slot arithmetic as GetStringAt.
	/// </summary>
	internal static unsafe ATL.CStringT* GetStringRefAt(CStringArray* self, int nIndex)
	{
		if (nIndex >= 0 && nIndex < *((int*)self + 2))
		{
			return (ATL.CStringT*)(nIndex * 4 + *((int*)self + 1));
		}
		AfxThrowInvalidArgException();
		return null;
	}

	internal static unsafe int GetStringArrayCount(CStringArray* self)
	{
		return *((int*)self + 2);
	}

	/// <summary>
	/// Writes newValue as a 32-bit int into the slot GetStringKeyValue returns for the key.
	/// </summary>
	internal static unsafe void SetStringMapValue(CMapStringToOb* self, sbyte* key, CObject* newValue)
	{
		*(int*)GetStringKeyValue(self, key) = (int)newValue;
	}

	/// <summary>
	/// Bounds-checked slot address in an object array: the second int is the data pointer and each
	/// pointer takes 4 bytes; out of range raises the invalid-argument exception.
	/// </summary>
	internal static unsafe CObject** GetObjectSlotAt(CObArray* self, int nIndex)
	{
		if (nIndex >= 0 && nIndex < *((int*)self + 2))
		{
			return (CObject**)(nIndex * 4 + *((int*)self + 1));
		}
		AfxThrowInvalidArgException();
		return null;
	}

	/// <summary>
	/// Same bounds check and slot arithmetic as GetObjectSlotAt.
	/// </summary>
	internal static unsafe CObject** GetObjectRefAt(CObArray* self, int nIndex)
	{
		if (nIndex >= 0 && nIndex < *((int*)self + 2))
		{
			return (CObject**)(nIndex * 4 + *((int*)self + 1));
		}
		AfxThrowInvalidArgException();
		return null;
	}

	internal static unsafe int GetObjectCount(CObArray* self)
	{
		// Object count read from the third int of the array.
		return *((int*)self + 2);
	}

	/// <summary>
	/// Empty base-class destroy step: there is nothing to release at this level.
	/// </summary>
	internal static unsafe void DestroyObjectBase(CObject* self)
	{
	}

	internal static unsafe CObject* AsObject(CObject* self)
	{
		return self;
	}

	internal static unsafe IConnectionPointContainer* AsConnectionPointContainer(IConnectionPointContainer* self)
	{
		return self;
	}

	/// <summary>
	/// Destroy, then free only when flags bit 0 is set; the same pattern as DeleteAeCallback.
	/// </summary>
	internal static unsafe void* DeleteEventConnectionPoint(CIOPCEventConnectionPoint* self, uint flags)
	{
		DestroyEventConnectionPoint(self);
		if ((flags & 1u) != 0u)
		{
			delete(self);
		}
		return self;
	}

	internal static unsafe CWTOPCsvrApp* GetEventContainerApp(CIOPCEventConnectionContainer* self)
	{
		return TheApp;
	}

	/// <summary>
	/// The connection point pointer is kept in the container's third int; it may be null, which
	/// FireEventNotification checks.
	/// </summary>
	internal static unsafe CIOPCEventConnectionPoint* GetEventConnectionPoint(CIOPCEventConnectionContainer* self)
	{
		return (CIOPCEventConnectionPoint*)(*((int*)self + 2));
	}

	internal static unsafe IEnumConnectionPoints* AsEnumConnectionPoints(IEnumConnectionPoints* self)
	{
		return self;
	}

	internal static unsafe CWTOPCsvrApp* GetEventEnumeratorApp(CIOPCEventConnectionPtEnumerator* self)
	{
		return TheApp;
	}

	/// <summary>
	/// Destroy, then free only when flags bit 0 is set.
	/// </summary>
	internal static unsafe void* DeleteEventConnectionPtEnumerator(CIOPCEventConnectionPtEnumerator* self, uint flags)
	{
		DestroyEventConnectionPtEnumerator(self);
		if ((flags & 1u) != 0u)
		{
			delete(self);
		}
		return self;
	}

	internal static unsafe IConnectionPoint* AsConnectionPoint(IConnectionPoint* self)
	{
		return self;
	}

	internal static unsafe CWTOPCsvrApp* GetEventPointApp(CIOPCEventConnectionPoint* self)
	{
		return TheApp;
	}

	/// <summary>
	/// Compares the two 16-byte GUIDs one byte at a time and returns 0 at the first difference, 1
	/// when all 16 bytes match; both pointers must reach 16 readable bytes.
	/// </summary>
	internal static unsafe int IsEqualGUID(_GUID* rguid1, _GUID* rguid2)
	{
		byte* first = (byte*)rguid1;
		byte* second = (byte*)rguid2;
		for (int index = 0; index < 16; index++)
		{
			if (first[index] != second[index])
			{
				return 0;
			}
		}
		return 1;
	}

	internal static unsafe int AreGuidsEqual(_GUID* guidOne, _GUID* guidOther)
	{
		// Pass-through to IsEqualGUID with the same 0 or 1 result.
		return IsEqualGUID(guidOne, guidOther);
	}

	internal static unsafe IOPCEventSubscriptionMgt* AsEventSubscriptionMgt(IOPCEventSubscriptionMgt* self)
	{
		return self;
	}

	internal static unsafe CWTOPCsvrApp* GetSubscriptionMgtApp(CIOPCEventSubscriptionMgt* self)
	{
		return TheApp;
	}

	/// <summary>
	/// Same behaviour as GetAeFilterMask: the mask is written as 0 without a null check and success
	/// is returned.
	/// </summary>
	internal static unsafe int GetCssFilterMask(CGeCssCWtAExCallback* self, uint* pdwFilterMask)
	{
		*((int*)pdwFilterMask) = 0;
		return 0;
	}

	/// <summary>
	/// The CSS callbacks mostly return E_NOTIMPL like the A&amp;E ones, with two exceptions below:
	/// attribute descriptions return E_INVALIDARG and area-browser creation returns E_FAIL.
	/// </summary>
	internal static unsafe int QueryCssConditionNames(CGeCssCWtAExCallback* self, char* szSource, uint* pdwCount, char*** ppszConditionNames)
	{
		return -2147467263;
	}

	/// <summary>
	/// Returns E_INVALIDARG for every category, leaving the count and arrays unwritten.
	/// </summary>
	internal static unsafe int GetCssAttributeDescriptions(CGeCssCWtAExCallback* self, uint dwEventCategory, uint* pdwCount, uint** ppdwAttrIDs, char*** ppszAttrDescs, ushort** ppvtAttrTypes)
	{
		return -2147024809;
	}

	/// <summary>
	/// Returns E_NOTIMPL; none of the output arrays is allocated.
	/// </summary>
	internal static unsafe int TranslateCssToItemIds(CGeCssCWtAExCallback* self, char* szSource, uint dwEventCategory, char* szConditionName, char* szSubconditionName, uint dwCount, uint* pdwAssocAttrIDs, char*** ppszAttrItemIDs, char*** ppszNodeNames, _GUID** ppCLSIDs)
	{
		return -2147467263;
	}

	/// <summary>
	/// Returns E_NOTIMPL and writes no condition state.
	/// </summary>
	internal static unsafe int GetCssConditionState(CGeCssCWtAExCallback* self, char* szSource, char* szConditionName, uint dwNumEventAttrs, uint* pdwAttributeIDs, __MIDL___MIDL_itf_opc_ae_0209_0006** ppConditionState)
	{
		return -2147467263;
	}

	internal static unsafe int EnableCssAreaConditions(CGeCssCWtAExCallback* self, uint dwNumAreas, char** pszAreas)
	{
		return -2147467263;
	}

	internal static unsafe int EnableCssSourceConditions(CGeCssCWtAExCallback* self, uint dwNumSources, char** pszSources)
	{
		return -2147467263;
	}

	internal static unsafe int DisableCssAreaConditions(CGeCssCWtAExCallback* self, uint dwNumAreas, char** pszAreas)
	{
		return -2147467263;
	}

	internal static unsafe int DisableCssSourceConditions(CGeCssCWtAExCallback* self, uint dwNumSources, char** pszSources)
	{
		return -2147467263;
	}

	/// <summary>
	/// Returns E_FAIL and leaves ppUnk unwritten.
	/// </summary>
	internal static unsafe int CreateCssAreaBrowser(CGeCssCWtAExCallback* self, _GUID* riid, IUnknown** ppUnk)
	{
		return -2147467259;
	}

	/// <summary>
	/// Returns E_NOTIMPL whatever filter is passed.
	/// </summary>
	internal static unsafe int SetCssFilter(CGeCssCWtAExCallback* self, uint hEventSubscription, uint dwEventType, uint dwNumCategories, uint* pdwEventCategories, uint dwLowSeverity, uint dwHighSeverity, uint dwNumAreas, char** pszAreaList, uint dwNumSources, char** pszSourceList)
	{
		return -2147467263;
	}

	/// <summary>
	/// Returns E_NOTIMPL; none of the out parameters is written.
	/// </summary>
	internal static unsafe int GetCssFilter(CGeCssCWtAExCallback* self, uint hEventSubscription, uint* pdwEventType, uint* pdwNumCategories, uint** ppdwEventCategories, uint* pdwLowSeverity, uint* pdwHighSeverity, uint* pdwNumAreas, char*** ppszAreaList, uint* pdwNumSources, char*** ppszSourceList)
	{
		return -2147467263;
	}

	internal static unsafe int SelectCssReturnedAttributes(CGeCssCWtAExCallback* self, uint hEventSubscription, uint dwEventCategory, uint dwCount, uint* dwAttributeIDs)
	{
		return -2147467263;
	}

	internal static unsafe int GetCssReturnedAttributes(CGeCssCWtAExCallback* self, uint hEventSubscription, uint dwEventCategory, uint* pdwCount, uint** ppdwAttributeIDs)
	{
		return -2147467263;
	}

	internal static unsafe int RefreshCssSubscription(CGeCssCWtAExCallback* self, uint hEventSubscription, uint dwConnection)
	{
		return -2147467263;
	}

	/// <summary>
	/// Returns E_NOTIMPL; the revised values are not written.
	/// </summary>
	internal static unsafe int SetCssSubscriptionState(CGeCssCWtAExCallback* self, uint hEventSubscription, int* pbActive, uint* pdwBufferTime, uint* pdwMaxSize, uint hClientSubscription, uint* pdwRevisedBufferTime, uint* pdwRevisedMaxSize)
	{
		return -2147467263;
	}

	/// <summary>
	/// Reports success without acting on any argument.
	/// </summary>
	internal static unsafe int ReportCssSubscription(CGeCssCWtAExCallback* self, uint hEventSubscription, uint dwBufferTime, uint dwMaxSize, uint hClientSubscription)
	{
		return 0;
	}

	/// <summary>
	/// Reports success without acting on the subscription handle.
	/// </summary>
	internal static unsafe int AcknowledgeCssSubscription(CGeCssCWtAExCallback* self, uint hEventSubscription)
	{
		return 0;
	}

	internal static unsafe IOPCGroupStateMgt2* AsGroupStateMgt2(IOPCGroupStateMgt2* self)
	{
		return self;
	}

	internal static unsafe IOPCGroupStateMgt* AsGroupStateMgt(IOPCGroupStateMgt* self)
	{
		return self;
	}

	internal static unsafe CWTOPCsvrApp* GetGroupStateMgtApp(CIOPCGroupStateMgt* self)
	{
		return TheApp;
	}

	/// <summary>
	/// Destroys the group and frees it only when flags bit 0 is set; RemoveGroupByHandle does the
	/// same two steps directly.
	/// </summary>
	internal static unsafe void* DeleteGroup(COPCGroup* self, uint flags)
	{
		DestroyGroup(self);
		if ((flags & 1u) != 0u)
		{
			delete(self);
		}
		return self;
	}

	internal static unsafe ATL.IAtlStringMgr* GetAfxStringManager()
	{
		// Pass-through to MFC's process-wide string manager.
		return AfxGetStringManager();
	}

	/// <summary>
	/// Destroy, then free only when flags bit 0 is set.
	/// </summary>
	internal static unsafe void* DeleteGroupConnectionPoint(CIOPCGroupConnectionPoint* self, uint flags)
	{
		DestroyGroupConnectionPoint(self);
		if ((flags & 1u) != 0u)
		{
			delete(self);
		}
		return self;
	}

	internal static unsafe int IsGroupContainerActive(CIOPCGroupConnectionContainer* self)
	{
		// Reads the connection point from the container's third int with no null check on the
		// container or the point, so both must exist; IsGroupConnected is the checked alternative.
		return IsGroupConnectionActive((CIOPCGroupConnectionPoint*)(*((int*)self + 2)));
	}

	internal static unsafe void ReleaseGroupContainer(CIOPCGroupConnectionContainer* self)
	{
		// Releases the connection point held in the container's third int; the container must be
		// non-null.
		ReleaseGroupConnectionPoint((CIOPCGroupConnectionPoint*)(*((int*)self + 2)));
	}

	internal static unsafe CWTOPCsvrApp* GetGroupContainerApp(CIOPCGroupConnectionContainer* self)
	{
		return TheApp;
	}

	internal static unsafe CIOPCGroupConnectionPoint* GetGroupConnectionPoint(CIOPCGroupConnectionContainer* self)
	{
		// Same third-int slot as GetEventConnectionPoint uses on the event container; the result
		// may be null.
		return (CIOPCGroupConnectionPoint*)(*((int*)self + 2));
	}

	internal static unsafe CWTOPCsvrApp* GetGroupEnumeratorApp(CIOPCGroupConnectionPtEnumerator* self)
	{
		return TheApp;
	}

	/// <summary>
	/// Destroy, then free only when flags bit 0 is set.
	/// </summary>
	internal static unsafe void* DeleteGroupConnectionPtEnumerator(CIOPCGroupConnectionPtEnumerator* self, uint flags)
	{
		DestroyGroupConnectionPtEnumerator(self);
		if ((flags & 1u) != 0u)
		{
			delete(self);
		}
		return self;
	}

	internal static unsafe CWTOPCsvrApp* GetGroupPointApp(CIOPCGroupConnectionPoint* self)
	{
		return TheApp;
	}

	internal static unsafe int RefreshGroupConnection(CIOPCGroupConnectionPoint* self, COPCGroup* pGroup, int ForceRefresh)
	{
		// The connection point's second int is the enable flag that SetGroupEnableFlag writes;
		// when it is zero nothing is sent and 0 is returned.
		if (*((int*)self + 1) == 0)
		{
			return 0;
		}
		// The fourth int is the active flag IsGroupConnectionActive reads; without an active
		// client nothing is sent.
		if (*((int*)self + 3) == 0)
		{
			return 0;
		}
		// The group's int at index 87 decides the path: above zero without force, the array at
		// byte 328 is sent with the last three flags 1,1,0; at zero or below, only a forced call
		// sends.
		if (*((int*)pGroup + 87) <= 0)
		{
			if (ForceRefresh == 0)
			{
				return 0;
			}
		}
		else if (ForceRefresh == 0)
		{
			// Example: count 3 and ForceRefresh 0 take this path and return 1; the same count with
			// ForceRefresh 1 skips it and goes to the null-array call below.
			NotifyGroupClients(self, pGroup, (CObArray*)((nint)pGroup + 328), 0u, 0u, 0, 1, 1, 0);
			return 1;
		}
		// Forced refresh sends with a null array and flags 1,0,0, and returns 1 like the array
		// path.
		NotifyGroupClients(self, pGroup, null, 0u, 0u, 0, 1, 0, 0);
		return 1;
	}

	/// <summary>
	/// Destroy, then free only when flags bit 0 is set.
	/// </summary>
	internal static unsafe void* DeleteCharPointerMemory(CCharPointerMemoryFreeOnDestruction* self, uint flags)
	{
		DestroyCharPointerMemory(self);
		if ((flags & 1u) != 0u)
		{
			delete(self);
		}
		return self;
	}

	internal static unsafe int IsGroupConnectionActive(CIOPCGroupConnectionPoint* self)
	{
		// Normalizes the connection point's fourth int to 0 or 1.
		return (*((int*)self + 3) != 0) ? 1 : 0;
	}

	/// <summary>
	/// Zeroes the data block pointer, the value array pointer and the count, so destroying a
	/// never-set holder has no pointers to act on.
	/// </summary>
	internal static unsafe CCharPointerMemoryFreeOnDestruction* InitCharPointerMemory(CCharPointerMemoryFreeOnDestruction* self)
	{
		*(int*)self = 0;
		*((int*)self + 1) = 0;
		*((int*)self + 2) = 0;
		return self;
	}

	/// <summary>
	/// Stores the three values as 32-bit ints in the order data block, values, count;
	/// DestroyCharPointerMemory later hands exactly this state to FreeCharPointerMemory.
	/// </summary>
	internal static unsafe void SetCharPointerMemory(CCharPointerMemoryFreeOnDestruction* self, sbyte* dataBlock, tagVARIANT* pValues, int Count)
	{
		*(int*)self = (int)dataBlock;
		*((int*)self + 1) = (int)pValues;
		*((int*)self + 2) = Count;
	}

	internal static unsafe void DestroyCharPointerMemory(CCharPointerMemoryFreeOnDestruction* self)
	{
		// All clean-up goes through FreeCharPointerMemory with the state set by
		// SetCharPointerMemory or InitCharPointerMemory.
		FreeCharPointerMemory(self);
	}

	internal static unsafe CWTOPCsvrApp* GetCharMemoryApp(CCharPointerMemoryFreeOnDestruction* self)
	{
		return TheApp;
	}

	internal static unsafe IOPCItemIO* AsItemIo(IOPCItemIO* self)
	{
		return self;
	}

	internal static unsafe CWTOPCsvrApp* GetItemIoApp(CIOPCItemIO* self)
	{
		return TheApp;
	}

	internal static unsafe IOPCItemMgt* AsItemMgt(IOPCItemMgt* self)
	{
		return self;
	}

	internal static unsafe CWTOPCsvrApp* GetItemMgtApp(CIOPCItemMgt* self)
	{
		return TheApp;
	}

	/// <summary>
	/// Destroy, then free only when flags bit 0 is set.
	/// </summary>
	internal static unsafe void* DeleteItemEnum(CIOPCItemEnum* self, uint flags)
	{
		DestroyItemEnum(self);
		if ((flags & 1u) != 0u)
		{
			delete(self);
		}
		return self;
	}

	internal static unsafe IOPCItemProperties* AsItemProperties(IOPCItemProperties* self)
	{
		return self;
	}

	internal static unsafe CWTOPCsvrApp* GetItemPropertiesApp(CIOPCItemProperties* self)
	{
		return TheApp;
	}

	internal static unsafe IOPCItemSamplingMgt* AsItemSamplingMgt(IOPCItemSamplingMgt* self)
	{
		return self;
	}

	internal static unsafe CWTOPCsvrApp* GetSamplingMgtApp(CIOPCItemSamplingMgt* self)
	{
		return TheApp;
	}

	/// <summary>
	/// Each item sampling method here returns E_NOTIMPL and leaves every out array unallocated, so
	/// callers must not free them.
	/// </summary>
	internal static unsafe int SetItemSamplingRate(CIOPCItemSamplingMgt* self, uint dwCount, uint* phServer, uint* pdwRequestedSamplingRate, uint** ppdwRevisedSamplingRate, int** ppErrors)
	{
		return -2147467263;
	}

	/// <summary>
	/// Returns E_NOTIMPL; neither the rates nor the errors array is written.
	/// </summary>
	internal static unsafe int GetItemSamplingRate(CIOPCItemSamplingMgt* self, uint dwCount, uint* phServer, uint** ppdwSamplingRate, int** ppErrors)
	{
		return -2147467263;
	}

	/// <summary>
	/// Returns E_NOTIMPL; the errors array is not written.
	/// </summary>
	internal static unsafe int ClearItemSamplingRate(CIOPCItemSamplingMgt* self, uint dwCount, uint* phServer, int** ppErrors)
	{
		return -2147467263;
	}

	/// <summary>
	/// Returns E_NOTIMPL; the errors array is not written.
	/// </summary>
	internal static unsafe int SetItemBufferEnable(CIOPCItemSamplingMgt* self, uint dwCount, uint* phServer, int* pbEnable, int** ppErrors)
	{
		return -2147467263;
	}

	/// <summary>
	/// Returns E_NOTIMPL; neither output array is written.
	/// </summary>
	internal static unsafe int GetItemBufferEnable(CIOPCItemSamplingMgt* self, uint dwCount, uint* phServer, int** ppbEnable, int** ppErrors)
	{
		return -2147467263;
	}

	internal static unsafe IOPCBrowseServerAddressSpace* AsBrowseServerAddressSpace(IOPCBrowseServerAddressSpace* self)
	{
		return self;
	}

	internal static unsafe CWTOPCsvrApp* GetBrowseApp(CIOPCBrowse* self)
	{
		return TheApp;
	}

	internal static unsafe IClassFactory* AsClassFactory(IClassFactory* self)
	{
		return self;
	}

	/// <summary>
	/// Plain increment of the reference count in the factory's second int; the new value is
	/// returned, so a count of 1 becomes 2 and 2 comes back.
	/// </summary>
	internal static unsafe uint AddFactoryRef(OPCClassFactory* self)
	{
		*((int*)self + 1) = *((int*)self + 1) + 1;
		return (uint)(*((int*)self + 1));
	}

	/// <summary>
	/// Plain decrement of the same count, returning the new value; reaching 0 does not free the
	/// factory.
	/// </summary>
	internal static unsafe uint ReleaseFactoryRef(OPCClassFactory* self)
	{
		*((int*)self + 1) = *((int*)self + 1) + -1;
		return (uint)(*((int*)self + 1));
	}

	internal static unsafe int CreateServerInstance(OPCClassFactory* self, IUnknown* pUnkOuter, _GUID* riid, void** ppvObject)
	{
		// Aggregation is refused with CLASS_E_NOAGGREGATION before any object is made.
		if (pUnkOuter != null)
		{
			return -2147221232;
		}
		// The factory itself plays no further part: the object is built by CreateServerObject on
		// TheApp with the requested interface id.
		return CreateServerObject(TheApp, riid, ppvObject);
	}

	internal static unsafe int LockServer(OPCClassFactory* self, int fLock)
	{
		// Any non-zero fLock counts as a lock and adds 1 to the app's int at index 70; zero
		// removes 1. Calls must balance, since nothing stops the count going below zero.
		if (fLock != 0)
		{
			*((int*)TheApp + 70) = *((int*)TheApp + 70) + 1;
		}
		else
		{
			*((int*)TheApp + 70) = *((int*)TheApp + 70) + -1;
		}
		return 0;
	}

	internal static unsafe IOPCCommon* AsCommon(IOPCCommon* self)
	{
		return self;
	}

	internal static unsafe CWTOPCsvrApp* GetCommonApp(CIOPCCommon* self)
	{
		return TheApp;
	}

	internal static unsafe int SetLocaleId(CIOPCCommon* self, uint dwLcid)
	{
		// Only locale 2048 is accepted and stored in the app's int at index 41; any other value
		// returns E_INVALIDARG and leaves the stored locale unchanged.
		if (dwLcid == 2048)
		{
			*((int*)GetCommonApp(self) + 41) = 2048;
			return 0;
		}
		return -2147024809;
	}

	internal static unsafe int GetLocaleId(CIOPCCommon* self, uint* pdwLcid)
	{
		*(int*)pdwLcid = *((int*)GetCommonApp(self) + 41);
		return 0;
	}

	internal static unsafe int QueryAvailableLocales(CIOPCCommon* self, uint* pdwCount, uint** pdwLcid)
	{
		// Allocates one 4-byte entry through AllocateComMemory, writes 2048 into it and hands it
		// to the caller with count 1; the caller owns and must free the array.
		uint* locales = (uint*)AllocateComMemory(GetCommonApp(self), 4u);
		*locales = 2048u;
		*(int*)pdwLcid = (int)locales;
		*(int*)pdwCount = 1;
		return 0;
	}

	internal static unsafe CWTOPCsvrApp* GetConditionApp(COPCCondition* self)
	{
		return TheApp;
	}

	/// <summary>
	/// Reports success without copying anything from original.
	/// </summary>
	internal static unsafe int CopyConditionFrom(COPCCondition* self, COPCCondition* original)
	{
		return 1;
	}

	internal static unsafe CWTOPCsvrApp* GetNotificationApp(COPCEventNotification* self)
	{
		return TheApp;
	}

	internal static unsafe IOPCEventServer* AsEventServer(IOPCEventServer* self)
	{
		return self;
	}

	internal static unsafe CWTOPCsvrApp* GetEventServerApp(CIOPCEventServer* self)
	{
		return TheApp;
	}

	/// <summary>
	/// Destroy, then free only when flags bit 0 is set.
	/// </summary>
	internal static unsafe void* DeleteEventSubscription(COPCEventSubscription* self, uint flags)
	{
		DestroyEventSubscription(self);
		if ((flags & 1u) != 0u)
		{
			delete(self);
		}
		return self;
	}

	/// <summary>
	/// Destroy, then free only when flags bit 0 is set.
	/// </summary>
	internal static unsafe void* DeleteEventSubscriptionMgt(CIOPCEventSubscriptionMgt* self, uint flags)
	{
		DestroyEventSubscriptionMgt(self);
		if ((flags & 1u) != 0u)
		{
			delete(self);
		}
		return self;
	}

	/// <summary>
	/// Destroy, then free only when flags bit 0 is set.
	/// </summary>
	internal static unsafe void* DeleteEventConnectionContainer(CIOPCEventConnectionContainer* self, uint flags)
	{
		DestroyEventConnectionContainer(self);
		if ((flags & 1u) != 0u)
		{
			delete(self);
		}
		return self;
	}

	internal static unsafe CWTOPCsvrApp* GetSubscriptionApp(COPCEventSubscription* self)
	{
		return TheApp;
	}

	internal static unsafe void FireEventNotification(COPCEventSubscription* self, COPCEventNotification* pEventMsg)
	{
		// The subscription's connection container is held in its int at index 8; with no
		// container, or a container with no connection point, the notification is dropped without
		// error.
		uint container = (uint)(*((int*)self + 8));
		if (container != 0)
		{
			CIOPCEventConnectionPoint* connectionPoint = GetEventConnectionPoint((CIOPCEventConnectionContainer*)container);
			if (connectionPoint != null)
			{
				// Sends with both trailing flags 0.
				SendEventToClients(connectionPoint, pEventMsg, 0, 0);
			}
		}
	}

	/// <summary>
	/// Destroy, then free only when flags bit 0 is set.
	/// </summary>
	internal static unsafe void* DeleteItemMgt(CIOPCItemMgt* self, uint flags)
	{
		DestroyItemMgt(self);
		if ((flags & 1u) != 0u)
		{
			delete(self);
		}
		return self;
	}

	/// <summary>
	/// Destroy, then free only when flags bit 0 is set.
	/// </summary>
	internal static unsafe void* DeleteSyncIo(CIOPCSyncIO* self, uint flags)
	{
		DestroySyncIo(self);
		if ((flags & 1u) != 0u)
		{
			delete(self);
		}
		return self;
	}

	/// <summary>
	/// Destroy, then free only when flags bit 0 is set.
	/// </summary>
	internal static unsafe void* DeleteAsyncIo(CIOPCASyncIO* self, uint flags)
	{
		DestroyAsyncIo(self);
		if ((flags & 1u) != 0u)
		{
			delete(self);
		}
		return self;
	}

	/// <summary>
	/// Destroy, then free only when flags bit 0 is set.
	/// </summary>
	internal static unsafe void* DeleteAsyncIo2(CIOPCASyncIO2* self, uint flags)
	{
		DestroyAsyncIo2(self);
		if ((flags & 1u) != 0u)
		{
			delete(self);
		}
		return self;
	}

	/// <summary>
	/// Destroy, then free only when flags bit 0 is set.
	/// </summary>
	internal static unsafe void* DeleteGroupStateMgt(CIOPCGroupStateMgt* self, uint flags)
	{
		DestroyGroupStateMgt(self);
		if ((flags & 1u) != 0u)
		{
			delete(self);
		}
		return self;
	}

	/// <summary>
	/// Destroy, then free only when flags bit 0 is set.
	/// </summary>
	internal static unsafe void* DeleteDataObject(CIOPCDataObject* self, uint flags)
	{
		DestroyDataObject(self);
		if ((flags & 1u) != 0u)
		{
			delete(self);
		}
		return self;
	}

	/// <summary>
	/// Destroy, then free only when flags bit 0 is set.
	/// </summary>
	internal static unsafe void* DeleteGroupConnectionContainer(CIOPCGroupConnectionContainer* self, uint flags)
	{
		DestroyGroupConnectionContainer(self);
		if ((flags & 1u) != 0u)
		{
			delete(self);
		}
		return self;
	}

	/// <summary>
	/// Destroy, then free only when flags bit 0 is set.
	/// </summary>
	internal static unsafe void* DeleteItemDeadbandMgt(CIOPCItemDeadbandMgt* self, uint flags)
	{
		DestroyItemDeadbandMgt(self);
		if ((flags & 1u) != 0u)
		{
			delete(self);
		}
		return self;
	}

	internal static unsafe CWTOPCsvrApp* GetGroupApp(COPCGroup* self)
	{
		return TheApp;
	}

	/// <summary>
	/// Decides whether a new value differs enough from the last reported one to be sent. Numeric
	/// types compare the absolute change with a percentage of the EU range, VT_BOOL compares
	/// exactly, and any other type always counts as changed. The type comes from lastReportedValue
	/// alone, so pNewValue must hold the same type.
	/// </summary>
	internal static unsafe int IsValueChangeSignificant(COPCGroup* self, tagVARIANT* lastReportedValue, tagVARIANT* pNewValue, int useGroupDeadband, float itemDeadband, float itemEuHigh, float itemEuLow)
	{
		// The VARIANT type word is at offset 0 and the value at offset 8; these are the standard
		// VARIANT positions.
		ushort valueType = *(ushort*)((nint)lastReportedValue + 0 * 2);
		switch (valueType)
		{
		// VT_I2, VT_R4, VT_UI1 and VT_UI2 share one path that widens both values to float.
		case 2:
		case 4:
		case 17:
		case 18:
		{
			float deadband;
			// A non-zero useGroupDeadband takes the group's float at byte 44 instead of the
			// per-item deadband.
			if (useGroupDeadband != 0)
			{
				deadband = *(float*)((nint)self + 44);
			}
			else
			{
				deadband = itemDeadband;
			}
			float threshold = 0f;
			// A deadband of 0 or below leaves the threshold at 0, so any non-zero change counts.
			if (deadband > 0f)
			{
				// The deadband is a percentage of EU high minus EU low: EU range 0 to 200 with
				// deadband 5 gives 200 * 5 / 100 = 10.
				threshold = (float)((itemEuHigh - itemEuLow) * (double)deadband / 100.0);
			}
			float lastValue;
			float newValue;
			// Each branch reads the value at the width of its VARTYPE so the bits are interpreted
			// correctly before widening.
			if (valueType == 4)
			{
				lastValue = *(float*)((nint)lastReportedValue + 8);
				newValue = *(float*)((nint)pNewValue + 8);
			}
			else if (valueType == 2)
			{
				lastValue = *(short*)((nint)lastReportedValue + 8);
				newValue = *(short*)((nint)pNewValue + 8);
			}
			else if (valueType == 18)
			{
				lastValue = *(ushort*)((nint)lastReportedValue + 8);
				newValue = *(ushort*)((nint)pNewValue + 8);
			}
			else
			{
				// The remaining type in this group is VT_UI1, read as an unsigned byte.
				lastValue = *(byte*)((nint)lastReportedValue + 8);
				newValue = *(byte*)((nint)pNewValue + 8);
			}
			// Absolute difference, taken by flipping the sign when negative.
			float difference = newValue - lastValue;
			if (difference < 0.0)
			{
				difference *= -1f;
			}
			// The test is strictly greater: with threshold 10, a change of exactly 10 returns 0
			// and a change of 10.5 returns 1.
			if (difference > threshold)
			{
				return 1;
			}
			return 0;
		}
		// VT_I4 and VT_UI4 are widened to long so unsigned values above int.MaxValue subtract
		// without wrapping; the difference is then held in a float.
		case 3:
		case 19:
		{
			float deadband;
			if (useGroupDeadband != 0)
			{
				deadband = *(float*)((nint)self + 44);
			}
			else
			{
				deadband = itemDeadband;
			}
			float threshold = 0f;
			if (deadband > 0f)
			{
				threshold = (float)((itemEuHigh - itemEuLow) * (double)deadband / 100.0);
			}
			long lastValue;
			long newValue;
			if (valueType == 3)
			{
				lastValue = *(int*)((nint)lastReportedValue + 8);
				newValue = *(int*)((nint)pNewValue + 8);
			}
			else
			{
				// The uint cast keeps 0xFFFFFFFF as 4294967295 rather than -1 before widening.
				lastValue = (uint)(*(int*)((nint)lastReportedValue + 8));
				newValue = (uint)(*(int*)((nint)pNewValue + 8));
			}
			float difference = newValue - lastValue;
			if (difference < 0.0)
			{
				difference *= -1f;
			}
			if (difference > threshold)
			{
				return 1;
			}
			return 0;
		}
		// VT_R8 keeps the threshold and the difference in double so precision is not lost to
		// float.
		case 5:
		{
			float deadband;
			if (useGroupDeadband != 0)
			{
				deadband = *(float*)((nint)self + 44);
			}
			else
			{
				deadband = itemDeadband;
			}
			double threshold = 0.0;
			if (deadband > 0f)
			{
				threshold = (itemEuHigh - itemEuLow) * (double)deadband / 100.0;
			}
			double difference = *(double*)((nint)pNewValue + 8) - *(double*)((nint)lastReportedValue + 8);
			if (difference < 0.0)
			{
				difference *= -1.0;
			}
			if (difference > threshold)
			{
				return 1;
			}
			return 0;
		}
		// VT_BOOL compares the 16-bit values exactly; the deadband plays no part.
		case 11:
			if (*(short*)((nint)lastReportedValue + 8) != *(short*)((nint)pNewValue + 8))
			{
				return 1;
			}
			return 0;
		}
		// Strings, dates and every other type are always reported as changed.
		return 1;
	}

	internal static unsafe int GetGroupConnectionState(COPCGroup* self)
	{
		// The group's data object is kept in its int at index 94; without one the group reports 0.
		uint dataObject = (uint)(*((int*)self + 94));
		if (dataObject == 0)
		{
			return 0;
		}
		return GetDataObjectConnectionState((CIOPCDataObject*)dataObject);
	}

	internal static unsafe int GetGroupConnectionFlag(COPCGroup* self)
	{
		// Same data-object lookup as GetGroupConnectionState, returning its flag or 0 when there
		// is none.
		uint dataObject = (uint)(*((int*)self + 94));
		if (dataObject == 0)
		{
			return 0;
		}
		return GetDataObjectConnectionFlag((CIOPCDataObject*)dataObject);
	}

	/// <summary>
	/// Timer step for one group, driven by the server rate. It does nothing unless the group's int
	/// at index 14 is non-zero, adds the app's rate to the elapsed count, and on reaching the
	/// update rate or on force resets the count and pushes data. Example: rate 100 and update rate
	/// 250 fire on the third tick (300 &gt;= 250).
	/// </summary>
	internal static unsafe void UpdateGroupState(COPCGroup* self, int ForceRefresh)
	{
		if (*((int*)self + 14) != 0)
		{
			*((int*)self + 9) = *((int*)self + 9) + *((int*)GetGroupApp(self) + 73);
			// Unsigned comparison against the group's update rate in its int at index 8;
			// ForceRefresh fires whatever the elapsed time.
			if ((uint)(*((int*)self + 9)) >= (uint)(*((int*)self + 8)) || ForceRefresh != 0)
			{
				*((int*)self + 9) = 0;
				CIOPCGroupConnectionPoint* connectionPoint = null;
				// The group's connection container sits in its int at index 95 and may be absent.
				uint container = (uint)(*((int*)self + 95));
				if (container != 0)
				{
					connectionPoint = GetGroupConnectionPoint((CIOPCGroupConnectionContainer*)container);
				}
				uint dataObject = (uint)(*((int*)self + 94));
				if (dataObject != 0)
				{
					// A data object without a connection point gets a full update (second argument
					// 1) and the method returns without refreshing anything else.
					if (connectionPoint == null)
					{
						SendDataObjectUpdate((CIOPCDataObject*)dataObject, 1);
						return;
					}
					// With a connection point that is not active, the data object gets an update
					// with argument 0; the connection refresh below still runs in that case.
					if (IsGroupConnectionActive(connectionPoint) == 0)
					{
						SendDataObjectUpdate((CIOPCDataObject*)(*((int*)self + 94)), 0);
					}
				}
				if (connectionPoint != null)
				{
					// RefreshGroupConnection applies its own enable and active checks, so calling
					// it on an inactive point sends nothing.
					RefreshGroupConnection(connectionPoint, self, ForceRefresh);
				}
			}
		}
	}

	/// <summary>
	/// Same flow as UpdateGroupState, but the caller supplies the elapsed milliseconds, and the
	/// group's int at index 10 counts time since anything was last sent, for keep-alives. Unlike
	/// UpdateGroupState, the connection refresh runs only when the point is active.
	/// </summary>
	internal static unsafe void UpdateGroupStateTimed(COPCGroup* self, int ForceRefresh, uint timeSinceLast)
	{
		if (*((int*)self + 14) != 0)
		{
			*((int*)self + 9) = *((int*)self + 9) + (int)timeSinceLast;
			int elapsed = *((int*)self + 9);
			*((int*)self + 10) = *((int*)self + 10) + (int)timeSinceLast;
			if ((uint)elapsed >= (uint)(*((int*)self + 8)) || ForceRefresh != 0)
			{
				*((int*)self + 9) = 0;
				CIOPCGroupConnectionPoint* connectionPoint = null;
				uint container = (uint)(*((int*)self + 95));
				if (container != 0)
				{
					connectionPoint = GetGroupConnectionPoint((CIOPCGroupConnectionContainer*)container);
				}
				int isActive = 0;
				if (connectionPoint != null)
				{
					isActive = IsGroupConnectionActive(connectionPoint);
				}
				uint dataObject = (uint)(*((int*)self + 94));
				if (dataObject != 0)
				{
					if (connectionPoint == null)
					{
						// The keep-alive counter is reset only when SendDataObjectUpdate reports
						// that it sent something.
						if (SendDataObjectUpdate((CIOPCDataObject*)dataObject, 1) == 0)
						{
							return;
						}
						*((int*)self + 10) = 0;
						return;
					}
					else if (isActive == 0 && SendDataObjectUpdate((CIOPCDataObject*)dataObject, 0) != 0)
					{
						*((int*)self + 10) = 0;
					}
				}
				if (connectionPoint != null && isActive != 0)
				{
					// A refresh that returns non-zero counts as traffic and resets the keep-alive
					// counter.
					if (RefreshGroupConnection(connectionPoint, self, ForceRefresh) != 0)
					{
						*((int*)self + 10) = 0;
					}
					// The keep-alive period is in the group's int at index 88; 0 disables
					// keep-alives.
					uint keepAlive = (uint)(*((int*)self + 88));
					// A keep-alive goes out once the silent time exceeds the period minus half the
					// server rate: period 1000 with rate 100 gives 950, so after ten silent ticks
					// of 100, 1000 > 950 sends one.
					if (keepAlive > 0 && (uint)(*((int*)self + 10)) > (uint)((int)keepAlive - (*((int*)GetGroupApp(self) + 73) >>> 1)))
					{
						SendGroupKeepAlive(connectionPoint, self);
						*((int*)self + 10) = 0;
					}
				}
			}
		}
	}

	internal static unsafe int GetGroupConnectionCount(COPCGroup* self)
	{
		// Returns 0 or 1 from IsGroupContainerActive, not a count; the container in the int at
		// index 95 must exist, unlike in IsGroupConnected.
		return IsGroupContainerActive((CIOPCGroupConnectionContainer*)(*((int*)self + 95)));
	}

	internal static unsafe void ReleaseGroupConnection(COPCGroup* self)
	{
		// The container in the int at index 95 must exist; this call does not check it.
		ReleaseGroupContainer((CIOPCGroupConnectionContainer*)(*((int*)self + 95)));
	}

	/// <summary>
	/// Pre-increments the counter in the group's int at index 81 and never returns 0: when the
	/// increment wraps to 0 the counter is set to 1, so 0xFFFFFFFF is followed by 1.
	/// </summary>
	internal static unsafe uint NextGroupTransactionId(COPCGroup* self)
	{
		*((int*)self + 81) = *((int*)self + 81) + 1;
		uint transactionId = (uint)(*((int*)self + 81));
		if (transactionId != 0)
		{
			return transactionId;
		}
		*((int*)self + 81) = 1;
		return 1u;
	}

	/// <summary>
	/// Safe connection test: 0 when there is no container, no connection point or an inactive
	/// point, 1 only when all three are present and active.
	/// </summary>
	internal static unsafe int IsGroupConnected(COPCGroup* self)
	{
		uint container = (uint)(*((int*)self + 95));
		if (container == 0)
		{
			return 0;
		}
		CIOPCGroupConnectionPoint* connectionPoint = GetGroupConnectionPoint((CIOPCGroupConnectionContainer*)container);
		if (connectionPoint != null && IsGroupConnectionActive(connectionPoint) != 0)
		{
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Reads the enable flag from the connection point's second int, the same field
	/// RefreshGroupConnection checks first; 0 when there is no container or point.
	/// </summary>
	internal static unsafe int GetGroupEnableFlag(COPCGroup* self)
	{
		uint container = (uint)(*((int*)self + 95));
		if (container == 0)
		{
			return 0;
		}
		CIOPCGroupConnectionPoint* connectionPoint = GetGroupConnectionPoint((CIOPCGroupConnectionContainer*)container);
		if (connectionPoint == null)
		{
			return 0;
		}
		return *((int*)connectionPoint + 1);
	}

	/// <summary>
	/// Writes the enable flag into the connection point's second int; with no container or point
	/// the call does nothing and reports nothing.
	/// </summary>
	internal static unsafe void SetGroupEnableFlag(COPCGroup* self, int Enable)
	{
		uint container = (uint)(*((int*)self + 95));
		if (container != 0)
		{
			CIOPCGroupConnectionPoint* connectionPoint = GetGroupConnectionPoint((CIOPCGroupConnectionContainer*)container);
			if (connectionPoint != null)
			{
				*((int*)connectionPoint + 1) = Enable;
			}
		}
	}

	internal static unsafe void RemoveAllDwords(CDWordArray* self)
	{
		// Clears the whole DWORD array with the 0, -1 range.
		RemoveDwordRange(self, 0, -1);
	}

	/// <summary>
	/// Stores newValue as a 32-bit int in the slot GetPointerKeyValue returns for the key.
	/// </summary>
	internal static unsafe void SetPointerMapValue(CMapPtrToPtr* self, void* key, void* newValue)
	{
		*(int*)GetPointerKeyValue(self, key) = (int)newValue;
	}

	/// <summary>
	/// Returns null for an empty map (count in the fourth int is 0), otherwise -1, all bits set, as
	/// the before-start position that GetNextPointerAssoc begins from, following MFC's convention.
	/// </summary>
	internal static unsafe __POSITION* GetPointerMapStartPosition(CMapPtrToPtr* self)
	{
		int position = 0;
		if (*((int*)self + 3) != 0)
		{
			position = ~position;
		}
		return (__POSITION*)position;
	}

	internal static unsafe IEnumUnknown* AsEnumUnknown(IEnumUnknown* self)
	{
		return self;
	}

	internal static unsafe CWTOPCsvrApp* GetGroupEnumApp(COPCGroupEnum* self)
	{
		return TheApp;
	}

	/// <summary>
	/// Destroy, then free only when flags bit 0 is set.
	/// </summary>
	internal static unsafe void* DeleteGroupEnum(COPCGroupEnum* self, uint flags)
	{
		DestroyGroupEnum(self);
		if ((flags & 1u) != 0u)
		{
			delete(self);
		}
		return self;
	}

	/// <summary>
	/// Pass-through to GetRuntimeClassInfo.
	/// </summary>
	internal static unsafe CRuntimeClass* GetItemRuntimeClass()
	{
		return GetRuntimeClassInfo();
	}

	internal static unsafe CWTOPCsvrApp* GetItemApp(COPCItem* self)
	{
		return TheApp;
	}

	/// <summary>
	/// Fills an OPC item-attributes struct from the item's fields and always returns 1. Number
	/// fields are copied first, blob and EU data are written as zero, and the two strings are
	/// copied last.
	/// </summary>
	internal static unsafe int FillItemAttributes(COPCItem* self, tagOPCITEMATTRIBUTES* pAttr, int UseMalloc)
	{
		*((int*)pAttr + 2) = *((int*)self + 10);
		*((int*)pAttr + 4) = *((int*)self + 1);
		*((int*)pAttr + 3) = *((int*)self + 2);
		*((int*)pAttr + 5) = *((int*)self + 28);
		*((int*)pAttr + 6) = 0;
		*((int*)pAttr + 7) = 0;
		*(ushort*)((nint)pAttr + 32) = *(ushort*)((nint)self + 38);
		*(ushort*)((nint)pAttr + 34) = *(ushort*)((nint)self + 36);
		*((int*)pAttr + 9) = 0;
		*(short*)((nint)pAttr + 40) = 0;
		*((int*)pAttr) = (int)CopyToWideString(GetItemApp(self), GetCharBuffer((ATL.CSimpleStringT*)((nint)self + 16)), UseMalloc);
		*((int*)pAttr + 1) = (int)CopyToWideString(GetItemApp(self), GetCharBuffer((ATL.CSimpleStringT*)((nint)self + 12)), UseMalloc);
		return 1;
	}

	internal static unsafe IEnumOPCItemAttributes* AsEnumItemAttributes(IEnumOPCItemAttributes* self)
	{
		return self;
	}

	internal static unsafe CWTOPCsvrApp* GetItemEnumApp(CIOPCItemEnum* self)
	{
		return TheApp;
	}

	/// <summary>
	/// Destroy, then free only when flags bit 0 is set.
	/// </summary>
	internal static unsafe void* DeleteServerInterface(CIOPCServer* self, uint flags)
	{
		DestroyServerInterface(self);
		if ((flags & 1u) != 0u)
		{
			delete(self);
		}
		return self;
	}

	/// <summary>
	/// Destroy, then free only when flags bit 0 is set.
	/// </summary>
	internal static unsafe void* DeleteBrowse(CIOPCBrowse* self, uint flags)
	{
		DestroyBrowse(self);
		if ((flags & 1u) != 0u)
		{
			delete(self);
		}
		return self;
	}

	/// <summary>
	/// Destroy, then free only when flags bit 0 is set.
	/// </summary>
	internal static unsafe void* DeleteSvrConnectionContainer(CIOPCSvrConnectionContainer* self, uint flags)
	{
		DestroySvrConnectionContainer(self);
		if ((flags & 1u) != 0u)
		{
			delete(self);
		}
		return self;
	}

	/// <summary>
	/// Destroy, then free only when flags bit 0 is set.
	/// </summary>
	internal static unsafe void* DeleteItemProperties(CIOPCItemProperties* self, uint flags)
	{
		DestroyItemProperties(self);
		if ((flags & 1u) != 0u)
		{
			delete(self);
		}
		return self;
	}

	/// <summary>
	/// Destroy, then free only when flags bit 0 is set.
	/// </summary>
	internal static unsafe void* DeleteCommon(CIOPCCommon* self, uint flags)
	{
		DestroyCommon(self);
		if ((flags & 1u) != 0u)
		{
			delete(self);
		}
		return self;
	}

	/// <summary>
	/// Destroy, then free only when flags bit 0 is set.
	/// </summary>
	internal static unsafe void* DeleteEventServer(CIOPCEventServer* self, uint flags)
	{
		DestroyEventServer(self);
		if ((flags & 1u) != 0u)
		{
			delete(self);
		}
		return self;
	}

	/// <summary>
	/// Destroy, then free only when flags bit 0 is set.
	/// </summary>
	internal static unsafe void* DeleteSecurityNt(CIOPCSecurityNT* self, uint flags)
	{
		DestroySecurityNt(self);
		if ((flags & 1u) != 0u)
		{
			delete(self);
		}
		return self;
	}

	/// <summary>
	/// Destroy, then free only when flags bit 0 is set.
	/// </summary>
	internal static unsafe void* DeleteSecurityPrivate(CIOPCSecurityPrivate* self, uint flags)
	{
		DestroySecurityPrivate(self);
		if ((flags & 1u) != 0u)
		{
			delete(self);
		}
		return self;
	}

	/// <summary>
	/// Destroy, then free only when flags bit 0 is set.
	/// </summary>
	internal static unsafe void* DeleteItemIo(CIOPCItemIO* self, uint flags)
	{
		DestroyItemIo(self);
		if ((flags & 1u) != 0u)
		{
			delete(self);
		}
		return self;
	}

	/// <summary>
	/// Destroy, then free only when flags bit 0 is set.
	/// </summary>
	internal static unsafe void* DeleteDa3Browse(CDA3Browse* self, uint flags)
	{
		DestroyDa3Browse(self);
		if ((flags & 1u) != 0u)
		{
			delete(self);
		}
		return self;
	}

	/// <summary>
	/// Destroy, then free only when flags bit 0 is set.
	/// </summary>
	internal static unsafe void* DeleteEventAreaBrowser(CEventAreaBrowser* self, uint flags)
	{
		DestroyEventAreaBrowser(self);
		if ((flags & 1u) != 0u)
		{
			delete(self);
		}
		return self;
	}

	internal static unsafe CWTOPCsvrApp* GetServerApp(COPCServer* self)
	{
		return TheApp;
	}

	/// <summary>
	/// The int at index 39 is byte 156, the count slot of the group array at byte 148, since an
	/// array keeps its count 8 bytes in.
	/// </summary>
	internal static unsafe int GetServerGroupCount(COPCServer* self)
	{
		return *((int*)self + 39);
	}

	/// <summary>
	/// Appends to the subscription array at byte 168 by inserting at its count, read from byte 176;
	/// always returns 1.
	/// </summary>
	internal static unsafe int AddServerSubscription(COPCServer* self, COPCEventSubscription* pSubscriber)
	{
		InsertObjectAt((CObArray*)((nint)self + 168), *(int*)((nint)self + 168 + 8), (CObject*)pSubscriber);
		return 1;
	}

	/// <summary>
	/// Any exception from DisposeServer is caught and discarded, so callers get no sign of a failed
	/// dispose.
	/// </summary>
	internal static unsafe void SafeDisposeServer(COPCServer* self)
	{
		try
		{
			DisposeServer(self);
		}
		catch
		{
		}
	}

	/// <summary>
	/// Disposes each group in the array at byte 148, re-reading the count on every pass; null
	/// entries and those that fail the 420-byte address check are skipped.
	/// </summary>
	internal static unsafe void DisposeServerGroups(COPCServer* self)
	{
		try
		{
			int index = 0;
			COPCGroup* group = null;
			while (index < *((int*)self + 39))
			{
				group = (COPCGroup*)GetObjectAt((CObArray*)((nint)self + 148), index);
				if (group != null && AfxIsValidAddress(group, 420u, 1) != 0)
				{
					DisposeGroup(group);
				}
				index++;
			}
		}
		catch
		{
			System.Runtime.InteropServices.Marshal.GetExceptionCode();
		}
	}

	internal static unsafe void DisposeServerConnections(COPCServer* self)
	{
		// The connection container is kept in the server's int at index 28; nothing happens when
		// it is absent.
		uint container = (uint)(*((int*)self + 28));
		if (container != 0)
		{
			DisposeSvrConnections((CIOPCSvrConnectionContainer*)container);
		}
	}

	internal static unsafe IOPCServer* AsOpcServer(IOPCServer* self)
	{
		return self;
	}

	internal static unsafe CWTOPCsvrApp* GetServerInterfaceApp(CIOPCServer* self)
	{
		return TheApp;
	}

	/// <summary>
	/// Finds the group whose int at index 16 equals the handle, takes it off the server's list and
	/// either deletes it, moves it to a pending list, or marks it and returns 262159. With no match
	/// it returns E_FAIL.
	/// </summary>
	internal static unsafe int RemoveGroupByHandle(CIOPCServer* self, uint groupHandleID, int bForce)
	{
		int index = 0;
		COPCServer* server = (COPCServer*)(*((int*)self + 1));
		while (index < GetServerGroupCount(server))
		{
			COPCGroup* group = (COPCGroup*)GetServerGroupAt(server, index);
			if ((int)groupHandleID == *((int*)group + 16))
			{
				// The group leaves the server's list first in every matching case, so later
				// lookups by handle fail even when it is not deleted.
				RemoveServerGroupAt((COPCServer*)(*((int*)self + 1)), index);
				// The group's int at index 3 of zero allows immediate deletion; the group's own
				// critical section at byte 276 is entered first, so the destroy runs while holding
				// it.
				if (*((int*)group + 3) == 0)
				{
					EnterCriticalSection((_RTL_CRITICAL_SECTION*)((nint)group + 276));
					DestroyGroup(group);
					delete(group);
					return 0;
				}
				// With bForce the group is appended to the array at byte 8 of this interface
				// object and the call reports success.
				if (bForce != 0)
				{
					InsertObjectAt((CObArray*)((nint)self + 8), *((int*)((nint)self + 8) + 2), (CObject*)group);
					return 0;
				}
				*((int*)group + 6) = 1;
				return 262159;
			}
			index++;
			// The server pointer is re-read from self after each miss.
			server = (COPCServer*)(*((int*)self + 1));
		}
		return -2147467259;
	}

	internal static unsafe IOPCSecurityNT* AsSecurityNt(IOPCSecurityNT* self)
	{
		return self;
	}

	internal static unsafe CWTOPCsvrApp* GetSecurityNtApp(CIOPCSecurityNT* self)
	{
		return TheApp;
	}

	internal static unsafe int IsNtSecurityAvailable(CIOPCSecurityNT* self, int* pbAvailable)
	{
		*pbAvailable = *((int*)GetSecurityNtApp(self) + 84);
		return 0;
	}

	internal static unsafe int GetMinImpersonationLevel(CIOPCSecurityNT* self, uint* pdwMinImpLevel)
	{
		*(int*)pdwMinImpLevel = *((int*)GetSecurityNtApp(self) + 86);
		return 0;
	}

	internal static unsafe IOPCSecurityPrivate* AsSecurityPrivate(IOPCSecurityPrivate* self)
	{
		return self;
	}

	internal static unsafe CWTOPCsvrApp* GetSecurityPrivateApp(CIOPCSecurityPrivate* self)
	{
		return TheApp;
	}

	internal static unsafe int IsPrivateSecurityAvailable(CIOPCSecurityPrivate* self, int* pbAvailable)
	{
		*pbAvailable = *((int*)GetSecurityPrivateApp(self) + 85);
		return 0;
	}

	internal static unsafe int SetPrivateCredentials(CIOPCSecurityPrivate* self, char* szUserID, char* szPassword)
	{
		// The owning server is kept in this object's second int; the credentials are passed
		// through unchanged.
		return SetServerCredentials((COPCServer*)(*((int*)self + 1)), szUserID, szPassword);
	}

	internal static unsafe int ClearPrivateCredentials(CIOPCSecurityPrivate* self)
	{
		// Clears the credentials on the same owning server.
		return ClearServerCredentials((COPCServer*)(*((int*)self + 1)));
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsNotEqualStringObject(ATL.CStringT* str1, ATL.CStringT* str2)
	{
		// True for any non-zero comparison against str2's raw buffer.
		return CompareStrings(str1, GetCharBuffer((ATL.CSimpleStringT*)str2)) != 0;
	}

	internal static unsafe uint FormatMessage(uint dwFlags, void* lpSource, uint dwMessageId, uint dwLanguageId, sbyte* lpBuffer, uint nSize, sbyte** Arguments)
	{
		// ANSI pass-through with every argument unchanged.
		return FormatMessageA(dwFlags, lpSource, dwMessageId, dwLanguageId, lpBuffer, nSize, Arguments);
	}

	internal static unsafe IEnumString* AsEnumString(IEnumString* self)
	{
		return self;
	}

	internal static unsafe CWTOPCsvrApp* GetStringEnumApp(CIOPCStringEnum* self)
	{
		return TheApp;
	}

	/// <summary>
	/// Destroy, then free only when flags bit 0 is set.
	/// </summary>
	internal static unsafe void* DeleteStringEnum(CIOPCStringEnum* self, uint flags)
	{
		DestroyStringEnum(self);
		if ((flags & 1u) != 0u)
		{
			delete(self);
		}
		return self;
	}

	internal static unsafe CWTOPCsvrApp* GetProcessTagApp(CProcessTag* self)
	{
		return TheApp;
	}

	internal static unsafe int GetTagLevelCount(CProcessTag* self)
	{
		// A value of -1 in the tag's int at index 25 gives 0; otherwise the result is the int at
		// index 10 plus 6, so 2 there gives 8.
		if (*((int*)self + 25) == -1)
		{
			return 0;
		}
		return *((int*)self + 10) + 6;
	}

	internal static unsafe int SetTagLevelAlarm(CProcessTag* self, int LevelID, float Limit, uint Severity, int IsEnabled)
	{
		// The unsigned test admits LevelID 1 to 4 only: 0 becomes 0xFFFFFFFF and 5 becomes 4, both
		// above 3, and rejected ids change nothing and return 0.
		if ((uint)(LevelID - 1) <= 3u)
		{
			// Levels are 12-byte records of limit, enabled flag and severity starting at byte 148
			// + 12 * LevelID; level 2 uses bytes 172, 176 and 180.
			CProcessTag* level = (CProcessTag*)((nint)self + LevelID * 3 * 4);
			*((float*)level + 37) = Limit;
			*((int*)((nint)self + (LevelID + 13) * 3 * 4)) = (int)Severity;
			*((int*)level + 38) = IsEnabled;
			return 1;
		}
		return 0;
	}

	internal static unsafe int GetTagLevelAlarm(CProcessTag* self, int LevelID, float* pLimit, uint* pSeverity, int* pIsEnabled)
	{
		// Same 1 to 4 check and record layout as SetTagLevelAlarm; nothing is written for a
		// rejected id.
		if ((uint)(LevelID - 1) <= 3u)
		{
			CProcessTag* level = (CProcessTag*)((nint)self + LevelID * 3 * 4);
			*pLimit = *((float*)level + 37);
			*(int*)pSeverity = *((int*)((nint)self + (LevelID + 13) * 3 * 4));
			*pIsEnabled = *((int*)level + 38);
			return 1;
		}
		return 0;
	}

	internal static unsafe int SetTagRateAlarm(CProcessTag* self, uint Severity, int IsEnabled)
	{
		// Only tags whose type word at byte 64 is 11 (VT_BOOL) take a rate alarm; others return 0
		// and are left unchanged.
		if (*(ushort*)((nint)self + 64) != 11)
		{
			return 0;
		}
		*((float*)self + 40) = 0f;
		*((int*)self + 42) = (int)Severity;
		*((int*)self + 41) = IsEnabled;
		return 1;
	}

	internal static unsafe int GetTagRateAlarm(CProcessTag* self, uint* pSeverity, int* pIsEnabled)
	{
		// Same VT_BOOL check as SetTagRateAlarm; the out parameters are written only on success.
		if (*(ushort*)((nint)self + 64) != 11)
		{
			return 0;
		}
		*(int*)pSeverity = *((int*)self + 42);
		*pIsEnabled = *((int*)self + 41);
		return 1;
	}

	internal static unsafe int SetOleDateTimeFromSystemTime(ATL.COleDateTime* self, _SYSTEMTIME* systimeSrc)
	{
		// The OLE date double is the first field of the object, so the conversion writes straight
		// into it.
		return SystemTimeToOleDate(systimeSrc, (double*)self);
	}

	internal static unsafe double GetOleDateTimeValue(ATL.COleDateTime* self)
	{
		return *(double*)self;
	}

	internal static unsafe int GetWordMapCount(CMapWordToPtr* self)
	{
		// Entry count of the word map, read from its fourth int.
		return *((int*)self + 3);
	}

	/// <summary>
	/// Stores newValue as a 32-bit int in the slot GetWordKeyValue returns for the key.
	/// </summary>
	internal static unsafe void SetWordMapValue(CMapWordToPtr* self, ushort key, void* newValue)
	{
		*(int*)GetWordKeyValue(self, key) = (int)newValue;
	}

	/// <summary>
	/// Same null-or-minus-one start position as GetPointerMapStartPosition, based on the word map's
	/// count.
	/// </summary>
	internal static unsafe __POSITION* GetWordMapStartPosition(CMapWordToPtr* self)
	{
		int position = 0;
		if (*((int*)self + 3) != 0)
		{
			position = ~position;
		}
		return (__POSITION*)position;
	}

	internal static void ThrowOnFailedHResult(int hr)
	{
		// The out-of-memory HRESULT raises the MFC memory exception; any other code, or that one
		// if the first call returns, raises an OLE exception with the code. Nothing checks the
		// sign, so callers pass only failed codes.
		if (hr == -2147024882)
		{
			AfxThrowMemoryException();
		}
		AfxThrowOleException(hr);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe ATL.CComBSTR* AssignBstr(ATL.CComBSTR* self, ATL.CComBSTR* src)
	{
		char* copy = null;
		uint source = (uint)(*(int*)src);
		if (source == 0)
		{
			copy = null;
		}
		else if (source != 0)
		{
			copy = SysAllocStringByteLen(*(sbyte**)src, SysStringByteLen((char*)source));
		}
		else
		{
			copy = SysAllocStringByteLen(null, 0u);
		}
		*(int*)self = (int)copy;
		// Allocation failure matters only for a non-null source; it is reported through the
		// out-of-memory path, which throws.
		if (*(int*)src != 0 && copy == null)
		{
			ThrowOnFailedHResult(-2147024882);
		}
		return self;
	}

	/// <summary>
	/// Returns a fresh BSTR the caller must free, or null for a null source; the byte length is
	/// copied exactly.
	/// </summary>
	internal static unsafe char* CopyBstr(ATL.CComBSTR* self)
	{
		uint source = (uint)(*(int*)self);
		if (source == 0)
		{
			return null;
		}
		if (source != 0)
		{
			return SysAllocStringByteLen(*(sbyte**)self, SysStringByteLen((char*)source));
		}
		return SysAllocStringByteLen(null, 0u);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsBstrEmpty(ATL.CComBSTR* self)
	{
		// Only a null BSTR counts as empty; a zero-length string is a non-null pointer and returns
		// false.
		return *(int*)self == 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe ATL.CComVariant* AssignVariant(ATL.CComVariant* self, ATL.CComVariant* varSrc)
	{
		*(ushort*)self = 0;
		int hr = VariantCopy((tagVARIANT*)self, (tagVARIANT*)varSrc);
		// On failure the destination becomes VT_ERROR with the HRESULT as its code at offset 8,
		// then the error is thrown.
		if (hr < 0)
		{
			*(ushort*)self = 10;
			*((int*)((nint)self + 8)) = hr;
			ThrowOnFailedHResult(hr);
		}
		return self;
	}

	internal static unsafe int CopyVariantValue(ATL.CComVariant* self, tagVARIANT* pSrc)
	{
		// Returns the HRESULT without throwing; self must already hold a valid VARIANT because
		// VariantCopy clears it first.
		return VariantCopy((tagVARIANT*)self, pSrc);
	}

	internal static unsafe void SetVariantValue(ATL.CComVariant* self, tagVARIANT* pSrc)
	{
		// Throwing form of CopyVariantValue; unlike AssignVariant, the old contents are not
		// emptied first, so self must hold a valid VARIANT.
		int hr = VariantCopy((tagVARIANT*)self, pSrc);
		if (hr < 0)
		{
			*(ushort*)self = 10;
			*((int*)((nint)self + 8)) = hr;
			ThrowOnFailedHResult(hr);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe ATL.CFileTimeSpan* AssignFileTimeSpan(ATL.CFileTimeSpan* self, ATL.CFileTimeSpan* span)
	{
		*(long*)self = *(long*)span;
		return self;
	}

	internal static int _AfxInitManaged()
	{
		// Returns 0 without doing anything.
		return 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe CArchive* AssignArchive(CArchive* self, CArchive* arSrc)
	{
		// Constructs a fresh empty string at byte 20 of the target and copies nothing from arSrc.
		CreateString((ATL.CStringT*)((nint)self + 20));
		return self;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe CDumpContext* AssignDumpContext(CDumpContext* self, CDumpContext* dcSrc)
	{
		// Returns the target unchanged and copies nothing from dcSrc.
		return self;
	}

	/// <summary>
	/// Destroy, then free only when flags bit 0 is set.
	/// </summary>
	internal static unsafe void* DeleteSvrConnectionPoint(CIOPCSvrConnectionPoint* self, uint flags)
	{
		DestroySvrConnectionPoint(self);
		if ((flags & 1u) != 0u)
		{
			delete(self);
		}
		return self;
	}

	internal static unsafe CWTOPCsvrApp* GetSvrContainerApp(CIOPCSvrConnectionContainer* self)
	{
		return TheApp;
	}

	internal static unsafe void DisposeSvrConnections(CIOPCSvrConnectionContainer* self)
	{
		// The connection point lives in the container's third int; nothing happens when it is
		// absent.
		uint connectionPoint = (uint)(*((int*)self + 2));
		if (connectionPoint != 0)
		{
			DisposeSvrConnectionPoint((CIOPCSvrConnectionPoint*)connectionPoint);
		}
	}

	internal static unsafe CWTOPCsvrApp* GetSvrEnumeratorApp(CIOPCSvrConnectionPtEnumerator* self)
	{
		return TheApp;
	}

	/// <summary>
	/// Destroy, then free only when flags bit 0 is set.
	/// </summary>
	internal static unsafe void* DeleteSvrConnectionPtEnumerator(CIOPCSvrConnectionPtEnumerator* self, uint flags)
	{
		DestroySvrConnectionPtEnumerator(self);
		if ((flags & 1u) != 0u)
		{
			delete(self);
		}
		return self;
	}

	internal static unsafe int SkipConnectionPoints(CIOPCSvrConnectionPtEnumerator* self, uint celt)
	{
		*((int*)self + 3) = *((int*)self + 3) + (int)celt;
		return 0;
	}

	internal static unsafe int ResetConnectionPoints(CIOPCSvrConnectionPtEnumerator* self)
	{
		*((int*)self + 3) = 0;
		return 0;
	}

	internal static unsafe CWTOPCsvrApp* GetSvrPointApp(CIOPCSvrConnectionPoint* self)
	{
		return TheApp;
	}

	internal static unsafe int EnumConnections(CIOPCSvrConnectionPoint* self, IEnumConnections** ppEnum)
	{
		// Returns E_NOTIMPL and leaves ppEnum unwritten.
		return -2147467263;
	}

	internal static unsafe IOPCSyncIO2* AsSyncIo2(IOPCSyncIO2* self)
	{
		return self;
	}

	internal static unsafe IOPCSyncIO* AsSyncIo(IOPCSyncIO* self)
	{
		return self;
	}

	internal static unsafe CWTOPCsvrApp* GetSyncIoApp(CIOPCSyncIO* self)
	{
		return TheApp;
	}

	internal static unsafe void TimerProc(HWND__* hWnd, uint message, uint timerId, uint time)
	{
		// Every timer tick pulses timerEvent, releasing threads waiting on it at that moment; the
		// window, message, id and time arguments are ignored.
		PulseEvent(timerEvent);
	}

	internal static unsafe int DispatchMessage(tagMSG* lpMsg)
	{
		// ANSI pass-through for the message loop.
		return DispatchMessageA(lpMsg);
	}

	internal static unsafe int GetMessage(tagMSG* lpMsg, HWND__* hWnd, uint wMsgFilterMin, uint wMsgFilterMax)
	{
		// ANSI pass-through; the return follows GetMessageA, where 0 means the quit message and -1
		// means an error.
		return GetMessageA(lpMsg, hWnd, wMsgFilterMin, wMsgFilterMax);
	}

	internal static unsafe AFX_MSGMAP* GetMessageMap(CWTOPCsvrApp* self)
	{
		return GetThisMessageMap();
	}

	internal static unsafe int GetClientConnectionCount(CWTOPCsvrApp* self)
	{
		// The app's int at index 81 holds the current client connection count.
		return *((int*)self + 81);
	}

	internal static unsafe void ShutdownServer(CWTOPCsvrApp* self)
	{
		// Waits up to 5000 ms in 100 ms rounds while the app's int at index 69 stays above 0,
		// pulsing timerEvent each round; if it drops to 0 after 3 rounds the wait ends near 300
		// ms.
		int waited = 0;
		if (*((int*)self + 69) > 0)
		{
			while (waited < 5000)
			{
				PulseEvent(timerEvent);
				Sleep(100u);
				waited += 100;
				if (*((int*)self + 69) <= 0)
				{
					break;
				}
			}
		}
		// Shutdown continues after the wait whether or not the count reached 0; COM is ended only
		// when the app's int at index 61 is set.
		if (*((int*)self + 61) != 0)
		{
			CoUninitialize();
		}
	}

	/// <summary>
	/// Destroy, then free only when flags bit 0 is set.
	/// </summary>
	internal static unsafe void* DeleteServer(COPCServer* self, uint flags)
	{
		DestroyServer(self);
		if ((flags & 1u) != 0u)
		{
			delete(self);
		}
		return self;
	}

	internal static int ConvertCase(int character, int bCaseSensitive)
	{
		// Case folding for the matcher: unchanged when case sensitive, otherwise upper-cased
		// through toupper.
		return (bCaseSensitive != 0) ? character : toupper(character);
	}

	/// <summary>
	/// Wildcard match of a null-terminated string against a pattern: '#' takes one digit, '*' any
	/// run, '?' any one char, '[...]' a set with ranges and '!' negation; any other char must match
	/// literally. Returns 1 only when pattern and string end together. Example: "A*1" against "AB1"
	/// matches.
	/// </summary>
	internal static unsafe int MatchWildcardPattern(CWTOPCsvrApp* self, sbyte* String, sbyte* Pattern, int bCaseSensitive)
	{
		while (true)
		{
			// Each pass consumes one pattern char, case-folded the same way as the string chars.
			sbyte patternChar = (sbyte)ConvertCase(*Pattern, bCaseSensitive);
			Pattern++;
			switch (patternChar)
			{
			case 0:
				// End of pattern is a match only if the string has also ended.
				return *String == 0 ? 1 : 0;
			// '#' consumes one string char and fails unless it is a digit; at the end of the
			// string the terminator is not a digit, so it fails.
			case 35:
			{
				sbyte digit = *String;
				String++;
				if (_ismbcdigit((uint)digit) == 0)
				{
					return 0;
				}
				continue;
			}
			case 42:
				// A '*' at the end of the string matches the empty run, so "AB*" matches "AB".
				if (*String == 0)
				{
					continue;
				}
				do
				{
					// Tries the rest of the pattern at each later position through recursion; the
					// first success returns 1.
					int matched = MatchWildcardPattern(self, String, Pattern, bCaseSensitive);
					String++;
					if (matched != 0)
					{
						return 1;
					}
				}
				while (*String != 0);
				// When no position matched, the string now sits on its terminator and the rest of
				// the pattern is matched against the empty string, so "*X" against "AB" fails on
				// the literal X.
				continue;
			// '?' consumes any one char but fails at the end of the string.
			case 63:
			{
				sbyte anyChar = *String;
				String++;
				if (anyChar == 0)
				{
					return 0;
				}
				continue;
			}
			case 91:
			{
				// A set consumes one string char, case-folded, and fails if the string has ended.
				sbyte stringChar = (sbyte)ConvertCase(*String, bCaseSensitive);
				String++;
				if (stringChar == 0)
				{
					return 0;
				}
				sbyte previous = 0;
				sbyte current;
				// '!' right after '[' negates the set: any member or range containing the char
				// fails, reaching ']' succeeds, and an unterminated set fails.
				if (*Pattern == 33)
				{
					Pattern++;
					while (true)
					{
						current = (sbyte)ConvertCase(*Pattern, bCaseSensitive);
						Pattern++;
						if (current == 0)
						{
							return 0;
						}
						if (current == 93)
						{
							break;
						}
						// A '-' forms a range from the previous member to the next pattern char;
						// that upper bound is not consumed here and is read again on the next pass
						// as a plain member, which gives the same verdict.
						if (current == 45)
						{
							current = (sbyte)ConvertCase(*Pattern, bCaseSensitive);
							if (current == 0 || current == 93)
							{
								return 0;
							}
							if (stringChar >= previous && stringChar <= current)
							{
								return 0;
							}
						}
						previous = current;
						if (stringChar == current)
						{
							return 0;
						}
					}
					continue;
				}
				// Positive set: members are read until one equals the char or a range contains it;
				// reaching ']' first means no member matched. Example: "[A-C]" with 'B' reads A,
				// then '-' with C, and B lies in A to C.
				do
				{
					current = (sbyte)ConvertCase(*Pattern, bCaseSensitive);
					Pattern++;
					if (current == 0)
					{
						return 0;
					}
					if (current == 93)
					{
						return 0;
					}
					if (current == 45)
					{
						current = (sbyte)ConvertCase(*Pattern, bCaseSensitive);
						if (current == 0 || current == 93)
						{
							return 0;
						}
						if (stringChar >= previous && stringChar <= current)
						{
							break;
						}
					}
					previous = current;
				}
				while (stringChar != current);
				// After a match the rest of the set is skipped up to ']'.
				while (current != 0 && current != 93)
				{
					current = *Pattern;
					Pattern++;
				}
				// A set with no closing ']' fails even after a member matched.
				if (current == 0)
				{
					return 0;
				}
				continue;
			}
			default:
				break;
			}
			// Literal char: the next string char, case-folded, must equal the pattern char, and
			// the terminator never equals a non-zero pattern char.
			sbyte literal = (sbyte)ConvertCase(*String, bCaseSensitive);
			String++;
			if (literal != patternChar)
			{
				return 0;
			}
		}
	}

	/// <summary>
	/// Stores the enable flag in the app's int at index 84 and the minimum impersonation level in
	/// its int at index 86, which IsNtSecurityAvailable and GetMinImpersonationLevel read back;
	/// always returns 1.
	/// </summary>
	internal static unsafe int SetNtSecurityOptions(CWTOPCsvrApp* self, int EnableSecurity, uint MinImpersonationLevel)
	{
		*((int*)self + 84) = EnableSecurity;
		*((int*)self + 86) = (int)MinImpersonationLevel;
		return 1;
	}

	/// <summary>
	/// Stores the private-security flag in the app's int at index 85, read back by
	/// IsPrivateSecurityAvailable.
	/// </summary>
	internal static unsafe int SetSecurityFlag(CWTOPCsvrApp* self, int EnableSecurity)
	{
		*((int*)self + 85) = EnableSecurity;
		return 1;
	}

	/// <summary>
	/// Zeroes the held section and the depth; ReleaseServerLock tests the section slot, so
	/// releasing a lock that was never acquired does nothing.
	/// </summary>
	internal static unsafe CWTOPCsvrLock* InitServerLock(CWTOPCsvrLock* self)
	{
		*(int*)self = 0;
		*((int*)self + 2) = 0;
		return self;
	}

	/// <summary>
	/// Blocks until the section is entered, then records it and the shared counter, and increments
	/// both the shared counter and this lock's own depth.
	/// </summary>
	internal static unsafe void AcquireServerLock(CWTOPCsvrLock* self, _RTL_CRITICAL_SECTION* cs, int* serverAccessCount)
	{
		EnterCriticalSection(cs);
		*(int*)self = (int)cs;
		*((int*)self + 1) = (int)serverAccessCount;
		InterlockedIncrement(serverAccessCount);
		InterlockedIncrement((int*)self + 2);
	}

	/// <summary>
	/// Non-blocking form: the lock is recorded and both counters incremented only when
	/// TryEnterCriticalSection succeeds, and its result is returned as is.
	/// </summary>
	internal static unsafe int TryAcquireServerLock(CWTOPCsvrLock* self, _RTL_CRITICAL_SECTION* cs, int* serverAccessCount)
	{
		int entered = TryEnterCriticalSection(cs);
		if (entered != 0)
		{
			*(int*)self = (int)cs;
			*((int*)self + 1) = (int)serverAccessCount;
			InterlockedIncrement(serverAccessCount);
			InterlockedIncrement((int*)self + 2);
		}
		return entered;
	}

	/// <summary>
	/// Balances one acquisition: decrements the shared counter and the depth, then leaves the
	/// section. The section pointer is read before it may be cleared, and clearing at depth 0 turns
	/// later releases into no-ops. Two acquisitions give depth 2, the first release leaves 1 and
	/// the second clears.
	/// </summary>
	internal static unsafe void ReleaseServerLock(CWTOPCsvrLock* self)
	{
		if (*(int*)self != 0)
		{
			InterlockedDecrement(*(int**)((int*)self + 1));
			int* depth = (int*)self + 2;
			InterlockedDecrement(depth);
			int lpCriticalSection = *(int*)self;
			if (*depth == 0)
			{
				*(int*)self = 0;
			}
			LeaveCriticalSection((_RTL_CRITICAL_SECTION*)lpCriticalSection);
		}
	}

	internal static unsafe void DisposeServerLock(CWTOPCsvrLock* self)
	{
		// Releases one level only; a lock acquired twice stays held once after disposal.
		ReleaseServerLock(self);
	}

	internal static unsafe ATL.CTime* SetTimeValue(ATL.CTime* self, long time)
	{
		*(long*)self = time;
		return self;
	}

	internal static unsafe ATL.CTime* ClearTimeValue(ATL.CTime* self)
	{
		*(long*)self = 0L;
		return self;
	}

	internal static ushort WTOPCsvrRevision()
	{
		// Returns the fixed revision number 2310.
		return 2310;
	}

	internal static unsafe void LocalTimerProc(HWND__* hWnd, uint message, uint timerId, uint time)
	{
		// Timer-driven updates run only while UseAppCallbackForServerupdate is 0; otherwise the
		// host drives updates through ExternalAppUpdateServers, so exactly one of the two paths is
		// active.
		if (UseAppCallbackForServerupdate == 0)
		{
			UpdateServers(TheApp, 0);
		}
	}

	internal static unsafe void ExternalAppUpdateServers(uint timeSinceLast)
	{
		// Runs only in app-callback mode and passes the caller's elapsed milliseconds through to
		// the timed update.
		if (UseAppCallbackForServerupdate != 0)
		{
			UpdateServers(TheApp, 0, timeSinceLast);
		}
	}

	internal static unsafe void EnableForceRefresh(int bEnable)
	{
		*((int*)TheApp + 42) = bEnable;
	}

	internal static unsafe void TraceGroupInfo()
	{
		TraceGroups(TheApp);
	}

	/// <summary>
	/// ForceSingleThreaded is set only for dwCoInit 2 (COINIT_APARTMENTTHREADED); any other value
	/// clears it. Always returns 1.
	/// </summary>
	internal static int SetThreadingModel(uint dwCoInit)
	{
		ForceSingleThreaded = ((dwCoInit == 2) ? 1 : 0);
		return 1;
	}

	/// <summary>
	/// Stores the switch in CaseSensitivity and echoes it back.
	/// </summary>
	internal static int SetCaseSensitivity(int bOn)
	{
		CaseSensitivity = bOn;
		return bOn;
	}

	internal static unsafe int UninitWTOPCsvr()
	{
		// The initialized flag is cleared before shutdown starts, and ShutdownServer may block up
		// to 5 seconds waiting for the app's count to drain.
		DLLIsInitialized = 0;
		ShutdownServer(TheApp);
		return 1;
	}

	internal static unsafe void SetServerState(tagOPCSERVERSTATE ServerState)
	{
		*((int*)TheApp + 77) = (int)ServerState;
	}

	/// <summary>
	/// Searches numbers of the form 6k-1 and 6k+1 from just below n, tests each one at or above n
	/// by trial division from 5 upward, and returns the first that passes; nprime(20) starts at 17,
	/// rejects 17 and 19 as below 20, and returns 23.
	/// </summary>
	internal static int nprime(int n)
	{
		// For n below 6 the start is -1, the loop never runs and 0 is returned; the same happens
		// if the search wraps past int.MaxValue.
		int candidate = n / 6 * 6 - 1;
		int step = 2;
		while (candidate > 0)
		{
			if (candidate >= n)
			{
				int divisor = 5;
				// A candidate divisible by 5 is skipped at once.
				if (candidate % 5 != 0)
				{
					int nextDivisor = 5;
					do
					{
						// Divisors are tried in pairs 6k+1 (here) and 6k-1 (the loop condition);
						// the square test stops the search once the divisor exceeds the square
						// root, as 7 * 7 = 49 > 23 does.
						divisor += 2;
						if (candidate % divisor == 0)
						{
							break;
						}
						if (divisor * divisor > candidate)
						{
							return candidate;
						}
						nextDivisor += 6;
						divisor = nextDivisor;
					}
					while (candidate % nextDivisor != 0);
				}
			}
			candidate += step;
			// The step alternates between +2 and +4, so candidates stay at 6k-1 and 6k+1.
			step -= 2;
			if (step <= 0)
			{
				step = 4;
			}
		}
		return 0;
	}

	internal static unsafe void SetHashingEx(int enable)
	{
		*((int*)TheApp + 160) = enable;
	}

	internal static unsafe int RefreshAllClients()
	{
		// Runs an update pass with force set, so every group refreshes whatever time has elapsed.
		UpdateServers(TheApp, 1);
		return 1;
	}

	internal static unsafe int ResetServerRate(uint ServerRate)
	{
		CWTOPCsvrApp* app = TheApp;
		// Rates below 10 ms are raised to 10, so 5 becomes 10; the rate goes into the app's int at
		// index 73, the per-tick step UpdateGroupState adds.
		if (ServerRate < 10)
		{
			ServerRate = 10u;
		}
		*((int*)app + 73) = (int)ServerRate;
		// The timer window receives message 1025 (WM_USER + 1) with the new rate in the last
		// parameter; it is posted, so the caller does not wait for it to be handled.
		PostMessageA(hTimerWin, 1025u, 0u, (int)ServerRate);
		return 1;
	}

	internal static unsafe int WTUpdateRegistry(byte* pCLSID_Svr, sbyte* Name, sbyte* Descr, sbyte* ExePath)
	{
		// Pass-through of the class id, name, description and executable path to UpdateRegistry.
		return UpdateRegistry(pCLSID_Svr, Name, Descr, ExePath);
	}

	internal static unsafe void SetVendorInfo(sbyte* VendorInfo)
	{
		// Assigns the ANSI text into the app's CString at byte 296.
		AssignFromAnsiString((ATL.CStringT*)((nint)TheApp + 296), VendorInfo);
	}

	internal static unsafe int NumbrClientConnections()
	{
		// Returns the count held in the app's int at index 81.
		return GetClientConnectionCount(TheApp);
	}

	internal static unsafe void RequestDisconnect()
	{
		// Passes the request to DisconnectClients on TheApp.
		DisconnectClients(TheApp);
	}

	internal static unsafe sbyte SetWtOPCsvrQualifier(sbyte qualifier)
	{
		// A qualifier of 0 only reads the current one; any other value replaces it at byte 236 of
		// the app. The current value is returned either way.
		CWTOPCsvrApp* app = TheApp;
		if (qualifier != 0)
		{
			*((sbyte*)app + 236) = qualifier;
		}
		return *((sbyte*)app + 236);
	}

	internal static unsafe int RemoveTag(void* TagHandle)
	{
		return RemoveServerTag(TheApp, TagHandle);
	}

	internal static unsafe int SuspendTagUpdates(void* TagHandle, int OnOff)
	{
		return SuspendServerTagUpdates(TheApp, TagHandle, OnOff);
	}

	internal static unsafe int ReadTag(void* TagHandle, tagVARIANT* pValue)
	{
		// Null quality and timestamp pointers request the value only.
		return ReadServerTag(TheApp, TagHandle, pValue, null, null);
	}

	internal static unsafe int ReadTagWithTimeStamp(void* TagHandle, tagVARIANT* pValue, ushort* pQuality, _FILETIME* pTimestamp)
	{
		// Same read with quality and timestamp written through the caller's pointers.
		return ReadServerTag(TheApp, TagHandle, pValue, pQuality, pTimestamp);
	}

	/// <summary>
	/// Opens a batch of tag updates: zeroes the app's ints at index 146 and 152, enters the app's
	/// critical section at byte 248 and increments the counter at byte 272. It must be matched by
	/// EndUpdateTagsLeaveCriticalSection, which leaves the section.
	/// </summary>
	internal static unsafe int StartUpdateTags()
	{
		CWTOPCsvrApp* app = TheApp;
		*((int*)app + 146) = 0;
		*((int*)app + 152) = 0;
		EnterCriticalSection((_RTL_CRITICAL_SECTION*)((nint)app + 248));
		InterlockedIncrement((int*)((nint)app + 272));
		return 1;
	}

	internal static unsafe int UpdateTagQuality(void* TagHandle, ushort Quality, _FILETIME timestamp)
	{
		// Pass-through to UpdateServerTagQuality on TheApp.
		return UpdateServerTagQuality(TheApp, TagHandle, Quality, timestamp);
	}

	internal static unsafe int UpdateTagTimeStamp(void* TagHandle, _FILETIME timestamp)
	{
		return UpdateServerTagTimeStamp(TheApp, TagHandle, timestamp);
	}

	internal static unsafe void UpdateClientItem(void* clientHandle, void* itemHandle, tagVARIANT Value, ushort Quality, _FILETIME timestamp)
	{
		// The VARIANT is passed by value, so the callee receives a bitwise copy of it.
		UpdateServerClientItem(TheApp, clientHandle, itemHandle, Value, Quality, timestamp);
	}

	internal static unsafe void UpdateClientItemTimeStamp(void* clientHandle, void* itemHandle, _FILETIME timestamp)
	{
		UpdateServerClientItemTimeStamp(TheApp, clientHandle, itemHandle, timestamp);
	}

	internal static unsafe int EndUpdateTags()
	{
		// Passes to EndServerTagUpdates and always returns 1.
		EndServerTagUpdates(TheApp);
		return 1;
	}

	/// <summary>
	/// Closes a batch opened by StartUpdateTags: decrements the counter and leaves the section
	/// first, then flushes pending updates when the app's int at index 152 is above 0, so the flush
	/// runs outside the section. Both batch counters end at 0.
	/// </summary>
	internal static unsafe int EndUpdateTagsLeaveCriticalSection()
	{
		CWTOPCsvrApp* app = TheApp;
		InterlockedDecrement((int*)((nint)app + 272));
		LeaveCriticalSection((_RTL_CRITICAL_SECTION*)((nint)app + 248));
		if (*((int*)app + 152) > 0)
		{
			FlushPendingUpdates(app);
		}
		*((int*)app + 146) = 0;
		*((int*)app + 152) = 0;
		return 1;
	}

	internal static unsafe int UserAEMessageEx(__MIDL___MIDL_itf_opc_ae_0209_0004 Msg)
	{
		// Sends to subscription 0 with both refresh flags clear.
		SendAeMessage(TheApp, 0u, Msg, 0, 0);
		return 1;
	}

	internal static unsafe int UserAEMessageEx2(uint hEventSubscription, __MIDL___MIDL_itf_opc_ae_0209_0004 Msg, int bRefresh, int bLastRefresh)
	{
		// Sends to the given subscription with the caller's refresh and last-refresh flags.
		SendAeMessage(TheApp, hEventSubscription, Msg, bRefresh, bLastRefresh);
		return 1;
	}

	internal static unsafe int SetItemLevelAlarm(void* TagHandle, int LevelID, float Limit, uint Severity, int Enabled)
	{
		// Same 1-to-4 level rules as SetTagLevelAlarm apply to the tag behind the handle.
		return SetServerItemLevelAlarm(TheApp, TagHandle, LevelID, Limit, Severity, Enabled);
	}

	internal static unsafe int GetItemLevelAlarm(void* TagHandle, int LevelID, float* pLimit, uint* pSeverity, int* pEnabled)
	{
		return GetServerItemLevelAlarm(TheApp, TagHandle, LevelID, pLimit, pSeverity, pEnabled);
	}

	internal static unsafe int EnableNTSecurity(int EnableSecurity, uint MinImpersonationLevel)
	{
		// Pass-through to SetNtSecurityOptions on TheApp.
		return SetNtSecurityOptions(TheApp, EnableSecurity, MinImpersonationLevel);
	}

	internal static unsafe CWinApp* GetOpcServerApp()
	{
		// The app pointer cast to its base application type.
		return (CWinApp*)TheApp;
	}

	internal static unsafe ATL.CTimeSpan* SetTimeSpanValue(ATL.CTimeSpan* self, long time)
	{
		*(long*)self = time;
		return self;
	}

	internal static unsafe long GetTimeSpanValue(ATL.CTimeSpan* self)
	{
		return *(long*)self;
	}

	internal static unsafe ATL.CTime* InitTimeValue(ATL.CTime* self, long time)
	{
		*(long*)self = time;
		return self;
	}

	internal static unsafe ATL.CTime* SetTimeNow(ATL.CTime* self)
	{
		*(long*)self = _time64(null);
		return self;
	}

	/// <summary>
	/// Records whether the module is a DLL and its instance handle, then calls InternalDllMain with
	/// reason 1 only for a DLL; RunPostDllMain uses the same recorded flag, so the attach and
	/// detach calls stay paired.
	/// </summary>
	internal static unsafe PostDllMain* InitPostDllMain(PostDllMain* self)
	{
		*(int*)self = 0;
		*(int*)self = AfxIsModuleDll();
		HINSTANCE__* hInstance = AfxGetInstanceHandleHelper();
		*((HINSTANCE__**)self + 1) = hInstance;
		if (*(int*)self != 0)
		{
			InternalDllMain(hInstance, 1u, null);
		}
		return self;
	}

	internal static unsafe void RunPostDllMain(PostDllMain* self)
	{
		if (*(int*)self != 0)
		{
			// Detach call with reason 0, made only when InitPostDllMain recorded a DLL.
			InternalDllMain(*((HINSTANCE__**)self + 1), 0u, null);
		}
	}

	internal static unsafe PostRawDllMain* InitPostRawDllMain(PostRawDllMain* self)
	{
		// Attach call with a null instance and reason 1; RunPostRawDllMain makes the matching
		// reason-0 call.
		RawDllMain(null, 1u, null);
		return self;
	}

	internal static unsafe void RunPostRawDllMain(PostRawDllMain* self)
	{
		RawDllMain(null, 0u, null);
	}

	/// <summary>
	/// Makes the attach call at once and registers RunRawDllMainAtexit so the matching detach call
	/// runs at managed exit.
	/// </summary>
	internal static unsafe void RegisterRawDllMainAtexit()
	{
		RawDllMain(null, 1u, null);
		_atexit_m(&RunRawDllMainAtexit);
	}

	internal static unsafe void RunRawDllMainAtexit()
	{
		RawDllMain(null, 0u, null);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsDllMainReasonSet()
	{
		int isSet;
		// uint.MaxValue means no DllMain reason has been recorded.
		if (Module1.__native_dllmain_reason == uint.MaxValue)
		{
			isSet = 0;
		}
		else
		{
			isSet = 1;
		}
		return isSet != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsDllMainAttached()
	{
		// True only while the recorded reason is 1, the attach reason.
		return Module1.__native_dllmain_reason == 1u;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsDllMainDetached()
	{
		// True only while the recorded reason is 0, the detach reason.
		return Module1.__native_dllmain_reason == 0u;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsVcclritReasonSet()
	{
		// uint.MaxValue means no vcclrit reason has been recorded.
		int isSet;
		if (Module1.__native_vcclrit_reason == uint.MaxValue)
		{
			isSet = 0;
		}
		else
		{
			isSet = 1;
		}
		return isSet != 0;
	}

	/// <summary>
	/// Managed initialization may run when no DllMain reason is recorded, when a vcclrit reason is
	/// recorded, or when the DllMain reason is neither attach (1) nor detach (0). Example: reason 1
	/// with no vcclrit reason gives false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool CanRunManagedInit()
	{
		int dllMainSet;
		if (Module1.__native_dllmain_reason == uint.MaxValue)
		{
			dllMainSet = 0;
		}
		else
		{
			dllMainSet = 1;
		}
		if (dllMainSet == 0)
		{
			return true;
		}
		int vcclritSet;
		if (Module1.__native_vcclrit_reason == uint.MaxValue)
		{
			vcclritSet = 0;
		}
		else
		{
			vcclritSet = 1;
		}
		if (vcclritSet != 0)
		{
			return true;
		}
		int outsideLoader;
		if (Module1.__native_dllmain_reason != 1u && Module1.__native_dllmain_reason != 0u)
		{
			outsideLoader = 1;
		}
		else
		{
			outsideLoader = 0;
		}
		return outsideLoader != 0;
	}

	internal static unsafe int KeepManagedAlive(void* cookie)
	{
		// Keeps a boxed int alive and returns 0; the cookie is ignored.
		GC.KeepAlive(int.MaxValue);
		return 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsManagedStartupPending()
	{
		// Start-up is pending when module initialization is needed and not done, or when process
		// initialization is needed, not done and the native start-up state is still Uninitialized.
		return IsModuleInitNeeded() && !moduleInitialized || IsProcessInitNeeded() && !processInitialized && __native_startup_state == __enative_startup_state.Uninitialized;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsManagedStartupFlagSet()
	{
		// Returns the flag as stored, without computing anything.
		return managedStartupFlag;
	}

	internal static void ResetExitCounter()
	{
		// Disarms the unload hook, so OnAppDomainUnload becomes a no-op.
		exitHookArmed = 0;
	}

	internal static void ResetExitGuard()
	{
		// Re-opens the one-shot guard, so the next armed unload can run its exit work again.
		exitHookGuard = 0;
	}

	internal static void ClearStartupComplete()
	{
		startupComplete = false;
	}

	internal static void ResetProgressStateBackup()
	{
		progressStateBackup = CrtImplementationDetails.Progress.State.NotStarted;
	}

	internal static void ResetProgressStateSaved()
	{
		progressStateSaved = CrtImplementationDetails.Progress.State.NotStarted;
	}

	internal static void ResetProgressStateLast()
	{
		progressStateLast = CrtImplementationDetails.Progress.State.NotStarted;
	}

	internal static void ResetProgressStateCurrent()
	{
		progressStateCurrent = CrtImplementationDetails.Progress.State.NotStarted;
	}

	internal static unsafe void InitializeDefaultAppDomain(CrtImplementationDetails.LanguageSupport* support)
	{
		// The failure message is stored before InitializeProcess runs, so a throw during it is
		// reported with this text by RegisterUnloadEvents.
		SetManagedTarget((GcStringRoot*)support, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		InitializeProcess();
	}

	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe void InitializeDomainUnload(CrtImplementationDetails.LanguageSupport* support)
	{
		// The message names the unload-registration stage in case RegisterDomainUnload fails.
		SetManagedTarget((GcStringRoot*)support, "The C++ module failed to load during registration for the unload events.\n");
		RegisterDomainUnload(OnAppDomainUnload);
	}

	internal static void InvokeAppExitCallback()
	{
		// Runs the registered per-app-domain exit callbacks.
		_app_exit_callback();
	}

	internal static unsafe int OnExitCallback(void* cookie)
	{
		// Runs the exit callbacks, then marks the module uninitialized. C runtime exit runs only
		// while crtExitRequired is set and clears it afterwards, so a second call skips _cexit.
		_exit_callback();
		moduleInitialized = false;
		if (crtExitRequired)
		{
			_cexit();
			__native_startup_state = __enative_startup_state.Uninitialized;
			crtExitRequired = false;
		}
		// Process initialization is cleared last, whatever path was taken.
		processInitialized = false;
		return 0;
	}

	[System.Runtime.ConstrainedExecution.PrePrepareMethod]
	[System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
	internal static void OnAppDomainUnload(object source, EventArgs arguments)
	{
		// Runs only while the hook is armed and for the first caller to swap the guard from 0 to
		// 1.
		if (exitHookArmed != 0 && System.Threading.Interlocked.Exchange(ref exitHookGuard, 1) == 0)
		{
			// The decrement and the zero test happen in one atomic step, so exactly one unloading
			// domain sees itself as the last.
			bool isLastDomain = System.Threading.Interlocked.Decrement(ref appDomainCount) == 0;
			_app_exit_callback();
			if (isLastDomain)
			{
				OnLastAppDomainUnloaded();
			}
		}
	}

	/// <summary>
	/// Undo path when loading fails after the domain was counted: decrements the count, runs the
	/// exit callbacks, handles the last-domain case, and converts any failure there into a
	/// module-unload exception that carries both the original and the new exception.
	/// </summary>
	[System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe void HandleUnloadException(CrtImplementationDetails.LanguageSupport* support, Exception innerException)
	{
		try
		{
			bool isLastDomain = System.Threading.Interlocked.Decrement(ref appDomainCount) == 0;
			InvokeAppExitCallback();
			if (isLastDomain)
			{
				OnLastAppDomainUnloaded();
			}
		}
		catch (Exception ex)
		{
			ThrowModuleUnloadException(innerException, ex);
		}
		catch
		{
			ThrowModuleUnloadException(innerException, null);
		}
		return;
	}

	/// <summary>
	/// Counts this domain and initializes language support, reporting any failure as a module-load
	/// exception with the message of the last stage that stored one.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	[System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
	internal static unsafe void RegisterUnloadEvents(CrtImplementationDetails.LanguageSupport* support)
	{
		bool counted = false;
		System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			SetManagedTarget((GcStringRoot*)support, "The C++ module failed to load.\n");
			System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
			// The increment sits in the finally of an empty try inside a constrained region, so it
			// cannot be split from setting counted; counted records whether the decrement in
			// HandleUnloadException is owed.
			try
			{
			}
			finally
			{
				System.Threading.Interlocked.Increment(ref appDomainCount);
				counted = true;
			}
			InitializeLanguageSupport(support);
		}
		catch (Exception ex)
		{
			// The count is undone only if it was taken, then the load failure is thrown with the
			// stage message currently stored.
			if (counted)
			{
				HandleUnloadException(support, ex);
			}
			// GetManagedTarget returns whichever text was last stored by SetManagedTarget, so a
			// failure inside a later stage reports that stage's message rather than the generic
			// one.
			ThrowModuleLoadException(GetManagedTarget((GcStringRoot*)support), ex);
		}
		catch
		{
			if (counted)
			{
				HandleUnloadException(support, null);
			}
			ThrowModuleLoadException(GetManagedTarget((GcStringRoot*)support), null);
		}
		return;
	}

	internal static unsafe CrtImplementationDetails.LanguageSupport* AllocateLanguageSupport(CrtImplementationDetails.LanguageSupport* self)
	{
		// Allocates the GC handle that holds the stage message.
		AllocGcHandle((GcStringRoot*)self);
		return self;
	}

	internal static unsafe void FreeLanguageSupport(CrtImplementationDetails.LanguageSupport* self)
	{
		// Frees the handle and zeroes its slot.
		FreeGcHandle((GcStringRoot*)self);
	}

	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe GcStringRoot* AllocGcHandle(GcStringRoot* self)
	{
		// A normal-strength handle with a null target; the 32-bit handle value is stored in the
		// first int of self.
		System.IntPtr value = (nint)System.Runtime.InteropServices.GCHandle.Alloc((object)null);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe void FreeGcHandle(GcStringRoot* self)
	{
		// Rebuilds the handle from the stored int, frees it, then zeroes the slot so it no longer
		// holds a freed handle.
		System.IntPtr intPtr = new System.IntPtr(*(int*)self);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)intPtr;
		gCHandle.Free();
		*(int*)self = 0;
	}

	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe GcStringRoot* SetManagedTarget(GcStringRoot* self, string t)
	{
		System.IntPtr intPtr = new System.IntPtr(*(int*)self);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)intPtr;
		// Replaces the handle's target; the handle must already be allocated by AllocGcHandle.
		gCHandle.Target = t;
		return self;
	}

	internal static unsafe string GetManagedTarget(GcStringRoot* self)
	{
		System.IntPtr intPtr = new System.IntPtr(*(int*)self);
		System.Runtime.InteropServices.GCHandle gCHandle = (System.Runtime.InteropServices.GCHandle)intPtr;
		// The target must be a string or null, otherwise the cast throws.
		return (string)gCHandle.Target;
	}

	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe ValueType GetManagedValue()
	{
		// Returns the GCHandle itself boxed as a ValueType, not its target, and null when no
		// handle is stored.
		if (managedHandle != null)
		{
			System.IntPtr value = new System.IntPtr(managedHandle);
			return (ValueType)System.Runtime.InteropServices.GCHandle.FromIntPtr(value);
		}
		return null;
	}

	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe void SetManagedValue(object value)
	{
		// The raw handle is cleared before StoreManagedObject stores the new value.
		managedHandle = null;
		StoreManagedObject(value);
	}

	[System.Diagnostics.DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HasManagedValue()
	{
		// True when GetManagedObject yields an object.
		return GetManagedObject() != null;
	}

	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe void EnterManagedScope()
	{
		// The first entry creates the lock object and resets the depth; every entry then adds 1,
		// so two entries give depth 2 and need two exits.
		if (!HasManagedValue())
		{
			object value = new object();
			managedHandle = null;
			StoreManagedObject(value);
			lockDepth = 0;
		}
		lockDepth++;
	}

	[System.Diagnostics.DebuggerStepThrough]
	internal static void ExitManagedScope()
	{
		// The object is dropped when the depth returns to 0; more exits than entries drive the
		// depth negative.
		if (--lockDepth == 0)
		{
			ClearManagedObject();
		}
	}

	[System.Diagnostics.DebuggerStepThrough]
	internal static void LockManagedValue()
	{
		// Monitor.Enter on the stored object; one must exist, since Monitor.Enter throws on null.
		System.Threading.Monitor.Enter(GetManagedObject());
	}

	[System.Diagnostics.DebuggerStepThrough]
	internal static void UnlockManagedValue()
	{
		// Monitor.Exit on the stored object; the calling thread must own the lock taken by
		// LockManagedValue.
		System.Threading.Monitor.Exit(GetManagedObject());
	}

	[System.Diagnostics.DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryLockManagedValue()
	{
		// Locks only when an object exists and reports whether it did, so a false result needs no
		// unlock.
		bool result = false;
		if (HasManagedValue())
		{
			System.Threading.Monitor.Enter(GetManagedObject());
			result = true;
		}
		return result;
	}

	[System.Diagnostics.DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryUnlockManagedValue()
	{
		// Unlocks only when an object exists and reports whether it did.
		bool result = false;
		if (HasManagedValue())
		{
			System.Threading.Monitor.Exit(GetManagedObject());
			result = true;
		}
		return result;
	}

	[System.Diagnostics.DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool EnsureManagedScope()
	{
		// Enters one scope level and reports whether the lock object now exists; each call adds a
		// depth level that must be exited.
		EnterManagedScope();
		return HasManagedValue();
	}

	[System.Diagnostics.DebuggerStepThrough]
	internal static void ExitManagedScopeOnce()
	{
		// Same depth rule as ExitManagedScope.
		if (--lockDepth == 0)
		{
			ClearManagedObject();
		}
	}

	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe int _initatexit_m()
	{
		// Returns 1 only when the managed scope is available; otherwise the list is not created.
		int result = 0;
		if (EnsureManagedScope())
		{
			// 128 bytes hold 32 function pointers of 4 bytes; begin is stored encoded and end
			// equals begin, so the list starts empty with room for 32.
			System.IntPtr intPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(128);
			onExitBegin = (delegate*<void>*)_encode_pointer(intPtr.ToPointer());
			onExitEnd = onExitBegin;
			onExitListSize = 32u;
			result = 1;
		}
		return result;
	}

	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe int _initatexit_app_domain()
	{
		// Same 128-byte, 32-entry set-up as _initatexit_m for the per-app-domain list, but 1 is
		// returned even when the scope is unavailable and nothing was allocated.
		if (EnsureManagedScope())
		{
			System.IntPtr intPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(128);
			__onexitbegin_app_domain = (delegate*<void>*)_encode_pointer(intPtr.ToPointer());
			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32u;
		}
		return 1;
	}

	[System.Diagnostics.DebuggerStepThrough]
	internal static System.ModuleHandle GetThisModuleHandle()
	{
		// Module handle of the module that defines ThisModule, used to resolve method tokens.
		return typeof(CrtImplementationDetails.ThisModule).Module.ModuleHandle;
	}

	[System.Diagnostics.DebuggerStepThrough]
	internal static unsafe delegate*<void*> ResolveFunctionPointer(delegate*<void*> methodToken)
	{
		// The pointer argument carries a metadata method token, not an address: it is resolved
		// inside this module and the native entry point of that method is returned.
		System.ModuleHandle moduleHandle = GetThisModuleHandle();
		System.RuntimeMethodHandle methodHandle = moduleHandle.ResolveMethodHandle((int)(void*)methodToken);
		System.IntPtr functionPointer = methodHandle.GetFunctionPointer();
		return (delegate*<void*>)functionPointer.ToPointer();
	}
}
