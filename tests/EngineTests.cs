/*
 * These tests drive WELVANOEngine through the shared WELVANOEngineProxy and assert on the console
 * lines that Lua.Lines captures while the Lua side writes them. The proxy is a process-wide
 * singleton, so each test first calls Enable or Disable to set the state it needs. Registrations
 * made while the proxy is disabled are expected to be replayed on Enable. Watched fields are
 * expected to be read again on a later engine call once their interval has passed.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using RENVIRA;
using UnityEngine;
using Xunit;

/// <summary>
/// WELVANOEngine → WELVANOEngineProxy → LuaManager → the script, read from the lines it writes.
/// </summary>
public class EngineTests
{
	/// <summary>
	/// Gives static and instance fields of float, int, bool, Vector3 and string type, so each type
	/// tag and the unsupported case can be checked.
	/// </summary>
	class Watched
	{
		public static int level = 1;
		public static string title = "x";
		public float speed = 1.5f;
		public bool running = true;
		public Vector3 position = new Vector3(1, 2, 3);
	}

	static WELVANOEngineProxy Proxy { get { return WELVANOEngineProxy.Instance; } }

	/// <summary>
	/// NoInlining keeps the only reference to the new Watched inside this frame, so it becomes
	/// unreachable once the method returns.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	static void RegisterShortLived(string instanceName, float updateInterval)
	{
		WELVANOEngine.Register(new Watched(), instanceName, "speed", updateInterval);
	}

	static void Collect()
	{
		// Waiting for finalizers as well lets the short-lived instance be reclaimed before the
		// next engine call.
		GC.Collect();
		GC.WaitForPendingFinalizers();
	}

	[Fact]
	public void RegistrationsWithoutBackendAreReplayedOnEnable()
	{
		Proxy.Disable();
		Watched w = new Watched();
		WELVANOEngine.Register(typeof(Watched), "level", 1000);
		WELVANOEngine.Register(w, "queued", "position", 1000);
		// The static field is named by the type's full name, with '+' for the nested class, and
		// int values carry tag 3.
		string[] lines = Lua.Lines(Proxy.Enable);
		Assert.Contains("value EngineTests+Watched.level 3 1", lines);
		Assert.Contains("vector queued.position 1 2 3", lines);
		// Keeps w reachable until after Enable, so its queued registration is not dropped as in
		// the next test.
		GC.KeepAlive(w);
	}

	[Fact]
	public void InstanceCollectedBeforeEnableIsDropped()
	{
		Proxy.Disable();
		RegisterShortLived("gone", 1000);
		Collect();
		Assert.DoesNotContain(Lua.Lines(Proxy.Enable), l => l.Contains("gone."));
	}

	[Fact]
	public void DisabledProxyForwardsNothingAndQueuesRegistrationsAgain()
	{
		Watched w = new Watched();
		// Enabling first gives a known disabled state whichever test ran before.
		Proxy.Enable();
		Proxy.Disable();
		Assert.Empty(Lua.Lines(() =>
		{
			WELVANOEngine.LogValue("off", 1);
			WELVANOEngine.Register(w, "later", "running", 1000);
		}));
		Assert.Contains("value later.running 2 True", Lua.Lines(Proxy.Enable));
		GC.KeepAlive(w);
	}

	[Fact]
	public void NestedSamplesAreWrittenInnermostFirst()
	{
		Proxy.Enable();
		string[] samples = Lua.Lines(() =>
		{
			WELVANOEngine.PushSample("outer");
			WELVANOEngine.PushSample("inner");
			Thread.Sleep(30);
			WELVANOEngine.PopSample();
			WELVANOEngine.PopSample();
			// This third pop has no matching push, and it must not add a third sample line.
			WELVANOEngine.PopSample();
		}).Where(l => l.StartsWith("sample ")).ToArray();
		Assert.Equal(2, samples.Length);
		Assert.StartsWith("sample inner ", samples[0]);
		Assert.StartsWith("sample outer ", samples[1]);
		// The third field is the duration in seconds, so the 30 ms sleep gives at least 0.03.
		Assert.True(double.Parse(samples[0].Split(' ')[2]) >= 0.03);
	}

	[Fact]
	public void ValuesAreWrittenWithTheTagOfTheirType()
	{
		Proxy.Enable();
		string[] lines = Lua.Lines(() =>
		{
			WELVANOEngine.LogValue("f", 2.5f);
			WELVANOEngine.LogValue("i", 7);
			WELVANOEngine.LogValue("b", true);
			WELVANOEngine.LogValue("v", new Vector3(1, -2, 0.5f));
			// A value with an empty name must write nothing.
			WELVANOEngine.LogValue("", 9);
		});
		Assert.Contains("value f 1 2.5", lines);
		Assert.Contains("value i 3 7", lines);
		Assert.Contains("value b 2 True", lines);
		Assert.Contains("vector v 1 -2 0.5", lines);
		Assert.DoesNotContain(lines, l => l.StartsWith("value  "));
	}

	[Fact]
	public void WatchedFieldIsReadAgainOnceItsIntervalHasPassed()
	{
		Proxy.Enable();
		Watched w = new Watched();
		Assert.Contains("value watched.speed 1 1.5", Lua.Lines(() => WELVANOEngine.Register(w, "watched", "speed", 0.2f)));
		w.speed = 4;
		Func<string[]> nextCall = () => Lua.Lines(() => WELVANOEngine.LogValue("tick", 0));
		// 0.2 s has not yet passed, so the changed value is not read yet; after the 250 ms sleep
		// it is.
		Assert.DoesNotContain("value watched.speed 1 4", nextCall());
		Thread.Sleep(250);
		Assert.Contains("value watched.speed 1 4", nextCall());
		GC.KeepAlive(w);
	}

	[Fact]
	public void CollectedInstanceIsDroppedFromTheWatch()
	{
		Proxy.Enable();
		RegisterShortLived("dropped", 0);
		Collect();
		Assert.DoesNotContain(Lua.Lines(() => WELVANOEngine.LogValue("tick", 0)), l => l.Contains("dropped."));
	}

	[Fact]
	public void MissingOrUnsupportedFieldSendsNothing()
	{
		Proxy.Enable();
		string[] lines = Lua.Lines(() =>
		{
			WELVANOEngine.Register(typeof(Watched), "missing", 0);
			// A string field is not a supported type, so it writes nothing, just like a missing
			// field.
			WELVANOEngine.Register(typeof(Watched), "title", 0);
		});
		Assert.DoesNotContain(lines, l => l.Contains("Watched.missing") || l.Contains("Watched.title"));
	}
}
