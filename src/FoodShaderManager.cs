/*
 * Picks the shader for one food object from its state and refreshes it at most once per interval,
 * only while a camera renders the food. The type field stores the last choice so materials are not
 * set again each time. The camera's FollowPlayer script writes 0 or -1 to type when it makes food
 * transparent or restores it, which forces a fresh choice. Every instance also joins a shared
 * static k-d tree in offline mode and leaves it on destroy.
 */
using UnityEngine;
using System;

public class FoodShaderManager : MonoBehaviour
{
  public bool isFoodVisible;
  public MeshRenderer mr;
  public int type = 0;
  public FollowPlayer followPlayer;
  public BoxCollider boxCollider;
  public Rigidbody body;
    /// <summary>
    /// Shared by every food instance; Start adds the instance and OnDestroy removes it.
    /// </summary>
    public static KdTree<FoodShaderManager> unitsSearch = new KdTree<FoodShaderManager>(true);

    public double nextUpdateTime = 0f;
  public double interval = 1.0f;

  void Start()
  {
    // The instance joins the tree before the component checks, so it is added even if a later
    // check disables this script.
    AddToGrid();

    if (boxCollider == null)
    {
      boxCollider = GetComponent<BoxCollider>();
      if (boxCollider == null)
      {
        this.enabled = false;
        return;
      }
    }
    if (mr == null)
    {
      mr = GetComponent<MeshRenderer>();
      if (mr == null)
      {
        // Only active children are searched, and the first one with a MeshRenderer wins.
        for (int i = 0; i < transform.childCount; ++i)
        {
          Transform child = transform.GetChild(i);
          if (!child.gameObject.activeInHierarchy)
            continue;
          if (child.gameObject.GetComponent<MeshRenderer>() != null)
          {
            mr = child.gameObject.GetComponent<MeshRenderer>();
            break;
          }
        }
      }
      if (mr == null)
      {
        this.enabled = false;
        return;
      }
    }
    if (body == null)
    {
      body = GetComponent<Rigidbody>();
      if (body == null)
      {
        this.enabled = false;
        return;
      }
    }
  }

  public void AddToGrid()
  {
    if (PhotonNetwork.offlineMode)
        unitsSearch.Add(this);
  }

  void OnDestroy()
  {
    // Removes every entry that refers to this instance, covering duplicate adds.
    unitsSearch.RemoveAll(food => food == this);
  }

  void Update()
  {
    // Same timer scheme as the camera: the step that sees the deadline pass only clears it, and
    // the next one does the work.
    if (nextUpdateTime > 0)
    {
      double timeLeft = nextUpdateTime - Time.time;
      if (timeLeft <= 0.0)
        nextUpdateTime = 0;
      return;
    }

    if (!isFoodVisible)
      return;

    if (followPlayer == null)
      followPlayer = Camera.main.GetComponent<FollowPlayer>();

    // The timer starts only after the visibility check, so hidden food is checked again on every
    // frame.
    nextUpdateTime = Time.time + interval;

    // Food that the camera made transparent keeps that shader until the camera restores it.
    if (mr.material.shader == followPlayer.foodTransparentShader)
      return;

    if (PlayerController.IsVomitFoodLayer(gameObject.layer))
    {
      // for thrown food
      if (mr.material.shader.name.Contains("Dissolve"))
        return;
      // Type 1 is dissolving vomit food, 2 is oversized food with a rim glow, and 3 is food that
      // fits with the plain visible shader.
      if (type == 1)
        return;
      else
        type = 1;

      mr.material.shader = followPlayer.foodTypeShader;
      mr.material.SetTexture("_NoiseTex", followPlayer.disolveTexture);
      mr.material.SetColor("_EdgeColour1", Color.black);
      mr.material.SetColor("_EdgeColour2", Color.magenta);
      mr.material.SetFloat("_Edges", 0.05f);
      // The random offset keeps pieces of thrown food from dissolving in step with each other.
      mr.material.SetFloat("_OffsetTime", UnityEngine.Random.Range(0.0f, 10.0f));
      return;
    }

    // Until the camera follows a hole, there is nothing to measure food against.
    if (followPlayer.playerController == null)
      return;

    // Food the hole cannot swallow gets the glow shader with the camera's oversized-food rim
    // colour and power.
    if (followPlayer.playerController.CheckFitsInHole(boxCollider) == false)
    {
      if (type == 2)
        return;
      else
        type = 2;
      mr.material.shader = followPlayer.foodGlowShader;
      mr.material.SetFloat("_Power", followPlayer.rimPowerOversizedFood);
      mr.material.SetColor("_RimColor", followPlayer.rimColorOversizedFood);
      return;
    }
    else
    {
      if (type == 3)
        return;
      else
        type = 3;
      mr.material.shader = followPlayer.foodVisibleShader;
    }
  }
  void OnBecameInvisible()
  {
    isFoodVisible = false;
  }
  void OnBecameVisible()
  {
    isFoodVisible = true;
  }
}
