using UnityEngine;

/// <summary>
/// Holds one chunk's grid settings and has no behaviour of its own.
/// </summary>
public class SceneRoot : MonoBehaviour
{

	public int chunkID;
	public Vector2 gridSize;
	public Vector2 chunkSize;
	public Vector3 chunkPosition;

	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
	}
}
