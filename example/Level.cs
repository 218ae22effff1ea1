using UnityEngine;

/// <summary>
/// Builds the scene that the scripts look up, as Unity would load it from the scene file: a 2:1
/// screen, a camera 10 wide over a map of scale 2, the GamePlay with its Blocks left of x 0.8.
/// </summary>
public static class Level
{
	public static GamePlay Build()
	{
		Engine.Clear();
		Screen.SetResolution(1000, 500, true);
		var map = new GameObject("Map");
		map.transform.localScale = new Vector3(2, 2, 1);
		var cam = new GameObject("Main Camera");
		cam.AddComponent<Camera>().orthographicSize = 2.5f;
		Child(cam, "Items").transform.localPosition = new Vector3(4, 0, 0);
		var start = Child(cam, "Start");
		Child(start, "Loading");
		Child(start, "TapToStart").SetActive(false);
		var drag = cam.AddComponent<DragCam>();
		drag.cam = cam.transform;
		drag.mymap = map.transform;
		var play = new GameObject("GamePlay");
		var blocks = Child(play, "Blocks");
		blocks.transform.localPosition = new Vector3(-2, -2, 2.5f);
		blocks.transform.localScale = new Vector3(1, 8, 8);
		blocks.AddComponent<Block>();
		blocks.AddComponent<Collider>();
		new GameObject("Admob").AddComponent<AdmobScript>();
		return play.AddComponent<GamePlay>();
	}

	/// <summary>
	/// Makes an enemy and runs the frame in which it picks its lane; an itemId of 0 or more puts
	/// that item in the lane at x 4.
	/// </summary>
	public static Enemy Spawn(int enemyId, int itemId = -1)
	{
		var g = new GameObject("Enemy" + enemyId);
		g.AddComponent<Rigidbody>();
		g.AddComponent<Animator>();
		g.AddComponent<AudioSource>().enabled = false;
		Child(g, "Front").transform.localPosition = new Vector3(-0.5f, 0, 0);
		var body = Child(g, "Body");
		body.AddComponent<Renderer>();
		Child(Child(Child(body, "ArmL"), "Hand"), "Fight").SetActive(false);
		Child(g, "Fight").SetActive(false);
		var enemy = g.AddComponent<Enemy>();
		enemy.enemyId = enemyId;
		enemy.Attack = 10;
		enemy.Score = 10;
		enemy.audios = new[] { new AudioClip { name = "Bye1" }, new AudioClip { name = "Bye2" } };
		Engine.Frame();
		if (itemId >= 0)
		{
			var item = new GameObject("Item") { tag = "item" };
			var lane = g.transform.position;
			item.transform.position = new Vector3(4, lane.y, lane.z);
			item.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
			item.AddComponent<Collider>();
			item.AddComponent<Item>().itemId = itemId;
		}
		return enemy;
	}

	static GameObject Child(GameObject parent, string name)
	{
		var g = new GameObject(name);
		g.transform.parent = parent.transform;
		return g;
	}
}
