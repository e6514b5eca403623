/*
 * Starts and runs the COM local server: the app block is built when the type is first used, and
 * InitWTOPCsvr initialises COM, registers the class factory and starts two background threads. The
 * timer thread pumps a window's messages and calls TimerProc on each tick, while the update thread
 * waits on timerEvent and runs LocalTimerProc whenever it is signalled. UpdateServers walks each
 * server's groups under the app's critical section at offset 248, the lock the other files take
 * around the server list at 644. Both threads stop once DLLIsInitialized reads zero, so it must be
 * set before they start. UpdateRegistry writes the ProgID and CLSID keys under HKEY_CLASSES_ROOT.
 */
using System;
using System.Text;
using System.Threading;

internal partial class Module1
{
	/// <summary>
	/// Created on first use of the type, before InitWTOPCsvr runs, so every method here reads the
	/// same block.
	/// </summary>
	internal static unsafe CWTOPCsvrApp* TheApp = CreateApp();

	internal static int ForceSingleThreaded;

	/// <summary>
	/// Nonzero makes FindTagByName compare tag names case-sensitively; zero uses the
	/// case-insensitive comparison.
	/// </summary>
	internal static int CaseSensitivity = 1;

	internal static int DLLIsInitialized;

	/// <summary>
	/// Set to 1 by InitWTOPCsvr when ServerRate is 0, and to 0 otherwise.
	/// </summary>
	internal static int UseAppCallbackForServerupdate;

	internal static unsafe HWND__* hTimerWin;

	internal static unsafe void* timerEvent;

	internal static unsafe AFX_MSGMAP* thisMessageMap;

	/// <summary>
	/// Allocates the 684-byte block and constructs the CWinApp base first; the lock at 248 is set
	/// up together with the server array at 644 and the tag array at 664 that later code reads
	/// under it.
	/// </summary>
	internal static unsafe CWTOPCsvrApp* CreateApp()
	{
		CWTOPCsvrApp* app = (CWTOPCsvrApp*)AllocateMemory(684u);
		ConstructApp((CWinApp*)app, null);
		*((int*)app + 41) = 2048;
		*((sbyte*)app + 236) = 46;
		*((int*)app + 77) = (int)tagOPCSERVERSTATE.OPC_STATUS_RUNNING;
		InitializeCriticalSection((_RTL_CRITICAL_SECTION*)((nint)app + 248));
		CreateString((ATL.CStringT*)((nint)app + 296));
		CreateObjectArray((CObArray*)((nint)app + 644));
		CreateObjectArray((CObArray*)((nint)app + 664));
		return app;
	}

	internal static unsafe int InitWTOPCsvr(byte* pCLSID_Svr, uint ServerRate)
	{
		CWTOPCsvrApp* app = TheApp;
		// A nonzero ForceSingleThreaded puts this thread in a single-threaded apartment (flag 2);
		// otherwise it joins the multithreaded apartment (flag 0).
		CoInitializeEx(null, (ForceSingleThreaded != 0) ? 2u : 0u);
		*((int*)app + 61) = 1;
		// Process-wide security is set only when the app's int 84 is nonzero, with int 86 as the
		// impersonation level and the default authentication level.
		if (*((int*)app + 84) != 0)
		{
			CoInitializeSecurity(null, -1, null, null, 0u, (uint)(*((int*)app + 86)), null, 0u, null);
		}
		// ServerRate is raised to at least 10 ms: 0 gives 10 and sets
		// UseAppCallbackForServerupdate, 5 gives 10, 250 stays 250. The stored rate sets the timer
		// interval and is the floor for each group's rate in AddServerGroup.
		UseAppCallbackForServerupdate = ((ServerRate == 0) ? 1 : 0);
		*((int*)app + 73) = (int)((ServerRate < 10) ? 10u : ServerRate);
		// Manual-reset event, created unsignalled, that RunUpdateThread polls.
		timerEvent = CreateEventA(null, 1, 0, null);
		_GUID* clsid = (_GUID*)AllocateMemory(16u);
		Buffer.MemoryCopy(pCLSID_Svr, clsid, 16, 16);
		OPCClassFactory* factory = (OPCClassFactory*)AllocateMemory(8u);
		*((int*)factory + 1) = 1;
		uint registration = 0;
		// Registered for local-server activation with multiple use (4, 1); the returned cookie is
		// what RunTimerThread revokes on the way out.
		CoRegisterClassObject(clsid, (IUnknown*)factory, 4u, 1u, &registration);
		uint cookie = registration;
		// Set before either thread starts, because both loops end as soon as they read zero.
		DLLIsInitialized = 1;
		new Thread(() => RunTimerThread(cookie)) { IsBackground = true }.Start();
		new Thread(RunUpdateThread) { IsBackground = true }.Start();
		return 1;
	}

