/*
 * Follows tag changes through to a subscribed client. Subscribe builds a group with client handle
 * 77, adds the items and advises a sink. The sink's log then shows each OnDataChange as
 * "OnDataChange;group handle;count;" followed by "item handle,value,quality" entries. Updates
 * arrive on the server timer, in batches, from an application clock when the rate is 0, or for one
 * client only, and Significant exercises the deadband check on its own.
 */
using System.Threading;
using Xunit;

public unsafe class DataChangeTests
{
	private static IUnknown* Subscribe(COPCServer* server, params string[] tags)
	{
		COPCGroup* group = Client.AddGroup(server, 77u);
		int* errors;
		Assert.Equal(0, Client.AddItems(group, &errors, tags));
		return Client.Advise(group);
	}

	[Fact]
	public void TagQualityReachesTheClientOnTheServerClock()
	{
		Client.Start();
		// The tag starts at quality 0, so moving it to 192 counts as a change.
		void* tag = Client.Tag("data.clock", 9, 0);
		COPCServer* server = Client.Connect();
		IUnknown* sink = Subscribe(server, "data.clock");
		// UpdateTagQuality returns 1 for a tag and 0 for anything else, as passing the server
		// pointer shows below.
		Assert.Equal(1, Module1.UpdateTagQuality(tag, 192, default));
		Assert.Equal("OnDataChange;77;1;1,9,192\n", Client.WaitForLog(sink, "\n"));
		// A slower 50 ms rate still delivers the change; 20 is restored afterwards for later
		// tests.
		Module1.ResetServerRate(50u);
		Module1.UpdateTagQuality(tag, 64, default);
		Assert.EndsWith("OnDataChange;77;1;1,9,64\n", Client.WaitForLog(sink, ",64\n"));
		Module1.ResetServerRate(20u);
		Assert.Equal(0, Module1.UpdateTagQuality((void*)server, 192, default));
		Module1.DeleteServer(server, 1u);
	}

	[Fact]
	public void RefreshAllClientsSendsEveryItemButRemovedTags()
	{
		Client.Tag("data.refresh1", 1);
		void* removed = Client.Tag("data.refresh2", 2);
		Client.Tag("data.refresh3", 3);
		COPCServer* server = Client.Connect();
		IUnknown* sink = Subscribe(server, "data.refresh1", "data.refresh2", "data.refresh3");
		// After Release the advised sink still logs refreshes, while a sink that was never advised
		// gets nothing.
		Module1.Release(sink);
		IUnknown* later = Client.CreateOpcClientSink();
		Module1.RefreshAllClients();
		Assert.Contains("OnDataChange;77;3;1,1,192;2,2,192;3,3,192\n", Client.Log(sink));
		Assert.Equal("", Client.Log(later));
		// The removed tag drops out of the next refresh, which reports a count of 2 with item
		// handles 1 and 3.
		Module1.RemoveTag(removed);
		Module1.RefreshAllClients();
		Assert.EndsWith("OnDataChange;77;2;1,1,192;3,3,192\n", Client.Log(sink));
		Module1.DeleteServer(server, 1u);
	}

	[Fact]
	public void BatchesGoOutAsOneCallback()
	{
		Client.Start();
		void* first = Client.Tag("data.batch1", 1, 0);
		void* second = Client.Tag("data.batch2", 2, 0);
		COPCServer* server = Client.Connect();
		IUnknown* sink = Subscribe(server, "data.batch1", "data.batch2");
		// Between StartUpdateTags and EndUpdateTags the changes are held back. The int at index
		// 152 of TheApp counts 2 pending, and both leave in a single callback.
		Module1.StartUpdateTags();
		Module1.UpdateTagQuality(first, 192, default);
		Module1.UpdateTagQuality(second, 192, default);
		Assert.Equal(2, *((int*)Module1.TheApp + 152));
		Module1.EndUpdateTags();
		Assert.Equal("OnDataChange;77;2;1,1,192;2,2,192\n", Client.WaitForLog(sink, "\n"));
		Module1.StartUpdateTags();
		Module1.UpdateTagQuality(first, 64, default);
		Module1.UpdateTagQuality(second, 64, default);
		// EndUpdateTagsLeaveCriticalSection also flushes the batch as one callback.
		Module1.EndUpdateTagsLeaveCriticalSection();
		Assert.EndsWith("\nOnDataChange;77;2;1,1,64;2,2,64\n", Client.WaitForLog(sink, ",64\n"));
		Module1.DeleteServer(server, 1u);
	}

	[Fact]
	public void ApplicationClockDrivesUpdatesWhenTheRateIsZero()
	{
		// Restarting with rate 0 leaves updates to the application. The finally block restores the
		// default rate so later tests run on the timer again.
		Client.Stop();
		Client.Start(0u);
		try
		{
			void* tag = Client.Tag("data.external", 5, 0);
			COPCServer* server = Client.Connect();
			IUnknown* sink = Subscribe(server, "data.external");
			// With rate 0 nothing is sent even after 200 ms. The log is complete as soon as
			// ExternalAppUpdateServers returns, so no polling is needed.
			Module1.UpdateTagQuality(tag, 192, default);
			Thread.Sleep(200);
			Assert.Equal("", Client.Log(sink));
			Module1.ExternalAppUpdateServers(100u);
			Assert.Equal("OnDataChange;77;1;1,5,192\n", Client.Log(sink));
			Module1.DeleteServer(server, 1u);
		}
		finally
		{
			Client.Stop();
			Client.Start();
		}
	}

