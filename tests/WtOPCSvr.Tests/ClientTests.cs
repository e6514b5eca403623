/*
 * Covers behavior at the connection level: counting connections, the refusals in
 * CreateServerInstance, the interfaces a server answers to, and the shutdown callback. Counts are
 * measured against the value before each test, because the server stays initialized across tests
 * and earlier ones may leave connections open.
 */
using Xunit;

public unsafe class ClientTests
{
	[Fact]
	public void ClientsConnectAndDisconnect()
	{
		Client.Start();
		int before = Module1.NumbrClientConnections();
		COPCServer* first = Client.Connect();
		COPCServer* second = Client.Connect();
		Assert.Equal(before + 2, Module1.NumbrClientConnections());
		Module1.DeleteServer(first, 1u);
		Assert.Equal(before + 1, Module1.NumbrClientConnections());
		Module1.DeleteServer(second, 1u);
	}

	[Fact]
	public void UnknownInterfaceAndAggregationAreRefused()
	{
		Client.Start();
		int before = Module1.NumbrClientConnections();
		void* result = null;
		// Asking for an interface the server object lacks fails and leaves the out pointer null.
		// Passing an outer unknown is refused with a different code. Neither call adds a
		// connection.
		Assert.Equal(-2147467262, Module1.CreateServerInstance(Client.Factory(), null, Module1.IID_IOPCItemMgt, &result));
		Assert.True(result == null);
		Assert.Equal(-2147221232, Module1.CreateServerInstance(Client.Factory(), (IUnknown*)Client.Factory(), Module1.IID_IOPCServer, &result));
		Assert.Equal(before, Module1.NumbrClientConnections());
	}

	[Fact]
	public void ServerAnswersForEachOfItsInterfaces()
	{
		COPCServer* server = Client.Connect();
		void* common;
		Assert.Equal(0, Module1.QueryServerInterface(server, Module1.IID_IOPCCommon, &common));
		// Only locale 2048 is accepted and 1033 fails, and the available list holds that one
		// entry.
		Assert.Equal(0, Module1.SetLocaleId((CIOPCCommon*)common, 2048u));
		Assert.Equal(-2147024809, Module1.SetLocaleId((CIOPCCommon*)common, 1033u));
		uint count;
		uint* locales;
		Assert.Equal(0, Module1.QueryAvailableLocales((CIOPCCommon*)common, &count, &locales));
		Assert.Equal((1u, 2048u), (count, *locales));
		void* security;
		// EnableNTSecurity sets the global values that the NT security interface reports, here 1
		// and level 3. They are reset to 0 afterwards so other tests see them off.
		Module1.EnableNTSecurity(1, 3u);
		Assert.Equal(0, Module1.QueryServerInterface(server, Module1.IID_IOPCSecurityNT, &security));
		int available;
		uint level;
		Module1.IsNtSecurityAvailable((CIOPCSecurityNT*)security, &available);
		Module1.GetMinImpersonationLevel((CIOPCSecurityNT*)security, &level);
		Assert.Equal((1, 3u), (available, level));
		Module1.EnableNTSecurity(0, 0u);
		void* privateSecurity;
		Assert.Equal(0, Module1.QueryServerInterface(server, Module1.IID_IOPCSecurityPrivate, &privateSecurity));
		Assert.Equal(0, Module1.SetPrivateCredentials((CIOPCSecurityPrivate*)privateSecurity, Client.Wide("operator"), Client.Wide("secret")));
		// The user name is kept in the string at byte offset 24 of the server, and clearing the
		// credentials empties it.
		Assert.Equal("operator", new string(Module1.GetCharBuffer((ATL.CSimpleStringT*)((byte*)server + 24))));
		Assert.Equal(0, Module1.ClearPrivateCredentials((CIOPCSecurityPrivate*)privateSecurity));
		Assert.Equal("", new string(Module1.GetCharBuffer((ATL.CSimpleStringT*)((byte*)server + 24))));
		void* unknown;
		// The server object does not answer for item management, so this query fails.
		Assert.Equal(-2147467262, Module1.QueryServerInterface(server, Module1.IID_IOPCItemMgt, &unknown));
		Module1.DeleteServer(server, 1u);
	}

	[Fact]
	public void RequestDisconnectReachesOnlyAdvisedClients()
	{
		COPCServer* advised = Client.Connect();
		COPCServer* silent = Client.Connect();
		void* container;
		Assert.Equal(0, Module1.QueryServerInterface(advised, Module1.IID_IConnectionPointContainer, &container));
		CIOPCSvrConnectionPoint* connectionPoint = Client.Slot<CIOPCSvrConnectionPoint>(container, 2);
		IUnknown* sink = Client.CreateOpcClientSink();
		IUnknown* other = Client.CreateOpcClientSink();
		uint cookie;
		Assert.Equal(0, Module1.AdviseSvrConnection(connectionPoint, sink, &cookie));
		// Each connection point takes one sink, so a second advise is refused.
		Assert.Equal(-2147220991, Module1.AdviseSvrConnection(connectionPoint, other, &cookie));
		Module1.Release(sink);
		IUnknown* later = Client.CreateOpcClientSink();
		// RequestDisconnect sends one ShutdownRequest, and only to the advised sink. The released
		// sink still logs it, while the unadvised connection, the refused sink and the later sink
		// get nothing.
		Module1.RequestDisconnect();
		Assert.Equal("ShutdownRequest;The server is shutting down\n", Client.Log(sink));
		Assert.Equal("", Client.Log(other));
		Assert.Equal("", Client.Log(later));
		Module1.DeleteServer(advised, 1u);
		Module1.DeleteServer(silent, 1u);
	}
}
