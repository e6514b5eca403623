/*
 * Runs an OPC server and a client against it in one process. It initialises the server, prints its
 * registration, creates two tags, gets the server through the class factory, and subscribes client
 * sinks to group data, events and shutdown. Each scenario then drives the server side and prints
 * what the matching sink logged. Native strings and structures are built by hand in
 * Module1.AllocateMemory memory, with pointers stored as 32-bit ints.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

// What an application that serves OPC does, and what the COM runtime and one client do, on the host stand-in.
internal static unsafe class Program
{
	[DllImport("WinHost")]
	private static extern int CoGetClassObject(byte* clsid, uint context, void* reserved, _GUID* riid, void** ppv);

	[DllImport("WinHost")]
	private static extern IUnknown* CreateOpcClientSink();

	[DllImport("WinHost")]
	private static extern sbyte* GetOpcClientSinkLog(IUnknown* sink);

	[DllImport("libc")]
	private static extern int setenv(string name, string value, int overwrite);

	/// <summary>
	/// Copies the ASCII bytes plus a terminating zero byte into native memory, so "Tag" takes four
	/// bytes.
	/// </summary>
	private static sbyte* Ansi(string text)
	{
		byte[] bytes = Encoding.ASCII.GetBytes(text + "\0");
		sbyte* result = (sbyte*)Module1.AllocateMemory((uint)bytes.Length);
		Marshal.Copy(bytes, 0, (IntPtr)result, bytes.Length);
		return result;
	}

	/// <summary>
	/// Reserves two bytes per character plus two for a terminator, e.g. 12 bytes for "Plant", but
	/// copies only the characters.
	/// </summary>
	private static char* Wide(string text)
	{
		char* result = (char*)Module1.AllocateMemory((uint)(text.Length * 2 + 2));
		text.AsSpan().CopyTo(new Span<char>(result, text.Length));
		return result;
	}

	/// <summary>
	/// Treats self as an array of 32-bit words and returns the one at index slot as a pointer; slot
	/// 2 reads bytes 8 to 11.
	/// </summary>
	private static void* Slot(void* self, int slot)
	{
		return (void*)*((int*)self + slot);
	}

	private static void Main()
	{
		byte* clsid = (byte*)Module1.AllocateMemory(16u);
		Guid.Parse("6E6170A0-1A2B-4C3D-8E9F-0A1B2C3D4E5F").TryWriteBytes(new Span<byte>(clsid, 16));
		Module1.InitWTOPCsvr(clsid, 50u);

		// The variable must name the temporary file before WTUpdateRegistry runs; the lines found
		// there afterwards are printed and the file is deleted.
		string registry = Path.GetTempFileName();
		setenv("WINHOST_REGISTRY", registry, 1);
		Module1.WTUpdateRegistry(clsid, Ansi("WtOPCSvr.Example"), Ansi("WtOPCSvr example server"), Ansi("/opt/WtOPCSvrExample"));
		Console.WriteLine("Registry:");
		foreach (string line in File.ReadAllLines(registry))
		{
			Console.WriteLine("  " + line);
		}
		File.Delete(registry);
		Module1.SetVendorInfo(Ansi("WtOPCSvr example"));

		// The first ushort of the variant holds its type code, and the payload is written at byte
		// offset 8.
		tagVARIANT level = default;
		*(ushort*)&level = 5;
		*(double*)((byte*)&level + 8) = 12.5;
		void* levelTag = Module1.CreateTag(Ansi("Tank.Level"), level, 0, 1);
		tagVARIANT running = default;
		*(ushort*)&running = 11;
		*(short*)((byte*)&running + 8) = -1;
		void* runningTag = Module1.CreateTag(Ansi("Pump.Running"), running, 0, 0);

		void* factory;
		CoGetClassObject(clsid, 4u, null, Module1.IID_IUnknown, &factory);
		void* serverInterface;
		Module1.CreateServerInstance((OPCClassFactory*)factory, null, Module1.IID_IOPCServer, &serverInterface);
		COPCServer* server = (COPCServer*)Slot(serverInterface, 1);
		uint groupHandle;
		uint revisedRate;
		void* itemMgt;
		Module1.AddServerGroup((CIOPCServer*)serverInterface, Wide("Plant"), 1, 100u, 1u, null, null, 2048u, &groupHandle, &revisedRate, Module1.IID_IOPCItemMgt, (IUnknown**)&itemMgt);
		// Holds two 28-byte item definitions: ints 1 to 3 fill the first and ints 8 to 10 the same
		// fields of the second, giving a name pointer, 1, and the values 101 and 102.
		int* definitions = (int*)Module1.AllocateMemory(56u);
		definitions[1] = (int)Wide("Tank.Level");
		definitions[2] = 1;
		definitions[3] = 101;
		definitions[8] = (int)Wide("Pump.Running");
		definitions[9] = 1;
		definitions[10] = 102;
		tagOPCITEMRESULT* results;
		int* errors;
		Module1.AddGroupItems((CIOPCItemMgt*)itemMgt, 2u, (tagOPCITEMDEF*)definitions, &results, &errors);
		void* groupContainer;
		Module1.QueryGroupInterface((COPCGroup*)Slot(itemMgt, 1), Module1.IID_IConnectionPointContainer, &groupContainer);
		IUnknown* dataSink = CreateOpcClientSink();
		uint cookie;
		// cookie is reused by every Advise call, so only the last value remains.
		Module1.AdviseGroupConnection((CIOPCGroupConnectionPoint*)Slot(groupContainer, 2), dataSink, &cookie);

		void* eventServer;
		Module1.QueryServerInterface(server, Module1.IID_IOPCEventServer, &eventServer);
		void* eventContainer;
		uint bufferTime;
		uint maxSize;
		Module1.CreateEventSubscription((CIOPCEventServer*)eventServer, 1, 0u, 0u, 7u, Module1.IID_IConnectionPointContainer, (IUnknown**)&eventContainer, &bufferTime, &maxSize);
		IUnknown* eventSink = CreateOpcClientSink();
		Module1.AdviseEventConnection((CIOPCEventConnectionPoint*)Slot(eventContainer, 2), eventSink, &cookie);

		_FILETIME now;
		Module1.CoFileTimeNow(&now);
		Module1.StartUpdateTags();
		Module1.UpdateTagQuality(levelTag, 192, now);
		Module1.UpdateTagQuality(runningTag, 192, now);
		Module1.EndUpdateTags();
		// Gives the group time to deliver data callbacks before the sink log is read.
		Thread.Sleep(500);
		Console.Write("Data callbacks:\n" + new string(GetOpcClientSinkLog(dataSink)));

		tagVARIANT value;
		ushort quality;
		_FILETIME stamp;
		Module1.ReadTagWithTimeStamp(levelTag, &value, &quality, &stamp);
		// The double is read back at offset 8, and stamp's 64 bits are passed as file-time ticks.
		Console.WriteLine($"Tank.Level = {*(double*)((byte*)&value + 8)}, quality {quality}, at {DateTime.FromFileTimeUtc(*(long*)&stamp):u}");

		// Only the ints at positions 1, 4 and 7 are set, to the source, the message text and 500;
		// the rest stay zero from default.
		__MIDL___MIDL_itf_opc_ae_0209_0004 message = default;
		*((int*)&message + 1) = (int)Wide("Tank");
		*((int*)&message + 4) = (int)Wide("Level above 10");
		*((int*)&message + 7) = 500;
		Module1.UserAEMessageEx(message);
		Console.Write("Event callbacks:\n" + new string(GetOpcClientSinkLog(eventSink)));

		void* serverContainer;
		Module1.QueryServerInterface(server, Module1.IID_IConnectionPointContainer, &serverContainer);
		// The sink is advised before RequestDisconnect so that the disconnect reaches it.
		IUnknown* shutdownSink = CreateOpcClientSink();
		Module1.AdviseSvrConnection((CIOPCSvrConnectionPoint*)Slot(serverContainer, 2), shutdownSink, &cookie);
		Module1.RequestDisconnect();
		Console.Write("Shutdown callbacks:\n" + new string(GetOpcClientSinkLog(shutdownSink)));

		Module1.DeleteServer(server, 1u);
		Console.WriteLine($"Clients connected: {Module1.NumbrClientConnections()}");
		Module1.UninitWTOPCsvr();
	}
}
