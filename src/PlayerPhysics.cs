/*
 * Builds a thick ring outline as mitered quads. buildGeometry fills vertexList with circle points,
 * sizes two float buffers and calls drawPath. drawPath picks each vertex's neighbours and calls
 * addToPath once per segment. addToPath appends four five-float vertices to floatRaw and one
 * scaled point to floatBodyRaw, and widens min and max. The index fields, scratch vectors and
 * write indices are shared instance state, so buffers must be sized before drawPath runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PlayerPhysics : MonoBehaviour
{
	public Vector2 position = new Vector2(0, 0);
	public Vector2 bottomleft = new Vector2 (0, 0);
	public Vector2 drawSize = new Vector2 (0, 0);
	public Vector2 halfDrawSize = new Vector2 (0, 0);
	public Vector2 scale = new Vector2 (20f, 20f);
	public float thickness = 10f;
	public bool isLoop = true;
	public List<Vector2> vertexList = new List<Vector2>();

	public Vector2 min = new Vector2(0, 0);
	public Vector2 max = new Vector2(0, 0);
	public Vector2 size = new Vector2(0, 0);
	public Vector2 maxScale = new Vector2(0, 0);
	public float rotation = 0;

	public float PIXELS_TO_METRES = 10;

	private Vector2 _line = new Vector2 (0, 0);
	private Vector2 _normal= new Vector2 (0, 0);
	private Vector2 _tangent1= new Vector2 (0, 0);
	private Vector2 _tangent2= new Vector2 (0, 0);
	private Vector2 _miter1= new Vector2 (0, 0);
	private Vector2 _miter2= new Vector2 (0, 0);
	private Vector2 _v0= new Vector2 (0, 0);
	private Vector2 _v1= new Vector2 (0, 0);
	private Vector2 _v2= new Vector2 (0, 0);
	private Vector2 _v3= new Vector2 (0, 0);
	private Vector2 _halfscale= new Vector2 (0, 0);
	private Vector2 _scale= new Vector2 (0, 0);
	private Matrix4x4 _m = new Matrix4x4();

	public float[] floatRaw;
	public int floatRawIndex;
	public float[] floatBodyRaw;
	public int floatBodyRawIndex;

	private float _length1;
	private float _length2;
	private int _a;
	private int _b;
	private int _c;
	private int _d;

	// Use this for initialization
	void Start ()
	{
	}

	/// <summary>
	/// Write indices and bounds are reset here, so each call rebuilds both buffers from the start
	/// rather than appending.
	/// </summary>
	public void drawPath()
	{
		floatRawIndex = 0;
		floatBodyRawIndex = 0;
		min = new Vector2(0, 0);
		max = new Vector2(0, 0);

		for (int i = 0; i < vertexList.Count; ++i) 
		{
			_a = i-1;
			if(_a<0)
			{
				_a = 0;
			}
			if(isLoop && i==0)
			{
				_a = vertexList.Count-1;
			}

			_b = i;

			_c = i+1;
			if(_c>=vertexList.Count)
			{
				_c = vertexList.Count-1;
			}

			_d = i+2;
			if(_d>=vertexList.Count)
			{
				_d = vertexList.Count-1;
			}
			// With a loop of 72 points, i=70 gives c=71, d=0, and i=71 gives c=0, d=1, so the
			// closing segment and its far miter wrap to the start; without a loop the last i has c
			// equal to b, and addToPath skips it.
			if(isLoop && (i+1)>=vertexList.Count)
			{
				_c=0;
				_d=1;
			}
			else if(isLoop && (i+2)>=vertexList.Count)
			{
				_c=vertexList.Count-1;
				_d=0;
			}

			addToPath(vertexList[_a], vertexList[_b], vertexList[_c], vertexList[_d]);
		}

		if(isLoop)
		{
			// Repeats the first body point at the end to close the outline; len2 reserves these
			// two extra floats.
			floatBodyRaw[floatBodyRawIndex++] = floatBodyRaw[0];
			floatBodyRaw[floatBodyRawIndex++] = floatBodyRaw[1];
		}
	}

	public bool buildGeometry()
	{
		_scale.x = scale.x / 2;
		_scale.y = scale.y / 2;
		vertexList.Clear ();

		// Angles 0 to 355 in steps of 5 give 72 points; stopping before 360 avoids a closing point
		// lying on the first.
		makeCircle (355f, 5f, _scale.x, vertexList);

		int count = vertexList.Count;
		// Each addToPath call writes 4 vertices of 5 floats, so 72 points need 1440 floats.
		int len = count * (2 + 6 + 6 + 6);

		int len2 = (count * 2) + 2;

		//resize if needed
		if (floatRaw == null || floatRaw.Length != len) 
		{
			floatRaw = new float[len];
		}

		if (floatBodyRaw == null || floatBodyRaw.Length != len2) 
		{
			floatBodyRaw = new float[len2];
		}
		
		drawPath ();
		_scale.x = scale.x + (thickness * 2);
		_scale.y = scale.y + (thickness * 2);
		// Outer diameter including the thickness on both sides: scale 20 and thickness 10 give 40,
		// and with PIXELS_TO_METRES 10 a drawSize of 400.
		maxScale.x = scale.x + (thickness * 2);
		maxScale.y = scale.y + (thickness * 2);

		drawSize.x = maxScale.x * PIXELS_TO_METRES;
		drawSize.y = maxScale.y * PIXELS_TO_METRES;
		halfDrawSize.x = drawSize.x / 2f;
		halfDrawSize.y = drawSize.y / 2f;

		return true;
	}

	public void makeCircle(float maxangle, float delta, float radius, List<Vector2> points)
	{
		float angleRad, x, y;
		for (float angle = 0; angle <= maxangle; angle+=delta) 
		{
			angleRad = angle * Mathf.Deg2Rad;
			x = radius * Mathf.Cos(angleRad);
			y = radius * Mathf.Sin(angleRad);
			points.Add (new Vector2 (x,y));
		}
	}

	// Update is called once per frame
	void Update ()
	{
	
	}

	public bool addToPath(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3)
	{
		// A zero-length segment has no direction, so nothing is written and the write indices
		// don't advance.
		if(p1==p2)
		{
			Debug.Log ("p1==p2");
			return false;
		}

		_line.x = p2.x - p1.x;
		_line.y = p2.y - p1.y;
		_line.Normalize();

		// Rotating the unit direction by 90 degrees gives the segment's perpendicular.
		_normal.x = -_line.y;
		_normal.y = _line.x;
		_normal.Normalize();

		if(p0==p1)
		{
			_tangent1.x = _line.x;
			_tangent1.y = _line.y;
		}
		else
		{
			// Adding the unit incoming direction to the segment direction and normalising gives
			// the bisecting tangent at the joint.
			_tangent1.x = p1.x-p0.x;
			_tangent1.y = p1.y-p0.y;
			_tangent1.Normalize();
			_tangent1.x += _line.x;
			_tangent1.y += _line.y;
			_tangent1.Normalize();
		}

		if(p2==p3)
		{
			_tangent2.x = _line.x;
			_tangent2.y = _line.y;
		}
		else
		{
			_tangent2.x = p3.x-p2.x;
			_tangent2.y = p3.y-p2.y;
			_tangent2.Normalize();
			_tangent2.x += _line.x;
			_tangent2.y += _line.y;
			_tangent2.Normalize();
		}

		_miter1.x = -_tangent1.y;
		_miter1.y = _tangent1.x;

		_miter2.x = -_tangent2.y;
		_miter2.y = _tangent2.x;

		// Dividing by the cosine between normal and miter keeps the edges thickness away from the
		// centre line; a straight joint gives exactly thickness, a 90-degree corner about 14.1 for
		// thickness 10.
		_length1 = (thickness / Vector2.Dot(_normal, _miter1));
		_length2 = (thickness / Vector2.Dot(_normal, _miter2));

		// v0 and v1 lie on one side of the segment, v2 and v3 on the other.
		_v0.x = p1.x - (_miter1.x * _length1);
		_v0.y = p1.y - (_miter1.y * _length1);

		_v1.x = p2.x - (_miter2.x * _length2);
		_v1.y = p2.y - (_miter2.y * _length2);

		_v2.x = p1.x + (_miter1.x * _length1);
		_v2.y = p1.y + (_miter1.y * _length1);

		_v3.x = p2.x + (_miter2.x * _length2);
		_v3.y = p2.y + (_miter2.y * _length2);

		// Shifts the circle's centre to the middle of the outer box: with scale 20 and thickness
		// 10 the offset is 20, so outer points fall between 0 and 40.
		_halfscale.x = (scale.x / 2) + thickness;
		_halfscale.y = (scale.y / 2) + thickness;
		float z = 1;

		try
		{
		// Corners go v0, v2, v3, v1 with texture pairs (0,0), (1,0), (1,1), (0,1).
		floatRaw[floatRawIndex++] = _v0.x + _halfscale.x;
		floatRaw[floatRawIndex++] = _v0.y + _halfscale.y;
		floatRaw[floatRawIndex++] = z;
		floatRaw[floatRawIndex++] = 0;
		floatRaw[floatRawIndex++] = 0;

		floatRaw[floatRawIndex++] = _v2.x + _halfscale.x;
		floatRaw[floatRawIndex++] = _v2.y + _halfscale.y;
		floatRaw[floatRawIndex++] = z;
		floatRaw[floatRawIndex++] = 1;
		floatRaw[floatRawIndex++] = 0;

		floatRaw[floatRawIndex++] = _v3.x + _halfscale.x;
		floatRaw[floatRawIndex++] = _v3.y + _halfscale.y;
		floatRaw[floatRawIndex++] = z;
		floatRaw[floatRawIndex++] = 1;
		floatRaw[floatRawIndex++] = 1;

		floatRaw[floatRawIndex++] = _v1.x + _halfscale.x;
		floatRaw[floatRawIndex++] = _v1.y + _halfscale.y;
		floatRaw[floatRawIndex++] = z;
		floatRaw[floatRawIndex++] = 0;
		floatRaw[floatRawIndex++] = 1;
		}
		catch(Exception)
		{
			// On a write past the buffer end, logs the sizes and keeps going, so bounds and the
			// body point are still updated.
			Debug.Log ("scale = " + scale.ToString ());
			Debug.Log (string.Empty);
			Debug.Log ("floatRaw.length = " + floatRaw.Length);
			Debug.Log ("floatRawIndex = " + floatRawIndex);
		}

		// These bounds grow over every segment added since drawPath reset them.
		max.x = System.Math.Max (_v0.x, max.x);
		max.x = System.Math.Max (_v1.x, max.x);
		max.x = System.Math.Max (_v2.x, max.x);
		max.x = System.Math.Max (_v3.x, max.x);

		max.y = System.Math.Max (_v0.y, max.y);
		max.y = System.Math.Max (_v1.y, max.y);
		max.y = System.Math.Max (_v2.y, max.y);
		max.y = System.Math.Max (_v3.y, max.y);

		min.x = System.Math.Min (_v0.x, min.x);
		min.x = System.Math.Min (_v1.x, min.x);
		min.x = System.Math.Min (_v2.x, min.x);
		min.x = System.Math.Min (_v3.x, min.x);

		min.y = System.Math.Min (_v0.y, min.y);
		min.y = System.Math.Min (_v1.y, min.y);
		min.y = System.Math.Min (_v2.y, min.y);
		min.y = System.Math.Min (_v3.y, min.y);

		// Only v0 feeds the body outline, scaled to pixels and then by 0.9, pulling each point
		// toward the origin.
		floatBodyRaw[floatBodyRawIndex++] = _v0.x * PIXELS_TO_METRES * .9f;
		floatBodyRaw[floatBodyRawIndex++] = _v0.y * PIXELS_TO_METRES * .9f;

		size.x = max.x - min.x;
		size.y = max.y - min.y;
		return true;


	}
}
