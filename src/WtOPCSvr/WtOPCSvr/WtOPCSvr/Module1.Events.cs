internal partial class Module1
{
	/// <summary>
	/// Compared with riid in CreateEventSubscription to hand back the management interface.
	/// </summary>
	internal static unsafe _GUID* IID_IOPCEventSubscriptionMgt = CreateGuid("65168855-5783-11D1-84A0-00608CB8A7E9");

	/// <summary>
	/// Builds a subscription for the server: its management object at int 5 and a connection
	/// container at int 8 whose int 2 holds the connection point. Only the management and
	/// connection-point-container interfaces are served; any other riid deletes the subscription,
	/// nulls *ppUnk and returns a failure HRESULT. The requested buffer time and size are echoed
	/// back unchanged.
	/// </summary>
	internal static unsafe int CreateEventSubscription(CIOPCEventServer* self, int bActive, uint dwBufferTime, uint dwMaxSize, uint hClientSubscription, _GUID* riid, IUnknown** ppUnk, uint* pdwRevisedBufferTime, uint* pdwRevisedMaxSize)
	{
		COPCServer* server = (COPCServer*)(*((int*)self + 1));
		CWTOPCsvrApp* app = GetEventServerApp(self);
		COPCEventSubscription* subscription = (COPCEventSubscription*)CreateInterfaceObject(server, 36u);
		*((int*)subscription + 2) = bActive;
		*((int*)subscription + 3) = (int)hClientSubscription;
		*((int*)subscription + 6) = (int)dwBufferTime;
		*((int*)subscription + 7) = (int)dwMaxSize;
		*((int*)subscription + 5) = (int)CreateInterfaceObject(subscription, 8u);
		CIOPCEventConnectionContainer* container = (CIOPCEventConnectionContainer*)CreateInterfaceObject(subscription, 12u);
		*((int*)container + 2) = (int)CreateInterfaceObject(subscription, 12u);
		*((int*)subscription + 8) = (int)container;
		if (IsEqualGUID(riid, IID_IOPCEventSubscriptionMgt) != 0)
		{
			*ppUnk = (IUnknown*)(*((int*)subscription + 5));
		}
		else if (IsEqualGUID(riid, IID_IConnectionPointContainer) != 0)
		{
			*ppUnk = (IUnknown*)container;
		}
		else
		{
			DeleteEventSubscription(subscription, 1u);
			*ppUnk = null;
			return -2147467262;
		}
		// The app counter at int 71 is bumped under the app lock, so each subscription gets its
		// own handle, starting at 1, before it joins the server's list.
		EnterCriticalSection((_RTL_CRITICAL_SECTION*)((nint)app + 248));
		*((int*)app + 71) = *((int*)app + 71) + 1;
		*((int*)subscription + 4) = *((int*)app + 71);
		AddServerSubscription(server, subscription);
		LeaveCriticalSection((_RTL_CRITICAL_SECTION*)((nint)app + 248));
		*pdwRevisedBufferTime = dwBufferTime;
		*pdwRevisedMaxSize = dwMaxSize;
		return 0;
	}

	/// <summary>
	/// Accepts one sink: while one is held, another advise fails. The sink is AddRef'd here and
	/// released in DestroyEventConnectionPoint; the cookie is always 1.
	/// </summary>
	internal static unsafe int AdviseEventConnection(CIOPCEventConnectionPoint* self, IUnknown* pUnkSink, uint* pdwCookie)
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
	/// Copies the 72-byte event behind a 4-byte header and, under the app lock, delivers it to the
	/// subscriptions each server keeps at offset 168. A nonzero hEventSubscription picks only the
	/// subscription with that handle, active or not; zero picks every active one. Plain events go
	/// through FireEventNotification and refresh events straight to the sink. The copy is freed on
	/// return, so callees must not keep it.
	/// </summary>
	internal static unsafe void SendAeMessage(CWTOPCsvrApp* self, uint hEventSubscription, __MIDL___MIDL_itf_opc_ae_0209_0004 Msg, int bRefresh, int bLastRefresh)
	{
		COPCEventNotification* notification = (COPCEventNotification*)AllocateMemory(76u);
		System.Buffer.MemoryCopy(&Msg, (byte*)notification + 4, 72, 72);
		EnterCriticalSection((_RTL_CRITICAL_SECTION*)((nint)self + 248));
		CObArray* servers = (CObArray*)((nint)self + 644);
		for (int index = 0; index < GetObjectCount(servers); index++)
		{
			CObArray* subscriptions = (CObArray*)((nint)GetObjectAt(servers, index) + 168);
			for (int subscriptionIndex = 0; subscriptionIndex < GetObjectCount(subscriptions); subscriptionIndex++)
			{
				COPCEventSubscription* subscription = (COPCEventSubscription*)GetObjectAt(subscriptions, subscriptionIndex);
				if ((hEventSubscription != 0) ? (*((int*)subscription + 4) != (int)hEventSubscription) : (*((int*)subscription + 2) == 0))
				{
					continue;
				}
				if (bRefresh == 0 && bLastRefresh == 0)
				{
					FireEventNotification(subscription, notification);
				}
				else
				{
					SendEventToClients(GetEventConnectionPoint((CIOPCEventConnectionContainer*)(*((int*)subscription + 8))), notification, bRefresh, bLastRefresh);
				}
			}
		}
		LeaveCriticalSection((_RTL_CRITICAL_SECTION*)((nint)self + 248));
		delete(notification);
	}

	internal static unsafe void SendEventToClients(CIOPCEventConnectionPoint* self, COPCEventNotification* pEventMsg, int bRefresh, int bLastRefresh)
	{
		// Does nothing without an advised sink; otherwise it passes the subscription's client
		// handle and a count of one event.
		IUnknown* sink = (IUnknown*)(*((int*)self + 2));
		if (sink != null)
		{
			COPCEventSubscription* subscription = (COPCEventSubscription*)(*((int*)self + 1));
			OnEvent(sink, (uint)(*((int*)subscription + 3)), bRefresh, bLastRefresh, 1u, (__MIDL___MIDL_itf_opc_ae_0209_0004*)((nint)pEventMsg + 4));
		}
	}

	/// <summary>
	/// Teardown chain: the subscription deletes its management object and container, the container
	/// deletes its connection point, and the point releases its sink.
	/// </summary>
	internal static unsafe void DestroyEventSubscription(COPCEventSubscription* self)
	{
		DeleteEventSubscriptionMgt((CIOPCEventSubscriptionMgt*)(*((int*)self + 5)), 1u);
		DeleteEventConnectionContainer((CIOPCEventConnectionContainer*)(*((int*)self + 8)), 1u);
	}

	internal static unsafe void DestroyEventSubscriptionMgt(CIOPCEventSubscriptionMgt* self)
	{
	}

	internal static unsafe void DestroyEventConnectionContainer(CIOPCEventConnectionContainer* self)
	{
		DeleteEventConnectionPoint((CIOPCEventConnectionPoint*)(*((int*)self + 2)), 1u);
	}

	internal static unsafe void DestroyEventConnectionPoint(CIOPCEventConnectionPoint* self)
	{
		if (*((int*)self + 2) != 0)
		{
			Release((IUnknown*)(*((int*)self + 2)));
		}
	}

	internal static unsafe void DestroyEventConnectionPtEnumerator(CIOPCEventConnectionPtEnumerator* self)
	{
	}

	internal static unsafe void DestroyAeCallback(CWtAExCallback* self)
	{
	}
}
