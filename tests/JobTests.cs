/*
 * Checks the game scripts by driving the scene that Level builds through Engine.Frame, at 50
 * frames to each second of unpaused play. Each test starts from the scene built by the field
 * initializer. It then either calls script methods directly and compares the printed lines caught
 * by the constructor's Console redirect, or spawns enemies and items and runs frames with Run or
 * RunUntil before checking HP, Score, positions and an enemy's Outcome. Timings are asserted on
 * the frames just before and just after a change, so shifting a change by one 0.02 s frame makes
 * the test fail.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine's state is static: every test sits in this one class, so they run one at a time, and
// each starts from a scene that Level.Build has cleared and built anew.
public class JobTests
{
	readonly GamePlay play = Level.Build();
	readonly StringWriter output = new StringWriter();

	/// <summary>
	/// Output is caught only from here on, so lines printed while the scene was being built never
	/// reach Lines.
	/// </summary>
	public JobTests() => Console.SetOut(output);

	static void Run(float seconds)
	{
		// Rounding turns seconds into a whole number of frames, so 2.96 gives 148 and 0.02 gives 1
		// even when the float division lands just below. These are frames, not game time: while
		// timeScale is 0 they run but the clock stays put.
		for (int n = (int)Math.Round(seconds / 0.02f); n > 0; n--)
			Engine.Frame();
	}

	static void RunUntil(Func<bool> done)
	{
		// The cap of 1000 frames, 20 s of unpaused play, ends a wait whose condition never comes
		// true, and the test's next assert then fails.
		for (int n = 0; n < 1000 && !done(); n++)
			Engine.Frame();
	}

	// The tutorial is seen already, unless a test wants it.
	static Enemy Spawn(int enemyId, int itemId = -1)
	{
		PlayerPrefs.SetInt("Tutor" + enemyId, 1);
		return Level.Spawn(enemyId, itemId);
	}

	// Spawns the enemy with the item in its lane and runs until the item is used.
	static Enemy MeetItem(int enemyId, int itemId)
	{
		var e = Spawn(enemyId, itemId);
		// The item leaves the scene when its last use is taken, so Find stops finding it on the
		// frame the enemy uses it.
		RunUntil(() => !GameObject.Find("Item"));
		return e;
	}

	static string Outcome(Enemy e) =>
		e.transform.localPosition.z >= 11 ? "sent off" : e.rigidbody.constraints == RigidbodyConstraints.FreezeAll ? "held" : "walks";

	static GameObject HandFight(Enemy e) => e.transform.FindChild("Body").FindChild("ArmL").FindChild("Hand").FindChild("Fight").gameObject;

	string[] Lines() => output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);

	static AdmobScript Ads() => GameObject.Find("Admob").GetComponent<AdmobScript>();

	[Fact]
	public void BannerIsRequestedShownOnLoadAndDestroyed()
	{
		var request = Ads().createAdRequest();
		Assert.Equal(new[] { "game" }, request.Keywords);
		Assert.False(request.TagForChildDirectedTreatment);
		Assert.Equal("f2a521", request.Extras["color_bg"]);
		Ads().RequestBanner();
		Ads().DestroyBanner();
		Assert.Equal(new[] { "HandleAdLoaded event received.", "[ads] banner shown (5)", "[ads] BannerView destroyed" }, Lines());
	}

	[Fact]
	public void InterstitialIsShownOnceThenNotReady()
	{
		Ads().RequestInterstitial();
		Ads().ShowInterstitial();
		Ads().ShowInterstitial();
		Assert.Equal(new[] { "HandleInterstitialLoaded event received.", "[ads] interstitial shown",
			"HandleInterstitialOpened event received", "HandleInterstitialClosing event received",
			"HandleInterstitialClosed event received", "[ads] InterstitialAd destroyed", "Interstitial is not ready yet." }, Lines());
	}

	[Fact]
	public void HoldingBlocksRestoresOneHpAFrameUnlessPaused()
	{
		var blocks = GameObject.Find("Blocks");
		// The frame runs GamePlay.Awake, which records 100 as maxHP. Without it maxHP is 0,
		// setHP(-50) clamps to 0, and the 60 below fails.
		Engine.Frame();
		play.setHP(-50);
		blocks.SendMessage("OnMouseDown");
		Run(0.2f);
		// 50 plus 1 on each of the 10 frames in 0.2 s gives 60. The paused frame adds nothing, and
		// after OnMouseUp nothing more is added.
		Assert.Equal(60, play.HP);
		Time.timeScale = 0;
		Engine.Frame();
		Assert.Equal(60, play.HP);
		Time.timeScale = 1;
		blocks.SendMessage("OnMouseUp");
		Run(0.2f);
		Assert.Equal(60, play.HP);
	}

	[Fact]
	public void SetHpStaysBetweenZeroAndTheStartingHp()
	{
		Engine.Frame();
		play.setHP(5);
		Assert.Equal(100, play.HP);
		play.setHP(-150);
		Assert.Equal(0, play.HP);
	}

	[Fact]
	public void IntroCameraScalesItemsShowsTapAfterThreeScaledSecondsAndStaysInMap()
	{
		var cam = GameObject.Find("Main Camera").transform;
		var start = cam.FindChild("Start");
		Engine.Frame();
		Assert.Equal(4.50f, cam.FindChild("Items").localPosition.x, 2);
		Assert.Equal(4.99f, cam.localPosition.x, 3);
		Time.timeScale = 0;
		// 200 paused frames leave the clock at its first frame. After that, TapToStart appears on
		// the 150th unpaused frame, at 3 s of scaled time.
		Run(4);
		Assert.False(start.FindChild("TapToStart").gameObject.activeSelf);
		Time.timeScale = 1;
		Run(2.96f);
		Assert.True(start.FindChild("Loading").gameObject.activeSelf);
		Run(0.02f);
		Assert.False(start.FindChild("Loading").gameObject.activeSelf);
		Assert.True(start.FindChild("TapToStart").gameObject.activeSelf);
		Run(20);
		Assert.Equal(-1f, cam.localPosition.x, 2);
		cam.localPosition = new Vector3(40, 0, -10);
		Engine.Frame();
		// The camera is pulled back to x 15 on the right and -15 on the left on the next frame.
		Assert.Equal(15f, cam.position.x, 3);
		cam.localPosition = new Vector3(-40, 0, -10);
		Engine.Frame();
		Assert.Equal(-15f, cam.position.x, 3);
	}

	[Fact]
	public void EnemySpawnsInALaneWalksAtItsScaleAndDoesNothingFrozen()
	{
		// Twenty lanes drawn at random, so that both sides of the layer 0 and 1 rule are met.
		Enemy e = null;
		Transform t = null;
		float s = 0;
		// Twenty random spawns. On each one the lane is a whole-number layer, with scale s = 1 -
		// 0.03 * layer and y = layer - 4, less 0.5 more for layers 0 and 1; layer 2, for example,
		// gives s 0.94 and y -2. x lies between 10 and 11, less the one frame of walking that
		// Spawn already ran. Only the last enemy's values are kept for the walk below.
		for (int i = 0; i < 20; i++)
		{
			e = Spawn(1);
			t = e.transform;
			float layer = t.localPosition.z;
			s = 1 - layer * 0.03f;
			Assert.Equal(Math.Floor(layer), layer);
			Assert.InRange(t.localPosition.x, 10 - 0.02f * s, 11 - 0.02f * s);
			Assert.Equal(-(4 - layer) - (layer <= 1 ? 0.5f : 0), t.localPosition.y);
			Assert.Equal(new Vector3(s, s, 1), t.localScale);
		}
		float x = t.localPosition.x;
		Run(1);
		// One second of frames moves the enemy s to the left, one unit per second at scale 1.
		Assert.Equal(x - s, t.localPosition.x, 3);
		e.FREEZE = true;
		e.rigidbody.velocity = new Vector3(0, 0, 0);
		Run(1);
		Assert.Equal(x - s, t.localPosition.x, 3);
	}

	[Fact]
	public void FirstVisibleStepShowsTheTutorialUnlessItsKeyIsSet()
	{
		// This calls Level.Spawn itself, not the helper, so the Tutor3 key is unset: the tutorial
		// shows, the clock pauses and the enemy stands still.
		var e = Level.Spawn(3);
		Assert.Equal(0, Time.timeScale);
		var tutorial = GameObject.Find("Tutorial3(Clone)").transform;
		Assert.Equal("Main Camera", tutorial.parent.name);
		Assert.Equal(new Vector3(0, 0, 0.9f), tutorial.localPosition);
		Assert.Equal(0, e.rigidbody.velocity.x);
		// The tutorial is never closed here, so the clock is restarted by hand before the seen
		// enemy is spawned.
		Time.timeScale = 1;
		var seen = Spawn(4);
		Assert.Equal(1, Time.timeScale);
		Assert.False(GameObject.Find("Tutorial4(Clone)"));
		Assert.True(seen.rigidbody.velocity.x < 0);
	}

	[Fact]
	public void SentOffEnemyAddsScorePlaysAClipAndGoesPastZ300()
	{
		var e = MeetItem(8, 1);
		Assert.Equal(10, play.Score);
		Assert.Equal(11, e.transform.localPosition.z);
		var audio = e.GetComponent<AudioSource>();
		Assert.True(audio.enabled);
		Assert.Contains(audio.clip, e.audios);
		// The sent-off enemy is still there after 14.4 s and gone 0.1 s later.
		Run(14.4f);
		Assert.True(e);
		Run(0.1f);
		Assert.False(e);
	}

	[Theory]
	[InlineData(0, 10, "sent off")]
	[InlineData(0, 1, "walks")]
	[InlineData(1, 9, "walks")]
	[InlineData(2, 9, "sent off")]
	[InlineData(2, 6, "walks")]
	[InlineData(3, 6, "sent off")]
	[InlineData(3, 5, "walks")]
	[InlineData(4, 5, "sent off")]
	[InlineData(4, 3, "walks")]
	[InlineData(7, 4, "sent off")]
	public void ItemSwitchSendsOffHoldsOrLetsWalkOn(int itemId, int enemyId, string outcome)
	{
		var e = MeetItem(enemyId, itemId);
		// A short run after the item is used lets the outcome settle before it is read.
		Run(0.1f);
		Assert.Equal(outcome, Outcome(e));
	}

	[Theory]
	[InlineData(3, 0, "sent off")]
	[InlineData(3, 5, "sent off")]
	[InlineData(4, 5, "sent off")]
	[InlineData(2, 5, "walks")]
	public void HoldLastsThreeSecondsThenSendsOffOrReleases(int enemyId, int itemId, string after)
	{
		var e = MeetItem(enemyId, itemId);
		// A hold lasts until 2.96 s after the item is used and changes one frame later. Only enemy
		// 3 shows the Fight under its hand while held.
		Run(2.96f);
		Assert.Equal("held", Outcome(e));
		Assert.Equal(enemyId == 3, HandFight(e).activeSelf);
		Run(0.02f);
		Assert.Equal(after, Outcome(e));
		Assert.False(HandFight(e).activeSelf);
	}

	[Fact]
	public void UsedUpItemIsRefusedAndLeavesTheScene()
	{
		var item = new GameObject("Item").AddComponent<Item>();
		Assert.True(item.UseItem());
		// With the default single use, the first UseItem destroys the object. The component can
		// still be called, and it refuses because no uses are left.
		Assert.False(item.gameObject);
		Assert.False(item.UseItem());
	}

	[Theory]
	[InlineData(2)]
	[InlineData(689)]
	public void ItemSixKillsAllButEnemy689(int takerId)
	{
		bool kills = takerId != 689;
		var spared = Spawn(689);
		var other = Spawn(5);
		// Out of every lane, so that neither meets the item or the Blocks.
		spared.transform.localPosition = new Vector3(10, 0, 50);
		other.transform.localPosition = new Vector3(10, 0, 60);
		MeetItem(takerId, 6);
		// Frozen at 0.96 s with no score yet; on the next frame the kill tilts it -45 and Score
		// reaches 20. Nothing happens when 689 itself takes the item.
		Run(0.96f);
		Assert.Equal(kills ? RigidbodyConstraints.FreezeAll : RigidbodyConstraints.None, other.rigidbody.constraints);
		Assert.Equal(0, play.Score);
		Run(0.02f);
		Assert.Equal(kills ? -45 : 0, other.transform.eulerAngles.z);
		Assert.Equal(kills ? 20 : 0, play.Score);
		Assert.Equal(RigidbodyConstraints.None, spared.rigidbody.constraints);
		Assert.Equal(0, spared.transform.eulerAngles.z);
		Run(0.3f);
		// The killed enemy rises past y 5 within 0.3 s and is removed within the next second;
		// enemy 689 stays.
		Assert.Equal(kills, other.transform.localPosition.y > 5);
		Run(1);
		Assert.Equal(kills, !other);
		Assert.True(spared);
	}

	[Theory]
	[InlineData(1)]
	[InlineData(3)]
	public void EnemyAtTheBlocksTakesAttackOnceShowsFightAndLeavesWithoutScore(int enemyId)
	{
		var e = Spawn(enemyId);
		var fight = enemyId == 3 ? HandFight(e) : e.transform.FindChild("Fight").gameObject;
		// One attack of 10 takes HP to 90 and is not repeated. The enemy is held for 3 s and then
		// sent off without adding score, and only enemy 3's hand Fight is hidden as it leaves.
		RunUntil(() => play.HP < 100);
		Assert.True(fight.activeSelf);
		Run(2.96f);
		Assert.Equal(90, play.HP);
		Assert.Equal("held", Outcome(e));
		Run(0.02f);
		Assert.Equal("sent off", Outcome(e));
		Assert.Equal(enemyId != 3, fight.activeSelf);
		Assert.Equal(90, play.HP);
		Assert.Equal(0, play.Score);
	}

	[Fact]
	public void Enemy11GassesOnceBeforeTheBlocksHidesAndIsRemoved()
	{
		var e = Spawn(11);
		RunUntil(() => play.HP < 100);
		// Enemy 11 strikes from x 0.7 to 0.8. Its Body hides 1.48 s after the hit and the enemy is
		// removed 5 s after that.
		Assert.InRange(e.transform.localPosition.x, 0.7f, 0.8f);
		Assert.True(e.GetComponent<Animator>().GetBool("Attack"));
		var body = e.transform.FindChild("Body").gameObject;
		Run(1.46f);
		Assert.True(body.activeSelf);
		Run(0.02f);
		Assert.False(body.activeSelf);
		Run(4.98f);
		Assert.True(e);
		Run(0.02f);
		Assert.False(e);
		Assert.Equal(90, play.HP);
		Assert.Equal(0, play.Score);
	}
}
