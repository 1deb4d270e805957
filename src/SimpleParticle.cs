/*
 * Gives a pooled, self-recycling sprite particle that lives for a set time while its scale blends
 * from start to end. One Spawn overload moves it by velocity, gravity and exponential damping; the
 * other moves it in a straight line between two points over its lifetime. Both take inactive
 * instances from the static pool when they can, and Update puts a particle back into the pool when
 * its time runs out.
 */
using System.Collections.Generic;
using UnityEngine;

public class SimpleParticle : MonoBehaviour
{
	public float endScale;
	public float vx;
	public float vy;
	public float gravity;
	public float rotationVelocity;
	
	public float startScale = 1f;
	
	public float startTime = 2f;
	float time;
	
	/// <summary>
	/// Damping is the exponent per second: -2 keeps about 13.5% of the velocity after one second.
	/// </summary>
	public float damping = -2f; //exp factor
	
	bool fixedPositionMovement;
	Vector3 endPos;
	Vector3 startPos;
	
	Transform trans;
	
	static List<SimpleParticle> pool = new List<SimpleParticle>();
	
	public static SimpleParticle Spawn(Sprite image, Color color, Vector3 position, float time, float startScale, float endScale, float vx, float vy, float damping)
	{
		GameObject gameObject = null;
		SimpleParticle particle = null;
		
		SpriteRenderer spriteRenderer = null;
		if (pool.Count > 0)
		{
			// Only the front entry is checked; if it was destroyed it is dropped and a new object
			// is created for this call.
			if (pool[0] == null)
			{
				pool.RemoveAt(0);
			}
			else
			{
				particle = pool[0];
				gameObject = particle.gameObject;
				gameObject.SetActive(true);
				
				spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
				
				pool.RemoveAt(0);
			}
		}
		
		if (gameObject == null)
		{
			gameObject = new GameObject("SimpleParticle");
			particle = gameObject.AddComponent<SimpleParticle>();
			spriteRenderer = gameObject.AddComponent<SpriteRenderer>();
		}
		
		gameObject.transform.position = position;
		
		gameObject.transform.localScale = Vector3.one * startScale;
		
		spriteRenderer.sprite = image;
		spriteRenderer.color = color;
		
		particle.fixedPositionMovement = false;
		particle.vx = vx;
		particle.vy = vy;
		particle.damping = damping;
		// startTime is the full lifetime used to turn the remaining time into progress.
		particle.time = particle.startTime = time;
		particle.startScale = startScale;
		particle.endScale = endScale;
		
		
		
		return particle;
	}
	
	
	public static SimpleParticle Spawn(Sprite image, Color color, Vector3 position, Vector3 endPosition, float time, float startScale, float endScale)
	{
		GameObject gameObject = null;
		SimpleParticle particle = null;
		
		SpriteRenderer spriteRenderer = null;
		// Discards every destroyed pool entry before reusing one, unlike the velocity overload.
		while (pool.Count > 0 && pool[0] == null)
		{
			pool.RemoveAt(0);
		}
		if (pool.Count > 0)
		{
			particle = pool[0];
			gameObject = particle.gameObject;
			gameObject.SetActive(true);
			
			spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
			
			pool.RemoveAt(0);
		}
		else
		{
			gameObject = new GameObject("SimpleParticle");
			particle = gameObject.AddComponent<SimpleParticle>();
			spriteRenderer = gameObject.AddComponent<SpriteRenderer>();
		}
		
		gameObject.transform.position = position;
		
		gameObject.transform.localScale = Vector3.one * startScale;
		
		spriteRenderer.sprite = image;
		spriteRenderer.color = color;
		
		particle.fixedPositionMovement = true;
		particle.time = particle.startTime = time;
		particle.startScale = startScale;
		particle.endScale = endScale;
		particle.endPos = endPosition;
		particle.startPos = position;
		
		
		
		return particle;
	}
	
	void Awake()
	{
		trans = transform;
	}
	
	void Update()
	{
		// smoothDeltaTime is already scaled by timeScale, so particles slow with the game.
		float dt = Time.smoothDeltaTime;
		
		time -= dt;
		// An expired particle disables itself and rejoins the pool, ready for the next Spawn.
		if (time <= 0f)
		{
			time = 0f;
			gameObject.SetActive(false);
			pool.Add(this);
			return;
		}
		
		// value runs from 1 down to 0: with a lifetime of 2, after 0.5 seconds it is 0.75 and the
		// scale is a quarter of the way from start to end.
		float value = time / startTime;
		trans.localScale = Vector3.one * Mathf.Lerp(startScale, endScale, 1f - value);
		
		if (rotationVelocity != 0f)
			trans.Rotate(new Vector3(0f, 0f, rotationVelocity * dt));
		
		if (fixedPositionMovement)
		{
			trans.position = Vector3.Lerp(startPos, endPos, 1f - value);
		}
		else
		{
			vy += gravity * Time.smoothDeltaTime;
			
			// Damping is applied after gravity, so gravity's contribution is damped in the same
			// step.
			float factor = Mathf.Exp(damping * dt);
			vx *= factor;
			vy *= factor;
			
			trans.position = new Vector3(trans.position.x + vx * dt, trans.position.y + vy * dt, trans.position.z);
		}
	}
}
