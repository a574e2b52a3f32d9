using UnityEngine;

/// <summary>
/// Sits on the player prefab's root beside the PlayerController. Registers the player with the
/// GameManager, marks the local person's player for the camera, and carries its ready flag to
/// every client.
/// </summary>
public class PlayerManager : Photon.MonoBehaviour {

	public static PlayerManager LocalPlayerInstance;

	public PlayerController playerController;
	public GameManager.PlayerRank playerRank;

	void Awake() {
		playerController = GetComponent<PlayerController>();
	}

	void Start() {
		GameManager.Instance.RegisterPlayer(this, playerController);
		if(photonView.isMine && !playerController.IsBot()) {
			LocalPlayerInstance = this;
			Camera.main.GetComponent<FollowPlayer>().SetFollowPlayer(gameObject);
		}
	}

	public bool ToggleReady() {
		photonView.RPC("SetReady", PhotonTargets.All, !playerRank.ready);
		return playerRank.ready;
	}

	[PunRPC]
	void SetReady(bool ready) {
		playerRank.ready = ready;
	}
}
