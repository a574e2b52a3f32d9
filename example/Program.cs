// The host's part, as the engine and the launcher would do it: builds MasterScene and the game
// scene in code as the editor's scene files hold them, goes offline into one room, and drives the
// frame loop through one whole match, printing what the screen shows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program {
	public const float step = 1f / 30f;
	public static Dictionary<string, int> eventCounts = new Dictionary<string, int>();
	static Dictionary<string, string> shown = new Dictionary<string, string>();
	static Material foodMaterial;

	public static GameObject Make(string name, Transform parent = null, Vector3 position = default(Vector3)) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = position;
		return go;
	}

	public static T Add<T>(string name, Transform parent = null, Vector3 position = default(Vector3)) where T : Component {
		return Make(name, parent, position).AddComponent<T>();
	}

	static List<Color> Choices() {
		return new List<Color> { new Color(1, 0, 0), new Color(0, 0.6f, 1), new Color(0, 0.8f, 0), new Color(1, 0.8f, 0), new Color(0.6f, 0, 1) };
	}

	public static PlayerColorSettings BuildMasterScene() {
		SceneManager.LoadScene("MasterScene");
		Add<Projector>("Projector", Make("PlayerObject").transform).material = new Material(Shader.Find("Projector/Light"));
		PlayerColorSettings colors = Add<PlayerColorSettings>("PlayerColorSettings");
		colors.choices = Choices();
		return colors;
	}

	// The game scene without the town: camera, colours, GameManager with its UI, and the player prefab.
	public static GameManager BuildGameScene() {
		SceneManager.LoadScene("Game");
		FollowPlayer follow = Add<FollowPlayer>("Main Camera", null, new Vector3(0, 10, -9));
		follow.gameObject.AddComponent<Camera>();
		follow.gameObject.AddComponent<FPSDisplay>();
		follow.foodVisibleShader = Shader.Find("Food/Visible");
		follow.foodTransparentShader = Shader.Find("Food/Transparent");
		follow.foodGlowShader = Shader.Find("Food/RimGlow");
		follow.foodTypeShader = Shader.Find("Food/Dissolve");
		follow.drunkShader = Shader.Find("Camera/Dim");
		follow.disolveTexture = new Texture();
		follow.intensity = 1;

		PlayerColorSettings colors = Add<PlayerColorSettings>("PlayerColorSettings");
		colors.choices = Choices();
		colors.enemyCount = 2;

		GameManager gm = Add<GameManager>("GameManager");
		gm.statusText = Add<TextMeshProUGUI>("Status");
		gm.gameTimeText = Add<TextMeshProUGUI>("Game Time");
		gm.pointsText = Add<TextMeshProUGUI>("Points");
		gm.countdownText = Add<TextMeshProUGUI>("Countdown");
		gm.countdownTween = gm.countdownText.gameObject.AddComponent<EasyTween>();
		gm.countdownText.gameObject.SetActive(false);
		gm.finishedUITween = Add<EasyTween>("Finished Panel");
		gm.finishedUITween.gameObject.SetActive(false);
		Add<Button>("Leave", gm.finishedUITween.transform).onClick.AddListener(gm.LeaveRoomAndScene);
		gm.playAloneButton = Add<Button>("Play Alone");
		Add<TextMeshProUGUI>("Label", gm.playAloneButton.transform).text = "Ready";
		gm.playAloneButton.onClick.AddListener(gm.TogglePlayerReady);
		for(int i = 0; i < 4; i++) {
			gm.playersText.Add(Add<TextMeshProUGUI>("Player " + i));
			Image rank = Add<Image>("Rank " + i);
			Add<TextMeshProUGUI>("Place", rank.transform);
			Add<TextMeshProUGUI>("Name", rank.transform);
			Add<TextMeshProUGUI>("Score", rank.transform);
			gm.endGameRanks.Add(rank.gameObject);
			gm.playerIcons.Add(Add<Image>("Icon " + i));
			gm.playerArrows.Add(new GameObject("Arrow " + i, typeof(RectTransform), typeof(Image)).GetComponent<RectTransform>());
		}
		gm.myRankBG = new Sprite();
		gm.otherRankBG = new Sprite();
		gm.iconKilled = new Sprite();
		gm.iconDisconnected = new Sprite();
		eventCounts.Clear();
		foreach(FieldInfo f in typeof(GameManager).GetFields().Where(f => f.FieldType == typeof(UnityEvent))) {
			((UnityEvent)f.GetValue(gm)).AddListener(() => eventCounts[f.Name] = eventCounts.GetValueOrDefault(f.Name) + 1);
		}

		GameObject player = Make("Player");
		player.AddComponent<PhotonView>();
		PlayerController controller = player.AddComponent<PlayerController>();
		player.AddComponent<PlayerManager>();
		SphereCollider sphere = Add<SphereCollider>("Hole Sphere", player.transform);
		sphere.isTrigger = true;
		sphere.gameObject.layer = LayerMask.NameToLayer("HoleTrigger");
		sphere.gameObject.AddComponent<HoleSphereTrigger>();
		BoxCollider box = Add<BoxCollider>("Hole Box", player.transform, new Vector3(0, -2, 0));
		box.isTrigger = true;
		box.size = new Vector3(1, 2, 1);
		box.gameObject.AddComponent<HoleBoxTrigger>();
		controller.headPiece = Make("Crown", player.transform);
		Resources.Add(player);
		gm.playerPrefab = player;

		foodMaterial = new Material(follow.foodVisibleShader);
		return gm;
	}

	public static FoodShaderManager Food(string name, float x, float z, Vector3 size, string layer) {
		GameObject go = Make(name, null, new Vector3(x, size.y / 2, z));
		go.transform.localScale = size;
		go.layer = LayerMask.NameToLayer(layer);
		go.AddComponent<BoxCollider>();
		go.AddComponent<Rigidbody>().drag = 1;
		go.AddComponent<MeshRenderer>().sharedMaterial = foodMaterial;
		return go.AddComponent<FoodShaderManager>();
	}

	public static RemoveFoodTrigger KillZone() {
		RemoveFoodTrigger kill = Add<RemoveFoodTrigger>("Kill Zone", null, new Vector3(0, -9, 0));
		kill.transform.localScale = new Vector3(200, 10, 200);
		kill.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		return kill;
	}

	// The town: food, the kill zone below the ground, a person on patrol, an animated model, the chunks and an outline.
	public static void BuildTown() {
		Vector3 small = new Vector3(0.6f, 0.6f, 0.6f);
		float[,] smallFood = { { 0, 3 }, { 1, 5 }, { -1, 7 }, { 0, 9 }, { 1, 11 }, { 9, -1 }, { -9, -1 } };
		for(int i = 0; i < smallFood.GetLength(0); i++) {
			Food("Crate " + i, smallFood[i, 0], smallFood[i, 1], small, i == 4 ? "FoodObjectTrans" : "FoodObject");
		}
		Food("Vomit", -1, 4, small, "FoodVomit").GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
		Food("Car", 0, 13, new Vector3(1.5f, 1.5f, 1.5f), "FoodObject");
		Food("House East", 11, 1, new Vector3(6, 6, 6), "FoodObject");
		Food("House West", -11, 1, new Vector3(6, 6, 6), "FoodObject");
		Food("Tower", 0, -4, new Vector3(3, 6, 3), "FoodObject");
		KillZone();

		PersonPatrol patrol = Add<PersonPatrol>("Person", null, new Vector3(-4, 0, -2));
		patrol.gameObject.AddComponent<NavMeshAgent>();
		patrol.gameObject.AddComponent<Animator>();
		patrol.points = new[] { Make("Waypoint 0", null, new Vector3(-4, 0, 6)).transform, Make("Waypoint 1", null, new Vector3(4, 0, 6)).transform, Make("Waypoint 2", null, new Vector3(4, 0, -2)).transform };

		TurnOffAnimationAfter1Frame model = Add<TurnOffAnimationAfter1Frame>("Tree", null, new Vector3(3, 0, 2));
		model.gameObject.AddComponent<Animator>();
		model.maxLevel = 3;
		Add<MeshRenderer>("Leaves", model.transform);

		SceneRootManager chunks = Add<SceneRootManager>("Scene Roots");
		chunks.sceneFiles = new List<string> { "Town_chunk_0.unity", "Town_chunk_5.unity", "Town_chunk_6.unity" };
		chunks.masterSceneName = "Town";
		chunks.sceneRootPrefix = "chunk";
		chunks.sceneRootSeperator = "_";
		chunks.gridSize = new Vector2(4, 4);
		chunks.chunkSize = new Vector2(50, 50);
		chunks.gridMin = new Vector2(-100, -100);

		Add<PlayerPhysics>("Outline");
	}

	static void Show(string label, string value) {
		if(shown.GetValueOrDefault(label) != value) {
			shown[label] = value;
			Console.WriteLine(label + ": " + value);
		}
	}

	static string Plain(string text) {
		return Regex.Replace(text, "<[^>]+>", " ").Trim();
	}

	static void Touch(TouchPhase phase, float x, float y) {
		Input.touches.Add(new Touch { phase = phase, position = new Vector2(x, y) });
		Engine.Step(step);
	}

	public static void Swipe(Vector2 from, Vector2 to) {
		Touch(TouchPhase.Began, from.x, from.y);
		Touch(TouchPhase.Moved, (from.x + to.x) / 2, (from.y + to.y) / 2);
		Touch(TouchPhase.Ended, to.x, to.y);
	}

	static void ShowColour(PlayerColorSettings colors, string after) {
		Console.WriteLine(after + ": colour " + colors.selectedID + " " + colors.selected + ", projector " + GameObject.Find("PlayerObject").GetComponentInChildren<Projector>().material.color);
	}

	public static void Main() {
		PlayerColorSettings colors = BuildMasterScene();
		Engine.Step(step);
		ShowColour(colors, "MasterScene");
		Swipe(new Vector2(200, 900), new Vector2(800, 900));
		ShowColour(colors, "Right swipe");
		Swipe(new Vector2(800, 900), new Vector2(200, 900));
		ShowColour(colors, "Left swipe");
		Swipe(new Vector2(500, 900), new Vector2(510, 900));
		ShowColour(colors, "Tap");

		PhotonNetwork.offlineMode = true;
		PhotonNetwork.player.NickName = "You";
		PhotonNetwork.CreateRoom("Offline");
		GameManager gm = BuildGameScene();
		BuildTown();
		NavMeshAgent agent = UnityEngine.Object.FindObjectOfType<NavMeshAgent>();
		Vector3[] route = { new Vector3(0, 0, 3), new Vector3(-1, 0, 4), new Vector3(1, 0, 5), new Vector3(-1, 0, 7), new Vector3(0, 0, 9), new Vector3(1, 0, 11), new Vector3(0, 0, 13), new Vector3(11, 0, 1), new Vector3(0, 0, 0) };
		int next = 0;

		for(int frame = 0; Engine.running && gm.gameState != GameManager.GameState.Finished; frame++) {
			if(frame == 10) {
				gm.playAloneButton.onClick.Invoke();
			}
			if(gm.gameState == GameManager.GameState.Playing && next < route.Length) {
				Vector3 d = route[next] - PlayerManager.LocalPlayerInstance.transform.position;
				Input.axes["Horizontal"] = Mathf.Abs(d.x) > 0.1f ? Math.Sign(d.x) : 0;
				Input.axes["Vertical"] = Mathf.Abs(d.z) > 0.1f ? Math.Sign(d.z) : 0;
				if(Mathf.Abs(d.x) <= 0.1f && Mathf.Abs(d.z) <= 0.1f) {
					next++;
				}
			}
			Engine.Step(step);

			if(gm.statusText.gameObject.activeInHierarchy) {
				Show("Status", gm.statusText.text.Replace("\n", " "));
			}
			int timeLeft;
			if(int.TryParse(gm.gameTimeText.text.Replace("Time: ", string.Empty), out timeLeft) && (timeLeft % 10 == 0 || timeLeft <= 11)) {
				Show("Time text", gm.gameTimeText.text);
			}
			if(gm.countdownText.gameObject.activeInHierarchy) {
				// The colour flips every frame under 5 s: one line for each second's colours.
				string colour = gm.countdownText.color.g == 0 ? "red" : "white", was = shown.GetValueOrDefault("Countdown", string.Empty);
				if(!was.StartsWith(gm.countdownText.text + " (")) {
					was = gm.countdownText.text + " (" + colour + ")";
				}
				Show("Countdown", was.Contains(colour) ? was : was.Replace(")", " and " + colour + ")"));
			}
			Show("Score text", gm.pointsText.text);
			for(int i = 0; i < gm.playersText.Count; i++) {
				Show("Row " + (i + 1), Plain(gm.playersText[i].text));
			}
			foreach(GameManager.PlayerRank rank in gm.rankedPlayerList) {
				PlayerController pc = rank.playerController;
				Show(rank.nickname, pc.isAlive ? "alive" : "eaten, waiting to revive");
				Show(rank.nickname + " ate", pc.totalPoints == 0 ? "nothing" : string.Format("{0:0.0} points, level {1}", pc.totalPoints, pc.targetPlayerLevel));
			}
			Show("Person on patrol heads to", agent.destination.ToString());
		}
		Engine.Step(step);

		Console.WriteLine("Finished panel shown: " + gm.finishedUITween.gameObject.activeInHierarchy + ", time text " + gm.gameTimeText.text);
		Console.WriteLine("End-game ranks:");
		foreach(GameObject rank in gm.endGameRanks) {
			Console.WriteLine("  " + string.Join(" | ", rank.GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text)));
		}
		Console.WriteLine("FPS label: " + string.Join(", ", GUI.labels));
		foreach(KeyValuePair<string, int> e in eventCounts.OrderBy(e => e.Key)) {
			Console.WriteLine("Event " + e.Key + ": " + e.Value);
		}
		Vector3 hole = PlayerManager.LocalPlayerInstance.transform.position;
		SceneRootManager chunks = UnityEngine.Object.FindObjectOfType<SceneRootManager>();
		Console.WriteLine("Chunk under the hole: " + chunks.FindGridId(hole) + " of " + chunks.sceneRoots.Count + " registered");
		Console.WriteLine("Tree animator on: " + UnityEngine.Object.FindObjectOfType<TurnOffAnimationAfter1Frame>().GetComponent<Animator>().enabled);
		PlayerPhysics outline = UnityEngine.Object.FindObjectOfType<PlayerPhysics>();
		outline.buildGeometry();
		Console.WriteLine("Outline: " + outline.floatBodyRawIndex / 2 + " points, size " + outline.size);
		gm.finishedUITween.GetComponentInChildren<Button>().onClick.Invoke();
		Console.WriteLine("Back in " + SceneManager.GetActiveScene().name);
	}
}