	/// <summary>
	/// Creates a window, sets timer 1 to the app's rate and pumps that window's messages until
	/// DLLIsInitialized is cleared or GetMessage returns 0 or -1; then it kills the timer and
	/// revokes the class registration.
	/// </summary>
	internal static unsafe void RunTimerThread(uint cookie)
	{
		HWND__* window = CreateWindowExA(0u, null, null, 0u, 0, 0, 0, 0, null, null, null, null);
		hTimerWin = window;
		SetTimer(window, 1u, (uint)(*((int*)TheApp + 73)), null);
		tagMSG* msg = (tagMSG*)AllocateMemory(28u);
		while (DLLIsInitialized != 0 && GetMessage(msg, window, 0u, 0u) > 0)
		{
			// Reads the 32-bit MSG layout: int 1 is the message, 2 wParam, 3 lParam, 4 the time.
			uint message = (uint)(*((int*)msg + 1));
			// 275 is the timer tick and goes to TimerProc with the timer id and tick time; 1025
			// restarts timer 1 with lParam as the new interval in ms.
			if (message == 275)
			{
				TimerProc(window, message, (uint)(*((int*)msg + 2)), (uint)(*((int*)msg + 4)));
			}
			else if (message == 1025)
			{
				KillTimer(window, 1u);
				SetTimer(window, 1u, (uint)(*((int*)msg + 3)), null);
			}
		}
		KillTimer(window, 1u);
		CoRevokeClassObject(cookie);
		delete(msg);
	}

	internal static unsafe void RunUpdateThread()
	{
		// Each wait lasts at most 100 ms, so a cleared DLLIsInitialized ends the loop within about
		// that time; a result of 0 means the event was signalled.
		while (DLLIsInitialized != 0)
		{
			if (WaitForSingleObject(timerEvent, 100u) == 0)
			{
				LocalTimerProc(hTimerWin, 275u, 1u, 0u);
			}
		}
	}

	internal static unsafe void UpdateServers(CWTOPCsvrApp* app, int ForceRefresh)
	{
		// Untimed pass over every group.
		UpdateServerGroups(app, ForceRefresh, 0u, 0);
	}

	internal static unsafe void UpdateServers(CWTOPCsvrApp* app, int ForceRefresh, uint timeSinceLast)
	{
		// Timed pass that hands timeSinceLast to UpdateGroupStateTimed for each group.
		UpdateServerGroups(app, ForceRefresh, timeSinceLast, 1);
	}

	/// <summary>
	/// Skips groups whose int 6 is set, the same flag that lets ReleaseGroup delete a group. A
	/// nonzero ForceRefresh is passed on as given; zero passes the app's int 42 instead.
	/// </summary>
	internal static unsafe void UpdateServerGroups(CWTOPCsvrApp* app, int ForceRefresh, uint timeSinceLast, int timed)
	{
		// The 12-byte lock object wraps the app's critical section at 248 and the int at 276; the
		// finally block releases and frees it even if an update throws.
		CWTOPCsvrLock* serverLock = InitServerLock((CWTOPCsvrLock*)AllocateMemory(12u));
		AcquireServerLock(serverLock, (_RTL_CRITICAL_SECTION*)((nint)app + 248), (int*)((nint)app + 276));
		try
		{
			int refresh = (ForceRefresh != 0) ? ForceRefresh : *((int*)app + 42);
			CObArray* servers = (CObArray*)((nint)app + 644);
			for (int index = 0; index < GetObjectCount(servers); index++)
			{
				COPCServer* server = (COPCServer*)GetObjectAt(servers, index);
				for (int groupIndex = 0; groupIndex < GetServerGroupCount(server); groupIndex++)
				{
					COPCGroup* group = (COPCGroup*)GetObjectAt((CObArray*)((nint)server + 148), groupIndex);
					if (*((int*)group + 6) != 0)
					{
						continue;
					}
					if (timed != 0)
					{
						UpdateGroupStateTimed(group, refresh, timeSinceLast);
					}
					else
					{
						UpdateGroupState(group, refresh);
					}
				}
			}
		}
		finally
		{
			ReleaseServerLock(serverLock);
			delete(serverLock);
		}
	}

