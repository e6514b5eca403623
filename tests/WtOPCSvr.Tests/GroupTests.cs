/*
 * Checks group and item management on one server: how AddServerGroup revises rates and checks its
 * arguments, item lookup against the tag database, removing groups that still have references, the
 * rules for async enable, item attributes and the trace dump. Groups and items are reached through
 * raw offsets: items sit in the CObArray at byte offset 328 of a group, and the group handle is
 * the int at index 16.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

public unsafe class GroupTests
{
	[Fact]
	public void AddGroupRevisesTheRateAndRefusesABadDeadband()
	{
		COPCServer* server = Client.Connect();
		CIOPCServer* serverInterface = Client.Slot<CIOPCServer>(server, 1);
		uint handle;
		uint revised;
		void* unknown;
		float deadband = 5f;
		// A request for 1 ms is revised up to the server rate stored at index 73 of TheApp.
		Assert.Equal(0, Module1.AddServerGroup(serverInterface, Client.Wide("fast"), 1, 1u, 7u, null, &deadband, 2048u, &handle, &revised, Module1.IID_IOPCGroupStateMgt, (IUnknown**)&unknown));
		Assert.Equal((uint)*((int*)Module1.TheApp + 73), revised);
		// The int at index 3 of the new group holds the active flag, passed here as 1.
		Assert.Equal(1, *((int*)Client.Slot<COPCGroup>(unknown, 1) + 3));
		uint second;
		Assert.Equal(0, Module1.AddServerGroup(serverInterface, Client.Wide("slow"), 1, 5000u, 8u, null, null, 2048u, &second, &revised, Module1.IID_IUnknown, (IUnknown**)&unknown));
		// A rate above the server rate is kept as requested, and each new group handle is one more
		// than the last.
		Assert.Equal((5000u, handle + 1), (revised, second));
		deadband = 120f;
		// A 120 percent deadband is rejected, and so is asking for the server interface. Neither
		// call adds a group, so the count stays at two.
		Assert.Equal(-2147024809, Module1.AddServerGroup(serverInterface, Client.Wide("bad"), 1, 0u, 9u, null, &deadband, 2048u, &handle, &revised, Module1.IID_IUnknown, (IUnknown**)&unknown));
		Assert.Equal(-2147467262, Module1.AddServerGroup(serverInterface, Client.Wide("bad"), 1, 0u, 9u, null, null, 2048u, &handle, &revised, Module1.IID_IOPCServer, (IUnknown**)&unknown));
		Assert.Equal(2, Module1.GetServerGroupCount(server));
		Module1.DeleteServer(server, 1u);
	}

	[Fact]
	public void AddItemsFindsKnownTagsOnly()
	{
		Client.Tag("groups.a", 1);
		Client.Tag("groups.b", 2);
		void* suspended = Client.Tag("groups.suspended", 3);
		// A suspended tag is hidden from lookup, so adding it fails just like a missing name.
		Module1.SuspendTagUpdates(suspended, 1);
		COPCServer* server = Client.Connect();
		COPCGroup* group = Client.AddGroup(server, 1u);
		int* errors;
		// Each failed item gets the same error code in errors and the call returns 1; only the two
		// items that were found join the group.
		Assert.Equal(1, Client.AddItems(group, &errors, "groups.a", "groups.missing", "groups.b", "groups.suspended"));
		Assert.Equal(new[] { 0, -1073479673, 0, -1073479673 }, new[] { errors[0], errors[1], errors[2], errors[3] });
		Assert.Equal(2, Module1.GetObjectCount((CObArray*)((byte*)group + 328)));
		// Lookup is case-sensitive at first. After SetCaseSensitivity(0) "GROUPS.A" matches
		// "groups.a", and sensitivity is restored afterwards for other tests.
		Assert.Equal(1, Client.AddItems(group, &errors, "GROUPS.A"));
		Module1.SetCaseSensitivity(0);
		Assert.Equal(0, Client.AddItems(group, &errors, "GROUPS.A"));
		Module1.SetCaseSensitivity(1);
		Module1.DeleteServer(server, 1u);
	}

	[Fact]
	public void RemoveGroupWaitsForItsLastReferenceUnlessForced()
	{
		COPCServer* server = Client.Connect();
		CIOPCServer* serverInterface = Client.Slot<CIOPCServer>(server, 1);
		COPCGroup* held = Client.AddGroup(server, 1u);
		COPCGroup* forced = Client.AddGroup(server, 2u);
		Assert.Equal(-2147467259, Module1.RemoveGroupByHandle(serverInterface, 999u, 0));
		// Removing without force while the test still holds a reference returns a positive status,
		// yet the group already leaves the server's list. ReleaseGroup then drops the last
		// reference, to 0.
		Assert.Equal(262159, Module1.RemoveGroupByHandle(serverInterface, (uint)*((int*)held + 16), 0));
		Assert.Equal(1, Module1.GetServerGroupCount(server));
		Assert.Equal(0u, Module1.ReleaseGroup(held));
		// Forced removal returns 0 at once. Afterwards the array at byte offset 8 of the server
		// interface still holds one entry.
		Assert.Equal(0, Module1.RemoveGroupByHandle(serverInterface, (uint)*((int*)forced + 16), 1));
		Assert.Equal(0, Module1.GetServerGroupCount(server));
		Assert.Equal(1, Module1.GetObjectCount((CObArray*)((byte*)serverInterface + 8)));
		Module1.DeleteServer(server, 1u);
	}

	[Fact]
	public void EnableNeedsAnAdvisedCallback()
	{
		COPCServer* server = Client.Connect();
		COPCGroup* group = Client.AddGroup(server, 1u);
		void* asyncIo;
		Assert.Equal(0, Module1.QueryGroupInterface(group, Module1.IID_IOPCAsyncIO2, &asyncIo));
		int enabled;
		// Both enable calls fail while no callback is advised.
		Assert.Equal(-2147220992, Module1.SetAsyncEnabled((CIOPCASyncIO2*)asyncIo, 0));
		Assert.Equal(-2147220992, Module1.GetAsyncEnabled((CIOPCASyncIO2*)asyncIo, &enabled));
		IUnknown* sink = Client.Advise(group);
		uint cookie;
		// A group accepts only one advised sink, so this second advise is refused.
		Assert.Equal(-2147220991, Module1.AdviseGroupConnection(Client.Slot<CIOPCGroupConnectionPoint>(Client.Slot<CIOPCGroupConnectionContainer>(group, 95), 2), sink, &cookie));
		Assert.Equal(0, Module1.SetAsyncEnabled((CIOPCASyncIO2*)asyncIo, 0));
		Assert.Equal(0, Module1.GetAsyncEnabled((CIOPCASyncIO2*)asyncIo, &enabled));
		Assert.Equal(0, enabled);
		Module1.SetAsyncEnabled((CIOPCASyncIO2*)asyncIo, 1);
		Module1.GetAsyncEnabled((CIOPCASyncIO2*)asyncIo, &enabled);
		Assert.Equal(1, enabled);
		Module1.DeleteServer(server, 1u);
		// Deleting the server drops its references, so the test's Release is the last one and
		// returns 0.
		Assert.Equal(0u, Module1.Release(sink));
	}

	[Fact]
	public void ItemAttributesDescribeTheAddedItem()
	{
		Client.Tag("groups.attributes", 4);
		COPCServer* server = Client.Connect();
		COPCGroup* group = Client.AddGroup(server, 1u);
		int* errors;
		Client.AddItems(group, &errors, "groups.attributes");
		COPCItem* item = (COPCItem*)Module1.GetObjectAt((CObArray*)((byte*)group + 328), 0);
		// The 56 bytes hold the attributes record, which is read back as ints.
		int* attributes = (int*)Module1.AllocateMemory(56u);
		Assert.Equal(1, Module1.FillItemAttributes(item, (tagOPCITEMATTRIBUTES*)attributes, 1));
		Assert.Equal("path", new string((char*)attributes[0]));
		Assert.Equal("groups.attributes", new string((char*)attributes[1]));
		// Slots 0 and 1 point at the access path and item id strings. They are followed by 1, the
		// client handle 1, the item's own address, and 3, with a ushort 3 at byte offset 34.
		Assert.Equal((1, 1, (int)item, 3), (attributes[2], attributes[3], attributes[4], attributes[5]));
		Assert.Equal(3, *(ushort*)((byte*)attributes + 34));
		Module1.DeleteServer(server, 1u);
	}

	[Fact]
	public void TraceGroupInfoWritesEachGroup()
	{
		COPCServer* server = Client.Connect();
		Client.AddGroup(server, 1u);
		Client.AddGroup(server, 2u);
		StringWriter writer = new StringWriter();
		TextWriterTraceListener listener = new TextWriterTraceListener(writer);
		// The Trace listener captures the lines that TraceGroupInfo writes, one per group, each
		// with its handle, name, rate, active flag and item count.
		Trace.Listeners.Add(listener);
		Module1.TraceGroupInfo();
		Trace.Listeners.Remove(listener);
		listener.Flush();
		Assert.Contains($"Group 1 'group': update rate {*((int*)Module1.TheApp + 73)} ms, active 1, 0 items", writer.ToString());
		Assert.Contains("Group 2 'group'", writer.ToString());
		Module1.DeleteServer(server, 1u);
	}
}
