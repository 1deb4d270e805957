/*
 * Spawns pooled floating mines along the water line and simulates them as bobbing obstacles. The
 * static Create places one mine at an x and returns the x for the next, so a spawner chains calls;
 * gaps shrink as GameHandler.obstaclesSpawned grows, and the shared clumpNum and minesInAClump
 * sometimes group mines tightly. Each mine adds itself to GameHandler.obstacles in Init, floats
 * against WaterLine, scores once when the fish passes it and goes back to the static pool when it
 * leaves the left edge of the view or explodes.
 */
using System.Collections.Generic;
using UnityEngine;
using RenneLin;
using com.syrilin.fboxnative;

public class Mine : MonoBehaviour
{
	#region Static
	/// <summary>
	/// Inactive mine objects waiting for reuse; Create takes from the front and LateUpdate and
	/// Explode add to the back.
	/// </summary>
	public static List<GameObject> pool = new List<GameObject>();
	
	private static GameObject minePrefab;
	public static int clumpNum = -1;
	public static int minesInAClump = 0;
	public static float Create(float x) // mine spacing logic handled here!
	{
		if (minePrefab == null)
			minePrefab = Resources.Load<GameObject>("Prefabs/Mine");
		
		GameObject go = null;
		
		if (pool.Count == 0)
		{
			go = GameObject.Instantiate(minePrefab);
		}
		else
		{
			go = pool[0];
			pool.RemoveAt(0);
			go.SetActive(true);
		}
		
		go.transform.position = new Vector3(x, WaterLine.instance.GetWaterLineAtX(x), go.transform.position.z);
		go.GetComponent<Mine>().Init();
		
		float mineSize = 2f;
		// The base gap falls from 7 with no obstacles spawned to 1 once five or more have spawned;
		// with 2 spawned it is 7 - 0.4 * 6 = 4.6.
		float gapBetweenObstacles = 7f - Mathf.Clamp(GameHandler.instance.obstaclesSpawned / 5f, 0f, 1f) * 6f;
		
		// One call in ten replaces the gap with a random value from 0 to 7.
		if (GameHandler.instance.RandomFloat() < 0.1f) // wildcard!
			gapBetweenObstacles = 7f * GameHandler.instance.RandomFloat();
		
		float nextDelta = 0f;
		// While clumpNum is positive, mines sit back to back (nextDelta 0), and every fourth
		// clumped mine adds one mine width plus up to 2 extra.
		if (clumpNum > 0) // clump of close mines
		{
			nextDelta = 0f;
			minesInAClump++;
			if (minesInAClump % 4 == 0)
				nextDelta += mineSize + 2f * GameHandler.instance.RandomFloat();
		}
		else //single mines and most common
		{
			minesInAClump = 0;
			if (GameHandler.instance.RandomFloat() < 0.25f) //chance to slightly reduce gap
				nextDelta = (1f + (gapBetweenObstacles / 2f) * GameHandler.instance.RandomFloat());
			else
				nextDelta = (1f + (gapBetweenObstacles) * GameHandler.instance.RandomFloat());
				
			// A new clump size is drawn only after clumpNum has counted down below zero. Drawing 3
			// gives this mine and the next three calls: two clumped, then one single with no draw,
			// then a fresh draw.
			if (clumpNum < 0) // correct to 0 or greater to start a clump mid-way
			{
				// The clump size is at most 4 and is always 0 until obstacles have spawned.
				float clumpAmp = Mathf.Clamp(GameHandler.instance.obstaclesSpawned / 5f, 0f, 1f) * 4f;
				clumpNum = Mathf.RoundToInt(GameHandler.instance.RandomFloat() * clumpAmp);
			}
		}
		clumpNum--;
		
		// The next mine's x is this x plus one mine width plus the random extra gap.
		return x + mineSize + nextDelta;
	}
	#endregion
	
	[HideInInspector] public Vector2 velocity = Vector2.zero;
	
	float timerSpeed = 1f;
	
	float offset = -0.6f;
	
	public Sprite particleSprite;
	
	bool underWater;
	bool lastUnderWater;
	float timer;
	bool big;
	
	bool passed = false;
	
	[HideInInspector] public bool freeze = false;
	
	SpriteRenderer spriteRenderer;
	
	bool hasGivenScore = false;
	
