/*
 * When a rigidbody on any food layer leaves this trigger, its drag and angular drag are reset, its
 * layer is switched through the parent's PlayerController, and that controller then scores it.
 */
using UnityEngine;

public class HoleBoxTrigger : MonoBehaviour {
	PlayerController playerController;
	int foodObjectLayer;
	int foodObjectFallingLayer;
	// Use this for initialization
	void Start () {
		foodObjectLayer = LayerMask.NameToLayer("FoodObject");
		foodObjectFallingLayer = LayerMask.NameToLayer("FoodObjectFalling");

		if(this.transform.parent != null) {
			playerController = this.transform.parent.GetComponent<PlayerController>();
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerExit(Collider other) {
		Rigidbody rb = other.GetComponent<Rigidbody>();
		if(rb == null)
			return;

		if(PlayerController.IsAnyFoodLayer(other.gameObject.layer)) {
			rb.drag = 1.0f;
			rb.angularDrag = 0.0f;

			// The layer is changed before scoring, so CalculateFoodPoints sees the object on its
			// new layer.
			other.gameObject.layer = playerController.TransitionToStandingFoodLayer(other.gameObject.layer);
			playerController.CalculateFoodPoints(other);
		}
	}
}
