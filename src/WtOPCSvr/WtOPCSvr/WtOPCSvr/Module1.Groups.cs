/*
 * Handles OPC groups and items: AddServerGroup builds a group with its interface objects and adds
 * it to a server, AddGroupItems binds client item definitions to the app's tags, and
 * NotifyGroupClients pushes item values to the group's advised sink. The app lock at offset 248 is
 * taken around walks and changes of the server and group lists. Each group has its own lock at
 * 276, held while its items are read for a callback and expected by DestroyGroup, which leaves and
 * deletes it. Items are later found by their own address, and ChangeClientItem stores host data
 * into them and marks them changed.
 */
using System.Diagnostics;

internal partial class Module1
{
	/// <summary>
	/// IIDs that QueryGroupInterface tests riid against.
	/// </summary>
	internal static unsafe _GUID* IID_IOPCItemMgt = CreateGuid("39C13A54-011E-11D0-9675-0020AFD8ADB3");

	internal static unsafe _GUID* IID_IOPCGroupStateMgt = CreateGuid("39C13A50-011E-11D0-9675-0020AFD8ADB3");

	internal static unsafe _GUID* IID_IOPCAsyncIO2 = CreateGuid("39C13A71-011E-11D0-9675-0020AFD8ADB3");

	internal static unsafe int AddServerGroup(CIOPCServer* self, char* szName, int bActive, uint dwRequestedUpdateRate, uint hClientGroup, int* pTimeBias, float* pPercentDeadband, uint dwLCID, uint* phServerGroup, uint* pRevisedUpdateRate, _GUID* riid, IUnknown** ppUnk)
	{
		// A deadband outside 0..100 fails with a failure HRESULT before anything is allocated; a
		// null deadband or time bias counts as 0.
		if (pPercentDeadband != null && (*pPercentDeadband < 0f || *pPercentDeadband > 100f))
		{
			return -2147024809;
		}
		COPCServer* server = (COPCServer*)(*((int*)self + 1));
		CWTOPCsvrApp* app = GetServerApp(server);
		COPCGroup* group = (COPCGroup*)AllocateMemory(420u);
		*((int*)group + 1) = (int)server;
		CreateString((ATL.CStringT*)((nint)group + 8));
		AssignFromWideString((ATL.CStringT*)((nint)group + 8), szName);
		*((int*)group + 4) = (int)hClientGroup;
		*((int*)group + 14) = bActive;
		uint rate = dwRequestedUpdateRate;
		// The rate is raised to the app's floor: with a floor of 10, a request of 0 becomes 10 and
		// is returned as the revised rate, while 500 stays 500.
		if (rate < (uint)(*((int*)app + 73)))
		{
			rate = (uint)(*((int*)app + 73));
		}
		*((int*)group + 8) = (int)rate;
		*(float*)((nint)group + 44) = (pPercentDeadband != null) ? *pPercentDeadband : 0f;
		*((int*)group + 13) = (pTimeBias != null) ? *pTimeBias : 0;
		*((int*)group + 15) = (int)dwLCID;
		InitializeCriticalSection((_RTL_CRITICAL_SECTION*)((nint)group + 276));
		CreateObjectArray((CObArray*)((nint)group + 328));
		*((int*)group + 5) = (int)CreateInterfaceObject(group, 8u);
		*((int*)group + 7) = (int)CreateInterfaceObject(group, 8u);
		*((int*)group + 12) = (int)CreateInterfaceObject(group, 8u);
		// The connection point keeps a pointer back to the group, the container keeps the point,
		// and the group keeps the container at int 95.
		CIOPCGroupConnectionPoint* connectionPoint = (CIOPCGroupConnectionPoint*)CreateInterfaceObject(group, 20u);
		*((int*)connectionPoint + 2) = (int)group;
		*((int*)connectionPoint + 1) = 1;
		CIOPCGroupConnectionContainer* container = (CIOPCGroupConnectionContainer*)CreateInterfaceObject(group, 12u);
		*((int*)container + 2) = (int)connectionPoint;
		*((int*)group + 95) = (int)container;
		// The query runs before the group joins the server, so a failed query deletes the group
		// without touching the server's list; the group lock is entered first because DestroyGroup
		// leaves it.
		int hr = QueryGroupInterface(group, riid, (void**)ppUnk);
		if (hr != 0)
		{
			EnterCriticalSection((_RTL_CRITICAL_SECTION*)((nint)group + 276));
			DeleteGroup(group, 1u);
			return hr;
		}
		// Server handles come from the server's counter at int 8 under the app lock, so they start
		// at 1 and only grow.
		EnterCriticalSection((_RTL_CRITICAL_SECTION*)((nint)app + 248));
		*((int*)server + 8) = *((int*)server + 8) + 1;
		*((int*)group + 16) = *((int*)server + 8);
		AppendObject((CObArray*)((nint)server + 148), (CObject*)group);
		LeaveCriticalSection((_RTL_CRITICAL_SECTION*)((nint)app + 248));
		*phServerGroup = (uint)(*((int*)group + 16));
		*pRevisedUpdateRate = rate;
		return 0;
	}

