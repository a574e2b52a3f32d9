using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The stand-ins keep the scene, the clock and Photon in statics: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The few objects and frames that the tests share, built by the example's own scene code.
public static class Match {
	/// <summary>
	/// Per-axis scale for small food; its volume sets the points that the pull-in test expects.
	/// </summary>
	public static readonly Vector3 small = new Vector3(0.6f, 0.6f, 0.6f);

	/// <summary>
	/// The food search tree is replaced first so that food from an earlier test is not found.
	/// Offline mode lets CreateRoom succeed without a server, so the game scene finds a room and a
	/// local player.
	/// </summary>
	public static void OfflineRoom() {
		FoodShaderManager.unitsSearch = new KdTree<FoodShaderManager>(true);
		PhotonNetwork.offlineMode = true;
		PhotonNetwork.player.NickName = "Me";
		PhotonNetwork.CreateRoom("Test");
	}

	// A fresh offline game scene after its first frame: the person's hole at the origin, bots at (10, 0, 0) and (-10, 0, 0).
	public static GameManager Game() {
		// With prefs cleared, the gamesPlayed counter starts from nothing, which is why the first
		// test expects exactly 1.
		PlayerPrefs.DeleteAll();
		OfflineRoom();
		GameManager gm = Program.BuildGameScene();
		Run(Program.step);
		return gm;
	}

	/// <summary>
	/// Float accumulation decides the frame count: roughly seconds divided by step, perhaps one
	/// frame more from rounding, and Run(Program.step) is always exactly one frame.
	/// </summary>
	public static void Run(float seconds) {
		for(float t = 0; t < seconds; t += Program.step) {
			Engine.Step(Program.step);
		}
	}

	/// <summary>
	/// Presses play-alone and then waits out the start countdown with a margin: one frame to reach
	/// Starting, then over three seconds, so the match is Playing on return.
	/// </summary>
	public static void Play(GameManager gm) {
		gm.playAloneButton.onClick.Invoke();
		Run(3.2f);
	}

	public static PlayerController Person { get { return PlayerManager.LocalPlayerInstance.playerController; } }

	/// <summary>
	/// First throws if no registered bot has this ID.
	/// </summary>
	public static PlayerController Bot(GameManager gm, int botID) {
		return gm.players.Values.Select(r => r.playerController).First(c => c.IsBot() && c.botID == botID);
	}

	// A second person's hole in the room, as Photon would bring it.
	public static PhotonPlayer Friend(GameManager gm) {
		// Spawning through PhotonNetwork.Instantiate and then setting the view's owner gives the
		// hole to the friend. Adding the friend to the room and calling the connect callback by
		// hand does what Photon does when a player joins. The closing frame lets the hole register
		// under the friend's UserId.
		PhotonPlayer friend = new PhotonPlayer { NickName = "Friend", UserId = "friend" };
		PhotonNetwork.Instantiate("Player", new Vector3(3, 0, 3), Quaternion.identity, 0).GetComponent<PhotonView>().owner = friend;
		PhotonNetwork.room.players.Add(friend);
		gm.OnPhotonPlayerConnected(friend);
		Run(Program.step);
		return friend;
	}

	/// <summary>
	/// The stub numbers layers in order of first use, so tests ask by name rather than fixing
	/// numbers.
	/// </summary>
	public static int Layer(string name) {
		return LayerMask.NameToLayer(name);
	}
}

public class JobTests {
	[Fact]
	public void MatchStartCountsTheGameAndSpawnsTheFollowedHoleAndTwoBots() {
		GameManager gm = Match.Game();
		// Building the game scene counts one game on top of the cleared prefs.
		Assert.Equal(1, PlayerPrefs.GetInt("gamesPlayed"));
		Assert.Equal(3, gm.players.Count);
		// Each bot starts ten units from the origin; the 3 is decimal places of precision.
		Assert.All(gm.rankedPlayerList.Where(r => r.playerController.IsBot()), r => Assert.Equal(10, r.playerController.transform.position.magnitude, 3));
		Assert.Same(Match.Person.gameObject, Camera.main.GetComponent<FollowPlayer>().player);
	}

