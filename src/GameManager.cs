using UnityEngine;
using Photon;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
#if UNITY_ADS
using UnityEngine.Advertisements;
#endif

public class GameManager : PunBehaviour {


	#region Public Fields

	public enum GameState {
		None,
		Waiting,
		Starting,
		Playing,
		Finished
	}

	public int maxWaitTime = 5;
	public int maxStartTime = 3;
	public int maxGameTime = 180;
	public float botSpawnDistance = 10f;

	public GameState gameState;
	public int countdownEndTime;

	public GameObject androidControls;

	public Button playAloneButton;
	public TextMeshProUGUI statusText;
	public TextMeshProUGUI gameTimeText;
	public TextMeshProUGUI pointsText;
	public TextMeshProUGUI countdownText;
	public EasyTween countdownTween;
	public EasyTween finishedUITween;

	public static GameManager Instance;

	public List<TextMeshProUGUI> playersText = new List<TextMeshProUGUI>();
	public List<GameObject> endGameRanks = new List<GameObject>();

	[Tooltip("The prefab to use for representing the player")]
	public GameObject playerPrefab;

	public class PlayerRank {
		public bool ready;
		public float totalPoints;
		public string userID = string.Empty;
		public string nickname = string.Empty;
		public bool isLocal;
		public PlayerManager playerManager;
		public PlayerController playerController;
	}
	public Dictionary<string, PlayerRank> players = new Dictionary<string, PlayerRank>();
	public List<PlayerRank> rankedPlayerList = new List<PlayerRank>();

	private class IdComparer : IComparer<PlayerRank> {
		public int Compare(PlayerRank left, PlayerRank right) {
			return left.userID.CompareTo(right.userID);
		}
	}
	private class PointsComparer : IComparer<PlayerRank> {
		public int Compare(PlayerRank left, PlayerRank right) {
			if(left.totalPoints == right.totalPoints) {
				return left.nickname.CompareTo(right.nickname);
			} else {
				return left.totalPoints > right.totalPoints ? -1 : 1;
			}
		}
	}

	public double lastUpdatePlayerTime;
	public double lastUpdatePlayerInterval = 0.1f;
	private IdComparer idComparer = new IdComparer();
	private PointsComparer pointsComparer = new PointsComparer();

	#endregion

	#region Private Fields
#pragma warning disable 0414, 0219

	private GameObject instance;
	public bool isInRoom;
	public bool isExiting;
	public Shader foodTypeShader;
	public Texture disolveTexture;
	public Sprite otherRankBG;
	public Sprite myRankBG;
	public Color redColor;
	public bool toggleColor;
	public int prevSimpleTimeLeft;
	public int currentServerTimestamp;
	public Sprite iconDisconnected;
	public Sprite iconKilled;
	public float screenDiagonal;

	public UnityEvent eventBeginWaiting;
	public UnityEvent eventBeginStarting;
	public UnityEvent eventBeginGame;
	public UnityEvent eventBeginGameEnding;
	public UnityEvent eventBeginFinished;

	public UnityEvent eventWaitInterval;
	public UnityEvent eventStartInterval;
	public UnityEvent eventGameInterval;
	public UnityEvent eventGameEndingInterval;
#pragma warning restore 0414, 0219
	#endregion

