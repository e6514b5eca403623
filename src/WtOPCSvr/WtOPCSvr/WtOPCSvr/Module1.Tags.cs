internal partial class Module1
{
	/// <summary>
	/// The handle returned is the tag's own address. VariantInit must come before VariantCopy,
	/// which clears its destination first. The tag joins the array at 664 only after its fields are
	/// set, under the application lock.
	/// </summary>
	internal static unsafe void* CreateTag(sbyte* Name, tagVARIANT Value, ushort InitialQuality, int IsWritable)
	{
		CWTOPCsvrApp* app = TheApp;
		CProcessTag* tag = (CProcessTag*)AllocateMemory(208u);
		CreateString((ATL.CStringT*)((nint)tag + 4));
		AssignFromAnsiString((ATL.CStringT*)((nint)tag + 4), Name);
		VariantInit((tagVARIANT*)((nint)tag + 64));
		VariantCopy((tagVARIANT*)((nint)tag + 64), &Value);
		*(ushort*)((nint)tag + 8) = InitialQuality;
		CoFileTimeNow((_FILETIME*)((nint)tag + 12));
		*((int*)tag + 5) = IsWritable;
		EnterCriticalSection((_RTL_CRITICAL_SECTION*)((nint)app + 248));
		AppendObject((CObArray*)((nint)app + 664), (CObject*)tag);
		LeaveCriticalSection((_RTL_CRITICAL_SECTION*)((nint)app + 248));
		return tag;
	}

	/// <summary>
	/// Linear search by pointer identity that returns the index or -1. It takes no lock, so callers
	/// hold the section at 248. Every handle is looked up here before use, so a removed or foreign
	/// handle is refused instead of read.
	/// </summary>
	internal static unsafe int FindServerTag(CWTOPCsvrApp* self, void* TagHandle)
	{
		CObArray* tags = (CObArray*)((nint)self + 664);
		for (int index = 0; index < GetObjectCount(tags); index++)
		{
			if (GetObjectAt(tags, index) == TagHandle)
			{
				return index;
			}
		}
		return -1;
	}

	/// <summary>
	/// Returns 1 for a known handle, else 0 with outputs untouched. pValue is always written when
	/// the tag is found; quality and timestamp are optional.
	/// </summary>
	internal static unsafe int ReadServerTag(CWTOPCsvrApp* self, void* TagHandle, tagVARIANT* pValue, ushort* pQuality, _FILETIME* pTimestamp)
	{
		EnterCriticalSection((_RTL_CRITICAL_SECTION*)((nint)self + 248));
		int found = FindServerTag(self, TagHandle);
		if (found >= 0)
		{
			VariantCopy(pValue, (tagVARIANT*)((nint)TagHandle + 64));
			if (pQuality != null)
			{
				*pQuality = *(ushort*)((nint)TagHandle + 8);
			}
			if (pTimestamp != null)
			{
				*pTimestamp = *(_FILETIME*)((nint)TagHandle + 12);
			}
		}
		LeaveCriticalSection((_RTL_CRITICAL_SECTION*)((nint)self + 248));
		return (found >= 0) ? 1 : 0;
	}

	/// <summary>
	/// The tag is unlisted and every item pointing at it (item offset 44) is unhooked before it is
	/// freed, so no item keeps the freed address.
	/// </summary>
	internal static unsafe int RemoveServerTag(CWTOPCsvrApp* self, void* TagHandle)
	{
		EnterCriticalSection((_RTL_CRITICAL_SECTION*)((nint)self + 248));
		int found = FindServerTag(self, TagHandle);
		if (found >= 0)
		{
			RemoveObjectRange((CObArray*)((nint)self + 664), found, 1);
			ForEachServerItem(self, TagHandle, &UnhookItemTag);
			VariantClear((tagVARIANT*)((nint)TagHandle + 64));
			DestroyString((ATL.CStringT*)((nint)TagHandle + 4));
			delete(TagHandle);
		}
		LeaveCriticalSection((_RTL_CRITICAL_SECTION*)((nint)self + 248));
		return (found >= 0) ? 1 : 0;
	}

	internal static unsafe void UnhookItemTag(COPCGroup* group, COPCItem* item)
	{
		*((int*)item + 11) = 0;
	}

	/// <summary>
	/// Stores OnOff at offset 24 of a known tag and returns 1; returns 0 for an unknown handle.
	/// </summary>
	internal static unsafe int SuspendServerTagUpdates(CWTOPCsvrApp* self, void* TagHandle, int OnOff)
	{
		EnterCriticalSection((_RTL_CRITICAL_SECTION*)((nint)self + 248));
		if (FindServerTag(self, TagHandle) < 0)
		{
			LeaveCriticalSection((_RTL_CRITICAL_SECTION*)((nint)self + 248));
			return 0;
		}
		*((int*)TagHandle + 6) = OnOff;
		LeaveCriticalSection((_RTL_CRITICAL_SECTION*)((nint)self + 248));
		return 1;
	}

	/// <summary>
	/// Checks the handle under the lock, then returns SetTagLevelAlarm's result, or 0 for an
	/// unknown handle.
	/// </summary>
	internal static unsafe int SetServerItemLevelAlarm(CWTOPCsvrApp* self, void* TagHandle, int LevelID, float Limit, uint Severity, int Enabled)
	{
		EnterCriticalSection((_RTL_CRITICAL_SECTION*)((nint)self + 248));
		if (FindServerTag(self, TagHandle) < 0)
		{
			LeaveCriticalSection((_RTL_CRITICAL_SECTION*)((nint)self + 248));
			return 0;
		}
		int result = SetTagLevelAlarm((CProcessTag*)TagHandle, LevelID, Limit, Severity, Enabled);
		LeaveCriticalSection((_RTL_CRITICAL_SECTION*)((nint)self + 248));
		return result;
	}

	internal static unsafe int GetServerItemLevelAlarm(CWTOPCsvrApp* self, void* TagHandle, int LevelID, float* pLimit, uint* pSeverity, int* pEnabled)
	{
		EnterCriticalSection((_RTL_CRITICAL_SECTION*)((nint)self + 248));
		if (FindServerTag(self, TagHandle) < 0)
		{
			LeaveCriticalSection((_RTL_CRITICAL_SECTION*)((nint)self + 248));
			return 0;
		}
		int result = GetTagLevelAlarm((CProcessTag*)TagHandle, LevelID, pLimit, pSeverity, pEnabled);
		LeaveCriticalSection((_RTL_CRITICAL_SECTION*)((nint)self + 248));
		return result;
	}

	/// <summary>
	/// Visits each item of each group of each registered server whose tag pointer (item offset 44)
	/// equals TagHandle, so the cost grows with the total item count. It takes no lock; each caller
	/// here already holds the section at 248.
	/// </summary>
	internal static unsafe void ForEachServerItem(CWTOPCsvrApp* self, void* TagHandle, delegate*<COPCGroup*, COPCItem*, void> action)
	{
		CObArray* servers = (CObArray*)((nint)self + 644);
		for (int index = 0; index < GetObjectCount(servers); index++)
		{
			COPCServer* server = (COPCServer*)GetObjectAt(servers, index);
			for (int groupIndex = 0; groupIndex < GetServerGroupCount(server); groupIndex++)
			{
				COPCGroup* group = (COPCGroup*)GetObjectAt((CObArray*)((nint)server + 148), groupIndex);
				CObArray* items = (CObArray*)((nint)group + 328);
				for (int itemIndex = 0; itemIndex < GetObjectCount(items); itemIndex++)
				{
					COPCItem* item = (COPCItem*)GetObjectAt(items, itemIndex);
					if (*((int*)item + 11) == (int)TagHandle)
					{
						action(group, item);
					}
				}
			}
		}
	}

	internal static unsafe int UpdateServerTagQuality(CWTOPCsvrApp* self, void* TagHandle, ushort Quality, _FILETIME timestamp)
	{
		return ChangeServerTag(self, TagHandle, Quality, timestamp);
	}

	/// <summary>
	/// Quality is an unsigned 16-bit value from 0 to 65535, so -1 can never be a real quality.
	/// ChangeServerTag reads it as keep the stored quality.
	/// </summary>
	internal static unsafe int UpdateServerTagTimeStamp(CWTOPCsvrApp* self, void* TagHandle, _FILETIME timestamp)
	{
		return ChangeServerTag(self, TagHandle, -1, timestamp);
	}

	/// <summary>
	/// Only quality and timestamp change here, never the value. While a batch is open (nesting
	/// count at 272 above 0), the tag is flagged pending at offset 28 and the counter at 608 rises;
	/// otherwise every item using the tag is refreshed now. Example: two changes to one tag in a
	/// batch raise 608 by 2 but set the flag once, so the flush refreshes it once.
	/// </summary>
	internal static unsafe int ChangeServerTag(CWTOPCsvrApp* self, void* TagHandle, int Quality, _FILETIME timestamp)
	{
		EnterCriticalSection((_RTL_CRITICAL_SECTION*)((nint)self + 248));
		int found = FindServerTag(self, TagHandle);
		if (found >= 0)
		{
			if (Quality >= 0)
			{
				*(ushort*)((nint)TagHandle + 8) = (ushort)Quality;
			}
			*(_FILETIME*)((nint)TagHandle + 12) = timestamp;
			if (*((int*)self + 68) > 0)
			{
				*((int*)TagHandle + 7) = 1;
				*((int*)self + 152) = *((int*)self + 152) + 1;
			}
			else
			{
				ForEachServerItem(self, TagHandle, &HandOnTagChange);
			}
		}
		LeaveCriticalSection((_RTL_CRITICAL_SECTION*)((nint)self + 248));
		return (found >= 0) ? 1 : 0;
	}

	/// <summary>
	/// The quality check must run before the copy overwrites item offset 88. The value test
	/// compares the last reported value at 64, not the current value at 48 that is overwritten
	/// here.
	/// </summary>
	internal static unsafe void HandOnTagChange(COPCGroup* group, COPCItem* item)
	{
		CProcessTag* tag = (CProcessTag*)(*((int*)item + 11));
		int qualityChanged = (*(ushort*)((nint)item + 88) != *(ushort*)((nint)tag + 8)) ? 1 : 0;
		int significant = IsValueChangeSignificant(group, (tagVARIANT*)((nint)item + 64), (tagVARIANT*)((nint)tag + 64), 1, 0f, 100f, 0f);
		VariantCopy((tagVARIANT*)((nint)item + 48), (tagVARIANT*)((nint)tag + 64));
		*(ushort*)((nint)item + 88) = *(ushort*)((nint)tag + 8);
		*(_FILETIME*)((nint)item + 80) = *(_FILETIME*)((nint)tag + 12);
		if (qualityChanged != 0 || significant != 0)
		{
			MarkItemChanged(group, item);
		}
	}

	/// <summary>
	/// The group's count at offset 348 rises only when the item flag at 92 goes from 0 to 1, so
	/// marking an item twice counts it once.
	/// </summary>
	internal static unsafe void MarkItemChanged(COPCGroup* group, COPCItem* item)
	{
		if (*((int*)item + 23) == 0)
		{
			*((int*)item + 23) = 1;
			*((int*)group + 87) = *((int*)group + 87) + 1;
		}
	}

	/// <summary>
	/// Each pending flag is cleared before its items are refreshed. Entering the section again is
	/// allowed for a thread that already holds it, as EndServerTagUpdates does.
	/// </summary>
	internal static unsafe void FlushPendingUpdates(CWTOPCsvrApp* self)
	{
		EnterCriticalSection((_RTL_CRITICAL_SECTION*)((nint)self + 248));
		CObArray* tags = (CObArray*)((nint)self + 664);
		for (int index = 0; index < GetObjectCount(tags); index++)
		{
			CObject* tag = GetObjectAt(tags, index);
			if (*((int*)tag + 7) != 0)
			{
				*((int*)tag + 7) = 0;
				ForEachServerItem(self, tag, &HandOnTagChange);
			}
		}
		LeaveCriticalSection((_RTL_CRITICAL_SECTION*)((nint)self + 248));
	}

	/// <summary>
	/// This leaves the section at 248, so the calling thread must already own it. Pending tags are
	/// flushed whenever the counter at 608 is positive, and the counters at 584 and 608 are then
	/// reset to 0.
	/// </summary>
	internal static unsafe void EndServerTagUpdates(CWTOPCsvrApp* self)
	{
		InterlockedDecrement((int*)((nint)self + 272));
		if (*((int*)self + 152) > 0)
		{
			FlushPendingUpdates(self);
		}
		*((int*)self + 146) = 0;
		*((int*)self + 152) = 0;
		LeaveCriticalSection((_RTL_CRITICAL_SECTION*)((nint)self + 248));
	}
}