	public void Init()
	{
		GameHandler.instance.obstacles.Add(this);
		// Pooled mines keep their old field values, so every flag is reset here on reuse.
		big = passed = freeze = hasGivenScore = underWater = lastUnderWater = false;
		velocity = Vector2.zero;
		mainCamera = Camera.main;
		timer = 10f * Random.value;
		timerSpeed = 1f + Random.value * 3f;
		
		float scaleR = 0.9f + GameHandler.instance.RandomFloat() * 0.3f;
		spriteRenderer = GetComponent<SpriteRenderer>();
		
		spriteRenderer.color = Color.Lerp(GameHandler.instance.obstacleColor, Color.black, GameHandler.instance.RandomFloat() * 0.4f);
		if (GameHandler.hmFish)
		{
			spriteRenderer.color = GameHandler.instance.obstacleColor;
		}
		
		// The chance of a vertical offset grows from 0 to 40% over the first ten obstacles.
		float probabilityVertical = Mathf.Clamp(GameHandler.instance.obstaclesSpawned / 10f, 0f, 1f) * 0.4f;
		if (GameHandler.instance.RandomFloat() < probabilityVertical)
		{
			float v = (GameHandler.instance.RandomFloat() * 2f - 1f);
			
			// Keeps the offset away from small values, so a nonzero v lies at least 0.5 from zero
			// and the mine moves 5 to 10 units up or down.
			if (v > -0.5f && v < 0f)
				v = -0.5f;
			else if (v < 0.5f && v > 0f)
				v = 0.5f;
			
			transform.position += new Vector3(0f, 10f * v, 0f);
		}
		
		transform.localScale = new Vector3(scaleR, scaleR, scaleR);
	}
	
	
	void LateUpdate()
	{
		// Mines stay frozen while the options menu object exists.
		if (OptionsMenu.instance != null) return;
		
		if (!passed)
		{
			if (transform.position.x < Fish.instance.transform.position.x)
			{
				passed = true;
				GameHandler.instance.obstaclesPassed++;
			}
		}
		
		//move up and down
		float waterLineY = WaterLine.instance.GetWaterLineAtX(transform.position.x);
		float wOffset = waterLineY - (transform.position.y + offset);
		// The underwater flag changes only when the mine is more than 0.01 from the surface, so it
		// does not flip every frame at the water line.
		if (Mathf.Abs(wOffset) > 0.01f)
			underWater = transform.position.y + offset < waterLineY;
		
		velocity += Physics2D.gravity * 1.8f * Time.smoothDeltaTime;
		if (!freeze)
		{
			if (underWater)
			{
				// Buoyancy grows with depth and is capped: at 0.7 below the surface the factor is
				// 0.5, and it stays between 0.3 and 1.
				velocity.y += 30f * Time.smoothDeltaTime * Mathf.Clamp(Mathf.Abs(wOffset) / 1.4f, 0.3f, 1f);
			}
			
			// When the mine crosses the surface, its vertical speed is cut by 20% and the nearest
			// water point is pulled toward that speed, which makes a splash.
			if (lastUnderWater != underWater)
			{
				lastUnderWater = underWater;
				velocity.y *= 0.8f;
				int index = WaterLine.instance.GetWaterPointIndexAtX(transform.position.x);
				WaterLine.instance.points[index].velocity.y += (velocity.y - WaterLine.instance.points[index].velocity.y) * 3f * Time.smoothDeltaTime;
			}
			
			// Exponential drag loses about 18% of speed per second, independent of frame rate.
			velocity *= Mathf.Exp(-0.2f * Time.smoothDeltaTime);
			
			transform.position += new Vector3(velocity.x * Time.smoothDeltaTime, velocity.y * Time.smoothDeltaTime, 0f);
			timer += Time.smoothDeltaTime * timerSpeed;
			transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Sin(timer) * 20f);
		}
		
		
		// Four units past the left edge of the orthographic view, the mine leaves the obstacle
		// list and returns to the pool.
		if (transform.position.x < mainCamera.transform.position.x - mainCamera.orthographicSize * mainCamera.aspect - 4f)
		{
			GameHandler.instance.obstacles.Remove(this);
			gameObject.SetActive(false);
			pool.Add(gameObject);
		}
		
		// Scoring is separate from the passed flag and happens only while the fish is alive, at
		// most once per mine.
		if (!hasGivenScore && Fish.instance != null && Fish.instance.alive)
		{
			if (transform.position.x < Fish.instance.transform.position.x)
			{
				Globals.score++;
				hasGivenScore = true;
				
				Fish.instance.sfxScore.pitch = 0.75f;
				Fish.instance.sfxScore.Play(0.3f);
			}
		}
	}
	
	
	Camera mainCamera;

	
	
	public void Explode()
	{
		//particles
		for (int i=0; i<12; i++)
		{
			// Twelve particles start 30 degrees apart, each flying outward at speed 30 with a
			// small upward bias, and shrink to nothing over 0.5 to 2 seconds.
			float angle = i/12f * Mathf.PI * 2f;
			SimpleParticle particle = SimpleParticle.Spawn(particleSprite, spriteRenderer.color, transform.position,
						2f - 1.5f * Random.value, 3f - Random.value,
						0f, 
						Mathf.Cos(angle) * 30f, Mathf.Sin(angle) * 30f + 2f, -4f);
			particle.gravity = -11.76f;
			particle.rotationVelocity = -1440f + 2880f * Random.value;
			particle.transform.rotation = Quaternion.Euler(0f, 0f, 360f * Random.value);
		}
		
		float waterPosY = WaterLine.instance.GetWaterLineAtX(transform.position.x);
		// The sign of the water force depends on whether the mine is above or below the water line
		// at its x.
		WaterLine.instance.AddForce(transform.position.x, 1f, 7 * (waterPosY < transform.position.y ? -1 : 1));
		
		GameHandler.instance.ShakeScreen(0.1f, 2f);
		
		gameObject.SetActive(false);
		pool.Add(gameObject);
	}
}
