using System;
using System.Threading;
using RENVIRA;
using UnityEngine;

/// <summary>
/// Does the game's part: registers two fields, enables the Lua backend, makes each kind of call and,
/// given a path, runs that Lua file in the same Lua state. The output is what the Lua side prints.
/// </summary>
class Game
{
	public static int level = 1;
	Vector3 position = new Vector3(1, 2, 3);

	static void Main(string[] args)
	{
		Game player = new Game();
		// No backend yet: both registrations are queued and replayed by Enable.
		WELVANOEngine.Register(typeof(Game), "level", 0.05f);
		WELVANOEngine.Register(player, "player", "position", 0.05f);
		WELVANOEngineProxy.Instance.Enable();

		WELVANOEngine.PushSample("frame");
		WELVANOEngine.PushSample("update");
		WELVANOEngine.PopSample();
		WELVANOEngine.PopSample();
		WELVANOEngine.LogValue("fps", 59.5f);
		WELVANOEngine.LogValue("enemies", 12);
		WELVANOEngine.LogValue("paused", false);
		WELVANOEngine.LogValue("camera", new Vector3(0, 10, -5));

		level = 2;
		player.position.x = 4;
		Thread.Sleep(100);
		// The interval has passed, so this call reads both fields again.
		WELVANOEngine.LogValue("fps", 60f);

		if (args.Length > 0) LuaManager.Lua.DoFile(args[0]);
		WELVANOEngineProxy.Instance.Disable();
	}
}