	/// <summary>
	/// Maps riid to the int slot that holds that interface: IUnknown and item management share slot
	/// 5, state management is 7, async I/O 12 and the connection container 95. Each success adds
	/// one to the group's count at int 3; an unknown riid nulls *ppv and returns a failure HRESULT.
	/// </summary>
	internal static unsafe int QueryGroupInterface(COPCGroup* self, _GUID* riid, void** ppv)
	{
		int slot = 0;
		if (IsEqualGUID(riid, IID_IUnknown) != 0 || IsEqualGUID(riid, IID_IOPCItemMgt) != 0)
		{
			slot = 5;
		}
		else if (IsEqualGUID(riid, IID_IOPCGroupStateMgt) != 0)
		{
			slot = 7;
		}
		else if (IsEqualGUID(riid, IID_IOPCAsyncIO2) != 0)
		{
			slot = 12;
		}
		else if (IsEqualGUID(riid, IID_IConnectionPointContainer) != 0)
		{
			slot = 95;
		}
		if (slot == 0)
		{
			*ppv = null;
			return -2147467262;
		}
		*ppv = (void*)(*((int*)self + slot));
		InterlockedIncrement((int*)self + 3);
		return 0;
	}

	/// <summary>
	/// Deletes the group only when the count reaches 0 and its int 6 flag is set; an unflagged
	/// group stays allocated at count 0. Returns the new count.
	/// </summary>
	internal static unsafe uint ReleaseGroup(COPCGroup* self)
	{
		int count = InterlockedDecrement((int*)self + 3);
		if (count == 0 && *((int*)self + 6) != 0)
		{
			EnterCriticalSection((_RTL_CRITICAL_SECTION*)((nint)self + 276));
			DeleteGroup(self, 1u);
		}
		return (uint)count;
	}

	internal static unsafe CObject* GetServerGroupAt(COPCServer* self, int index)
	{
		return GetObjectAt((CObArray*)((nint)self + 148), index);
	}

	/// <summary>
	/// Only unlinks the group from the server under the app lock; the group itself is not deleted
	/// here.
	/// </summary>
	internal static unsafe void RemoveServerGroupAt(COPCServer* self, int index)
	{
		CWTOPCsvrApp* app = GetServerApp(self);
		EnterCriticalSection((_RTL_CRITICAL_SECTION*)((nint)app + 248));
		RemoveObjectRange((CObArray*)((nint)self + 148), index, 1);
		LeaveCriticalSection((_RTL_CRITICAL_SECTION*)((nint)app + 248));
	}

	/// <summary>
	/// Must run with the group lock held, since it ends by leaving and deleting that lock. The data
	/// object at int 94 is deleted only when one is present.
	/// </summary>
	internal static unsafe void DestroyGroup(COPCGroup* self)
	{
		CObArray* items = (CObArray*)((nint)self + 328);
		for (int index = 0; index < GetObjectCount(items); index++)
		{
			DeleteItem((COPCItem*)GetObjectAt(items, index));
		}
		FreeObjectArray(items);
		DeleteItemMgt((CIOPCItemMgt*)(*((int*)self + 5)), 1u);
		DeleteGroupStateMgt((CIOPCGroupStateMgt*)(*((int*)self + 7)), 1u);
		DeleteAsyncIo2((CIOPCASyncIO2*)(*((int*)self + 12)), 1u);
		if (*((int*)self + 94) != 0)
		{
			DeleteDataObject((CIOPCDataObject*)(*((int*)self + 94)), 1u);
		}
		DeleteGroupConnectionContainer((CIOPCGroupConnectionContainer*)(*((int*)self + 95)), 1u);
		DestroyString((ATL.CStringT*)((nint)self + 8));
		LeaveCriticalSection((_RTL_CRITICAL_SECTION*)((nint)self + 276));
		DeleteCriticalSection((_RTL_CRITICAL_SECTION*)((nint)self + 276));
	}

