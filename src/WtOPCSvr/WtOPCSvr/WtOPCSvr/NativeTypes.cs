// Native types of WtOPCSvr, as the C++/CLI compiler emits them: empty value types of their 32-bit size.
// Byte offsets in use (every pointer field is a 4-byte slot):
// CWTOPCsvrApp: 0 CWinApp (ConstructApp: 4 app name); 164 locale ID; 168 force refresh; 236 branch qualifier;
//   244 COM initialised; 248 CRITICAL_SECTION; 272 update batch nesting; 276 server access count; 280 LockServer count;
//   284 last event subscription handle; 292 server rate; 296 CString vendor info; 308 server state;
//   324 client connections; 336 NT security; 340 private security; 344 minimum impersonation level;
//   584, 608 batch counters (608 pending updates); 640 hashing; 644 CObArray of COPCServer;
//   664 CObArray of CProcessTag.
// CWTOPCsvrLock: 0 critical section; 4 access count pointer; 8 depth. OPCClassFactory: 0 vtable; 4 reference count.
// CProcessTag: 4 CString name; 8 quality; 12 FILETIME stamp; 20 writable; 24 suspended; 28 change pending in a batch;
//   64 VARIANT value; 148 + 12 L level alarm L = 1..4 {limit, enabled, severity}; 160, 164, 168 Boolean alarm.
// COPCServer: 4 CIOPCServer; 8 CIOPCCommon; 12 CIOPCSecurityNT; 16 CIOPCSecurityPrivate; 20 CIOPCEventServer;
//   24 CString user ID; 28 CString password; 32 last group handle;
//   112 CIOPCSvrConnectionContainer; 148 CObArray of COPCGroup; 168 CObArray of COPCEventSubscription.
// COPCGroup: 4 COPCServer; 8 CString name; 12 reference count; 16 client handle; 20 CIOPCItemMgt; 24 removal pending;
//   28 CIOPCGroupStateMgt; 32 update rate; 36 ms since update; 40 ms since callback; 44 float percent deadband;
//   48 CIOPCASyncIO2; 52 time bias; 56 active; 60 LCID; 64 server handle; 276 CRITICAL_SECTION; 324 transaction ID;
//   328 CObArray of COPCItem; 348 changed items; 352 keep-alive ms; 376 CIOPCDataObject;
//   380 CIOPCGroupConnectionContainer.
// COPCItem: 4 server handle; 8 client handle; 12 CString item ID; 16 CString access path; 36 canonical VT;
//   38 requested VT; 40 active; 44 CProcessTag; 48 VARIANT value; 64 VARIANT last reported; 80 FILETIME stamp;
//   88 quality; 92 changed; 112 access rights.
// Interface objects: 0 vtable; 4 owner. CIOPCServer: 8 CObArray of forced-removed groups.
// Connection containers: 8 connection point. CIOPCGroupConnectionPoint: 4 enabled; 8 COPCGroup; 12 active; 16 sink.
// CIOPCSvrConnectionPoint and CIOPCEventConnectionPoint: 4 owner; 8 sink.
// CIOPCDataObject: 4 COPCGroup; 8, 12 advise connections; 16 flag. CIOPCSvrConnectionPtEnumerator: 12 index.
// COPCEventSubscription: 4 COPCServer; 8 active; 12 client handle; 16 server handle; 20 CIOPCEventSubscriptionMgt;
//   24 buffer time; 28 maximum size; 32 CIOPCEventConnectionContainer. COPCEventNotification: 4 ONEVENTSTRUCT.
// CAsyncRequest: 4 kind; 8 cancelled. CCharPointerMemoryFreeOnDestruction: 0 data block; 4 values; 8 count.
// CEventProcessAreaNode: 8 next. AFX_MSGMAP: 0 base map; 4 entries.
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// Values start at 1, so a zeroed field holds no named state; running is 1 and communication fault
/// is 6.
/// </summary>
internal enum tagOPCSERVERSTATE
{
	OPC_STATUS_RUNNING = 1,
	OPC_STATUS_FAILED,
	OPC_STATUS_NOCONFIG,
	OPC_STATUS_SUSPENDED,
	OPC_STATUS_TEST,
	OPC_STATUS_COMM_FAULT
}

