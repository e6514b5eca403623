/*
 * Builds and tears down the per-client server object behind the COM interfaces, and sends a
 * shutdown notice to connected clients. CreateServerObject allocates a COPCServer and fills its
 * 4-byte slots with small interface objects that point back to it. It registers the server in the
 * application's server array under the application's critical section, then resolves the requested
 * interface through QueryServerInterface. The slot numbers there are indexes into those same
 * fields. DestroyServer unregisters the server under the same lock before freeing its groups,
 * subscriptions, interface objects and strings. The server connection point holds at most one
 * client sink, which DisconnectClients calls.
 */
using System;

internal partial class Module1
{
	/// <summary>
	/// Each IID is parsed once into its own 16-byte unmanaged block so it can be passed by pointer
	/// to IsEqualGUID.
	/// </summary>
	internal static unsafe _GUID* IID_IUnknown = CreateGuid("00000000-0000-0000-C000-000000000046");

	internal static unsafe _GUID* IID_IOPCServer = CreateGuid("39C13A4D-011E-11D0-9675-0020AFD8ADB3");

	internal static unsafe _GUID* IID_IOPCCommon = CreateGuid("F31DFDE2-07B6-11D2-B2D8-0060083BA1FB");

	internal static unsafe _GUID* IID_IConnectionPointContainer = CreateGuid("B196B284-BAB4-101A-B69C-00AA00341D07");

	internal static unsafe _GUID* IID_IOPCSecurityNT = CreateGuid("7AA83A01-6C77-11D3-84F9-00008630A38B");

	internal static unsafe _GUID* IID_IOPCSecurityPrivate = CreateGuid("7AA83A02-6C77-11D3-84F9-00008630A38B");

	internal static unsafe _GUID* IID_IOPCEventServer = CreateGuid("65168851-5783-11D1-84A0-00608CB8A7E9");

	/// <summary>
	/// Guid.TryWriteBytes writes the GUID in the same field layout Windows uses in memory, so the
	/// block compares equal to the native IID.
	/// </summary>
	internal static unsafe _GUID* CreateGuid(string text)
	{
		_GUID* guid = (_GUID*)AllocateMemory(16u);
		Guid.Parse(text).TryWriteBytes(new Span<byte>(guid, 16));
		return guid;
	}

	/// <summary>
	/// Stores the owner pointer in the second 4-byte slot (offset 4) as a 32-bit int, matching the
	/// 4-byte pointer slots used throughout.
	/// </summary>
	internal static unsafe void* CreateInterfaceObject(void* owner, uint size)
	{
		void* result = AllocateMemory(size);
		*((int*)result + 1) = (int)owner;
		return result;
	}

	internal static unsafe int CreateServerObject(CWTOPCsvrApp* self, _GUID* riid, void** ppvObject)
	{
		// 200 bytes is the full COPCServer. In the 28-byte CIOPCServer the CObArray starts at
		// offset 8, and 8 + 20 = 28 fills that object exactly.
		COPCServer* server = (COPCServer*)AllocateMemory(200u);
		CIOPCServer* serverInterface = (CIOPCServer*)CreateInterfaceObject(server, 28u);
		CreateObjectArray((CObArray*)((nint)serverInterface + 8));
		*((int*)server + 1) = (int)serverInterface;
		*((int*)server + 2) = (int)CreateInterfaceObject(server, 8u);
		*((int*)server + 3) = (int)CreateInterfaceObject(server, 8u);
		*((int*)server + 4) = (int)CreateInterfaceObject(server, 8u);
		*((int*)server + 5) = (int)CreateInterfaceObject(server, 8u);
		// Slots 1 to 5 (offsets 4 to 20) now hold the objects QueryServerInterface returns for
		// slots 1 to 5. The strings at 24 and 28 are the ones SetServerCredentials writes.
		CreateString((ATL.CStringT*)((nint)server + 24));
		CreateString((ATL.CStringT*)((nint)server + 28));
		// The container keeps its single connection point at its offset 8. The container itself
		// goes into slot 28 (offset 112), which QueryServerInterface uses for
		// IConnectionPointContainer.
		CIOPCSvrConnectionContainer* container = (CIOPCSvrConnectionContainer*)CreateInterfaceObject(server, 12u);
		*((int*)container + 2) = (int)CreateInterfaceObject(server, 12u);
		*((int*)server + 28) = (int)container;
		CreateObjectArray((CObArray*)((nint)server + 148));
		CreateObjectArray((CObArray*)((nint)server + 168));
		// The server array at 644 and the count in slot 81 (offset 324) change together under the
		// section at 248, the lock DestroyServer and DisconnectClients take to walk the array.
		EnterCriticalSection((_RTL_CRITICAL_SECTION*)((nint)self + 248));
		AppendObject((CObArray*)((nint)self + 644), (CObject*)server);
		*((int*)self + 81) = *((int*)self + 81) + 1;
		LeaveCriticalSection((_RTL_CRITICAL_SECTION*)((nint)self + 248));
		// The server is registered before the query. If the query fails, the listed server goes to
		// DeleteServer; *ppvObject has already been set to null, and the failing HRESULT is
		// returned.
		int hr = QueryServerInterface(server, riid, ppvObject);
		if (hr != 0)
		{
			DeleteServer(server, 1u);
		}
		return hr;
	}

