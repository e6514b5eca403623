/*
 * Wraps the native server entry points into the steps a test needs: initialize once, find the
 * factory through CoGetClassObject, create a server, add a group and items, and advise a sink
 * whose log records callbacks as text. COM objects are reached by reading pointers out of numbered
 * int slots of interface structs, so every helper assumes 4-byte pointers. The polling helpers
 * give the server's timer thread up to about a second to act.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// What the COM runtime and an OPC client do to the server: find its class factory, connect, add groups and items,
// advise a stand-in sink. Strings and structs that the server keeps or reads in slots come from the arena.
internal static unsafe class Client
{
	[DllImport("WinHost")]
	internal static extern int CoGetClassObject(byte* clsid, uint context, void* reserved, _GUID* riid, void** ppv);

	[DllImport("WinHost")]
	internal static extern IUnknown* CreateOpcClientSink();

	[DllImport("WinHost")]
	internal static extern sbyte* GetOpcClientSinkLog(IUnknown* sink);

	[DllImport("libc")]
	internal static extern int setenv(string name, string value, int overwrite);

	/// <summary>
	/// CoGetClassObject and WTUpdateRegistry receive this byte layout from Guid.ToByteArray.
	/// AppTests expects the same CLSID in its registry keys.
	/// </summary>
	internal static readonly byte[] Clsid = Guid.Parse("6E6170A0-1A2B-4C3D-8E9F-0A1B2C3D4E5F").ToByteArray();

	internal static void Start(uint rate = 20u)
	{
		// Initialization happens only while DLLIsInitialized is zero, so a different rate argument
		// is ignored until Stop. That is why DataChangeTests stops first when it needs rate 0.
		if (Module1.DLLIsInitialized == 0)
		{
			fixed (byte* clsid = Clsid)
			{
				Module1.InitWTOPCsvr(clsid, rate);
			}
		}
	}

	internal static void Stop()
	{
		Module1.UninitWTOPCsvr();
		// The timer thread revokes the class factory, so Stop polls Factory until it returns null
		// and fails the test after about a second.
		Assert.True(Wait(() => Factory() == null), "the timer thread did not revoke the class factory");
		Thread.Sleep(200);
	}

	internal static OPCClassFactory* Factory()
	{
		void* factory = null;
		fixed (byte* clsid = Clsid)
		{
			// When no object is registered, the factory pointer stays null and Factory returns
			// null.
			CoGetClassObject(clsid, 4u, null, Module1.IID_IUnknown, &factory);
		}
		return (OPCClassFactory*)factory;
	}

	internal static COPCServer* Connect()
	{
		Start();
		void* serverInterface = null;
		Assert.Equal(0, Module1.CreateServerInstance(Factory(), null, Module1.IID_IOPCServer, &serverInterface));
		// The interface pointer's second int is the owning COPCServer, which is what the other
		// helpers take.
		return (COPCServer*)(*((int*)serverInterface + 1));
	}

	/// <summary>
	/// Reads the int at index slot of self and treats it as a pointer to T.
	/// </summary>
	internal static T* Slot<T>(void* self, int slot) where T : unmanaged
	{
		return (T*)(*((int*)self + slot));
	}

	internal static char* Wide(string text)
	{
		// Allocates two bytes per char plus two more, then copies the text's chars into that
		// space.
		char* result = (char*)Module1.AllocateMemory((uint)(text.Length * 2 + 2));
		text.AsSpan().CopyTo(new Span<char>(result, text.Length));
		return result;
	}

	internal static void* Tag(string name, int value, ushort quality = 192)
	{
		// The type code 3 goes in the first ushort and the int value at byte offset 8. CreateTag's
		// last argument is 1 for every tag made here.
		tagVARIANT variant = default;
		*(ushort*)&variant = 3;
		*((int*)&variant + 2) = value;
		fixed (byte* text = System.Text.Encoding.ASCII.GetBytes(name + "\0"))
		{
			return Module1.CreateTag((sbyte*)text, variant, quality, 1);
		}
	}

	internal static COPCGroup* AddGroup(COPCServer* server, uint clientHandle, uint rate = 0u, float deadband = 0f)
	{
		uint handle;
		uint revised;
		void* unknown;
		Assert.Equal(0, Module1.AddServerGroup(Slot<CIOPCServer>(server, 1), Wide("group"), 1, rate, clientHandle, null, &deadband, 2048u, &handle, &revised, Module1.IID_IOPCItemMgt, (IUnknown**)&unknown));
		return Slot<COPCGroup>(unknown, 1);
	}

	internal static int AddItems(COPCGroup* group, int** errors, params string[] itemIds)
	{
		// Each item definition spans 28 bytes, read as seven ints: access path, item id, 1 in the
		// third, and in the fourth a client handle counting from 1. As a result, callbacks list
		// the items as 1, 2, 3.
		int* definitions = (int*)Module1.AllocateMemory((uint)(itemIds.Length * 28));
		for (int index = 0; index < itemIds.Length; index++)
		{
			definitions[index * 7] = (int)Wide("path");
			definitions[index * 7 + 1] = (int)Wide(itemIds[index]);
			definitions[index * 7 + 2] = 1;
			definitions[index * 7 + 3] = index + 1;
		}
		tagOPCITEMRESULT* results;
		// Returns 0 when every item was added and 1 when some failed, as GroupTests shows; the
		// per-item codes go into errors.
		return Module1.AddGroupItems(Slot<CIOPCItemMgt>(group, 5), (uint)itemIds.Length, (tagOPCITEMDEF*)definitions, &results, errors);
	}

	internal static IUnknown* Advise(COPCGroup* group)
	{
		IUnknown* sink = CreateOpcClientSink();
		uint cookie;
		// Slot 95 of the group holds its connection-point container interface, and slot 2 of that
		// container holds the connection point.
		Assert.Equal(0, Module1.AdviseGroupConnection(Slot<CIOPCGroupConnectionPoint>(Slot<CIOPCGroupConnectionContainer>(group, 95), 2), sink, &cookie));
		return sink;
	}

	internal static string Log(IUnknown* sink)
	{
		return new string(GetOpcClientSinkLog(sink));
	}

	internal static string WaitForLog(IUnknown* sink, string text)
	{
		// Polls every 10 ms for about a second at most and returns the log either way, so a
		// timeout shows up as an assertion mismatch.
		for (int waited = 0; !Log(sink).Contains(text) && waited < 1000; waited += 10)
		{
			Thread.Sleep(10);
		}
		return Log(sink);
	}

	internal static bool Wait(Func<bool> condition, int milliseconds = 1000)
	{
		// Checks the condition once more after the loop, so the result reflects the final state.
		for (int waited = 0; !condition() && waited < milliseconds; waited += 10)
		{
			Thread.Sleep(10);
		}
		return condition();
	}
}