	[Fact]
	public void DisabledCallbackSendsNothing()
	{
		Client.Start();
		void* tag = Client.Tag("data.disabled", 6, 0);
		COPCServer* server = Client.Connect();
		IUnknown* sink = Subscribe(server, "data.disabled");
		COPCGroup* group = (COPCGroup*)Module1.GetServerGroupAt(server, 0);
		void* asyncIo;
		Module1.QueryGroupInterface(group, Module1.IID_IOPCAsyncIO2, &asyncIo);
		// Turning async off for the group suppresses the callback even though the tag changed.
		Module1.SetAsyncEnabled((CIOPCASyncIO2*)asyncIo, 0);
		Module1.UpdateTagQuality(tag, 192, default);
		Thread.Sleep(200);
		Assert.Equal("", Client.Log(sink));
		Module1.DeleteServer(server, 1u);
	}

	[Fact]
	public void ClientItemUpdateReachesOnlyThatClient()
	{
		Client.Start();
		Client.Tag("data.client", 7, 0);
		COPCServer* first = Client.Connect();
		COPCServer* second = Client.Connect();
		IUnknown* firstSink = Subscribe(first, "data.client");
		IUnknown* secondSink = Subscribe(second, "data.client");
		// Items live in the CObArray at byte offset 328 of the group. The item's second int is the
		// handle that UpdateClientItem looks up, and an unknown handle such as 12345 produces no
		// callback.
		COPCItem* item = (COPCItem*)Module1.GetObjectAt((CObArray*)((byte*)Module1.GetServerGroupAt(first, 0) + 328), 0);
		tagVARIANT value = default;
		*(ushort*)&value = 3;
		*((int*)&value + 2) = 70;
		Module1.UpdateClientItem(first, (void*)*((int*)item + 1), value, 192, default);
		Module1.UpdateClientItem(first, (void*)12345, value, 192, default);
		Assert.Equal("OnDataChange;77;1;1,70,192\n", Client.WaitForLog(firstSink, "\n"));
		// The pause gives the timer time to reach the second client, whose log must stay empty.
		Thread.Sleep(100);
		Assert.Equal("", Client.Log(secondSink));
		Module1.DeleteServer(first, 1u);
		Module1.DeleteServer(second, 1u);
	}

	private static int Significant(ushort type, double last, double next, float groupDeadband, int useGroup, float itemDeadband)
	{
		// The 420 bytes stand for a group record; only the float deadband at byte offset 44 is
		// set.
		COPCGroup* group = (COPCGroup*)Module1.AllocateMemory(420u);
		*(float*)((byte*)group + 44) = groupDeadband;
		tagVARIANT before = default;
		tagVARIANT after = default;
		*(ushort*)&before = type;
		*(ushort*)&after = type;
		byte* lastValue = (byte*)&before + 8;
		byte* nextValue = (byte*)&after + 8;
		// Type 4 stores a float at byte offset 8 of the variant, type 5 a double, and any other
		// type an int.
		if (type == 4)
		{
			*(float*)lastValue = (float)last;
			*(float*)nextValue = (float)next;
		}
		else if (type == 5)
		{
			*(double*)lastValue = last;
			*(double*)nextValue = next;
		}
		else
		{
			*(int*)lastValue = (int)last;
			*(int*)nextValue = (int)next;
		}
		// The last two arguments, 100 and 0, set the range that the percentage deadband applies
		// to.
		return Module1.IsValueChangeSignificant(group, &before, &after, useGroup, itemDeadband, 100f, 0f);
	}

	[Fact]
	public void ValueChangesCountOnlyPastTheDeadband()
	{
		// With a range of 100 to 0 and a 5 percent deadband, a change must exceed 5. So 10 to 14
		// is not enough and 10 to 16 is, and 1.5 to 6.5, exactly 5, still is not.
		Assert.Equal(0, Significant(4, 10, 14, 5f, 1, 0f));
		Assert.Equal(1, Significant(4, 10, 16, 5f, 1, 0f));
		Assert.Equal(0, Significant(3, 10, 5, 5f, 1, 0f));
		Assert.Equal(1, Significant(3, 10, 4, 5f, 1, 0f));
		Assert.Equal(0, Significant(5, 1.5, 6.5, 5f, 1, 0f));
		Assert.Equal(1, Significant(5, 1.5, 6.6, 5f, 1, 0f));
		// useGroup 0 takes the item deadband instead: 1 percent lets a change of 4 through, and 5
		// percent holds it back even though the group's deadband is 0.
		Assert.Equal(1, Significant(4, 10, 14, 5f, 0, 1f));
		Assert.Equal(0, Significant(4, 10, 14, 0f, 0, 5f));
		// A zero deadband passes any change. Type 11 counts only an actual difference, and type 8
		// counts even an unchanged value under a 50 percent deadband.
		Assert.Equal(1, Significant(4, 10, 10.5, 0f, 1, 0f));
		Assert.Equal(0, Significant(11, -1, -1, 0f, 1, 0f));
		Assert.Equal(1, Significant(11, -1, 0, 0f, 1, 0f));
		Assert.Equal(1, Significant(8, 0, 0, 50f, 1, 0f));
	}
}
