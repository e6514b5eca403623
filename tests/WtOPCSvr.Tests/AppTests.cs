/*
 * Checks the server library's process-wide pieces directly: its revision, registering and revoking
 * the class factory, the server rate clamp, registry writing, wildcard matching, prime lookup and
 * the reentrant server lock. Most tests call Client.Start, which initializes only while
 * DLLIsInitialized is zero, so the tests share one running server. Fields are read at fixed int
 * offsets from TheApp and from the lock record.
 */
using System;
using System.IO;
using System.Threading;
using Xunit;

public unsafe class AppTests
{
	[Fact]
	public void RevisionIsTheLibrarysOwn()
	{
		Assert.Equal(2310, Module1.WTOPCsvrRevision());
	}

	[Fact]
	public void StartRegistersTheFactoryAndStopRevokesIt()
	{
		// Start, Stop and Start again shows that registration can be repeated, and it leaves the
		// server running for the tests that follow.
		Client.Start();
		Assert.True(Client.Factory() != null);
		Assert.Equal(1, Module1.DLLIsInitialized);
		Client.Stop();
		Assert.True(Client.Factory() == null);
		Client.Start();
		Assert.True(Client.Factory() != null);
	}

	[Fact]
	public void ResetServerRateClampsToTenMilliseconds()
	{
		Client.Start();
		Module1.ResetServerRate(3u);
		// The int at index 73 of TheApp holds the server rate: a request of 3 ms is stored as 10,
		// while 20 is kept unchanged.
		Assert.Equal(10, *((int*)Module1.TheApp + 73));
		Module1.ResetServerRate(20u);
		Assert.Equal(20, *((int*)Module1.TheApp + 73));
	}

	[Fact]
	public void UpdateRegistryWritesProgIdAndClassEntries()
	{
		string file = Path.GetTempFileName();
		// WINHOST_REGISTRY sends the host's registry writes to the temp file as one "key\=value"
		// line per entry, so the test reads back exactly five entries in order.
		Client.setenv("WINHOST_REGISTRY", file, 1);
		fixed (byte* clsid = Client.Clsid, name = "WtOPCSvr.Test\0"u8, descr = "Test server\0"u8, path = "/opt/server\0"u8)
		{
			// The strings are passed NUL-terminated because the native side reads them as C
			// strings.
			Assert.Equal(1, Module1.WTUpdateRegistry(clsid, (sbyte*)name, (sbyte*)descr, (sbyte*)path));
		}
		string key = "HKEY_CLASSES_ROOT\\CLSID\\{6E6170A0-1A2B-4C3D-8E9F-0A1B2C3D4E5F}";
		Assert.Equal(new[]
		{
			"HKEY_CLASSES_ROOT\\WtOPCSvr.Test\\=Test server",
			"HKEY_CLASSES_ROOT\\WtOPCSvr.Test\\CLSID\\={6E6170A0-1A2B-4C3D-8E9F-0A1B2C3D4E5F}",
			key + "\\=Test server",
			key + "\\ProgID\\=WtOPCSvr.Test",
			key + "\\LocalServer32\\=/opt/server"
		}, File.ReadAllLines(file));
		File.Delete(file);
	}

	/// <summary>
	/// Converts both strings to NUL-terminated ASCII. A caseSensitive of 0 makes letter comparisons
	/// ignore case, and any nonzero result counts as a match.
	/// </summary>
	private static bool Match(string text, string pattern, int caseSensitive)
	{
		fixed (byte* s = System.Text.Encoding.ASCII.GetBytes(text + "\0"), p = System.Text.Encoding.ASCII.GetBytes(pattern + "\0"))
		{
			return Module1.MatchWildcardPattern(Module1.TheApp, (sbyte*)s, (sbyte*)p, caseSensitive) != 0;
		}
	}