	/// <summary>
	/// Frees both strings and clears both the current and the last-sent value before the item
	/// itself is freed.
	/// </summary>
	internal static unsafe void DeleteItem(COPCItem* item)
	{
		DestroyString((ATL.CStringT*)((nint)item + 12));
		DestroyString((ATL.CStringT*)((nint)item + 16));
		VariantClear((tagVARIANT*)((nint)item + 48));
		VariantClear((tagVARIANT*)((nint)item + 64));
		delete(item);
	}

	internal static unsafe void DisposeGroup(COPCGroup* self)
	{
		ReleaseGroupConnection(self);
	}

	internal static unsafe void DestroyItemMgt(CIOPCItemMgt* self)
	{
	}

	internal static unsafe void DestroySyncIo(CIOPCSyncIO* self)
	{
	}

	internal static unsafe void DestroyAsyncIo(CIOPCASyncIO* self)
	{
	}

	internal static unsafe void DestroyAsyncIo2(CIOPCASyncIO2* self)
	{
	}

	internal static unsafe void DestroyGroupStateMgt(CIOPCGroupStateMgt* self)
	{
	}

	internal static unsafe void DestroyDataObject(CIOPCDataObject* self)
	{
	}

	internal static unsafe void DestroyItemDeadbandMgt(CIOPCItemDeadbandMgt* self)
	{
	}

	internal static unsafe void DestroyGroupConnectionContainer(CIOPCGroupConnectionContainer* self)
	{
		DeleteGroupConnectionPoint((CIOPCGroupConnectionPoint*)(*((int*)self + 2)), 1u);
	}

	internal static unsafe void DestroyGroupConnectionPoint(CIOPCGroupConnectionPoint* self)
	{
		ReleaseGroupConnectionPoint(self);
	}

	internal static unsafe void DestroyGroupConnectionPtEnumerator(CIOPCGroupConnectionPtEnumerator* self)
	{
	}

	internal static unsafe void DestroyItemEnum(CIOPCItemEnum* self)
	{
	}

	internal static unsafe void DestroyGroupEnum(COPCGroupEnum* self)
	{
	}

	/// <summary>
	/// Each 28-byte definition holds the access path at int 0, item ID at int 1, active flag at int
	/// 2, client handle at int 3 and requested type at byte 24. Results take 20 bytes and errors 4
	/// per item from the COM allocator, for the caller to free. Returns 1 if any item ID matches no
	/// tag and 0 otherwise; with dwCount 0 nothing is added and 0 is returned.
	/// </summary>
	internal static unsafe int AddGroupItems(CIOPCItemMgt* self, uint dwCount, tagOPCITEMDEF* pItemArray, tagOPCITEMRESULT** ppAddResults, int** ppErrors)
	{
		COPCGroup* group = (COPCGroup*)(*((int*)self + 1));
		CWTOPCsvrApp* app = GetItemMgtApp(self);
		int* results = (int*)AllocateComMemory(app, dwCount * 20u);
		int* errors = (int*)AllocateComMemory(app, dwCount * 4u);
		int hr = 0;
		EnterCriticalSection((_RTL_CRITICAL_SECTION*)((nint)app + 248));
		for (int index = 0; index < (int)dwCount; index++)
		{
			int* definition = (int*)((nint)pItemArray + index * 28);
			COPCItem* item = (COPCItem*)AllocateMemory(120u);
			VariantInit((tagVARIANT*)((nint)item + 48));
			VariantInit((tagVARIANT*)((nint)item + 64));
			CreateString((ATL.CStringT*)((nint)item + 12));
			CreateString((ATL.CStringT*)((nint)item + 16));
			AssignFromWideString((ATL.CStringT*)((nint)item + 12), (char*)definition[1]);
			AssignFromWideString((ATL.CStringT*)((nint)item + 16), (char*)definition[0]);
			// The lookup uses the item ID just copied to item + 12.
			CProcessTag* tag = FindTagByName(app, GetCharBuffer((ATL.CSimpleStringT*)((nint)item + 12)));
			int* result = results + index * 5;
			// Zeroed first so a failed entry reports a null server handle.
			result[0] = result[1] = result[2] = result[3] = result[4] = 0;
			if (tag == null)
			{
				// An unknown item is freed at once and gets an error code; the loop goes on with
				// the rest.
				DeleteItem(item);
				errors[index] = -1073479673;
				hr = 1;
				continue;
			}
			*((int*)item + 1) = (int)item;
			*((int*)item + 2) = definition[3];
			*(ushort*)((nint)item + 36) = *(ushort*)((nint)tag + 64);
			*(ushort*)((nint)item + 38) = *(ushort*)((nint)definition + 24);
			*((int*)item + 10) = definition[2];
			*((int*)item + 11) = (int)tag;
			// The item starts from the tag's value, quality and timestamp; its canonical type is
			// the VARTYPE that begins the tag's value at +64, and its access rights are 3 (read
			// and write) when the tag's int 5 is set, else 1.
			VariantCopy((tagVARIANT*)((nint)item + 48), (tagVARIANT*)((nint)tag + 64));
			*(ushort*)((nint)item + 88) = *(ushort*)((nint)tag + 8);
			*(_FILETIME*)((nint)item + 80) = *(_FILETIME*)((nint)tag + 12);
			*((int*)item + 28) = (*((int*)tag + 5) != 0) ? 3 : 1;
			AppendObject((CObArray*)((nint)group + 328), (CObject*)item);
			// The item's own address, also stored at its int 1, is its server handle;
			// FindClientItem matches on it.
			result[0] = (int)item;
			result[1] = *(ushort*)((nint)item + 36);
			result[2] = *((int*)item + 28);
			errors[index] = 0;
		}
		LeaveCriticalSection((_RTL_CRITICAL_SECTION*)((nint)app + 248));
		*ppAddResults = (tagOPCITEMRESULT*)results;
		*ppErrors = errors;
		return hr;
	}

