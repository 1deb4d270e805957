/*
 * Models one point of a Verlet-style line. Refresh moves it by an explicit velocity and then again
 * by its last displacement. When snapToStartPos is set, it is also pulled back toward the position
 * last given to Set.
 */
using UnityEngine;

public class VPoint
{
	public Vector2 startPosition = Vector2.zero;
	public Vector2 velocity = Vector2.zero;
	public float damping = -0.01f;

	public bool snapToStartPos;

	public float x;
	public float y;
	float oldX;
	float oldY;

	public VPoint(float x, float y)
	{
		Set(x, y);
	}


	public void Reset(float velocityReduction)
	{
		x = oldX = startPosition.x;
		y = oldY = startPosition.y;
		velocity *= velocityReduction;
	}


	public void Set(float x, float y)
	{
		startPosition = new Vector2(x, y);
		this.x = oldX = x;
		this.y = oldY = y;
	}


	public void Refresh(float deltaTime, float deltaExp)
	{
		// When snapping, x moves 0.8·deltaTime of its distance to start and y moves 0.2·deltaTime
		// of its distance. The term (-v - v)·3 cuts velocity by 6·deltaTime, which is 10% at 1/60
		// s.
		if (snapToStartPos)
		{
			// x force:
			x += (startPosition.x - x) * 0.8f * deltaTime;

			// y force:
			y += (startPosition.y - y) * 0.2f * deltaTime;

			// velocity force:
			velocity.x += (-velocity.x - velocity.x) * 3.0f * deltaTime;
			velocity.y += (-velocity.y - velocity.y) * 3.0f * deltaTime;
		}

		x += velocity.x * deltaTime;
		y += velocity.y * deltaTime;
		velocity *= deltaExp;

		// clamp if close:
		if (Mathf.Abs(velocity.x) < 0.001f)
			velocity.x = 0;
		
		if (Mathf.Abs(velocity.y) < 0.001f)
			velocity.y = 0;

		float xOld = x;
		float yOld = y;

		// Adding the last step again carries momentum forward, and old x/y take the values from
		// before this addition.
		x += (x - oldX);
		y += (y - oldY);

		oldX = xOld;
		oldY = yOld;
	}
}