	/// <summary>
	/// The slot is an index in 4-byte units into the server object. For example, IOPCCommon gives
	/// slot 2, read at offset 8, and IConnectionPointContainer gives slot 28, offset 112. IUnknown
	/// and IOPCServer share slot 1. An unlisted IID leaves slot 0, clears the output and returns a
	/// negative HRESULT.
	/// </summary>
	internal static unsafe int QueryServerInterface(COPCServer* self, _GUID* riid, void** ppvObject)
	{
		int slot = 0;
		if (IsEqualGUID(riid, IID_IUnknown) != 0 || IsEqualGUID(riid, IID_IOPCServer) != 0)
		{
			slot = 1;
		}
		else if (IsEqualGUID(riid, IID_IOPCCommon) != 0)
		{
			slot = 2;
		}
		else if (IsEqualGUID(riid, IID_IOPCSecurityNT) != 0)
		{
			slot = 3;
		}
		else if (IsEqualGUID(riid, IID_IOPCSecurityPrivate) != 0)
		{
			slot = 4;
		}
		else if (IsEqualGUID(riid, IID_IOPCEventServer) != 0)
		{
			slot = 5;
		}
		else if (IsEqualGUID(riid, IID_IConnectionPointContainer) != 0)
		{
			slot = 28;
		}
		if (slot == 0)
		{
			*ppvObject = null;
			return -2147467262;
		}
		*ppvObject = (void*)(*((int*)self + slot));
		return 0;
	}

	/// <summary>
	/// The server is removed from the application's array first, under the lock, so
	/// ForEachServerItem and DisconnectClients cannot reach it while its parts are freed below. The
	/// count is decremented only if the pointer was found.
	/// </summary>
	internal static unsafe void DestroyServer(COPCServer* self)
	{
		CWTOPCsvrApp* app = GetServerApp(self);
		DisposeServer(self);
		EnterCriticalSection((_RTL_CRITICAL_SECTION*)((nint)app + 248));
		CObArray* servers = (CObArray*)((nint)app + 644);
		for (int index = 0; index < GetObjectCount(servers); index++)
		{
			if (GetObjectAt(servers, index) == self)
			{
				RemoveObjectRange(servers, index, 1);
				*((int*)app + 81) = *((int*)app + 81) - 1;
				break;
			}
		}
		LeaveCriticalSection((_RTL_CRITICAL_SECTION*)((nint)app + 248));
		CIOPCServer* serverInterface = (CIOPCServer*)(*((int*)self + 1));
		// Groups in the server's array at 148 are deleted and the array freed. Groups held in the
		// CIOPCServer array at offset 8 are deleted before that interface object is.
		DeleteGroups((CObArray*)((nint)self + 148));
		FreeObjectArray((CObArray*)((nint)self + 148));
		DeleteGroups((CObArray*)((nint)serverInterface + 8));
		CObArray* subscriptions = (CObArray*)((nint)self + 168);
		// The array is not shrunk while subscriptions are deleted, so the indexes stay valid;
		// FreeObjectArray releases the storage afterwards.
		for (int index = 0; index < GetObjectCount(subscriptions); index++)
		{
			DeleteEventSubscription((COPCEventSubscription*)GetObjectAt(subscriptions, index), 1u);
		}
		FreeObjectArray(subscriptions);
		DeleteServerInterface(serverInterface, 1u);
		DeleteCommon((CIOPCCommon*)(*((int*)self + 2)), 1u);
		DeleteSecurityNt((CIOPCSecurityNT*)(*((int*)self + 3)), 1u);
		DeleteSecurityPrivate((CIOPCSecurityPrivate*)(*((int*)self + 4)), 1u);
		DeleteEventServer((CIOPCEventServer*)(*((int*)self + 5)), 1u);
		DeleteSvrConnectionContainer((CIOPCSvrConnectionContainer*)(*((int*)self + 28)), 1u);
		DestroyString((ATL.CStringT*)((nint)self + 24));
		DestroyString((ATL.CStringT*)((nint)self + 28));
	}

	/// <summary>
	/// Each group's own critical section (offset 276) is entered just before DeleteGroup. The array
	/// keeps the deleted pointers, so the caller frees or discards it afterwards.
	/// </summary>
	internal static unsafe void DeleteGroups(CObArray* groups)
	{
		for (int index = 0; index < GetObjectCount(groups); index++)
		{
			COPCGroup* group = (COPCGroup*)GetObjectAt(groups, index);
			EnterCriticalSection((_RTL_CRITICAL_SECTION*)((nint)group + 276));
			DeleteGroup(group, 1u);
		}
	}

