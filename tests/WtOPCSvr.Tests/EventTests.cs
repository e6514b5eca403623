/*
 * Exercises alarm and event messages. Subscribe asks the server's event interface for a
 * subscription, advises a sink on its connection point and reports the subscription's server
 * handle. Message fills an event record, which the sink logs as "OnEvent;client handle;count;two
 * flags;source,text,severity". UserAEMessageEx goes to every active subscription and
 * UserAEMessageEx2 to one subscription by handle.
 */
using Xunit;

public unsafe class EventTests
{
	private static IUnknown* Subscribe(COPCServer* server, int active, uint clientHandle, uint* serverHandle)
	{
		void* eventServer;
		Assert.Equal(0, Module1.QueryServerInterface(server, Module1.IID_IOPCEventServer, &eventServer));
		void* container;
		uint bufferTime;
		uint maxSize;
		Assert.Equal(0, Module1.CreateEventSubscription((CIOPCEventServer*)eventServer, active, 0u, 0u, clientHandle, Module1.IID_IConnectionPointContainer, (IUnknown**)&container, &bufferTime, &maxSize));
		IUnknown* sink = Client.CreateOpcClientSink();
		uint cookie;
		CIOPCEventConnectionPoint* connectionPoint = Module1.GetEventConnectionPoint((CIOPCEventConnectionContainer*)container);
		Assert.Equal(0, Module1.AdviseEventConnection(connectionPoint, sink, &cookie));
		// A second advise on the same point is refused, which keeps one sink per subscription.
		Assert.Equal(-2147220991, Module1.AdviseEventConnection(connectionPoint, sink, &cookie));
		*serverHandle = (uint)*((int*)Client.Slot<COPCEventSubscription>(container, 1) + 4);
		return sink;
	}

	private static __MIDL___MIDL_itf_opc_ae_0209_0004 Message(string source, string text, uint severity)
	{
		__MIDL___MIDL_itf_opc_ae_0209_0004 message = default;
		// The record is written as ints: index 1 holds the source string, 4 the message text and 7
		// the severity, and everything else stays zero.
		int* fields = (int*)&message;
		fields[1] = (int)Client.Wide(source);
		fields[4] = (int)Client.Wide(text);
		fields[7] = (int)severity;
		return message;
	}

	[Fact]
	public void MessagesReachActiveSubscriptionsOnly()
	{
		COPCServer* server = Client.Connect();
		uint handle;
		IUnknown* active = Subscribe(server, 1, 11u, &handle);
		IUnknown* inactive = Subscribe(server, 0, 12u, &handle);
		Module1.Release(active);
		IUnknown* later = Client.CreateOpcClientSink();
		// Logs are read right after the call without waiting. The inactive subscription and the
		// unadvised sink stay empty.
		Assert.Equal(1, Module1.UserAEMessageEx(Message("Tank1", "Level high", 700u)));
		Assert.Equal("OnEvent;11;1;0,0;Tank1,Level high,700\n", Client.Log(active));
		Assert.Equal("", Client.Log(inactive));
		Assert.Equal("", Client.Log(later));
		Module1.DeleteServer(server, 1u);
	}

	[Fact]
	public void MessageToOneSubscriptionCarriesTheRefreshFlags()
	{
		COPCServer* firstServer = Client.Connect();
		COPCServer* secondServer = Client.Connect();
		uint first;
		uint second;
		IUnknown* firstSink = Subscribe(firstServer, 1, 21u, &first);
		IUnknown* secondSink = Subscribe(secondServer, 1, 22u, &second);
		// The two trailing 1s appear as "1,1" where the broadcast shows "0,0", and only the
		// subscription with that handle receives the message.
		Assert.Equal(1, Module1.UserAEMessageEx2(second, Message("Pump2", "Stopped", 300u), 1, 1));
		Assert.Equal("", Client.Log(firstSink));
		Assert.Equal("OnEvent;22;1;1,1;Pump2,Stopped,300\n", Client.Log(secondSink));
		Module1.DeleteServer(firstServer, 1u);
		Module1.DeleteServer(secondServer, 1u);
	}

	[Fact]
	public void SubscriptionRefusesAnUnknownInterface()
	{
		COPCServer* server = Client.Connect();
		void* eventServer;
		Module1.QueryServerInterface(server, Module1.IID_IOPCEventServer, &eventServer);
		IUnknown* result;
		uint bufferTime;
		uint maxSize;
		// The refusal leaves result null and adds no subscription to the array at byte offset 168
		// of the server.
		Assert.Equal(-2147467262, Module1.CreateEventSubscription((CIOPCEventServer*)eventServer, 1, 0u, 0u, 1u, Module1.IID_IOPCServer, &result, &bufferTime, &maxSize));
		Assert.True(result == null);
		Assert.Equal(0, Module1.GetObjectCount((CObArray*)((byte*)server + 168)));
		Module1.DeleteServer(server, 1u);
	}
}
