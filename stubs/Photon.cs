// Stand-in for the Photon PUN 1 client (PhotonNetwork, Photon, ExitGames.Client.Photon) in offline
// mode: one local player and one room on this machine. No game server is reached; the other
// players of an online room exist only where the host makes them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ExitGames.Client.Photon {
	public class Hashtable : Dictionary<object, object> { }
}

namespace Photon {
	public class MonoBehaviour : UnityEngine.MonoBehaviour {
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}

	public class PunBehaviour : MonoBehaviour {
		public virtual void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged) { }
		public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
		public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
		public virtual void OnJoinedRoom() { }
		public virtual void OnLeftRoom() { }
		public virtual void OnDisconnectedFromPhoton() { }
	}
}

public enum PhotonTargets { All, Others, MasterClient, AllBuffered }

public class PunRPC : System.Attribute { }

public struct PhotonMessageInfo { }

public class PhotonPlayer {
	public string NickName = string.Empty;
	public string UserId;
}

public class Room {
	public ExitGames.Client.Photon.Hashtable CustomProperties = new ExitGames.Client.Photon.Hashtable();
	public bool IsOpen = true, IsVisible = true;
	public List<PhotonPlayer> players = new List<PhotonPlayer>();
	public int PlayerCount { get { return players.Count; } }

	// Offline, the change reaches every PunBehaviour at once.
	public void SetCustomProperties(ExitGames.Client.Photon.Hashtable propertiesToSet) {
		foreach(KeyValuePair<object, object> p in propertiesToSet) {
			CustomProperties[p.Key] = p.Value;
		}
		PhotonNetwork.Each(b => b.OnPhotonCustomRoomPropertiesChanged(propertiesToSet));
	}
}

public class PhotonView : Photon.MonoBehaviour {
	public PhotonPlayer owner;
	public bool isMine { get { return owner == PhotonNetwork.player; } }

	// Runs the method on this object at once; other clients exist only online.
	public void RPC(string methodName, PhotonTargets target, params object[] parameters) {
		foreach(UnityEngine.MonoBehaviour b in gameObject.components.OfType<UnityEngine.MonoBehaviour>().ToList()) {
			Engine.Call(b, methodName, parameters);
		}
	}
}

public class PhotonStream {
	public bool isWriting;
	Queue<object> data = new Queue<object>();
	public void SendNext(object obj) { data.Enqueue(obj); }
	public object ReceiveNext() { return data.Dequeue(); }
}

public static class PhotonNetwork {
	// The host sets connecting while a rejoin is under way.
	public static bool connected, connecting;
	public static Room room;
	public static PhotonPlayer player;
	static bool offline;

	// Going offline connects at once, as a new local player.
	public static bool offlineMode {
		get { return offline; }
		set {
			offline = connected = value;
			player = new PhotonPlayer { UserId = System.Guid.NewGuid().ToString() };
		}
	}
	public static PhotonPlayer[] playerList { get { return room == null ? new PhotonPlayer[0] : room.players.ToArray(); } }
	public static bool isMasterClient { get { return room != null; } }
	public static int ServerTimestamp { get { return (int)(Time.time * 1000); } }
	public static double time { get { return Time.time; } }

	internal static void Each(System.Action<Photon.PunBehaviour> callback) {
		foreach(Photon.PunBehaviour b in Object.FindObjectsOfType<Photon.PunBehaviour>().Where(b => b != null)) {
			callback(b);
		}
	}

	public static bool CreateRoom(string roomName) {
		room = new Room();
		room.players.Add(player);
		Each(b => b.OnJoinedRoom());
		return true;
	}

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group) {
		GameObject go = Object.Instantiate((GameObject)Resources.Load(prefabName), position, rotation);
		go.GetComponent<PhotonView>().owner = player;
		return go;
	}

	// Leaves the room; ReconnectAndRejoin goes back into it.
	public static void Disconnect() {
		connected = false;
		Each(b => b.OnLeftRoom());
		Each(b => b.OnDisconnectedFromPhoton());
	}

	// Refused while a rejoin is under way, as by the client.
	public static bool ReconnectAndRejoin() {
		if(room == null || connecting) {
			return false;
		}
		connected = true;
		Each(b => b.OnJoinedRoom());
		return true;
	}
}

public static class SceneManagerHelper {
	public static string ActiveSceneName { get { return SceneManager.GetActiveScene().name; } }
}
