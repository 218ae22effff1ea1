// Plays the scene as the engine and a player would. Each argument enemyId[:itemId] spawns one
// enemy, 3 s of game time apart, with that item in its lane. Prints a line each second of game time.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// With no arguments these seven waves run. "3:0" gives id 3 with item 0, and "1" gives item -1, so
// no item is placed for it.
var waves = (args.Length > 0 ? args : new[] { "3:0", "8:1", "5:5", "2:6", "1", "11", "689" })
	.Select(a => a.Split(':')).Select(p => (id: int.Parse(p[0]), item: p.Length > 1 ? int.Parse(p[1]) : -1)).ToList();
var play = Level.Build();
var ads = GameObject.Find("Admob").GetComponent<AdmobScript>();
ads.RequestBanner();
ads.RequestInterstitial();
// The interstitial is requested once and shown twice; as the tests show, the first show uses it
// up, so the second call reports that none is ready.
ads.ShowInterstitial();
ads.ShowInterstitial();

var cam = GameObject.Find("Main Camera").transform;
var tap = cam.FindChild("Start").FindChild("TapToStart").gameObject;
var blocks = GameObject.Find("Blocks");
var enemies = new List<Enemy>();
int lastHP = play.HP;
float second = 1, press = -1, release = -1;
bool tapShown = false;
// One frame runs first, so that Awake and Start have run before the Items position is printed.
Engine.Frame();
Console.WriteLine($"Items x 4 scaled to {cam.FindChild("Items").localPosition.x:F2} at aspect {Camera.main.aspect:F2}");
// A destroyed enemy tests false, so the loop stops at 60 s of game time, or once every wave has
// spawned and been removed.
while (Time.time < 60 && (enemies.Count < waves.Count || enemies.Any(e => e)))
{
	// Wave n is due at 3n seconds. Level.Spawn runs a frame itself, so no second frame runs in
	// that pass.
	if (enemies.Count < waves.Count && Time.time >= enemies.Count * 3)
	{
		var (id, item) = waves[enemies.Count];
		var e = Level.Spawn(id, item);
		enemies.Add(e);
		Console.WriteLine($"enemy {id} spawns at {e.transform.position}, scale {e.transform.localScale.x:F2}" + (item >= 0 ? $", item {item} ahead" : ""));
	}
	else
		Engine.Frame();
	foreach (var e in enemies)
	{
		var tutorial = GameObject.Find("Tutorial" + e.enemyId + "(Clone)");
		if (!tutorial)
			continue;
		Console.WriteLine($"{tutorial.name} under {tutorial.transform.parent.name} at {tutorial.transform.localPosition}, timeScale {Time.timeScale}: the player closes it");
		// The key marks this tutorial as seen. timeScale goes back to 1 because the tutorial had
		// paused the clock.
		PlayerPrefs.SetInt("Tutor" + e.enemyId, 1);
		UnityEngine.Object.Destroy(tutorial);
		Time.timeScale = 1;
	}
	if (tap.activeSelf && !tapShown)
	{
		tapShown = true;
		Console.WriteLine($"Loading hidden, TapToStart shown at {Time.time:F2} s");
	}
	if (play.HP < lastHP)
	{
		Console.WriteLine($"Blocks hit: HP {lastHP} -> {play.HP}");
		// The player reacts 2 s of game time after a hit and then holds the Blocks for 0.5 s.
		press = Time.time + 2;
	}
	lastHP = play.HP;
	if (press > 0 && Time.time >= press)
	{
		blocks.SendMessage("OnMouseDown");
		Console.WriteLine($"the player holds the Blocks at HP {play.HP}");
		release = Time.time + 0.5f;
		press = -1;
	}
	if (release > 0 && Time.time >= release)
	{
		blocks.SendMessage("OnMouseUp");
		Console.WriteLine($"the player lets go at HP {play.HP}");
		release = -1;
	}
	if (Time.time >= second)
	{
		var left = string.Join(" ", enemies.Where(e => e).Select(e => $"{e.enemyId}{e.transform.position}"));
		Console.WriteLine($"{second,2} s  HP {play.HP}  Score {play.Score}  camera x {cam.position.x:F2}  enemies: {left}");
		second++;
	}
}
ads.DestroyBanner();