	/// <summary>
	/// Writes Name = Descr, Name\CLSID = the braced upper-case GUID, CLSID\{guid} = Descr, its
	/// ProgID = Name and its LocalServer32 = ExePath. The &amp;&amp; chain stops at the first
	/// failed write and returns 0; otherwise the last write's 1 or 0 is returned.
	/// </summary>
	internal static unsafe int UpdateRegistry(byte* pCLSID_Svr, sbyte* Name, sbyte* Descr, sbyte* ExePath)
	{
		string clsid = new Guid(new ReadOnlySpan<byte>(pCLSID_Svr, 16)).ToString("B").ToUpperInvariant();
		string name = new string(Name);
		string classKey = "CLSID\\" + clsid;
		if (WriteRegistryValue(name, new string(Descr)) != 0 && WriteRegistryValue(name + "\\CLSID", clsid) != 0 && WriteRegistryValue(classKey, new string(Descr)) != 0 && WriteRegistryValue(classKey + "\\ProgID", name) != 0)
		{
			return WriteRegistryValue(classKey + "\\LocalServer32", new string(ExePath));
		}
		return 0;
	}

	/// <summary>
	/// Creates or opens subKey under HKEY_CLASSES_ROOT with full access and sets its unnamed
	/// default value as REG_SZ ASCII text; both strings carry an explicit NUL, so the stored length
	/// counts the terminator. Returns 1 on success and 0 if either call fails.
	/// </summary>
	internal static unsafe int WriteRegistryValue(string subKey, string value)
	{
		byte[] keyText = Encoding.ASCII.GetBytes(subKey + "\0");
		byte[] valueText = Encoding.ASCII.GetBytes(value + "\0");
		HKEY__* key = null;
		uint disposition = 0;
		fixed (byte* keyName = keyText, data = valueText)
		{
			if (RegCreateKeyExA((HKEY__*)(-2147483648), (sbyte*)keyName, 0u, null, 0u, 983103u, null, &key, &disposition) != 0)
			{
				return 0;
			}
			int result = RegSetValueExA(key, null, 0u, 1u, data, (uint)valueText.Length);
			RegCloseKey(key);
			return (result == 0) ? 1 : 0;
		}
	}

	internal static unsafe AFX_MSGMAP* GetThisMessageMap()
	{
		// Allocated on the first call only; its second int points 8 bytes into the same block.
		if (thisMessageMap == null)
		{
			thisMessageMap = (AFX_MSGMAP*)AllocateMemory(32u);
			*((int*)thisMessageMap + 1) = (int)((nint)thisMessageMap + 8);
		}
		return thisMessageMap;
	}

	internal static unsafe int SystemTimeToOleDate(_SYSTEMTIME* systime, double* pDate)
	{
		return SystemTimeToVariantTime(systime, pDate);
	}

	internal static unsafe void* AllocateComMemory(CWTOPCsvrApp* self, uint size)
	{
		return CoTaskMemAlloc(size);
	}

	/// <summary>
	/// Widens each byte to one UTF-16 char, terminator included: a 3-char source takes 8 bytes and
	/// 4 chars are copied. A nonzero UseMalloc takes the memory from CoTaskMemAlloc so a COM caller
	/// can free it; otherwise it comes from AllocateMemory.
	/// </summary>
	internal static unsafe char* CopyToWideString(CWTOPCsvrApp* self, sbyte* source, int UseMalloc)
	{
		int length = GetStringLength(source);
		uint size = (uint)((length + 1) * 2);
		char* copy = (char*)((UseMalloc != 0) ? AllocateComMemory(self, size) : AllocateMemory(size));
		for (int index = 0; index <= length; index++)
		{
			copy[index] = (char)(byte)source[index];
		}
		return copy;
	}

	/// <summary>
	/// A CObArray keeps its element pointer array at its second int, with 4-byte pointers; nIndex
	/// is not range-checked, so callers keep it below GetObjectCount.
	/// </summary>
	internal static unsafe CObject* GetObjectAt(CObArray* self, int nIndex)
	{
		return (CObject*)(*(int*)(nIndex * 4 + *((int*)self + 1)));
	}
}