/// <summary>
/// Area is 1 and source is 2; 0 has no name.
/// </summary>
internal enum __MIDL___MIDL_itf_opc_ae_0209_0002
{
	OPC_AREA = 1,
	OPC_SOURCE
}

internal enum __enative_startup_state
{
	Uninitialized,
	Initializing,
	Initialized
}

/// <summary>
/// Every struct below is an opaque block of its stated byte size with no managed fields. Code
/// reaches the contents by pointer arithmetic at the byte offsets listed above, so each Size must
/// match the native layout. NativeCppClass marks each one as a native C++ class. CObject is 4
/// bytes: the vtable pointer of MFC's base class.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct CObject
{
}

/// <summary>
/// 20 bytes, embedded directly in its owners: COPCServer at 148 and 168, CIOPCServer at 8,
/// COPCGroup at 328, and the application at 644 and 664. Each embedding moves the next field on by
/// 20.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 20)]
[NativeCppClass]
internal struct CObArray
{
}

[StructLayout(LayoutKind.Sequential, Size = 20)]
[NativeCppClass]
internal struct CDWordArray
{
}

[StructLayout(LayoutKind.Sequential, Size = 20)]
[NativeCppClass]
internal struct CStringArray
{
}

[StructLayout(LayoutKind.Sequential, Size = 28)]
[NativeCppClass]
internal struct CObList
{
}

[StructLayout(LayoutKind.Sequential, Size = 28)]
[NativeCppClass]
internal struct CMapStringToOb
{
}

[StructLayout(LayoutKind.Sequential, Size = 28)]
[NativeCppClass]
internal struct CMapPtrToPtr
{
}

[StructLayout(LayoutKind.Sequential, Size = 28)]
[NativeCppClass]
internal struct CMapWordToPtr
{
}