	[Fact]
	public void WildcardPatternsFollowTheirRules()
	{
		// * matches any run of characters, and ? matches exactly one, so "Pump" fails "Pump?". #
		// matches one digit, [..] matches a set or a range, and [!..] matches anything outside it.
		Assert.True(Match("Tank.Level", "Tank*", 1));
		Assert.True(Match("Tank.Level", "*Level", 1));
		Assert.False(Match("Tank.Level", "*Flow", 1));
		Assert.True(Match("Pump1", "Pump?", 1));
		Assert.False(Match("Pump", "Pump?", 1));
		Assert.True(Match("Pump7", "Pump#", 1));
		Assert.False(Match("PumpX", "Pump#", 1));
		Assert.True(Match("Pump2", "Pump[123]", 1));
		Assert.False(Match("Pump4", "Pump[123]", 1));
		Assert.True(Match("Pumpc", "Pump[a-d]", 1));
		Assert.False(Match("Pumpe", "Pump[a-d]", 1));
		Assert.True(Match("Pump4", "Pump[!123]", 1));
		Assert.False(Match("Pump2", "Pump[!123]", 1));
		Assert.False(Match("Pumpb", "Pump[!a-c]", 1));
		Assert.False(Match("tank.level", "TANK*", 1));
		Assert.True(Match("tank.level", "TANK*", 0));
		Assert.True(Match("pumpB", "PUMP[a-c]", 0));
		// A bracket left open at the end of the pattern never matches, whether it is plain,
		// negated, or holds the very character being tested.
		Assert.False(Match("Pump3", "Pump[12\0", 1));
		Assert.False(Match("Pump3", "Pump[!12\0", 1));
		Assert.False(Match("Pump3", "Pump[3\0", 1));
	}

	[Fact]
	public void NprimeGivesTheNextPrimeAtOrAbove()
	{
		// None of these inputs is prime: 12 steps up to 13, 100 to 101 and 118 to 127, the
		// smallest prime above each.
		Assert.Equal(101, Module1.nprime(100));
		Assert.Equal(13, Module1.nprime(12));
		Assert.Equal(127, Module1.nprime(118));
	}

	[Fact]
	public void ServerLockCountsAccessAndDepth()
	{
		// The raw allocations of 24, 4 and 12 bytes hold the critical section, the shared access
		// count and the lock record.
		_RTL_CRITICAL_SECTION* cs = (_RTL_CRITICAL_SECTION*)Module1.AllocateMemory(24u);
		int* accessCount = (int*)Module1.AllocateMemory(4u);
		CWTOPCsvrLock* serverLock = (CWTOPCsvrLock*)Module1.AllocateMemory(12u);
		Module1.InitializeCriticalSection(cs);
		Module1.InitServerLock(serverLock);
		// Acquiring twice on one thread nests. The access count and the depth in the lock's third
		// int both reach 2, and meanwhile another thread's TryEnterCriticalSection returns 0.
		Module1.AcquireServerLock(serverLock, cs, accessCount);
		Module1.AcquireServerLock(serverLock, cs, accessCount);
		Assert.Equal(2, *accessCount);
		Assert.Equal(2, *((int*)serverLock + 2));
		int tried = 1;
		Thread other = new Thread(() => tried = Module1.TryEnterCriticalSection(cs));
		other.Start();
		other.Join();
		Assert.Equal(0, tried);
		// Each release decrements the access count. The lock's first int keeps the critical
		// section address until the depth drops to zero, then it is cleared and
		// TryAcquireServerLock can take the lock again.
		Module1.ReleaseServerLock(serverLock);
		Assert.Equal(1, *accessCount);
		Assert.Equal((int)cs, *(int*)serverLock);
		Module1.ReleaseServerLock(serverLock);
		Assert.Equal(0, *accessCount);
		Assert.Equal(0, *(int*)serverLock);
		Assert.Equal(1, Module1.TryAcquireServerLock(serverLock, cs, accessCount));
		Module1.ReleaseServerLock(serverLock);
	}
}
