/*
 * Runs the example scene through xUnit facts. Each test rebuilds the scene with Engine.Reset and
 * Scene.Build, drives it with Scene.Run key strings or by setting fields and positions directly,
 * and then checks players, triggers, exits and counters. Helpers look objects up by name through
 * Scene.Obj, so inactive objects can be reached and switched on. The object list, input, time and
 * engine state are all static, so the tests rely on the reset in the constructor and on parallel
 * runs being turned off.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
	/// <summary>
	/// xUnit builds a new instance for each fact, so every test starts from a fresh scene at time
	/// 0.
	/// </summary>
	public JobTests() { Engine.Reset(); Scene.Build(); }

	static GameObject Obj(string name) { return Scene.Obj(name); }
	static playerCtrl P(int i) { return Obj("playerWrapper" + i).GetComponent(typeof(playerCtrl)) as playerCtrl; }
	static T Get<T>(string name) where T : Component { return Obj(name).GetComponent(typeof(T)) as T; }

	[Fact]
	public void MoveTurnsIdleIntoMoveAndStepsByDirection()
	{
		var p1 = P(1);
		Scene.Run("d", 1);
		Assert.Equal(playerState.MOVE, p1.state);
		Assert.True(p1.audio.isPlaying);
		Assert.Equal(0.2f, p1.audio.volume);
		Assert.Equal(p1.moveSnd, p1.audio.clip);
		Scene.Run("rightarrow", 1);
		Assert.Equal(0.1f, p1.transform.localPosition.x, 4);
		Scene.Run("-", 1);
		Assert.Equal(playerState.IDLE, p1.state);
		Assert.False(p1.audio.isPlaying);
		p1.symmetricMode = true;
		Scene.Run("w", 2);
		Assert.Equal(-0.1f, p1.transform.localPosition.y, 4);
		Assert.Equal(new Vector3(0, 0, 0), P(2).transform.localPosition);
	}

	[Fact]
	public void TrailIsDrawnInEveryWorldAndAgesOut()
	{
		Scene.Run("d", 4);
		var lines = P(1).loopObjects.Select(l => l.GetComponent(typeof(LineRenderer)) as LineRenderer).ToArray();
		Assert.Equal(3, lines[0].points.Length);
		Assert.Equal(0.3f, lines[0].points[2].x, 4);
		Assert.Equal(100.3f, lines[1].points[2].x, 4);
		// 260 more steps of 0.02 s add 5.2 s, past the trailDuration of 5 that Scene.Build gives
		// each player.
		Scene.Run("-", 260);
		Assert.Empty(lines[0].points);
		Assert.Empty(lines[1].points);
	}

	[Fact]
	public void CrossingAnotherTrailTunnelsIntoItsWorld()
	{
		Scene.Run("d", 21);
		Scene.Run("-", 80);
		Scene.Run("leftshift", 1);
		Scene.Run("s", 11);
		Scene.Run("d", 5);
		var p2 = P(2);
		Scene.Run("w", 12);
		Assert.Equal(playerState.TUNNEL, p2.state);
		Assert.True(p2.audio.isPlaying && p2.audio.clip == p2.tunnelSnd);
		Assert.Equal(Obj("World1").transform, p2.transform.parent);
		Scene.Run("w", 20);
		Assert.Equal(playerState.MOVE, p2.state);
		Assert.True(p2.trailPnts.Count > 30);
		Assert.Equal(0.5f, (p2.spr.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).color.a);
	}

	[Fact]
	public void ShiftHandsControlRoundRobin()
	{
		// Two steps of held leftshift count as one press: GetKeyDown compares against Input.last,
		// the keys held on the step before, so only the first step sees the key go down.
		Scene.Run("leftshift", 2);
		Scene.Run("-", 1);
		Assert.False(P(1).hasControl);
		Assert.True(P(2).hasControl);
		Assert.False(P(1).eff.activeSelf);
		Assert.True(P(2).eff.activeSelf);
		// With two players, the next press, here from the right shift, brings control back to
		// player 1.
		Scene.Run("rightshift", 1);
		Assert.True(P(1).hasControl);
		Assert.False(P(2).hasControl);
	}

	[Fact]
	public void TriggerShowsItsPairAndHidesItself()
	{
		Scene.Run("d", 25);
		Assert.True(Obj("T2").activeSelf);
		Assert.True(Obj("T1").activeSelf && Obj("T1").audio.isPlaying);
		Scene.Run("-", 62);
		Assert.False(Obj("T1").activeSelf);
	}

	[Fact]
	public void GroupShowsItsExitOnceEveryTriggerIsDone()
	{
		Scene.Run("d", 25);
		Scene.Run("-", 62);
		Assert.False(Obj("Exit1").activeSelf);
		Scene.Run("leftshift", 1);
		Scene.Run("d", 25);
		Scene.Run("-", 62);
		Assert.False(Obj("T2").activeSelf);
		Assert.True(Obj("Exit1").activeSelf);
	}

	[Fact]
	public void FinalShowsItsExitOnlyWhileEveryTriggerIsInactive()
	{
		Obj("Stage1").SetActive(false);
		Obj("Stage2").SetActive(true);
		Scene.Run("s", 25);
		Assert.False(Obj("Exit2").activeSelf);
		Scene.Run("-", 62);
		Assert.True(Obj("Exit2").activeSelf);
		Obj("T3").SetActive(true);
		Scene.Run("-", 1);
		Assert.False(Obj("Exit2").activeSelf);
	}

	[Fact]
	public void ExitSwitchesStageAndSetsUpMirroredMode()
	{
		Obj("Exit1").SetActive(true);
		Scene.Run("w", 25);
		Scene.Run("-", 62);
		Assert.True(Obj("Stage2").activeSelf);
		Assert.False(Obj("Stage1").activeSelf);
		Assert.True(P(1).hasControl);
		Assert.True(P(2).hasControl && P(2).symmetricMode);
		Assert.Equal(new Vector3(0, 0, 0), P(2).transform.localPosition);
		Assert.False(Get<SwitchWorld>("loops").canSwitch);
		Assert.Empty(P(1).trailPnts);
	}

	[Fact]
	public void StartPointPlacesPlayerOneWhenItsStageStarts()
	{
		Obj("Stage2").SetActive(true);
		Scene.Run("-", 1);
		Assert.Equal(Obj("StartPnt").transform.position, P(1).transform.position);
	}

	[Fact]
	public void FrameCounterShowsMeanRateAndTargetResolution()
	{
		Scene.Run("-", 30);
		Assert.Equal(60, Application.targetFrameRate);
		// Each step adds 0.02 s, so 30 steps give a mean of 50.00 per second; 1024 768 is
		// GameGlobal.targetRes.
		Assert.Equal("50.00 1024 768", Get<GUIText>("FPS").text);
	}

	[Fact]
	public void LoopZoneLogsEveryStepWhileAColliderStays()
	{
		var log = new StringWriter();
		// Console output is captured because print and Debug.Log here write to Console; three idle
		// steps must add exactly three Trigger!! lines.
		System.Console.SetOut(log);
		Scene.Run("a", 30);
		var before = Regex.Matches(log.ToString(), "Trigger!!").Count;
		Scene.Run("-", 3);
		Assert.True(before > 0);
		Assert.Equal(before + 3, Regex.Matches(log.ToString(), "Trigger!!").Count);
	}

	[Fact]
	public void StartSequenceRunsTheStateHandlerOnceMoreEachStep()
	{
		var p1 = P(1);
		p1.StartCoroutine(p1.startSequence());
		Scene.Run("d", 2);
		Assert.Equal(0.3f, p1.transform.localPosition.x, 4);
	}

	[Fact]
	public void LineIntersectRules()
	{
		// A bare playerCtrl with no GameObject suffices, since lineIntersect needs no scene. The
		// cases are a proper cross, a shared endpoint counted as crossing, parallel segments,
		// collinear overlapping segments (false) and disjoint segments.
		var c = new playerCtrl();
		Assert.True(c.lineIntersect(new Vector2(0, 0), new Vector2(2, 0), new Vector2(1, -1), new Vector2(1, 1)));
		Assert.True(c.lineIntersect(new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 0), new Vector2(1, 1)));
		Assert.False(c.lineIntersect(new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1)));
		Assert.False(c.lineIntersect(new Vector2(0, 0), new Vector2(2, 0), new Vector2(1, 0), new Vector2(3, 0)));
		Assert.False(c.lineIntersect(new Vector2(0, 0), new Vector2(1, 0), new Vector2(2, -1), new Vector2(2, 1)));
	}

	[Fact]
	public void TriggerIgnoresThePlayerOfTheOtherType()
	{
		Obj("T2").SetActive(true);
		// Player 1 is put at T2's position, x 103; T2 is type 2, and the test expects it to stay
		// up and Exit1 to stay hidden.
		P(1).transform.localPosition = new Vector3(103, 0, 0);
		Scene.Run("-", 62);
		Assert.True(Obj("T2").activeSelf);
		Assert.False(Obj("Exit1").activeSelf);
	}

	/// <summary>
	/// One step far from the exit drops any earlier contact from the engine's touching set, so
	/// placing player 1 on Exit1 at (0, 3) makes the next step an OnTriggerEnter2D instead of a
	/// stay.
	/// </summary>
	static void EnterExit1(int mode)
	{
		(Obj("Exit1").GetComponent(typeof(exitCtrl)) as exitCtrl).stageSetupMode = mode;
		Obj("Stage1").SetActive(true);
		Obj("Exit1").SetActive(true);
		P(1).transform.localPosition = new Vector3(0, -20, 0);
		Scene.Run("-", 1);
		P(1).transform.localPosition = new Vector3(0, 3, 0);
		Scene.Run("-", 62);
	}

	[Fact]
	public void ExitKeepsTheSetupInModeZeroAndActsOnceOnly()
	{
		EnterExit1(0);
		Assert.True(Obj("Stage2").activeSelf);
		Assert.False(P(2).hasControl || P(2).symmetricMode);
		Assert.True(Get<SwitchWorld>("loops").canSwitch);
		Obj("Stage2").SetActive(false);
		EnterExit1(1);
		Assert.False(Obj("Stage2").activeSelf);
		Assert.False(P(2).symmetricMode);
	}

	[Fact]
	public void ExitSetsUpGravityThenNormalMode()
	{
		(Obj("Exit1").GetComponent(typeof(exitCtrl)) as exitCtrl).once = false;
		EnterExit1(2);
		Assert.True(P(2).gravityMode);
		Assert.Equal(0.8f, P(2).rigidbody2D.gravityScale);
		Assert.False(P(2).hasControl);
		EnterExit1(3);
		Assert.False(P(2).gravityMode);
		Assert.True(P(1).hasControl);
		Assert.Equal(new Vector3(0, 0, 0), P(1).transform.localPosition);
		Assert.Equal(0, Get<SwitchWorld>("loops").curPlayerIndex);
	}

	[Fact]
	public void SwitchDoesNothingWhileSwitchingIsOff()
	{
		Scene.Run("-", 1);
		Get<SwitchWorld>("loops").canSwitch = false;
		Scene.Run("leftshift", 1);
		Assert.True(P(1).hasControl);
		Assert.False(P(2).hasControl);
	}

	[Fact]
	public void FindLoopWaitsOutTheWindowAndNeedsTenPoints()
	{
		Scene.Run("-", 1);
		var p1 = P(1);
		for (var i = 0; i < 12; i++) P(2).trailPnts.Add(new Vector3(i, 0, 0));
		// Player 1's last segment runs from (0.5, 1) to (0.5, -1), across player 2's trail on the
		// x axis. The test expects a tunnel only at time 3 with ten points, not at time 1 or with
		// nine points.
		foreach (var (time, count, state) in new[] { (1f, 10, playerState.IDLE), (3f, 9, playerState.IDLE), (3f, 10, playerState.TUNNEL) })
		{
			Time.time = time;
			p1.trailPnts.Clear();
			p1.trailPnts.AddRange(Enumerable.Repeat(new Vector3(0.5f, 1, 0), count - 1));
			p1.trailPnts.Add(new Vector3(0.5f, -1, 0));
			p1.StartCoroutine(p1.findLoop());
			Assert.Equal(state, p1.state);
		}
	}

	[Fact]
	public void FrameCounterWithoutGUITextDisablesItself()
	{
		// A new object with FPSCounter and no GUIText is expected to disable the counter after its
		// first step.
		var counter = new GameObject("bare").AddComponent<FPSCounter>();
		Scene.Run("-", 1);
		Assert.False(counter.enabled);
	}
}
