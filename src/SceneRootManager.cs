/*
 * Maps chunk scene files to integer ids, and world positions to chunk ids on a row-major grid.
 * Start strips the master name, prefix, extension and separator from each file name and parses the
 * rest as the id. FindGridId and FindGridPosition convert between ids and world positions using
 * gridMin, chunkSize and gridSize.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class SceneRootManager : MonoBehaviour
{
	public class SceneRootData
	{
		public string filename;
		public SceneRoot sceneRoot;
		public bool active;
	}

	public GameObject follow;

	public Dictionary<int, SceneRootData> sceneRoots = new Dictionary<int, SceneRootData> ();

	public List<string> sceneFiles = new List<string> ();

	public string masterSceneName = string.Empty;
	public string sceneRootPrefix = string.Empty;
	public string sceneRootSeperator = string.Empty;
	public string sceneExtension = ".unity";

	public Vector2 gridSize;
	public Vector2 chunkSize;

	public Vector2 gridMin;
	public Vector2 gridMax;

	public  Rect gridRect;

	// Use this for initialization
	void Start ()
	{
		foreach (string f in sceneFiles) 
		{
			var sceneId = f.Replace (masterSceneName, string.Empty).Replace (sceneRootPrefix, string.Empty).Replace (sceneExtension, string.Empty).Replace (sceneRootSeperator, string.Empty);
			int sceneNumber = -1;
			if (sceneId.Length > 0) 
			{
				// int.Parse throws if the leftover text isn't a number, and a repeated id makes
				// Add throw.
				sceneNumber = int.Parse (sceneId);
			}
			if (sceneNumber != -1) 
			{
				SceneRootData sceneRootData = new SceneRootData ();
				sceneRootData.filename = f;
				sceneRoots.Add (sceneNumber, sceneRootData);
			}

		}
	}

	// Update is called once per frame
	void Update ()
	{
	}

	public int FindGridId(Vector3 position)
	{		
		// World z maps to grid y. With gridMin (0,0), chunkSize (10,10) and gridSize.x 4, position
		// (25, 0, 13) gives column 2, row 1, id 6.
		int ix = Mathf.FloorToInt((position.x - gridMin.x) / chunkSize.x);
		int iy = Mathf.FloorToInt((position.z - gridMin.y) / chunkSize.y);
		int chunkId = iy*(int)gridSize.x+ix;
		return chunkId;
	}

	public Vector3 FindGridPosition(int id)
	{
		// Id 6 in that grid gives column 2, row 1, so its centre is (25, 15), with y left at 0.
		float wx =  (id%(int)gridSize.x) * chunkSize.x + gridMin.x + (chunkSize.x/2);
		float wy =  (id/(int)gridSize.x) * chunkSize.y + gridMin.y + (chunkSize.y/2);
		return new Vector3 () {x = wx, z = wy};
	}

}
