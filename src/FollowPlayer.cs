/*
 * Moves this camera object to trail a followed player and fades the food that blocks the view to
 * that player. FixedUpdate sphere-casts from the camera toward the player at a timed interval,
 * swaps blocking food to a transparent shader, and logs it in transparentFood with the current
 * frame count. Food that later misses a cast, or starts falling, gets the visible shader back.
 * LateUpdate places the camera above and behind the player, rising and pulling back as the
 * player's level grows. OnRenderImage runs a full-screen effect only while the player is down
 * during play.
 */
using UnityEngine;
using System.Collections.Generic;

// This script is used to follow the player
public class FollowPlayer : MonoBehaviour
{
  public GameObject player;
  public GameObject lookAtObject;

  public PlayerController playerController;

  public Vector3 offsetPosition = new Vector3(0, 0, 0);
  public Vector3 offsetAngle = new Vector3(0, 0, 0);

  public Vector3 targetPosition = new Vector3(0, 0, 0);
  public Vector3 targetAngle = new Vector3(0, 0, 0);

  public float lerpSpeed = 10;

  /// <summary>
  /// A value of 0 turns the full-screen effect off completely; any other value becomes the effect's
  /// blend strength.
  /// </summary>
  public float intensity = 0;

  Material drunkMaterial;
  public Shader drunkShader;

  public float cameraHeight = 10.0f;
  public float cameraDistance = 9.0f;
  public float cameraDistMultiplier = 0.3f;
  public float cameraHeightMultiplier = 0.3f;
  public float cameraSpeed = 10.0f;
  public float minLerpDistance = 0.125f;

  bool leveledUp = false;
  public float targetHeight = 0;
  public float targetDistance = 0;
  public Vector3 cameraScale = Vector3.zero;
  public float targetScale = 1;

  private Vector3 directionToCamera = Vector3.zero;

  public long currentFoodFrame = 0;

  public Shader foodVisibleShader;
  public Shader foodTransparentShader;
  public Shader foodGlowShader;

  public Shader foodTypeShader;
  public Texture disolveTexture;

  /// <summary>
  /// Keyed by the food object's GetInstanceID, so a repeated hit updates its existing entry instead
  /// of adding a second one.
  /// </summary>
  public Dictionary<int, FoodShaderInfo> transparentFood = new Dictionary<int, FoodShaderInfo>();
  public class FoodShaderInfo
  {
    public GameObject go;
    public MeshRenderer mr;
    public FoodShaderManager shadermgr;
    public int id = 0;
    /// <summary>
    /// Value of currentFoodFrame at the last cast that hit this food; a mismatch during the restore
    /// pass means the food no longer blocks the view.
    /// </summary>
    public long frame = 0;
    public int type = 0;
  }

  public float defaultPlayerRadius = 0.8f;
  public float overlapPlayerRadiusMultiplier = 6;

  public float rimPowerNormalFood = 0.2f;
  public Color rimColorOversizedFood = Color.red;
  public Color rimColorVomitFood = Color.black;
  public float rimPowerOversizedFood = 1;
  public float rimPowerVomitFood = 1.3f;

  /// <summary>
  /// Seconds between casts. raycastLastTime holds the time the wait ends, with 0 meaning a cast may
  /// run on the next step.
  /// </summary>
  public double raycastInterval = 0.3f;
  public double raycastLastTime = 0;

  void Awake()
  {
    drunkMaterial = new Material(drunkShader);
  }

  // Use this for initialization
  void Start()
  {

  }

  void OnRenderImage(RenderTexture source, RenderTexture destination)
  {
    // The frame is copied through unchanged when the intensity is 0, when no player or player
    // manager is set, when the player is alive, or when a GameManager exists and is not in the
    // Playing state.
    if (intensity == 0 || playerController == null || playerController.playerManager == null ||
        (playerController != null && (playerController.isAlive ||
                                      (GameManager.Instance != null && GameManager.Instance.gameState != GameManager.GameState.Playing))))
    {
      Graphics.Blit(source, destination);
      return;
    }

    drunkMaterial.SetFloat("_bwBlend", intensity);
    // The shader gets the revive time left as a percentage from the player controller.
    drunkMaterial.SetFloat("_timeLeft", playerController.RevivePlayerTimeLeftPercent());
    Graphics.Blit(source, destination, drunkMaterial);
    return;
  }
  public void SetFollowPlayer(GameObject p)
  {
    if (p == null)
      return;
    player = p;
    playerController = p.GetComponent<PlayerController>();
  }

  public void UpdateCameraHeight()
  {
    if (playerController == null)
      return;
    targetHeight = cameraHeight + playerController.playerLevel * cameraHeightMultiplier;
    targetDistance = cameraDistance * cameraDistMultiplier;
    leveledUp = true;
  }


