/*
 * Rule tests for the game run as xUnit facts against Unity scenes built by the Program and Match
 * helpers. Each test builds a scene or game, advances time with Match.Run, and then asserts on the
 * resulting game state, layers, points, active scene or selected colour. Static state such as the
 * PhotonNetwork flags, PlayerPrefs and FoodShaderManager.unitsSearch is shared between tests, so
 * the tests that depend on it set it first.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class RuleTests {
	[Fact]
	public void AGameStartedWithoutAConnectionGoesBackToMasterScene() {
		// With offline mode off and no connection made, one step must send the game back to
		// MasterScene with no local player instance.
		PhotonNetwork.offlineMode = false;
		Program.BuildGameScene();
		Match.Run(Program.step);
		Assert.Equal("MasterScene", SceneManager.GetActiveScene().name);
		Assert.True(PlayerManager.LocalPlayerInstance == null);
	}

	[Fact]
	public void TheWaitingCountdownRunningOutStartsTheGameWithoutAnyoneReady() {
		GameManager gm = Match.Game();
		// After 4.8 seconds the game is still Waiting, and after 5.1 seconds in total it is
		// Starting, so the countdown ends between those two times.
		Match.Run(4.8f);
		Assert.Equal(GameManager.GameState.Waiting, gm.gameState);
		Match.Run(0.3f);
		Assert.Equal(GameManager.GameState.Starting, gm.gameState);
		Assert.False(gm.playAloneButton.gameObject.activeSelf);
	}

	[Fact]
	public void EqualHolesNeverEatEachOtherAndADeadHoleReactsToNothing() {
		GameManager gm = Match.Game();
		PlayerController bot = Match.Bot(gm, 0);
		bot.transform.position = new Vector3(0.1f, 0, 0);
		Match.Run(0.2f);
		Assert.True(Match.Person.isAlive && bot.isAlive);
		// The bot is moved to x 20 so that only the dead person is near the crate at the origin.
		bot.transform.position = new Vector3(20, 0, 0);
		Match.Person.KillPlayer();
		FoodShaderManager crate = Program.Food("Crate", 0, 0, Match.small, "FoodObject");
		Match.Run(0.5f);
		// The crate keeps its standing layer and the dead person scores nothing.
		Assert.Equal(Match.Layer("FoodObject"), crate.gameObject.layer);
		Assert.Equal(0, Match.Person.totalPoints);
	}

	[Fact]
	public void FoodLeavingTheSphereOrTheBoxBelowStillFallingStandsAgain() {
		GameManager gm = Match.Game();
		FoodShaderManager crate = Program.Food("Crate", 0.4f, 0, Match.small, "FoodObject");
		Match.Run(Program.step);
		// A crate placed 0.4 from the person is switched to its falling layer within one step.
		Assert.Equal(Match.Layer("FoodObjectFalling"), crate.gameObject.layer);
		Match.Person.transform.position = new Vector3(5, 0, 0);
		Match.Run(Program.step);
		Assert.Equal(Match.Layer("FoodObject"), crate.gameObject.layer);
		// Once the person moves away, the crate stands again with its drag set to 1.
		Assert.Equal(1, crate.GetComponent<Rigidbody>().drag);
		FoodShaderManager fallen = Program.Food("Fallen", 5, 0, Match.small, "FoodObjectFalling");
		fallen.transform.position = new Vector3(5, -2, 0);
		Match.Run(Program.step);
		Match.Person.transform.position = new Vector3(5, 0, 5);
		Match.Run(Program.step);
		Assert.Equal(Match.Layer("FoodObject"), fallen.gameObject.layer);
		// The expected score is 0.6 cubed times 10, which is 2.16, compared to three decimal
		// places.
		Assert.Equal(0.6f * 0.6f * 0.6f * 10, Match.Person.totalPoints, 3);
	}

	[Fact]
	public void NothingTurnsTransparentFromLevel20() {
		GameManager gm = Match.Game();
		Match.Person.levelSpeed = 0;
		Match.Person.targetPlayerLevel = 20;
		MeshRenderer tower = Program.Food("Tower", 0, -4, new Vector3(2, 6, 2), "FoodObject").GetComponent<MeshRenderer>();
		Match.Run(0.5f);
		// At target level 20, the tower behind the person must keep a shader other than the
		// transparent one on FollowPlayer.
		Assert.NotSame(Camera.main.GetComponent<FollowPlayer>().foodTransparentShader, tower.material.shader);
	}

	[Fact]
	public void APlayerLeavingWhilePlayingKeepsItsRankRow() {
		GameManager gm = Match.Game();
		Match.Play(gm);
		gm.OnPhotonPlayerDisconnected(Match.Friend(gm));
		// The disconnected player leaves the players map, but its row in rankedPlayerList stays.
		Assert.False(gm.players.ContainsKey("friend"));
		Assert.Contains(gm.rankedPlayerList, r => r.userID == "friend");
	}

	[Fact]
	public void ALostConnectionThatCannotBeRejoinedLeavesWithTheErrorSaved() {
		GameManager gm = Match.Game();
		PhotonNetwork.room = null;
		PhotonNetwork.connected = false;
		Match.Run(Program.step);
		// The lost connection message is stored under the "error" key before the game returns to
		// MasterScene.
		Assert.Contains("Connection to server was lost.", PlayerPrefs.GetString("error"));
		Assert.Equal("MasterScene", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void TheColourIndexWrapsBothWaysAndAVerticalSwipeChangesNothing() {
		PlayerPrefs.SetInt("color", 4);
		PlayerColorSettings colors = Program.BuildMasterScene();
		Match.Run(Program.step);
		// A left-to-right swipe wraps index 4 to 0, and the reverse swipe wraps it back to 4.
		Program.Swipe(new Vector2(200, 900), new Vector2(800, 900));
		Assert.Equal(0, colors.selectedID);
		Program.Swipe(new Vector2(800, 900), new Vector2(200, 900));
		Assert.Equal(4, colors.selectedID);
		// A mostly vertical swipe, with only 20 pixels of sideways movement, leaves the index at
		// 4.
		Program.Swipe(new Vector2(500, 200), new Vector2(520, 1500));
		Assert.Equal(4, colors.selectedID);
		Assert.Equal(colors.choices.GetRange(0, 4), colors.remaining);
	}

	[Fact]
	public void AnOpenOutlineSkipsItsLastPoint() {
		PlayerPhysics outline = Program.Add<PlayerPhysics>("Outline");
		outline.isLoop = false;
		outline.buildGeometry();
		// An open outline stores 71 points, giving 71 times 20 raw floats and 71 times 2 body
		// floats.
		Assert.Equal(71 * 20, outline.floatRawIndex);
		Assert.Equal(71 * 2, outline.floatBodyRawIndex);
	}

	[Fact]
	public void OnlineRoomsSpawnNoBotsAndKeepNoFoodSearch() {
		// A fresh search tree keeps food entries from earlier tests out of the count.
		FoodShaderManager.unitsSearch = new KdTree<FoodShaderManager>(true);
		PhotonNetwork.offlineMode = false;
		PhotonNetwork.connected = true;
		PhotonNetwork.CreateRoom("Online");
		GameManager gm = Program.BuildGameScene();
		Program.Food("Crate", 3, 3, Match.small, "FoodObject");
		Match.Run(Program.step);
		// Only the local player exists after one step, so no bots are spawned.
		Assert.Single(gm.players);
		Assert.Equal(0, FoodShaderManager.unitsSearch.Count);
	}

	[Fact]
	public void FoodLayersRoundTripThroughTheirFallingTwins() {
		GameManager gm = Match.Game();
		foreach(string name in PlayerController.foodLayers) {
			// Each food layer maps to a falling layer and back again, and only FoodVomit is
			// reported as a vomit layer.
			int falling = Match.Person.TransitionToFallingFoodLayer(Match.Layer(name));
			Assert.True(PlayerController.IsFallingFoodLayer(falling) && !PlayerController.IsStandingFoodLayer(falling));
			Assert.Equal(name == "FoodVomit", PlayerController.IsVomitFoodLayer(falling));
			Assert.Equal(Match.Layer(name), Match.Person.TransitionToStandingFoodLayer(falling));
		}
		// HoleTrigger is not a food layer, so the transition returns it unchanged.
		int hole = Match.Layer("HoleTrigger");
		Assert.False(PlayerController.IsAnyFoodLayer(hole));
		Assert.Equal(hole, Match.Person.TransitionToFallingFoodLayer(hole));
	}
}