	internal static unsafe void DisposeServer(COPCServer* self)
	{
		DisposeServerConnections(self);
		DisposeServerGroups(self);
	}

	internal static unsafe void DestroyServerInterface(CIOPCServer* self)
	{
		FreeObjectArray((CObArray*)((nint)self + 8));
	}

	/// <summary>
	/// These 8-byte interface objects hold only a vtable and the owner pointer, so they have
	/// nothing of their own to release.
	/// </summary>
	internal static unsafe void DestroyCommon(CIOPCCommon* self)
	{
	}

	internal static unsafe void DestroySecurityNt(CIOPCSecurityNT* self)
	{
	}

	internal static unsafe void DestroySecurityPrivate(CIOPCSecurityPrivate* self)
	{
	}

	internal static unsafe void DestroyEventServer(CIOPCEventServer* self)
	{
	}

	internal static unsafe void DestroySvrConnectionContainer(CIOPCSvrConnectionContainer* self)
	{
		DeleteSvrConnectionPoint((CIOPCSvrConnectionPoint*)(*((int*)self + 2)), 1u);
	}

	/// <summary>
	/// The sink is released in DisposeSvrConnectionPoint, not here.
	/// </summary>
	internal static unsafe void DestroySvrConnectionPoint(CIOPCSvrConnectionPoint* self)
	{
	}

	internal static unsafe void DestroyBrowse(CIOPCBrowse* self)
	{
	}

	internal static unsafe void DestroyItemProperties(CIOPCItemProperties* self)
	{
	}

	internal static unsafe void DestroyDa3Browse(CDA3Browse* self)
	{
	}

	internal static unsafe void DestroyItemIo(CIOPCItemIO* self)
	{
	}

	internal static unsafe void DestroyStringEnum(CIOPCStringEnum* self)
	{
	}

	internal static unsafe void DestroyEventAreaBrowser(CEventAreaBrowser* self)
	{
	}

	internal static unsafe void DestroySvrConnectionPtEnumerator(CIOPCSvrConnectionPtEnumerator* self)
	{
	}

	internal static unsafe int SetServerCredentials(COPCServer* self, char* szUserID, char* szPassword)
	{
		AssignFromWideString((ATL.CStringT*)((nint)self + 24), szUserID);
		AssignFromWideString((ATL.CStringT*)((nint)self + 28), szPassword);
		return 0;
	}

	internal static unsafe int ClearServerCredentials(COPCServer* self)
	{
		AssignFromWideString((ATL.CStringT*)((nint)self + 24), null);
		AssignFromWideString((ATL.CStringT*)((nint)self + 28), null);
		return 0;
	}

	/// <summary>
	/// Only one sink is accepted. A second Advise while offset 8 is set fails with a negative
	/// HRESULT and keeps the first sink. On success the sink is AddRef'd and stored, and the cookie
	/// is always 1.
	/// </summary>
	internal static unsafe int AdviseSvrConnection(CIOPCSvrConnectionPoint* self, IUnknown* pUnkSink, uint* pdwCookie)
	{
		if (*((int*)self + 2) != 0)
		{
			return -2147220991;
		}
		AddRef(pUnkSink);
		*((int*)self + 2) = (int)pUnkSink;
		*pdwCookie = 1u;
		return 0;
	}

	/// <summary>
	/// Drops the reference AdviseSvrConnection took and zeroes the slot. A repeat call then does
	/// nothing, and a new Advise can succeed.
	/// </summary>
	internal static unsafe void DisposeSvrConnectionPoint(CIOPCSvrConnectionPoint* self)
	{
		if (*((int*)self + 2) != 0)
		{
			Release((IUnknown*)(*((int*)self + 2)));
		}
		*((int*)self + 2) = 0;
	}

	/// <summary>
	/// The message is converted before the lock is taken and deleted after it is released. Each
	/// server leads to its container (offset 112), then the connection point (container offset 8),
	/// then the sink (point offset 8). ShutdownRequest is called on each non-null sink while the
	/// lock is still held.
	/// </summary>
	internal static unsafe void DisconnectClients(CWTOPCsvrApp* self)
	{
		char* reason;
		fixed (byte* text = "The server is shutting down"u8)
		{
			reason = CopyToWideString(self, (sbyte*)text, 0);
		}
		EnterCriticalSection((_RTL_CRITICAL_SECTION*)((nint)self + 248));
		CObArray* servers = (CObArray*)((nint)self + 644);
		for (int index = 0; index < GetObjectCount(servers); index++)
		{
			CIOPCSvrConnectionContainer* container = (CIOPCSvrConnectionContainer*)(*((int*)GetObjectAt(servers, index) + 28));
			IUnknown* sink = (IUnknown*)(*((int*)(*((int*)container + 2)) + 2));
			if (sink != null)
			{
				ShutdownRequest(sink, reason);
			}
		}
		LeaveCriticalSection((_RTL_CRITICAL_SECTION*)((nint)self + 248));
		delete(reason);
	}
}
