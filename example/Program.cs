// The start: the host's part of the engine stand-in. It builds the scene's objects in code, then reads lines of
// "KEYS STEPS" from standard input, holds those keys for that many physics steps and prints what a screen would show.
using System;
using System.Linq;
using UnityEngine;

public static class Scene
{
	/// <summary>
	/// Names whose state the "active:" line reports, in print order; a name is printed only while
	/// its object is active in the hierarchy, so an inactive parent hides it too.
	/// </summary>
	static readonly string[] shown = { "Stage1", "T1", "T2", "Exit1", "Stage2", "T3", "Exit2", "Stage3", "Exit3" };

	/// <summary>
	/// Searches every object ever made, active or not, and returns the first with that exact name,
	/// or null; GameObject.Find would skip inactive objects, which Show and the tests still need to
	/// reach.
	/// </summary>
	public static GameObject Obj(string name) { return GameObject.all.Find(g => g.name == name); }

	static GameObject Make(string name, GameObject parent, float x, float y, bool active = true)
	{
		var g = new GameObject(name);
		if (parent) g.transform.parent = parent.transform;
		g.transform.localPosition = new Vector3(x, y, 0);
		g.SetActive(active);
		return g;
	}

	static AudioClip Clip(string name) { return new AudioClip { name = name }; }

	/// <summary>
	/// Every zone gets an AudioSource with a clip named after it and a trigger collider of radius
	/// 0.5; with the players' radius of 0.5, Engine.Step counts a player as inside once the two
	/// centres are at most 1 unit apart.
	/// </summary>
	static T Zone<T>(string name, GameObject parent, float x, float y, bool active = true) where T : MonoBehaviour, new()
	{
		var g = Make(name, parent, x, y, active);
		g.AddComponent<AudioSource>().clip = Clip(name + "Snd");
		var c = g.AddComponent<Collider2D>();
		c.isTrigger = true;
		c.radius = 0.5f;
		return g.AddComponent<T>();
	}

	static GameObject Exit(string name, GameObject stage, float x, float y, bool active, int mode, GameObject[] enable, GameObject[] disable)
	{
		var e = Zone<exitCtrl>(name, stage, x, y, active);
		e.stageSetupMode = mode;
		e.enterSnd = Clip("enterSnd");
		e.stageToEnable = enable;
		e.stageToDisable = disable;
		return e.gameObject;
	}