[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct CRuntimeClass
{
}

[StructLayout(LayoutKind.Sequential, Size = 72)]
[NativeCppClass]
internal struct CArchive
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct CDumpContext
{
}

/// <summary>
/// 164 bytes of MFC application base at offset 0, which is why CWTOPCsvrApp's own fields start at
/// 164.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 164)]
[NativeCppClass]
internal struct CWinApp
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct AFX_MSGMAP
{
}

/// <summary>
/// Size 1 is the least a struct may have; only pointers to it are passed around.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
internal struct __POSITION
{
}

/// <summary>
/// 684 = 664 + 20, so the tag array is the last field. The section at 248 plus its 24 bytes ends at
/// 272, where the batch nesting counter starts. That section guards both the server and tag arrays.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 684)]
[NativeCppClass]
internal struct CWTOPCsvrApp
{
}

/// <summary>
/// Three 4-byte slots: the section, a pointer to an access count, and a depth.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 12)]
[NativeCppClass]
internal struct CWTOPCsvrLock
{
}

/// <summary>
/// Two 4-byte slots: vtable and reference count.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct OPCClassFactory
{
}

/// <summary>
/// Matches the 200 bytes CreateServerObject allocates. QueryServerInterface slot numbers are these
/// offsets divided by 4; for example, 112 / 4 = 28 for the connection container.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 200)]
[NativeCppClass]
internal struct COPCServer
{
}

/// <summary>
/// The critical section at 276 runs to 300. The items array at 328 ends at 348, where the
/// changed-item count raised by MarkItemChanged starts.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 420)]
[NativeCppClass]
internal struct COPCGroup
{
}

/// <summary>
/// The 16-byte value (48 to 64) and last reported value (64 to 80) are followed by the 8-byte
/// timestamp (80 to 88) and the 16-bit quality at 88 that HandOnTagChange compares.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 120)]
[NativeCppClass]
internal struct COPCItem
{
}

/// <summary>
/// Matches the 208 bytes CreateTag allocates; its address is the tag handle. The fourth level-alarm
/// block starts at 148 + 12 × 4 = 196 and ends at 208, the end of the object.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 208)]
[NativeCppClass]
internal struct CProcessTag
{
}

/// <summary>
/// 36 bytes, ending with the event connection container pointer at 32.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 36)]
[NativeCppClass]
internal struct COPCEventSubscription
{
}

/// <summary>
/// The event structure at offset 4 fills the remaining 72 of the 76 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 76)]
[NativeCppClass]
internal struct COPCEventNotification
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct COPCCondition
{
}

/// <summary>
/// 28 bytes: vtable, owner, and a 20-byte group array at 8.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 28)]
[NativeCppClass]
internal struct CIOPCServer
{
}

/// <summary>
/// Like the other 8-byte interface objects, this holds a vtable at 0 and the owner at 4, the owner
/// written by CreateInterfaceObject. Nothing else is stored, so its Destroy method is empty.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct CIOPCCommon
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct CIOPCSecurityNT
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct CIOPCSecurityPrivate
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct CIOPCEventServer
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct CIOPCBrowse
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct CIOPCItemProperties
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct CIOPCItemIO
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct CDA3Browse
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct CIOPCStringEnum
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct CEventAreaBrowser
{
}

/// <summary>
/// Nodes are singly linked through the next pointer at 8.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 12)]
[NativeCppClass]
internal struct CEventProcessAreaNode
{
}

/// <summary>
/// 12 bytes: vtable, owner, and at 8 the connection point that DestroySvrConnectionContainer
/// deletes and DisconnectClients reads.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 12)]
[NativeCppClass]
internal struct CIOPCSvrConnectionContainer
{
}

/// <summary>
/// Holds at most one sink at offset 8; zero means no client is advised.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 12)]
[NativeCppClass]
internal struct CIOPCSvrConnectionPoint
{
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct CIOPCSvrConnectionPtEnumerator
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct CIOPCItemMgt
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct CIOPCSyncIO
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct CIOPCASyncIO
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct CIOPCASyncIO2
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct CIOPCGroupStateMgt
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct CIOPCItemDeadbandMgt
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct CIOPCItemSamplingMgt
{
}

/// <summary>
/// A group pointer, two advise connections and a flag fill offsets 4 to 20.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 20)]
[NativeCppClass]
internal struct CIOPCDataObject
{
}

[StructLayout(LayoutKind.Sequential, Size = 12)]
[NativeCppClass]
internal struct CIOPCGroupConnectionContainer
{
}

/// <summary>
/// 20 bytes; the sink at 16 is the last slot.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 20)]
[NativeCppClass]
internal struct CIOPCGroupConnectionPoint
{
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct CIOPCGroupConnectionPtEnumerator
{
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct CIOPCItemEnum
{
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct COPCGroupEnum
{
}

[StructLayout(LayoutKind.Sequential, Size = 12)]
[NativeCppClass]
internal struct CAsyncRequest
{
}

[StructLayout(LayoutKind.Sequential, Size = 12)]
[NativeCppClass]
internal struct CCharPointerMemoryFreeOnDestruction
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct CIOPCEventSubscriptionMgt
{
}

[StructLayout(LayoutKind.Sequential, Size = 12)]
[NativeCppClass]
internal struct CIOPCEventConnectionContainer
{
}

[StructLayout(LayoutKind.Sequential, Size = 12)]
[NativeCppClass]
internal struct CIOPCEventConnectionPoint
{
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct CIOPCEventConnectionPtEnumerator
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct CWtAExCallback
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct CGeCssCWtAExCallback
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct PostDllMain
{
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
internal struct PostRawDllMain
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct GcStringRoot
{
}

/// <summary>
/// COM interface types are 4 bytes, the vtable pointer every COM object starts with. Only pointers
/// to them are passed, as to AddRef, Release and ShutdownRequest.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct IUnknown
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct IClassFactory
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct IConnectionPoint
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct IConnectionPointContainer
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct IDataObject
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct IEnumConnectionPoints
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct IEnumConnections
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct IEnumOPCItemAttributes
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct IEnumString
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct IEnumUnknown
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct IMalloc
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct IOPCAsyncIO
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct IOPCAsyncIO2
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct IOPCAsyncIO3
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct IOPCBrowse
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct IOPCBrowseServerAddressSpace
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct IOPCCommon
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct IOPCEventAreaBrowser
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct IOPCEventServer
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct IOPCEventSubscriptionMgt
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct IOPCGroupStateMgt
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct IOPCGroupStateMgt2
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct IOPCItemDeadbandMgt
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct IOPCItemIO
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct IOPCItemMgt
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct IOPCItemProperties
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct IOPCItemSamplingMgt
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct IOPCSecurityNT
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct IOPCSecurityPrivate
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct IOPCServer
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct IOPCSyncIO
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct IOPCSyncIO2
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct HINSTANCE__
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct HKEY__
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct HMENU__
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct HWND__
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct _ACL
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct _EXCEPTION_POINTERS
{
}

[StructLayout(LayoutKind.Sequential, Size = 32)]
[NativeCppClass]
internal struct _EXPLICIT_ACCESS_A
{
}

/// <summary>
/// 8 bytes, the two 32-bit halves of a 64-bit count of 100-nanosecond intervals. It is copied whole
/// between tags, items and callers.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct _FILETIME
{
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct _GENERIC_MAPPING
{
}

/// <summary>
/// 16 bytes, matching the block CreateGuid allocates and fills with Guid.TryWriteBytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct _GUID
{
}

[StructLayout(LayoutKind.Sequential, Size = 20)]
[NativeCppClass]
internal struct _PRIVILEGE_SET
{
}

/// <summary>
/// 24 bytes in a 32-bit process, embedded in the application at 248 and in each group at 276.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct _RTL_CRITICAL_SECTION
{
}

[StructLayout(LayoutKind.Sequential, Size = 12)]
[NativeCppClass]
internal struct _SECURITY_ATTRIBUTES
{
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct _SYSTEMTIME
{
}

[StructLayout(LayoutKind.Sequential, Size = 20)]
[NativeCppClass]
internal struct _TRUSTEE_A
{
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct __timeb64
{
}

[StructLayout(LayoutKind.Sequential, Size = 28)]
[NativeCppClass]
internal struct tagMSG
{
}

[StructLayout(LayoutKind.Sequential, Size = 56)]
[NativeCppClass]
internal struct tagOPCITEMATTRIBUTES
{
}

[StructLayout(LayoutKind.Sequential, Size = 28)]
[NativeCppClass]
internal struct tagOPCITEMDEF
{
}

[StructLayout(LayoutKind.Sequential, Size = 20)]
[NativeCppClass]
internal struct tagOPCITEMRESULT
{
}

[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct tagSAFEARRAY
{
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct tagSOLE_AUTHENTICATION_SERVICE
{
}

/// <summary>
/// 16 bytes, embedded at tag offset 64 and at item offsets 48 and 64.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct tagVARIANT
{
}

[StructLayout(LayoutKind.Sequential, Size = 48)]
[NativeCppClass]
internal struct tagWNDCLASSEXA
{
}

[StructLayout(LayoutKind.Sequential, Size = 72)]
[NativeCppClass]
internal struct __MIDL___MIDL_itf_opc_ae_0209_0004
{
}

[StructLayout(LayoutKind.Sequential, Size = 96)]
[NativeCppClass]
internal struct __MIDL___MIDL_itf_opc_ae_0209_0006
{
}

namespace ATL
{
	/// <summary>
	/// A single 4-byte pointer, so strings sit in adjacent slots, such as user ID at 24 and
	/// password at 28 in COPCServer.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	[NativeCppClass]
	internal struct CStringT
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 4)]
	[NativeCppClass]
	internal struct CSimpleStringT
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 4)]
	[NativeCppClass]
	internal struct IAtlStringMgr
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 16)]
	[NativeCppClass]
	internal struct COleDateTime
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 4)]
	[NativeCppClass]
	internal struct CComBSTR
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 16)]
	[NativeCppClass]
	internal struct CComVariant
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 8)]
	[NativeCppClass]
	internal struct CFileTimeSpan
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 8)]
	[NativeCppClass]
	internal struct CTime
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 8)]
	[NativeCppClass]
	internal struct CTimeSpan
	{
	}
}

namespace CrtImplementationDetails
{
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	[NativeCppClass]
	internal struct LanguageSupport
	{
	}

	internal struct Progress
	{
		/// <summary>
		/// Ordered NotStarted 0, Started 1, Finished 2.
		/// </summary>
		internal enum State
		{
			NotStarted,
			Started,
			Finished
		}
	}

	internal class ThisModule
	{
	}
}
