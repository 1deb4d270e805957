/*
 * Simulates a scrolling surface line as a chain of VPoints joined by VSegments, with each point
 * shown by a pooled dot object. Update keeps the chain spanning about 9 units either side of the
 * camera by adding points on the right and removing them on the left. It then refreshes every
 * point and runs the segment constraints at a fixed 60 Hz step. points and objects grow and shrink
 * at the same ends, so index i names the same dot in both. AddForce and the lookups take world x
 * and convert it to local space.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaterLine : MonoBehaviour
{
	public static WaterLine instance;

	GameObject waterDotPrefab;

	public List<VPoint> points = new List<VPoint>();
	public List<VSegment> segments = new List<VSegment>();

	public float gapSize = 0.4f;
	int dotsAdded;

	// temporary gameobjects
	[HideInInspector] public List<GameObject> objects = new List<GameObject>();

	List<GameObject> waterDotPool = new List<GameObject>();

	float segmentContractTimer;
	float segmentContractInterval = 1.0f / 60.0f;

	new Camera camera;
	Transform trans;


	void Awake()
	{
		instance = this;

		waterDotPrefab = Resources.Load<GameObject>("Prefabs/WaterDot");
		trans = transform;

		// Starts with 50 points spaced gapSize apart.
		for (int i = 0; i < 50; i++)
		{
			Add();
		}
	}


	void Start()
	{
		camera = Camera.main;
	}


	void Update()
	{
		if (AdManager.isViewingRewardedVideo)
			return;

		float deltaTime = Time.deltaTime;
		// Each integration step is held between 1/100 and 1/30 s, whatever the real frame time.
		if (deltaTime > 1.0f / 30.0f)
		{
			deltaTime = 1.0f / 30.0f;
		}
		else if (deltaTime < 1.0f / 100.0f)
		{
			deltaTime = 1.0f / 100.0f;
		}

		if (OptionsMenu.instance != null) return;

		Vector3 pos = camera.transform.position;

		if ((points[points.Count - 1].x + trans.position.x) < (pos.x + 9))
		{
			Add();
		}
		if ((points[0].x + trans.position.x) < (pos.x - 9))
		{
			Remove();
		}

		int m = points.Count;
		VPoint p, ph;
		float deltaExp = Mathf.Exp(-0.01f * Time.smoothDeltaTime);
		for (int i=m-1; i>=0; i--) 
		{
			p = points[i];

			// Both end points are pinned to their start x with no horizontal velocity, and the
			// last one is also held at y = 0.
			if (i == 0 || i == (m - 1))
			{
				p.x = p.startPosition.x;
				p.velocity.x = 0;
			}
			if (i == (m - 1))
				p.y = 0;

			p.Refresh(deltaTime, deltaExp);

			objects[i].transform.localPosition = new Vector3(p.x, p.y, 0);

			if (i > 0 && i < (m - 1))
			{
				p = points[i - 1];
				ph = points[i + 1];

				// Each inner dot is rotated to the slope between its two neighbours.
				objects[i].transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(p.y - ph.y, p.x - ph.x) * Mathf.Rad2Deg);
			}
		}

		ph = null;
		p = null;

		m = segments.Count;

		// The extra 0.001 per frame makes the step add up faster than real time. At a steady 60
		// fps one step runs per frame, plus an extra one roughly every 17 frames.
		segmentContractTimer += deltaTime + 0.001f;

		while (segmentContractTimer > segmentContractInterval)
		{
			segmentContractTimer -= segmentContractInterval;

			for (int integrity=0; integrity<1; integrity++)
			{
				for (int j=0; j<m; j++) 
				{
					// Contracting from both ends in each pass spreads the corrections along the
					// chain.
					segments[m-1-j].Contract(1.0f);
					segments[j].Contract(1.0f);
				}
			}
		}
	}


	public void AddForce(float x, float radius, float strength)
	{
		x -= trans.position.x;

		VPoint p;
		int m = points.Count;
		for (int i=0; i<m; i++) 
		{
			p = points[i];

			float dist = Mathf.Abs(x-p.x);
			if (dist < radius)
			{		
				// The push falls off linearly: radius 2 at distance 0.5 gives 0.75 of the
				// strength.
				float distPer = 1.0f-(dist/radius);
				p.velocity += new Vector2(0, strength * distPer);
			}
		}
		
		p = null;
	}


	public float GetWaterLineAtX(float x)
	{
		x -= trans.position.x;

		float closestDist = 9999;

		// get closest water point for x position
		int closestIndex = 0;
		for (int i = points.Count - 1; i >= 0; i--)
		{
			// Closeness is measured between absolute values of x. Scanning downward with a strict
			// comparison means the higher index wins a tie.
			float distance = Mathf.Abs(Mathf.Abs(x) - Mathf.Abs(points[i].x));
			if (distance < closestDist)
			{
				closestDist = distance;
				closestIndex = i;
			}
		}

		return points[closestIndex].y + trans.position.y;
	}


	public int GetWaterPointIndexAtX(float x)
	{
		x -= trans.position.x;

		float closestDist = 9999;

		// get closest water point for x position
		int closestIndex = 0;
		for (int i = points.Count - 1; i >= 0; i--)
		{
			float distance = Mathf.Abs(Mathf.Abs(x) - Mathf.Abs(points[i].x));
			if (distance < closestDist)
			{
				closestDist = distance;
				closestIndex = i;
			}
		}

		return closestIndex;
	}


	public void Add()
	{	
		// x comes from the running count rather than the list size, so new points keep extending
		// to the right after old ones are removed.
		float xPos = dotsAdded * gapSize;
		float yPos = 0;
		if (points.Count > 0)
			yPos = points[points.Count - 1].y;

		GameObject dot = null;	

		if (waterDotPool.Count == 0)
		{
			dot = GameObject.Instantiate(waterDotPrefab);
		}
		else
		{
			int index = waterDotPool.Count - 1;
			dot = waterDotPool[index];
			waterDotPool.RemoveAt(index);

			dot.SetActive(true);
		}

		dot.transform.parent = trans;
		dot.transform.localPosition = new Vector3(xPos, yPos, 0);

		objects.Add(dot);

		VPoint p = new VPoint(xPos, yPos);
		p.snapToStartPos = true;
		points.Add(p);

		int n = points.Count;
		if (n > 1)
		{
			// The rest length is gapSize, matching the spacing between points.
			VSegment s = new VSegment(points[n - 2], points[n - 1], gapSize);
			segments.Add(s);
		}

		dotsAdded++;

		// Every tenth dot gives a small upward push centred 2 units behind the new point.
		if ((dotsAdded % 10) == 0)
		{
			AddForce(trans.position.x + xPos - 2, 2, 0.1f);
		}
	}


	public void Remove()
	{
		if (points.Count > 0)
		{
			// Segment 0 joins points 0 and 1, so dropping it together with point 0 keeps the lists
			// aligned.
			if (segments.Count > 0)
				segments.RemoveAt(0);

			points.RemoveAt(0);

			// The dot is deactivated and pooled for Add to reuse.
			objects[0].SetActive(false);
			waterDotPool.Add(objects[0]);
			objects.RemoveAt(0);
		}
	}
}
