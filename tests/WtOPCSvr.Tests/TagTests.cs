/*
 * Exercises the tag database directly: creating int and double tags, reading back value, quality
 * and timestamp, removal, four-level alarms and the rate alarm that only Boolean tags take. Each
 * call returns 1 on success and 0 when the tag or an argument is refused.
 */
using Xunit;

public unsafe class TagTests
{
	[Fact]
	public void TagsOfTwoTypesReadBackWithValueQualityAndStamp()
	{
		void* level = Client.Tag("tags.level", 42, 192);
		tagVARIANT initial = default;
		*(ushort*)&initial = 5;
		*(double*)((byte*)&initial + 8) = 2.5;
		void* flow;
		fixed (byte* name = "tags.flow\0"u8)
		{
			// This tag is created with last argument 0, unlike those from Client.Tag, and its
			// quality 24 reads back unchanged.
			flow = Module1.CreateTag((sbyte*)name, initial, 24, 0);
		}
		tagVARIANT value;
		ushort quality;
		_FILETIME stamp;
		Assert.Equal(1, Module1.ReadTagWithTimeStamp(level, &value, &quality, &stamp));
		Assert.Equal(3, *(ushort*)&value);
		Assert.Equal(42, *((int*)&value + 2));
		Assert.Equal(192, quality);
		// The timestamp is checked only for being set, as a positive 64-bit value.
		Assert.True(*(long*)&stamp > 0);
		Assert.Equal(1, Module1.ReadTagWithTimeStamp(flow, &value, &quality, &stamp));
		Assert.Equal(5, *(ushort*)&value);
		Assert.Equal(2.5, *(double*)((byte*)&value + 8));
		Assert.Equal(24, quality);
		Assert.Equal(1, Module1.ReadTag(flow, &value));
	}

	[Fact]
	public void RemovedTagIsGoneAndTheOtherStays()
	{
		void* first = Client.Tag("tags.first", 1);
		void* second = Client.Tag("tags.second", 2);
		tagVARIANT value;
		// After removal the handle fails every call, including a second RemoveTag and
		// SuspendTagUpdates, while the other tag stays readable.
		Assert.Equal(1, Module1.RemoveTag(first));
		Assert.Equal(0, Module1.ReadTag(first, &value));
		Assert.Equal(0, Module1.RemoveTag(first));
		Assert.Equal(0, Module1.SuspendTagUpdates(first, 1));
		Assert.Equal(1, Module1.ReadTag(second, &value));
		Assert.Equal(2, *((int*)&value + 2));
	}

	[Fact]
	public void LevelAlarmsTakeLevelsOneToFour()
	{
		void* tag = Client.Tag("tags.alarmed", 5);
		float limit;
		uint severity;
		int enabled;
		// Alarm levels run from 1 to 4. A level that was never set reads back as zeros, and levels
		// 0 and 5 are refused.
		Assert.Equal(1, Module1.SetItemLevelAlarm(tag, 3, 80f, 500u, 1));
		Assert.Equal(1, Module1.GetItemLevelAlarm(tag, 3, &limit, &severity, &enabled));
		Assert.Equal((80f, 500u, 1), (limit, severity, enabled));
		Assert.Equal(1, Module1.GetItemLevelAlarm(tag, 4, &limit, &severity, &enabled));
		Assert.Equal((0f, 0u, 0), (limit, severity, enabled));
		Assert.Equal(0, Module1.SetItemLevelAlarm(tag, 0, 1f, 1u, 1));
		Assert.Equal(0, Module1.SetItemLevelAlarm(tag, 5, 1f, 1u, 1));
		Assert.Equal(0, Module1.GetItemLevelAlarm(tag, 5, &limit, &severity, &enabled));
	}

	[Fact]
	public void BooleanAlarmOnlyOnBooleanTags()
	{
		void* number = Client.Tag("tags.number", 1);
		// SetTagRateAlarm refuses a tag holding an int and accepts one of type 11, and
		// GetTagRateAlarm returns the severity and enable flag it stored.
		Assert.Equal(0, Module1.SetTagRateAlarm((CProcessTag*)number, 100u, 1));
		tagVARIANT flag = default;
		*(ushort*)&flag = 11;
		void* boolean;
		fixed (byte* name = "tags.boolean\0"u8)
		{
			boolean = Module1.CreateTag((sbyte*)name, flag, 192, 1);
		}
		uint severity;
		int enabled;
		Assert.Equal(1, Module1.SetTagRateAlarm((CProcessTag*)boolean, 100u, 1));
		Assert.Equal(1, Module1.GetTagRateAlarm((CProcessTag*)boolean, &severity, &enabled));
		Assert.Equal((100u, 1), (severity, enabled));
	}
}