	/// <summary>
	/// Linear search of the app's tag list, comparing the name at tag + 4 as CaseSensitivity
	/// decides and passing over tags whose int 6 is set. Returns the first match or null.
	/// </summary>
	internal static unsafe CProcessTag* FindTagByName(CWTOPCsvrApp* self, sbyte* name)
	{
		CObArray* tags = (CObArray*)((nint)self + 664);
		for (int index = 0; index < GetObjectCount(tags); index++)
		{
			ATL.CStringT* tagName = (ATL.CStringT*)((nint)GetObjectAt(tags, index) + 4);
			int difference = (CaseSensitivity != 0) ? CompareStrings(tagName, name) : CompareStringsNoCase(tagName, name);
			if (difference == 0 && *((int*)GetObjectAt(tags, index) + 6) == 0)
			{
				return (CProcessTag*)GetObjectAt(tags, index);
			}
		}
		return null;
	}

	/// <summary>
	/// One sink per group: a second advise fails until ReleaseGroupConnectionPoint clears the slot.
	/// Int 3 marks the point connected; the cookie is always 1.
	/// </summary>
	internal static unsafe int AdviseGroupConnection(CIOPCGroupConnectionPoint* self, IUnknown* pUnkSink, uint* pdwCookie)
	{
		if (*((int*)self + 4) != 0)
		{
			return -2147220991;
		}
		AddRef(pUnkSink);
		*((int*)self + 4) = (int)pUnkSink;
		*((int*)self + 3) = 1;
		*pdwCookie = 1u;
		return 0;
	}

	/// <summary>
	/// Releases any sink and clears both fields, so a later advise can succeed.
	/// </summary>
	internal static unsafe void ReleaseGroupConnectionPoint(CIOPCGroupConnectionPoint* self)
	{
		if (*((int*)self + 4) != 0)
		{
			Release((IUnknown*)(*((int*)self + 4)));
		}
		*((int*)self + 4) = 0;
		*((int*)self + 3) = 0;
	}

	internal static unsafe void TraceGroups(CWTOPCsvrApp* self)
	{
		// Writes one trace line per group while holding the app lock.
		EnterCriticalSection((_RTL_CRITICAL_SECTION*)((nint)self + 248));
		CObArray* servers = (CObArray*)((nint)self + 644);
		for (int index = 0; index < GetObjectCount(servers); index++)
		{
			COPCServer* server = (COPCServer*)GetObjectAt(servers, index);
			for (int groupIndex = 0; groupIndex < GetServerGroupCount(server); groupIndex++)
			{
				COPCGroup* group = (COPCGroup*)GetServerGroupAt(server, groupIndex);
				string name = new string(GetCharBuffer((ATL.CSimpleStringT*)((nint)group + 8)));
				Trace.WriteLine($"Group {*((int*)group + 16)} '{name}': update rate {*((int*)group + 8)} ms, active {*((int*)group + 14)}, {GetObjectCount((CObArray*)((nint)group + 328))} items");
			}
		}
		LeaveCriticalSection((_RTL_CRITICAL_SECTION*)((nint)self + 248));
	}