	[Fact]
	public void MatchFlowsFromReadyThroughCountdownsToFinished() {
		GameManager gm = Match.Game();
		// A short match, so that the final countdown comes within the test: after 8 of 12 seconds,
		// 4 remain.
		gm.maxGameTime = 12;
		Assert.Contains("NOT READY", gm.playersText[0].text);
		gm.playAloneButton.onClick.Invoke();
		Assert.Equal("Not Ready", gm.playAloneButton.GetComponentInChildren<TextMeshProUGUI>().text);
		Match.Run(Program.step);
		// One frame after the press the room properties carry the Starting state and the same
		// countdown end the manager keeps, which is how other clients would share it.
		Assert.Equal("Starting", PhotonNetwork.room.CustomProperties["gameState"]);
		Assert.Equal(gm.countdownEndTime, PhotonNetwork.room.CustomProperties["countdownEndTime"]);
		Match.Run(3.1f);
		Assert.Equal(GameManager.GameState.Playing, gm.gameState);
		// The timer shows the full match length as play begins.
		Assert.Equal("Time: 12", gm.gameTimeText.text);
		Match.Run(8);
		Assert.Equal("4", gm.countdownText.text);
		// The countdown colour changes between two frames in a row, so it is animated every frame
		// and not set once per second.
		Color colour = gm.countdownText.color;
		Match.Run(Program.step);
		Assert.NotEqual(colour, gm.countdownText.color);
		// The remaining 4 seconds plus a margin reach the end; finishing also disconnects Photon.
		Match.Run(4.2f);
		Assert.Equal(GameManager.GameState.Finished, gm.gameState);
		Assert.True(gm.finishedUITween.gameObject.activeSelf);
		Assert.False(PhotonNetwork.connected);
		// About one interval event per second of play; the range allows for one or two at the
		// start and end.
		Assert.InRange(Program.eventCounts["eventGameInterval"], 12, 14);
		Assert.Equal(1, Program.eventCounts["eventBeginGameEnding"]);
	}