  void FixedUpdate()
  {
    if (playerController == null)
      return;

    // Unit vector from the player's target position to the camera; its negation aims the cast back
    // at the player.
    directionToCamera = transform.position - playerController.targetPosition;
    directionToCamera.Normalize();

    // Counts every physics step, including skipped ones, so any food not hit by the latest cast
    // always holds an older frame value.
    currentFoodFrame++;

    // When the wait runs out, this step only clears the timer, so the cast runs on the following
    // step.
    if (raycastLastTime > 0)
    {
      double timeLeft = raycastLastTime - Time.time;
      if (timeLeft <= 0.0)
        raycastLastTime = 0;
      return;
    }

    if (playerController.targetPlayerLevel >= 20)
    {
      return;
    }

    raycastLastTime = Time.time + raycastInterval;
    // A 0.1-radius sphere cast of unlimited length from the camera toward the player, hitting only
    // the three food layers.
    RaycastHit[] hits = Physics.SphereCastAll(transform.position, 0.1f, -directionToCamera, Mathf.Infinity, LayerMask.GetMask("FoodObject", "FoodObjectTrans", "FoodVomit"));

    foreach (RaycastHit h in hits)
    {
      if (PlayerController.IsStandingFoodLayer(h.collider.gameObject.layer)) {
        BoxCollider bc = h.collider as BoxCollider;
        // Food small enough to fit in the hole stays opaque.
        if (playerController.CheckFitsInHole(bc))
          continue;

        FoodShaderInfo fsi = null;
        if (transparentFood.ContainsKey(h.collider.gameObject.GetInstanceID()) == false)
        {

          fsi = new FoodShaderInfo();
          fsi.go = h.collider.gameObject;
          fsi.mr = h.collider.gameObject.GetComponent<MeshRenderer>();
          if (fsi.mr == null)
            fsi.mr = h.collider.gameObject.GetComponentInChildren<MeshRenderer>();

          fsi.shadermgr = fsi.go.GetComponent<FoodShaderManager>();
        }
        else
        {
          fsi = transparentFood[h.collider.gameObject.GetInstanceID()];
        }

        fsi.frame = currentFoodFrame;
        fsi.mr.material.shader = foodTransparentShader;
        if (fsi.shadermgr != null)
          fsi.shadermgr.type = 0;
        transparentFood[fsi.go.GetInstanceID()] = fsi;
      }
    }

    // 周囲の食べ物の透明化解除
    List<int> keyIdList = new List<int>(transparentFood.Keys);
    // The loop walks a copy of the keys, because removing entries while enumerating the dictionary
    // itself would throw.
    foreach (int keyId in keyIdList)
    {
      FoodShaderInfo fsi = transparentFood[keyId];

      // destroyed food
      if (fsi.go == null)
      {
        // A destroyed Unity object compares equal to null, so entries for eaten food are dropped
        // here.
        transparentFood.Remove(keyId);
        continue;
      }

      // Falling food is always restored. Vomit food that is not falling stays transparent even
      // after a cast misses it.
      if (PlayerController.IsFallingFoodLayer(fsi.go.layer) ||
        ((!PlayerController.IsVomitFoodLayer(fsi.go.layer)) && fsi.frame != currentFoodFrame))
      {
        fsi.mr.material.shader = foodVisibleShader;
        if (fsi.shadermgr != null)
          fsi.shadermgr.type = -1;
        transparentFood.Remove(keyId);
      }
    }
  }

  void LateUpdate()
  {
    if (player == null || playerController == null)
      return;

    // Example: with cameraHeight 10, level 5 and a multiplier of 0.3, the camera sits 11.5 above
    // the player and 9 + 5 × 0.3 = 10.5 behind it on z.
    targetHeight = cameraHeight + playerController.playerLevel * cameraHeightMultiplier;

    targetPosition = playerController.transform.position;
    targetPosition.y += targetHeight;
    targetPosition.z += (-cameraDistance) - playerController.playerLevel * cameraDistMultiplier;

    // Example: speed 10 at 0.016 s per frame gives 0.16 of the remaining gap per frame. Mathf.Lerp
    // clamps the factor to 1 on long frames.
    float lerpMultiplier = cameraSpeed * Time.deltaTime;

    // Only the height is smoothed; x and z snap to the player each frame.
    targetPosition.y = Mathf.Lerp(transform.position.y, targetPosition.y, lerpMultiplier);

    if (Vector3.Distance(transform.position, targetPosition) <= minLerpDistance)
      leveledUp = false;

    // The scale eases from its current value toward a fixed 2 on all three axes.
    targetScale = 2;
    cameraScale.x = Mathf.Lerp(cameraScale.x, targetScale, lerpMultiplier);
    cameraScale.y = cameraScale.x;
    cameraScale.z = cameraScale.x;
    transform.localScale = cameraScale;
    transform.position = targetPosition;
  }
}
