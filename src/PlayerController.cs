using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Sits on the player prefab's root beside its PhotonView. Moves the hole, sizes it by level,
/// scores what it eats, and keeps it alive or counting down to its revival.
/// </summary>
public class PlayerController : Photon.MonoBehaviour {

	// Each standing food layer has a falling twin named with "Falling" after it.
	public static string[] foodLayers = new string[] { "FoodObject", "FoodObjectTrans", "FoodVomit" };

	public bool isBot;
	public int botID;
	public bool isAlive = true;
	public float totalPoints;
	public int targetPlayerLevel = 1;
	public float playerLevel = 1;
	public float pointsPerLevel = 10;
	public float foodPointsMultiplier = 10;
	public float levelSpeed = 2;
	public float moveSpeed = 5;
	public float vacuumForce = 300;
	public float vacuumDepth = 10;
	public float reviveTime = 5;
	public double reviveEndTime;
	public Vector3 targetPosition;
	public Color playerColor = Color.white;
	public GameObject headPiece;
	public PlayerManager playerManager;
	public UnityEvent eventEatFoodPlayer = new UnityEvent();

	public string userID {
		get { return photonView.owner.UserId; }
	}

	void Awake() {
		playerManager = GetComponent<PlayerManager>();
	}

	void Start() {
		targetPosition = transform.position;
		PlayerColorSettings colorSettings = FindObjectOfType<PlayerColorSettings>();
		if(IsMine() && colorSettings != null) {
			playerColor = IsBot() ? colorSettings.RandomNext(botID - colorSettings.startEnemyID) : colorSettings.selected;
		}
	}

	void Update() {
		// The hole is one unit wide at scale 1, so its width on x and z is its level.
		playerLevel = Mathf.Lerp(playerLevel, targetPlayerLevel, Time.deltaTime * levelSpeed);
		transform.localScale = new Vector3(playerLevel, transform.localScale.y, playerLevel);

		if(!isAlive && RevivePlayerTimeLeftPercent() <= 0) {
			isAlive = true;
		}

		if(!IsMine() || !isAlive || GameManager.Instance == null || GameManager.Instance.gameState != GameManager.GameState.Playing) {
			return;
		}

		if(IsBot()) {
			FoodShaderManager food = FoodShaderManager.unitsSearch.FindClosest(transform.position);
			if(food != null) {
				targetPosition = food.transform.position;
			}
		} else {
			targetPosition = transform.position + new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
		}
		targetPosition.y = transform.position.y;
		transform.position = Vector3.MoveTowards(transform.position, targetPosition, moveSpeed * Time.deltaTime);
	}

	public bool IsMine() {
		return photonView.isMine;
	}

	public bool IsBot() {
		return isBot;
	}

	static int FoodLayerIndex(int layer, string suffix) {
		for(int i = 0; i < foodLayers.Length; i++) {
			if(LayerMask.NameToLayer(foodLayers[i] + suffix) == layer) {
				return i;
			}
		}
		return -1;
	}

	public static bool IsStandingFoodLayer(int layer) {
		return FoodLayerIndex(layer, string.Empty) >= 0;
	}

	public static bool IsFallingFoodLayer(int layer) {
		return FoodLayerIndex(layer, "Falling") >= 0;
	}

	public static bool IsVomitFoodLayer(int layer) {
		return layer == LayerMask.NameToLayer("FoodVomit") || layer == LayerMask.NameToLayer("FoodVomitFalling");
	}

	public static bool IsAnyFoodLayer(int layer) {
		return IsStandingFoodLayer(layer) || IsFallingFoodLayer(layer);
	}

	public int TransitionToFallingFoodLayer(int layer) {
		int i = FoodLayerIndex(layer, string.Empty);
		return i < 0 ? layer : LayerMask.NameToLayer(foodLayers[i] + "Falling");
	}

	public int TransitionToStandingFoodLayer(int layer) {
		int i = FoodLayerIndex(layer, "Falling");
		return i < 0 ? layer : LayerMask.NameToLayer(foodLayers[i]);
	}

	public bool CheckFitsInHole(BoxCollider box) {
		if(box == null) {
			return false;
		}
		Vector3 size = box.bounds.size;
		return Mathf.Max(size.x, size.z) <= transform.localScale.x;
	}

	public void AddPoints(float points) {
		totalPoints += points;
		int level = 1 + Mathf.FloorToInt(totalPoints / pointsPerLevel);
		if(level > targetPlayerLevel) {
			targetPlayerLevel = level;
			if(IsMine() && !IsBot()) {
				Camera.main.GetComponent<FollowPlayer>().UpdateCameraHeight();
			}
		}
	}

	public void CalculateFoodPoints(Collider food) {
		Vector3 size = food.bounds.size;
		AddPoints(size.x * size.y * size.z * foodPointsMultiplier);
	}

	public void vacuumIntoHole(Rigidbody rb) {
		Vector3 target = transform.position;
		target.y -= vacuumDepth;
		rb.AddForce((target - rb.transform.position).normalized * vacuumForce);
	}

	public void KillPlayer() {
		isAlive = false;
		reviveEndTime = Time.time + reviveTime;
	}

	public float RevivePlayerTimeLeftPercent() {
		return Mathf.Clamp01((float)(reviveEndTime - Time.time) / reviveTime);
	}

	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
		if(stream.isWriting) {
			stream.SendNext(transform.position);
			stream.SendNext(totalPoints);
			stream.SendNext(targetPlayerLevel);
			stream.SendNext(isAlive);
			stream.SendNext(playerColor);
		} else {
			transform.position = (Vector3)stream.ReceiveNext();
			totalPoints = (float)stream.ReceiveNext();
			targetPlayerLevel = (int)stream.ReceiveNext();
			isAlive = (bool)stream.ReceiveNext();
			playerColor = (Color)stream.ReceiveNext();
		}
	}
}