	private void Start() {
		Instance = this;

		int gamesPlayed = 0;
		if(PlayerPrefs.HasKey("gamesPlayed")) {
			gamesPlayed = PlayerPrefs.GetInt("gamesPlayed");
		}
		PlayerPrefs.SetInt("gamesPlayed", gamesPlayed + 1);

		if(!PhotonNetwork.connected) {
			SceneManager.LoadScene("MasterScene");
			return;
		}

		if(playerPrefab == null) {
			Debug.LogError("<Color=Red><b>Missing</b></Color> playerPrefab Reference. Please set it up in GameObject 'Game Manager'", this);
		} else {
			if(PlayerManager.LocalPlayerInstance == null) {
				Debug.Log("We are Instantiating LocalPlayer from " + SceneManagerHelper.ActiveSceneName);
				// we're in a room. spawn a character for the local player.
				// it gets synced by using PhotonNetwork.Instantiate
				PhotonNetwork.Instantiate(this.playerPrefab.name, new Vector3(0f, 0f, 0f), Quaternion.identity, 0);
				if(PhotonNetwork.offlineMode) {
					// bots play against the person offline, spread around its spawn point
					PlayerColorSettings colorSettings = FindObjectOfType<PlayerColorSettings>();
					for(int i = 0; i < colorSettings.enemyCount; i++) {
						float angle = i * 2f * Mathf.PI / colorSettings.enemyCount;
						PlayerController bot = PhotonNetwork.Instantiate(this.playerPrefab.name, new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle)) * botSpawnDistance, Quaternion.identity, 0).GetComponent<PlayerController>();
						bot.isBot = true;
						bot.botID = colorSettings.startEnemyID + i;
					}
				}
			} else {
				Debug.Log("Ignoring scene load for " + SceneManagerHelper.ActiveSceneName);
			}
		}
	}

	private void Update() {
		currentServerTimestamp = PhotonNetwork.ServerTimestamp;
		if(currentServerTimestamp == 0) {
			currentServerTimestamp = (int)(Time.time * 1000);
		}

		if(gameState == GameState.None) {
			gameState = GameState.Waiting;
			EventNewGameState(gameState);
		}

		if(Input.GetKeyDown(KeyCode.Escape)) {
			QuitApplication();
		}

		
		if(lastUpdatePlayerTime > 0) {
			double delta = lastUpdatePlayerTime - PhotonNetwork.time;
			if(delta > 0) {
				return;
			} else {
				lastUpdatePlayerTime = PhotonNetwork.time + lastUpdatePlayerInterval;
			}
		}

		if(gameState != GameState.Finished) {
			if(countdownEndTime - currentServerTimestamp > 1) {
				if(!PhotonNetwork.connected && !PhotonNetwork.connecting) {
					int count = 0;
					int maxCount = 20;
					while(count++ < maxCount) {
						try {
							if(PhotonNetwork.ReconnectAndRejoin()) {
								count = -1;
								break;
							}
						} catch(System.Exception e) {
							Debug.LogError(e.Message);
							Debug.LogError("Failed to connect. Retrying...");
						}
					}

					if(count != -1) {
						PlayerPrefs.SetString("error", "<color=red>Connection to server was lost.</color>");
						LeaveRoomAndScene();
					}
				}
			}
		}

		switch(gameState) {
		case GameState.None:
			if(PhotonNetwork.isMasterClient) {
				gameState = GameState.Waiting;
			}
			break;
		case GameState.Waiting:
			WaitingForPlayers();
			PlayerReadyText();
			break;
		case GameState.Starting:
			StartingGame();
			break;
		case GameState.Playing:
			Playing();
			UpdateTextScores();
			UpdatePlayerArrows();
			break;
		case GameState.Finished:
			Finished();
			break;
		}
	}

	public void RegisterPlayer(PlayerManager playerManager, PlayerController controller) {
		string usedID = controller.userID;

		if(controller.IsBot()) {
			usedID += players.Count;
		}

		PlayerRank rank = null;

		if(players.ContainsKey(usedID)) {
			rank = players[usedID];
			if(rank == null) {
				rank = new PlayerRank();
			}
		} else {
			rank = new PlayerRank();
			rank.userID = usedID;

			players.Add(usedID, rank);
			rankedPlayerList.Add(rank);
		}

		rank.nickname = playerManager.photonView.owner.NickName;
		if(controller.IsBot()) {
			rank.nickname = "Bot" + controller.botID;
		}
		rank.isLocal = playerManager.photonView.isMine;
		rank.playerManager = playerManager;
		rank.playerController = controller;

		playerManager.playerRank = rank;
	}
	public void UnregisterPlayer(string id) {
		if((gameState == GameState.Waiting || gameState == GameState.Starting) && players.ContainsKey(id)) {
			rankedPlayerList.Remove(players[id]);
		}
		players.Remove(id);
	}

	public void PlayerReadyText() {
		rankedPlayerList.Sort(idComparer);

		int numReady = 0;
		for(int i = 0; i < playersText.Count; i++) {
			if(i >= rankedPlayerList.Count) {
				playersText[i].text = string.Empty;
				playersText[i].color = Color.white;
				
				UpdateEndGameRank(i, string.Empty, 0, false, false);

				continue;
			}
			
			playersText[i].color = rankedPlayerList[i].playerController.playerColor;
			if(rankedPlayerList[i].ready) {
				numReady++;
				playersText[i].text = rankedPlayerList[i].nickname + "<indent=40%><b><color=#5aa700>READY</color></b></indent>";
			} else {
				playersText[i].text = rankedPlayerList[i].nickname + "<indent=40%><b><color=#e71d32>NOT READY</color></b></indent>";
			}
		}

		//start game
		if(PhotonNetwork.isMasterClient && numReady > 0 && numReady >= PhotonNetwork.playerList.Length) {
			StartGameInSeconds(maxStartTime);
		}
	}

	public void EmptyTextScores() {
		for(int i = 0; i < playersText.Count; i++) {
			playersText[i].text = string.Empty;
			UpdateEndGameRank(i, string.Empty, 0, false, false);
		}
	}

	public static string[] ordinalSuffixes = new string[] { "st", "nd", "rd", "th", "th", "th", "th", "th" };
	public void UpdateTextScores() {
		for(int i = 0; i < rankedPlayerList.Count; i++) {
			if(rankedPlayerList[i].playerManager == null)
				continue;

			rankedPlayerList[i].totalPoints = rankedPlayerList[i].playerController.totalPoints;
		}
		
		rankedPlayerList.Sort(pointsComparer);

		bool foundMyself = false;
		bool playerExists = false;

		int points = 0;
		for(int i = 0; i < playersText.Count; i++) {
			if(i < rankedPlayerList.Count) {
				points = Mathf.FloorToInt(rankedPlayerList[i].totalPoints);
				playerExists = rankedPlayerList[i].playerManager != null;
				foundMyself = playerExists ? rankedPlayerList[i].playerController.IsMine() && !rankedPlayerList[i].playerController.IsBot() : false;

				UpdateEndGameRank(i, rankedPlayerList[i].nickname, points, true, foundMyself);

				string numColor = "white";
				if(i == 0)
					numColor = "yellow";

				playersText[i].text = "<color=" + numColor + ">" + (i + 1) + "<size=16>" + ordinalSuffixes[i] + "</size></color>" +
							"<indent=15%>" + rankedPlayerList[i].nickname + "</indent>" +
							"<color=white><indent=65%>" + points + "</indent></color>";
				
				playersText[i].color = rankedPlayerList[i].playerController.playerColor;

				if(foundMyself) {
					UpdatePoints(rankedPlayerList[i].totalPoints);
				}

				if(!playerExists)
					continue;

				if(i == 0) {
					rankedPlayerList[i].playerController.headPiece.SetActive(true);
				} else {
					rankedPlayerList[i].playerController.headPiece.SetActive(false);
				}
			} else {
				playersText[i].text = string.Empty;
				UpdateEndGameRank(i, string.Empty, 0, false, false);
			}
		}
	}
	public void UpdateEndGameRank(int rank, string name, int points, bool playerExists, bool isMine) {
		GameObject go = endGameRanks[rank];
		TextMeshProUGUI[] tmpro = go.transform.GetComponentsInChildren<TextMeshProUGUI>();
		Image img = go.GetComponentInChildren<Image>();
		img.sprite = isMine ? myRankBG : otherRankBG;

		if(playerExists) {
			tmpro[0].text = "" + (rank + 1) + ordinalSuffixes[rank];
			tmpro[1].text = name;
			tmpro[1].color = rankedPlayerList[rank].playerController.playerColor;
			tmpro[2].text = "" + points;

		} else {
			tmpro[0].text = "" + (rank + 1) + ordinalSuffixes[rank];
			tmpro[1].text = "-";
			tmpro[2].text = "-";
		}
	}

	public void UpdatePoints(float points) {
		pointsText.text = "Score: " + Mathf.FloorToInt(points);
	}

	public void StartWait() {
		countdownEndTime = currentServerTimestamp + maxWaitTime * 1000;
		UpdateRoomProperties(countdownEndTime, GameState.Waiting);
	}

	public void StartGameInSeconds(int seconds) {
		playAloneButton.gameObject.SetActive(false);
		countdownEndTime = currentServerTimestamp + seconds * 1000;
		UpdateRoomProperties(countdownEndTime, GameState.Starting);
	}

	public void TogglePlayerReady() {
		string userId = PhotonNetwork.player.UserId;
		PlayerManager pm = players[userId].playerManager;
		bool isReady = pm.ToggleReady();
		TextMeshProUGUI tmpro = playAloneButton.GetComponentInChildren<TextMeshProUGUI>();
		tmpro.text = "Ready";
		if(isReady) {
			tmpro.text = "Not Ready";
		}
	}

	public void StartGame() {
		playAloneButton.gameObject.SetActive(false);
		statusText.gameObject.SetActive(false);
		countdownEndTime = currentServerTimestamp + maxGameTime * 1000;
		UpdateRoomProperties(countdownEndTime, GameState.Playing);
		LockRoom();
	}

	public void UpdateTextColors(int playerID, Color c) {
	}

	public void WaitingForPlayers() {
		if(PhotonNetwork.isMasterClient) {
			if(countdownEndTime == 0) {
				StartWait();
			} else {
				int timeRemaining = countdownEndTime - currentServerTimestamp;

				if(timeRemaining <= 0) {
					StartGameInSeconds(maxStartTime);
				}
			}
		}

		statusText.gameObject.SetActive(true);
		int millisecondsLeft = countdownEndTime - currentServerTimestamp;
		int simpleTimeLeft = Mathf.CeilToInt(millisecondsLeft / 1000f);
		if(simpleTimeLeft != prevSimpleTimeLeft) {
			eventWaitInterval.Invoke();
		}
		if(millisecondsLeft > 0) {
			statusText.text = "Waiting for Players\n" + simpleTimeLeft;
		}

		prevSimpleTimeLeft = simpleTimeLeft;
	}

	public void StartingGame() {
		if(PhotonNetwork.isMasterClient) {
			int timeRemaining = countdownEndTime - currentServerTimestamp;
			timeRemaining = Mathf.CeilToInt(timeRemaining / 1000f);

			if(timeRemaining <= 0) {
				StartGame();
				return;
			}
		}

		statusText.gameObject.SetActive(true);
		int millisecondsLeft = countdownEndTime - currentServerTimestamp;
		int simpleTimeLeft = Mathf.CeilToInt(millisecondsLeft / 1000f);
		if(simpleTimeLeft != prevSimpleTimeLeft) {
			eventStartInterval.Invoke();
		}
		if(millisecondsLeft > 0) {
			statusText.text = "Starting Game\n" + simpleTimeLeft;
		}

		prevSimpleTimeLeft = simpleTimeLeft;
	}

	public void Playing() {
		if(PhotonNetwork.offlineMode) {
			FoodShaderManager.unitsSearch.UpdatePositions(1.0f);
		}

		if(PhotonNetwork.isMasterClient) {
			int timeRemaining = countdownEndTime - currentServerTimestamp;

			if(timeRemaining <= 0) {
				countdownEndTime = 0;
				UpdateRoomProperties(countdownEndTime, GameState.Finished);
			}
		}

		int millisecondsLeft = countdownEndTime - currentServerTimestamp;
		int simpleTimeLeft = Mathf.CeilToInt(millisecondsLeft / 1000f);
		if(millisecondsLeft > 0) {
			gameTimeText.text = "Time: " + simpleTimeLeft;
		}

		if(simpleTimeLeft != prevSimpleTimeLeft) {
			eventGameInterval.Invoke();
		}
		if(simpleTimeLeft <= 11) {

			if(simpleTimeLeft < 0) {
				simpleTimeLeft = 0;
			}

			if(simpleTimeLeft == 11 && prevSimpleTimeLeft != 11) {
				eventBeginGameEnding.Invoke();
			}

			if(simpleTimeLeft != prevSimpleTimeLeft) {
				eventGameEndingInterval.Invoke();
			}

			if(!countdownText.gameObject.activeInHierarchy) {
				countdownTween.OpenObjectAnimation();
			}
			countdownText.text = simpleTimeLeft.ToString();

			if(simpleTimeLeft <= 5) {
				if(toggleColor) {
					countdownText.color = Color.red;
				} else {
					countdownText.color = Color.white;
				}
				toggleColor = !toggleColor;
			}
		}

		prevSimpleTimeLeft = simpleTimeLeft;
	}

	public float playerArrowPosSpeed = 10.0f;
	public float playerArrowAngSpeed = 10.0f;
	public List<Image> playerIcons = new List<Image>();
	public List<RectTransform> playerArrows = new List<RectTransform>();
	public float halfpi = Mathf.PI / 2.0f;
	public void UpdatePlayerArrows() {
		int halfVectorX = Screen.width / 2;
		int halfVectorY = Screen.height / 2;

		Vector3 pos = PlayerManager.LocalPlayerInstance.playerController.transform.position;

		if(screenDiagonal == 0) {
			screenDiagonal = Mathf.Sqrt(halfVectorX * halfVectorX + halfVectorY * halfVectorY);
		}

		for(int i = 0; i < playerArrows.Count; i++) {
			playerArrows[i].gameObject.SetActive(false);

			if(i >= rankedPlayerList.Count) {
				playerIcons[i].color = Color.clear;
				playerIcons[i].sprite = null;
				continue;
			}

			if(rankedPlayerList[i] == null) {
				continue;
			}

			if(rankedPlayerList[i].playerManager == null) {
				playerIcons[i].color = rankedPlayerList[i].playerController.playerColor;
				playerIcons[i].sprite = iconDisconnected;
				continue;
			}

			if(!rankedPlayerList[i].playerController.isAlive) {
				playerIcons[i].color = rankedPlayerList[i].playerController.playerColor;
				playerIcons[i].sprite = iconKilled;
			} else {
				playerIcons[i].color = Color.clear;
				playerIcons[i].sprite = null;
			}

			Vector3 posOther = rankedPlayerList[i].playerController.transform.position;
			Vector2 v = Camera.main.WorldToScreenPoint(posOther);
			
			if(v.x < 0 || v.x > Screen.width  ||
				v.y < 0 || v.y > Screen.height) {

				playerArrows[i].gameObject.SetActive(true);
				playerArrows[i].GetComponent<Image>().color = rankedPlayerList[i].playerController.playerColor;

				Vector3 diff = pos - posOther;
				diff.Normalize();

				float rot_z = Mathf.Atan2(diff.z, diff.x);
				float angle = rot_z - halfpi;

				v.x = Mathf.Sin(angle) * screenDiagonal;
				v.y = -Mathf.Cos(angle) * screenDiagonal;

				RectTransform rt = playerArrows[i].GetComponent<RectTransform>();
				v.x += halfVectorX;
				v.y += halfVectorY;

				if(v.x < 0) v.x = 0;
				if(v.x > Screen.width) v.x = Screen.width;
				if(v.y < 0) v.y = 0;
				if(v.y > Screen.height) v.y = Screen.height;

				Vector3 angles = rt.eulerAngles;
				angles.z = Mathf.LerpAngle(angles.z, (rot_z + Mathf.PI) * Mathf.Rad2Deg, Time.deltaTime * playerArrowAngSpeed);
				rt.position = Vector2.Lerp(rt.position, v, Time.deltaTime * playerArrowPosSpeed);
				rt.eulerAngles = angles;
			}
		}
	}

	public void Finished() {
		countdownText.gameObject.SetActive(false);
		LeaveRoom();
		finishedUITween.OpenObjectAnimation();
		lastUpdatePlayerTime = PhotonNetwork.time + 1000000;

		gameTimeText.text = "0";
	}

	public void UpdateRoomProperties(int endtime, GameState state) {
		ExitGames.Client.Photon.Hashtable h = new ExitGames.Client.Photon.Hashtable();
		h.Add("countdownEndTime", endtime);
		h.Add("gameState", state.ToString());
		PhotonNetwork.room.SetCustomProperties(h);
	}

	public void LockRoom() {
		PhotonNetwork.room.IsOpen = false;
		PhotonNetwork.room.IsVisible = false;
	}

	public void EventNewGameState(GameState prevGameState) {
		switch(gameState) {
		case GameState.Waiting:
			eventBeginWaiting.Invoke();
			break;
		case GameState.Starting:
			eventBeginStarting.Invoke();
			break;
		case GameState.Playing:
			statusText.gameObject.SetActive(false);
			gameTimeText.gameObject.SetActive(true);
			eventBeginGame.Invoke();
			break;
		case GameState.Finished:
			eventBeginFinished.Invoke();
			break;
		}
	}

	public void UpdateRoomProperties(ExitGames.Client.Photon.Hashtable props) {
		
		if(props.ContainsKey("gameState")) {
			GameState prevGameState = gameState;

			gameState = (GameState)System.Enum.Parse(typeof(GameState), (string)props["gameState"]);

			if(gameState != prevGameState) {
				EventNewGameState(prevGameState);
			}

			if(gameState != GameState.Waiting) {
				playAloneButton.gameObject.SetActive(false);
			}
		}
		if(props.ContainsKey("countdownEndTime")) {
			countdownEndTime = (int)props["countdownEndTime"];
		}
	}

	#region Photon Messages

	public override void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable props) {
		base.OnPhotonCustomRoomPropertiesChanged(props);

		UpdateRoomProperties(props);
	}

	public override void OnPhotonPlayerConnected(PhotonPlayer other) {
		Debug.Log("OnPhotonPlayerConnected() " + other.NickName);
		if(PhotonNetwork.isMasterClient) {
			Debug.Log("OnPhotonPlayerConnected isMasterClient " + PhotonNetwork.isMasterClient);
			LoadArena();
		}
	}
	public override void OnPhotonPlayerDisconnected(PhotonPlayer other) {
		Debug.Log("OnPhotonPlayerDisconnected() " + other.NickName);
		if(PhotonNetwork.isMasterClient) {
			Debug.Log("OnPhotonPlayerConnected isMasterClient " + PhotonNetwork.isMasterClient);
			LoadArena();
		}

		UnregisterPlayer(other.UserId);
	}

	public override void OnJoinedRoom() {
		base.OnJoinedRoom();
		
		UpdateRoomProperties(PhotonNetwork.room.CustomProperties);
		isInRoom = true;
	}

	public override void OnLeftRoom() {
		isInRoom = false;
		if(isExiting) {
			SceneManager.LoadScene("MasterScene");
		}
	}

	public override void OnDisconnectedFromPhoton() {
		base.OnDisconnectedFromPhoton();

		isInRoom = false;
		if(isExiting) {
			SceneManager.LoadScene("MasterScene");
		}
	}
	#endregion
	
	#region Public Methods

	public void LeaveRoom() {
		if(PhotonNetwork.connected) {
			PhotonNetwork.Disconnect();
		} else {
			isInRoom = false;
			if(isExiting) {
				SceneManager.LoadScene("MasterScene");
			}
		}
	}

	public void LeaveRoomAndScene() {
		isExiting = true;
		LeaveRoom();
	}

	public void GoToMasterScene() {
		isExiting = true;
		SceneManager.LoadScene("MasterScene");
	}

	public void QuitApplication() {
		#if !UNITY_WEBGL
		Application.Quit();
		#endif
	}

	#endregion
	
	#region Private Methods

	void LoadArena() {
		if(!PhotonNetwork.isMasterClient) {
			Debug.LogError("PhotonNetwork : Trying to Load a level but we are not the master Client");
		}

		Debug.Log("PhotonNetwork : Loading Level : " + PhotonNetwork.room.PlayerCount);
	}

	#endregion
}