	/// <summary>
	/// Sends the selected items to the sink in one OnDataChange call while holding the group lock;
	/// with no sink it returns before locking. A null pItems means all of the group's items.
	/// </summary>
	internal static unsafe void NotifyGroupClients(CIOPCGroupConnectionPoint* self, COPCGroup* pGroup, CObArray* pItems, uint dwTransid, uint dwCancelId, int bAsync, int bActiveOnly, int bChangedOnly, int bRefresh)
	{
		IUnknown* sink = (IUnknown*)(*((int*)self + 4));
		if (sink == null)
		{
			return;
		}
		EnterCriticalSection((_RTL_CRITICAL_SECTION*)((nint)pGroup + 276));
		CObArray* items = (pItems != null) ? pItems : (CObArray*)((nint)pGroup + 328);
		int total = GetObjectCount(items);
		// Each array is sized for every candidate plus one, so an empty list still gets a block;
		// only the first count slots are filled.
		uint* clientHandles = (uint*)AllocateMemory((uint)(total * 4 + 4));
		tagVARIANT* values = (tagVARIANT*)AllocateMemory((uint)(total * 16 + 16));
		ushort* qualities = (ushort*)AllocateMemory((uint)(total * 2 + 2));
		_FILETIME* stamps = (_FILETIME*)AllocateMemory((uint)(total * 8 + 8));
		int* errors = (int*)AllocateMemory((uint)(total * 4 + 4));
		int count = 0;
		int masterQuality = 0;
		for (int index = 0; index < total; index++)
		{
			COPCItem* item = (COPCItem*)GetObjectAt(items, index);
			// Skips items without a tag, inactive items when bActiveOnly is set and unchanged
			// items when bChangedOnly is set.
			if (*((int*)item + 11) == 0 || (bActiveOnly != 0 && *((int*)item + 10) == 0) || (bChangedOnly != 0 && *((int*)item + 23) == 0))
			{
				continue;
			}
			clientHandles[count] = (uint)(*((int*)item + 2));
			VariantInit(values + count);
			VariantCopy(values + count, (tagVARIANT*)((nint)item + 48));
			errors[count] = 0;
			qualities[count] = *(ushort*)((nint)item + 88);
			stamps[count] = *(_FILETIME*)((nint)item + 80);
			// Master quality becomes 1 if any sent item lacks either 0xC0 bit: 0xC0 leaves it 0,
			// while 0x40 or 0x00 sets it.
			if ((qualities[count] & 0xC0) != 0xC0)
			{
				masterQuality = 1;
			}
			*((int*)item + 23) = 0;
			// Sending clears the change flag and stores the sent value at +64, so later
			// changed-only passes skip the item until it is marked changed again.
			VariantCopy((tagVARIANT*)((nint)item + 64), (tagVARIANT*)((nint)item + 48));
			count++;
		}
		*((int*)pGroup + 87) = 0;
		// No callback when nothing passed the filter; the copied variants are cleared either way
		// before the arrays are freed.
		if (count > 0)
		{
			OnDataChange(sink, dwTransid, (uint)(*((int*)pGroup + 4)), masterQuality, 0, (uint)count, clientHandles, values, qualities, stamps, errors);
		}
		for (int index = 0; index < count; index++)
		{
			VariantClear(values + index);
		}
		delete(clientHandles);
		delete(values);
		delete(qualities);
		delete(stamps);
		delete(errors);
		LeaveCriticalSection((_RTL_CRITICAL_SECTION*)((nint)pGroup + 276));
	}

	/// <summary>
	/// An empty OnDataChange with transaction 0 and no arrays, sent only when a sink is advised.
	/// </summary>
	internal static unsafe void SendGroupKeepAlive(CIOPCGroupConnectionPoint* self, COPCGroup* pGroup)
	{
		IUnknown* sink = (IUnknown*)(*((int*)self + 4));
		if (sink != null)
		{
			OnDataChange(sink, 0u, (uint)(*((int*)pGroup + 4)), 0, 0, 0u, null, null, null, null, null);
		}
	}

