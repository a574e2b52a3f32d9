/*
 * Freezes this object's Animator once its first active child renderer is on screen and the
 * followed player's targetPlayerLevel reaches maxLevel, then turns this component off.
 */
using UnityEngine;

public class TurnOffAnimationAfter1Frame : MonoBehaviour {
	public Renderer childRender;
	public FollowPlayer followPlayer;
	public int count;
	public bool isModelVisible;
	public int maxLevel = 14;
	// Start is called before the first frame update
	void Start() {
		followPlayer = Camera.main.GetComponent<FollowPlayer>();
		// Takes the first active child with a Renderer; if none exists, childRender stays null and
		// LateUpdate always returns early.
		for (int i = 0; i < transform.childCount; i++) {
			Transform t = transform.GetChild(i);
			if(t.gameObject.activeInHierarchy) {
				var r = t.gameObject.GetComponent<Renderer>();
				if(r != null) {
					childRender = r;
					break;
				}
			}
		}
	}

	// Update is called once per frame
	void Update() {
	}
	private void LateUpdate() {
		if(childRender == null || !childRender.isVisible) {
			return;
		}
        if (followPlayer.playerController != null && followPlayer.playerController.targetPlayerLevel >= maxLevel) {
            // The post-increment lets counts 0, 1 and 2 pass, so disabling happens on the fourth
            // qualifying frame.
            if (count++ > 2) {
                GetComponent<Animator>().enabled = false;
                enabled = false;
            }
        }
	}
	private void OnBecameInvisible() {
		isModelVisible = false;
	}
	private void OnBecameVisible() {
		isModelVisible = true;
	}
}