	public static void Build()
	{
		// World2 sits 100 units right of World1, so playerWrapper2 starts at position (100, 0),
		// and T2, at local x 103 under the root-level Stage1, lies in World2's space.
		var worlds = new[] { Make("World1", null, 0, 0), Make("World2", null, 100, 0) };
		var players = new GameObject[2];
		for (var i = 0; i < 2; i++)
		{
			var p = players[i] = Make("playerWrapper" + (i + 1), worlds[i], 0, 0);
			p.AddComponent<AudioSource>();
			p.AddComponent<Rigidbody2D>();
			p.AddComponent<Collider2D>().radius = 0.5f;
			var c = p.AddComponent<playerCtrl>();
			c.spr = Make("spr", p, 0, 0);
			c.spr.AddComponent<SpriteRenderer>();
			c.eff = Make("eff", p, 0, 0);
			c.trailDuration = 5;
			c.moveSnd = Clip("moveSnd");
			c.tunnelSnd = Clip("tunnelSnd");
			c.worldObjs = worlds;
			c.playerObjs = players;
			// One trail object per world for each player, such as trail1World1 and trail1World2;
			// ToArray runs the Select at once, so the names take this pass's i.
			c.loopObjects = worlds.Select(w => Make("trail" + (i + 1) + w.name, null, 0, 0)).ToArray();
			foreach (var l in c.loopObjects) l.AddComponent<LineRenderer>();
			c.hasControl = i == 0;
		}
		var loops = Make("loops", null, 0, 0);
		loops.AddComponent<AudioSource>();
		var switcher = loops.AddComponent<SwitchWorld>();
		switcher.players = players;
		switcher.moveSnd = Clip("moveSnd");

		GameObject stage1 = Make("Stage1", null, 0, 0), stage2 = Make("Stage2", null, 0, 0), stage3 = Make("Stage3", null, 0, 0);
		var group = Make("Group1", stage1, 0, 0).AddComponent<triggerWrapper>();
		var t1 = Zone<triggerCtrl>("T1", group.gameObject, 3, 0);
		var t2 = Zone<triggerCtrl>("T2", group.gameObject, 103, 0, false);
		t1.type = 1;
		t2.type = 2;
		t1.pairingTrigger = t2.gameObject;
		group.exit = Exit("Exit1", stage1, 0, 3, false, 1, new[] { stage2 }, new[] { stage1 });
		(group.exit.GetComponent(typeof(exitCtrl)) as exitCtrl).once = true;

		stage2.AddComponent<StageSetupS3>().p1 = players[0];
		Make("StartPnt", stage2, 0, -3);
		var fin = Make("Final", stage2, 0, 0).AddComponent<final>();
		Zone<triggerCtrl>("T3", fin.gameObject, 0, -6);
		fin.exit = Exit("Exit2", stage2, 0, -9, false, 2, new[] { stage3 }, new[] { stage2 });
		Exit("Exit3", stage3, 3, -9, true, 3, new GameObject[0], new GameObject[0]);
		// Turning off Stage2 and Stage3 keeps all their children out of Engine.Step, which only
		// runs scripts whose objects are active in the hierarchy.
		stage2.SetActive(false);
		stage3.SetActive(false);

		Zone<loopCtrl>("LoopZone", null, -3, 0);
		var fps = Make("FPS", null, 0, 0);
		fps.AddComponent<GUIText>();
		fps.AddComponent<FPSCounter>();
	}

	public static void Run(string keys, int steps)
	{
		// Keys are replaced, not added to: "-" holds nothing and "d+leftshift" holds both names,
		// compared as Input's lowercased names; every step of this run sees the same held set.
		Input.held.Clear();
		if (keys != "-") Input.held.UnionWith(keys.Split('+'));
		// Zero steps runs nothing, so Show just prints the current state again.
		for (var i = 0; i < steps; i++) Engine.Step();
	}

	static void Show()
	{
		Console.WriteLine("time " + Time.time.ToString("F2"));
		foreach (var p in new[] { Obj("playerWrapper1"), Obj("playerWrapper2") })
		{
			var c = p.GetComponent(typeof(playerCtrl)) as playerCtrl;
			var sprite = c.spr.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer;
			Console.WriteLine(p.name + " in " + p.transform.parent.gameObject.name + " at " + p.transform.localPosition + " " + c.state
				+ " control " + c.hasControl + " symmetric " + c.symmetricMode + " gravity " + c.gravityMode + " scale " + c.rigidbody2D.gravityScale
				+ " trail " + c.trailPnts.Count + " alpha " + sprite.color.a);
			foreach (var l in c.loopObjects)
			{
				var points = (l.GetComponent(typeof(LineRenderer)) as LineRenderer).points;
				Console.WriteLine("  " + l.name + " " + points.Length + (points.Length > 0 ? " last " + points.Last() : ""));
			}
		}
		Console.WriteLine("active: " + string.Join(" ", shown.Where(n => Obj(n).activeInHierarchy)));
		Console.WriteLine("fps: " + (Obj("FPS").GetComponent(typeof(GUIText)) as GUIText).text);
	}

	public static void Main()
	{
		Build();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			var parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			int steps;
			// A line needs exactly two words, the second a whole number of at least 0: "d 25"
			// runs, while "d", "d x" or "d -1" is reported and skipped without stepping.
			if (parts.Length != 2 || !int.TryParse(parts[1], out steps) || steps < 0)
			{
				Console.WriteLine("skipped, not KEYS STEPS: " + line);
				continue;
			}
			Run(parts[0], steps);
			Show();
		}
	}
}