	internal static unsafe void UpdateServerClientItem(CWTOPCsvrApp* self, void* clientHandle, void* itemHandle, tagVARIANT Value, ushort Quality, _FILETIME timestamp)
	{
		ChangeClientItem(self, clientHandle, itemHandle, &Value, Quality, timestamp);
	}

	internal static unsafe void UpdateServerClientItemTimeStamp(CWTOPCsvrApp* self, void* clientHandle, void* itemHandle, _FILETIME timestamp)
	{
		// With a null value the value and quality stay as they are, so the -1 quality is never
		// stored; only the timestamp changes.
		ChangeClientItem(self, clientHandle, itemHandle, null, -1, timestamp);
	}

	/// <summary>
	/// Under the app lock, stores the new data into the matching item and marks it changed in its
	/// group; handles that match nothing leave everything unchanged.
	/// </summary>
	internal static unsafe void ChangeClientItem(CWTOPCsvrApp* self, void* clientHandle, void* itemHandle, tagVARIANT* pValue, int Quality, _FILETIME timestamp)
	{
		EnterCriticalSection((_RTL_CRITICAL_SECTION*)((nint)self + 248));
		COPCGroup* group = null;
		COPCItem* item = FindClientItem(self, clientHandle, itemHandle, &group);
		if (item != null)
		{
			if (pValue != null)
			{
				VariantCopy((tagVARIANT*)((nint)item + 48), pValue);
				*(ushort*)((nint)item + 88) = (ushort)Quality;
			}
			*(_FILETIME*)((nint)item + 80) = timestamp;
			MarkItemChanged(group, item);
		}
		LeaveCriticalSection((_RTL_CRITICAL_SECTION*)((nint)self + 248));
	}

	/// <summary>
	/// clientHandle is compared with each server's address and itemHandle with the item's own
	/// address stored by AddGroupItems; *pGroup is set only on a match.
	/// </summary>
	internal static unsafe COPCItem* FindClientItem(CWTOPCsvrApp* self, void* clientHandle, void* itemHandle, COPCGroup** pGroup)
	{
		CObArray* servers = (CObArray*)((nint)self + 644);
		for (int index = 0; index < GetObjectCount(servers); index++)
		{
			COPCServer* server = (COPCServer*)GetObjectAt(servers, index);
			if (server != clientHandle)
			{
				continue;
			}
			for (int groupIndex = 0; groupIndex < GetServerGroupCount(server); groupIndex++)
			{
				COPCGroup* group = (COPCGroup*)GetServerGroupAt(server, groupIndex);
				CObArray* items = (CObArray*)((nint)group + 328);
				for (int itemIndex = 0; itemIndex < GetObjectCount(items); itemIndex++)
				{
					COPCItem* item = (COPCItem*)GetObjectAt(items, itemIndex);
					if (*((int*)item + 1) == (int)itemHandle)
					{
						*pGroup = group;
						return item;
					}
				}
			}
		}
		return null;
	}

	// OPC DA 1.0: the data object's stream goes to the client's IAdviseSink, which the host holds; nothing here makes
	// a CIOPCDataObject or a CAsyncRequest, so these only run for a data object that a host hands in.
	internal static unsafe int SendDataObjectUpdate(CIOPCDataObject* self, int ForceRefresh)
	{
		return GetDataObjectConnectionState(self);
	}

	internal static unsafe void HandleAsyncRead(CIOPCDataObject* self, CAsyncRequest* pRequest)
	{
		// Read and refresh pass 1 as ForceRefresh, while write passes 0.
		SendDataObjectUpdate(self, 1);
	}

	internal static unsafe void HandleAsyncWrite(CIOPCDataObject* self, CAsyncRequest* pRequest)
	{
		SendDataObjectUpdate(self, 0);
	}

	internal static unsafe void HandleAsyncRefresh(CIOPCDataObject* self, CAsyncRequest* pRequest)
	{
		SendDataObjectUpdate(self, 1);
	}

	/// <summary>
	/// Block layout: int 0 is a pointer freed last, int 1 a variant array and int 2 its length;
	/// each variant is cleared before the array is freed.
	/// </summary>
	internal static unsafe void FreeCharPointerMemory(CCharPointerMemoryFreeOnDestruction* self)
	{
		tagVARIANT* values = (tagVARIANT*)(*((int*)self + 1));
		for (int index = 0; index < *((int*)self + 2); index++)
		{
			VariantClear(values + index);
		}
		delete(values);
		delete((void*)(*(int*)self));
	}
}
