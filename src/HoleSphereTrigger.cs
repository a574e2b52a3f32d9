/*
 * Gives a player's hole its pull, from a trigger sphere under the player object. Food that fits is
 * switched from a standing to a falling layer. While it stays inside, it gets low drag and its
 * rigidbody goes to the player's vacuum. On leaving, its drag and standing layer come back. When
 * two such spheres overlap, the smaller hole dies once it lies deep enough inside the larger,
 * which then scores. Every handler does nothing while the parent player is missing or dead.
 */
using UnityEngine;

public class HoleSphereTrigger : MonoBehaviour
{
    private PlayerController playerController;
    private int holeTriggerLayer;
    private SphereCollider mySphereCollider;
    /// <summary>
    /// Points the larger hole gains per unit of the eaten hole's size.
    /// </summary>
    public float playerKillPointsMultiplier = 2f;

    // Start is called before the first frame update
    void Start()
    {
        holeTriggerLayer = LayerMask.NameToLayer("HoleTrigger");
        // Without a parent the controller stays null, so every trigger handler returns at once.
        if (transform.parent != null)
        {
            playerController = transform.parent.GetComponent<PlayerController>();
        }
        mySphereCollider = GetComponent<SphereCollider>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnTriggerEnter(Collider other)
    {
        if (playerController == null || !playerController.isAlive)
        {
            return;
        }
        // Food that fits changes layer as soon as it touches the sphere, before OnTriggerStay
        // begins pulling it.
        if (PlayerController.IsStandingFoodLayer(other.gameObject.layer) && playerController.CheckFitsInHole(other.GetComponent<BoxCollider>()))
        {
            other.gameObject.layer = playerController.TransitionToFallingFoodLayer(other.gameObject.layer);
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (playerController == null || !playerController.isAlive)
        {
            return;
        }
        if (other.gameObject.layer == holeTriggerLayer)
        {
            SphereCollider otherSphere = other.GetComponent<SphereCollider>();
            HoleSphereTrigger otherHoleSphereTrigger = otherSphere.GetComponent<HoleSphereTrigger>();

            // Size is radius scaled by level, e.g. radius 1 at level 2 gives 2 against 5 for
            // radius 1 at level 5, so the bigger hole kills this one when their centres are under
            // 3 apart and gains 2 × 2 = 4 points.
            float playerSize = mySphereCollider.radius * playerController.playerLevel;
            float enemySize = otherSphere.radius * otherHoleSphereTrigger.playerController.playerLevel;
            if (enemySize > playerSize)
            {
                float distance = Vector3.Distance(other.gameObject.transform.position, transform.position);
                if (distance < enemySize - playerSize)
                {
                    playerController.KillPlayer();
                    otherHoleSphereTrigger.playerController.eventEatFoodPlayer.Invoke();
                    otherHoleSphereTrigger.playerController.AddPoints(playerSize * playerKillPointsMultiplier);
                }
            }
            // Another hole is never handled as food.
            return;
        }
        Rigidbody rb = other.GetComponent<Rigidbody>();
        if (rb == null)
        {
            return;
        }
        BoxCollider col = other.GetComponent<BoxCollider>();
        if (col == null)
        {
            return;
        }
        // A body switched to falling here is vacuumed by the next check in the same call.
        if (PlayerController.IsStandingFoodLayer(col.gameObject.layer) && playerController.CheckFitsInHole(col))
        {
            other.gameObject.layer = playerController.TransitionToFallingFoodLayer(other.gameObject.layer);
        }
        if (PlayerController.IsFallingFoodLayer(col.gameObject.layer) && playerController.CheckFitsInHole(col))
        {
            // Low drag lets the pull move the body quickly, and OnTriggerExit puts it back to 1.
            rb.drag = 0.1f;
            rb.angularDrag = 0.1f;
            playerController.vacuumIntoHole(rb);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (playerController == null || !playerController.isAlive)
        {
            return;
        }
        Rigidbody rb = other.GetComponent<Rigidbody>();
        if (rb == null)
        {
            return;
        }
        if (PlayerController.IsFallingFoodLayer(other.gameObject.layer))
        {
            rb.drag = 1f;
            rb.angularDrag = 1f;
            other.gameObject.layer = playerController.TransitionToStandingFoodLayer(other.gameObject.layer);
        }
    }
}