	[Fact]
	public void ScoreboardRanksByPointsThenNameWithTheLeadersCrown() {
		GameManager gm = Match.Game();
		Match.Play(gm);
		// With everyone on zero points, the order falls back to names.
		Assert.Equal(new[] { "Bot0", "Bot1", "Me" }, gm.rankedPlayerList.Select(r => r.nickname));
		PlayerController bot = Match.Bot(gm, 1);
		// Bot 1 leads with 7.5, the person has 3, and bot 0 stays last with 0.
		bot.AddPoints(7.5f);
		Match.Person.AddPoints(3);
		Match.Run(Program.step);
		Assert.Contains("Bot1", gm.playersText[0].text);
		Assert.Equal(bot.playerColor, gm.playersText[0].color);
		// The crown head piece shows only on the leader.
		Assert.True(bot.headPiece.activeSelf);
		Assert.False(Match.Person.headPiece.activeSelf);
		Assert.Equal("Score: 3", gm.pointsText.text);
		// Row 1 of the end-game ranks is second place and shows rank, name and points.
		Assert.Equal(new[] { "2nd", "Me", "3" }, gm.endGameRanks[1].GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text));
		Assert.Same(gm.myRankBG, gm.endGameRanks[1].GetComponent<Image>().sprite);
		// The score label must keep updating after a ranked hole's object is destroyed.
		UnityEngine.Object.Destroy(bot.gameObject);
		Match.Person.AddPoints(2);
		Match.Run(Program.step);
		Assert.Equal("Score: 5", gm.pointsText.text);
	}

	[Fact]
	public void HolesMoveOnlyWhilePlayingThePersonByKeysABotTowardFood() {
		GameManager gm = Match.Game();
		// The crate lies beyond bot 0, which starts at x = 10, so a bot heading for food moves
		// toward +x.
		Program.Food("Crate", 12, 0, Match.small, "FoodObject");
		Input.axes["Horizontal"] = 1;
		// Input is ignored before the match starts, so the person stays at x = 0.
		Match.Run(0.5f);
		Assert.Equal(0, Match.Person.transform.position.x);
		Input.axes.Clear();
		Match.Play(gm);
		Input.axes["Horizontal"] = 1;
		Match.Run(1);
		Input.axes.Clear();
		// One second of full right input moves the person about five units.
		Assert.InRange(Match.Person.transform.position.x, 4.5f, 5.2f);
		// Bot 0 has moved from 10 toward the crate at 12 but no further than just past it.
		Assert.InRange(Match.Bot(gm, 0).transform.position.x, 11, 12.1f);
	}

	[Fact]
	public void FoodThatFitsIsPulledInScoredAndDestroyedInTheKillZone() {
		GameManager gm = Match.Game();
		// Placed almost over the person's hole at the origin and small enough to fit.
		FoodShaderManager crate = Program.Food("Crate", 0.1f, 0, Match.small, "FoodObject");
		Match.Run(1);
		Assert.True(crate.transform.position.y < -3);
		// Points are the crate's scaled volume times 10: 0.6 × 0.6 × 0.6 × 10 = 2.16.
		Assert.Equal(0.6f * 0.6f * 0.6f * 10, Match.Person.totalPoints, 3);
		Program.KillZone().transform.position = crate.transform.position;
		Match.Run(0.2f);
		// Compares with == because it relies on UnityEngine.Object's equality, which reports a
		// destroyed object as null while the reference is still held.
		Assert.True(crate == null);
	}

	[Fact]
	public void PointsRaiseTheLevelScaleTheHoleAndLiftTheCamera() {
		GameManager gm = Match.Game();
		Vector3 camera = Camera.main.transform.position;
		// 25 points reach level 3, as the sync test also expects.
		Match.Person.AddPoints(25);
		Match.Run(3);
		Assert.Equal(3, Match.Person.targetPlayerLevel);
		// The scale grows toward the level over time, so after 3 seconds it is close to 3 but not
		// above it.
		Assert.InRange(Match.Person.transform.localScale.x, 2.9f, 3);
		Assert.True(Camera.main.transform.position.y > camera.y + 0.5f);
		// The camera rises and moves back along -z as the hole grows.
		Assert.True(Camera.main.transform.position.z < camera.z - 0.5f);
	}

	[Fact]
	public void ALargerHoleEatsTheSmallerWhoseDimmedCameraWaitsForTheRevival() {
		GameManager gm = Match.Game();
		Match.Play(gm);
		PlayerController bot = Match.Bot(gm, 0);
		// Bot 0 gets more points and a higher level, then is placed half a unit from the person so
		// that the two holes overlap.
		bot.AddPoints(30);
		bot.playerLevel = 4;
		bot.transform.position = new Vector3(0.5f, 0, 0);
		Match.Run(0.1f);
		Assert.False(Match.Person.isAlive);
		// Eating the person adds one point to the bot's 30.
		Assert.Equal(31, bot.totalPoints, 3);
		// The dead person's screen effect is read from the material that the Blit stub recorded;
		// its _timeLeft starts close to 1.
		Assert.InRange(Engine.screen.drawnWith.GetFloat("_timeLeft"), 0.9f, 1);
		// The bot is moved well away before the person revives.
		bot.transform.position = new Vector3(20, 0, 0);
		Match.Run(5.1f);
		Assert.True(Match.Person.isAlive);
		// Once the person is alive again no material is blitted, so the effect is off.
		Assert.Null(Engine.screen.drawnWith);
	}

	[Fact]
	public void ArrowsPointAtOffScreenHolesAndIconsMarkTheKilledAndTheGone() {
		GameManager gm = Match.Game();
		Match.Play(gm);
		PlayerController bot0 = Match.Bot(gm, 0), bot1 = Match.Bot(gm, 1);
		bot0.KillPlayer();
		UnityEngine.Object.Destroy(bot1.gameObject);
		Match.Run(Program.step);
		// Arrow and icon slots follow the player order; slot 0 is the killed bot 0, shown in its
		// colour.
		Assert.True(gm.playerArrows[0].gameObject.activeSelf);
		Assert.Equal(bot0.playerColor, gm.playerArrows[0].GetComponent<Image>().color);
		Assert.Same(gm.iconKilled, gm.playerIcons[0].sprite);
		// The destroyed bot 1 gets the disconnected icon rather than the killed one.
		Assert.Same(gm.iconDisconnected, gm.playerIcons[1].sprite);
		Assert.False(gm.playerArrows[2].gameObject.activeSelf);
	}

	[Fact]
	public void VisibleFoodGlowsWhenTooBigStaysPlainWhenItFitsAndVomitDissolves() {
		GameManager gm = Match.Game();
		FollowPlayer follow = Camera.main.GetComponent<FollowPlayer>();
		FoodShaderManager crate = Program.Food("Crate", 2, 3, Match.small, "FoodObject");
		FoodShaderManager house = Program.Food("House", 1.2f, 0, new Vector3(2, 2, 2), "FoodObject");
		FoodShaderManager vomit = Program.Food("Vomit", -2, 3, Match.small, "FoodVomit");
		Match.Run(0.5f);
		// Visible food that fits the hole keeps the plain visible shader.
		Assert.Same(follow.foodVisibleShader, crate.mr.material.shader);
		Assert.Same(follow.foodGlowShader, house.mr.material.shader);
		// Food too big for the hole glows with the rim power set for oversized food, and its layer
		// is unchanged.
		Assert.Equal(follow.rimPowerOversizedFood, house.mr.material.GetFloat("_Power"));
		Assert.Equal(Match.Layer("FoodObject"), house.gameObject.layer);
		Assert.Same(follow.foodTypeShader, vomit.mr.material.shader);
		// Only the vomit renderer's own material copy takes the type shader; the shared material
		// keeps the visible one.
		Assert.Same(follow.foodVisibleShader, vomit.mr.sharedMaterial.shader);
		SceneManager.LoadScene("Town");
		// A second scene with only a follow camera and the food, none of the game scene's objects.
		Program.Add<FollowPlayer>("Main Camera", null, new Vector3(0, 10, -9)).gameObject.AddComponent<Camera>();
		Program.Food("Crate", 2, 3, Match.small, "FoodObject");
		// Console output is captured so the test can check that no error is logged while food is
		// updated in that scene.
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		Match.Run(0.5f);
		Console.SetOut(console);
		Assert.DoesNotContain("Error", log.ToString());
	}

	[Fact]
	public void FoodBetweenCameraAndHoleTurnsTransparentAndVomitStaysSoUntilItFalls() {
		GameManager gm = Match.Game();
		FollowPlayer follow = Camera.main.GetComponent<FollowPlayer>();
		// A tall tower at z = -4 stands between the hole at the origin and the camera behind it on
		// -z.
		MeshRenderer tower = Program.Food("Tower", -1, -4, new Vector3(2, 6, 2), "FoodObject").GetComponent<MeshRenderer>();
		FoodShaderManager vomit = Program.Food("Vomit", 1, -4, new Vector3(2, 6, 2), "FoodVomit");
		UnityEngine.Object.Destroy(vomit);
		Match.Run(1.2f);
		Assert.Same(follow.foodTransparentShader, tower.material.shader);
		Assert.Same(follow.foodTransparentShader, vomit.GetComponent<MeshRenderer>().material.shader);
		// Moving the hole far ahead takes the tower out of the line of sight, so it returns to the
		// visible shader, while the vomit stays transparent.
		Match.Person.transform.position = new Vector3(0, 0, 20);
		Match.Run(0.5f);
		Assert.Same(follow.foodVisibleShader, tower.material.shader);
		Assert.Same(follow.foodTransparentShader, vomit.GetComponent<MeshRenderer>().material.shader);
		// Vomit becomes visible again only once its layer is FoodVomitFalling.
		vomit.gameObject.layer = Match.Layer("FoodVomitFalling");
		Match.Run(0.5f);
		Assert.Same(follow.foodVisibleShader, vomit.GetComponent<MeshRenderer>().material.shader);
	}

	[Fact]
	public void SwipesChangeTheSavedColourAndTheProjectorAndBotsTakeTheLeftovers() {
		PlayerPrefs.DeleteAll();
		PlayerColorSettings colors = Program.BuildMasterScene();
		Match.Run(Program.step);
		// With cleared prefs the selected colour starts at 1.
		Assert.Equal(1, colors.selectedID);
		// A left-to-right swipe selects the next colour, saves it and tints the player's
		// projector; the reverse swipe goes back.
		Program.Swipe(new Vector2(200, 900), new Vector2(800, 900));
		Assert.Equal(2, PlayerPrefs.GetInt("color"));
		Assert.Equal(colors.choices[2], GameObject.Find("PlayerObject").GetComponentInChildren<Projector>().material.color);
		Program.Swipe(new Vector2(800, 900), new Vector2(200, 900));
		Assert.Equal(1, colors.selectedID);
		// The game scene is built without Match.Game so that the colour saved above is not
		// cleared.
		Match.OfflineRoom();
		GameManager gm = Program.BuildGameScene();
		Match.Run(Program.step);
		PlayerColorSettings game = UnityEngine.Object.FindObjectOfType<PlayerColorSettings>();
		Assert.Equal(game.choices[1], Match.Person.playerColor);
		// The person takes the saved colour, and the bots take the remaining choices in order.
		Assert.Equal(new[] { game.choices[0], game.choices[2] }, new[] { Match.Bot(gm, 0).playerColor, Match.Bot(gm, 1).playerColor });
	}

	[Fact]
	public void APersonWalksItsWaypointsInALoopAndIdlesAtEach() {
		SceneManager.LoadScene("Town");
		PersonPatrol patrol = Program.Add<PersonPatrol>("Person");
		NavMeshAgent agent = patrol.gameObject.AddComponent<NavMeshAgent>();
		Animator animator = patrol.gameObject.AddComponent<Animator>();
		// At speed 1, seconds of travel equal units of distance.
		patrol.agentSpeed = 1;
		patrol.points = new[] { Program.Make("A", null, new Vector3(0, 0, 2)).transform, Program.Make("B", null, new Vector3(2, 0, 2)).transform };
		Match.Run(1);
		// After one second the agent is stopped and the animator plays idle type 1 or 2.
		Assert.True(agent.isStopped);
		Assert.InRange(animator.GetInteger("IdleType"), 1, 2);
		Match.Run(5);
		// Five seconds later the idle has ended and the agent heads for B.
		Assert.Equal(patrol.points[1].position, agent.destination);
		Assert.False(agent.isStopped);
		Match.Run(7);
		// Seven seconds more cover the 2 units to B and a further idle, and then the destination
		// wraps back to A, so the patrol loops.
		Assert.Equal(patrol.points[0].position, agent.destination);
	}

	[Fact]
	public void AVisibleModelsAnimatorStopsOnceTheHoleReachesMaxLevel() {
		GameManager gm = Match.Game();
		TurnOffAnimationAfter1Frame model = Program.Add<TurnOffAnimationAfter1Frame>("Tree", null, new Vector3(1, 0, 2));
		Animator animator = model.gameObject.AddComponent<Animator>();
		Program.Add<MeshRenderer>("Leaves", model.transform);
		model.maxLevel = 2;
		Match.Run(0.5f);
		Assert.True(animator.enabled);
		// The model's animator turns off once the person's target level reaches the model's max
		// level.
		Match.Person.targetPlayerLevel = 2;
		Match.Run(0.2f);
		Assert.False(animator.enabled);
	}

	[Fact]
	public void TheFrameRateLabelShowsFrameTimeAndFramesPerSecond() {
		SceneManager.LoadScene("Town");
		Program.Add<FPSDisplay>("FPS");
		Match.Run(4);
		// One label remains, so the list holds only the last frame's text; it shows the fixed step
		// as 33.3 ms, which reads as 30 fps.
		Assert.Equal(new[] { "33.3 ms (30 fps)" }, GUI.labels);
	}

	[Fact]
	public void ChunkScenesRegisterByNumberAndPositionsMapToChunksAndBack() {
		SceneManager.LoadScene("Town");
		Program.BuildTown();
		Match.Run(Program.step);
		SceneRootManager chunks = UnityEngine.Object.FindObjectOfType<SceneRootManager>();
		// Chunks 0, 5 and 6 register under their numbers, with the file name taken from the
		// number.
		Assert.Equal(new[] { 0, 5, 6 }, chunks.sceneRoots.Keys.OrderBy(k => k));
		Assert.Equal("Town_chunk_5.unity", chunks.sceneRoots[5].filename);
		Assert.Equal(6, chunks.FindGridId(new Vector3(10, 0, -40)));
		// The point (10, 0, -40) lies in chunk 6, but chunk 6 maps back to (25, 0, -25), its own
		// position, not the point.
		Assert.Equal(new Vector3(25, 0, -25), chunks.FindGridPosition(6));
	}

	[Fact]
	public void ALoopedOutlineBuildsAQuadAndABodyPointPerSegment() {
		PlayerPhysics outline = Program.Add<PlayerPhysics>("Outline");
		Assert.True(outline.buildGeometry());
		// 72 segments with 20 floats each fill 1440 quad floats.
		Assert.Equal(72 * 20, outline.floatRawIndex);
		Assert.Equal(73 * 2, outline.floatBodyRawIndex);
		// There are 73 body points of 2 floats each; the last one starts at index 144 and repeats
		// the first, closing the loop.
		Assert.Equal(outline.floatBodyRaw[0], outline.floatBodyRaw[144]);
		// The outline is about 40 units across, checked to whole units.
		Assert.Equal(40, outline.size.x, 0);
	}

	[Fact]
	public void EscapeQuitsLeavingGoesToMasterSceneAndALostConnectionIsRejoined() {
		GameManager gm = Match.Game();
		Input.keysDown.Add(KeyCode.Escape);
		Match.Run(Program.step);
		// Escape stops the engine; the flag is set again so the test can go on.
		Assert.False(Engine.running);
		Engine.running = true;
		PhotonNetwork.connected = false;
		PhotonNetwork.connecting = true;
		Match.Run(Program.step);
		// While Photon is still connecting, the game waits and stays in its scene.
		Assert.Equal("Game", SceneManager.GetActiveScene().name);
		PhotonNetwork.connecting = false;
		Match.Run(Program.step);
		// Once it is no longer connecting, the lost connection is restored.
		Assert.True(PhotonNetwork.connected);
		gm.LeaveRoomAndScene();
		Assert.Equal("MasterScene", SceneManager.GetActiveScene().name);
		// A fresh game scene can also go straight to the master scene.
		Match.Game().GoToMasterScene();
		Assert.Equal("MasterScene", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void APlayerWhoLeavesIsUnregisteredAndTheMasterLogsComingsAndGoings() {
		GameManager gm = Match.Game();
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		PhotonPlayer friend = Match.Friend(gm);
		Assert.Equal("Friend", gm.players["friend"].nickname);
		gm.OnPhotonPlayerDisconnected(friend);
		Console.SetOut(console);
		Assert.False(gm.players.ContainsKey("friend"));
		// After the friend leaves, three remain: the person and the two bots.
		Assert.Equal(3, gm.rankedPlayerList.Count);
		Assert.Contains("OnPhotonPlayerConnected() Friend", log.ToString());
		Assert.Contains("OnPhotonPlayerDisconnected() Friend", log.ToString());
		Assert.Contains("PhotonNetwork : Loading Level : 2", log.ToString());
	}

	[Fact]
	public void OfflineFoodIsFoundForBotsAndDestroyedFoodDropsOutWhilePlaying() {
		GameManager gm = Match.Game();
		FoodShaderManager near = Program.Food("Near", 9, -1, Match.small, "FoodObject");
		FoodShaderManager far = Program.Food("Far", -5, 5, Match.small, "FoodObject");
		Match.Run(Program.step);
		Assert.Equal(2, FoodShaderManager.unitsSearch.Count);
		// Near is at (9, -1), so it is the closest food to bot 0's start at (10, 0, 0).
		Assert.Same(near, FoodShaderManager.unitsSearch.FindClosest(new Vector3(10, 0, 0)));
		UnityEngine.Object.Destroy(far.gameObject);
		Match.Play(gm);
		// Food destroyed before play starts drops out of the search, leaving one.
		Assert.Equal(1, FoodShaderManager.unitsSearch.Count);
	}

	[Fact]
	public void AHolesPositionPointsLevelLifeAndColourReachTheOtherClients() {
		GameManager gm = Match.Game();
		PlayerController other = Match.Bot(gm, 1);
		Match.Person.AddPoints(25);
		Match.Person.KillPlayer();
		Match.Person.transform.position = new Vector3(1, 0, 2);
		// One stream is written by the person and read by a bot's controller, as a remote copy
		// would read it; the fields have to be read back in the order they were written.
		PhotonStream stream = new PhotonStream { isWriting = true };
		Match.Person.OnPhotonSerializeView(stream, new PhotonMessageInfo());
		stream.isWriting = false;
		other.OnPhotonSerializeView(stream, new PhotonMessageInfo());
		Assert.Equal(new Vector3(1, 0, 2), other.transform.position);
		Assert.Equal(25, other.totalPoints);
		// Level 3 follows from the 25 points sent.
		Assert.Equal(3, other.targetPlayerLevel);
		Assert.False(other.isAlive);
		Assert.Equal(Match.Person.playerColor, other.playerColor);
	}
}
