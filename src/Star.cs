/*
 * Makes a pulsing star sprite that spawns just past the right edge of the camera. When exploded it
 * bursts into a ring of particles and destroys itself. Create does nothing once a GameOver
 * instance exists.
 */
using UnityEngine;

public class Star : MonoBehaviour
{
	const float SPEED = 8.0f;

	/// <summary>
	/// Loaded on the first Create and shared by every later star.
	/// </summary>
	static GameObject starPrefab;
	public SpriteRenderer spriteRenderer;
	float timer;


	/// STATIC
	public static void Create()
	{
		if (GameOver.instance != null)
			return;

		if (starPrefab == null)
			starPrefab = Resources.Load<GameObject>("Prefabs/Star");

		GameObject.Instantiate(starPrefab);
	}


	void Start()
	{
		spriteRenderer.color = GameHandler.instance.waterLineColor;

		// Half the view width is aspect times orthographicSize, so x lands 1 to 4 units past the
		// right edge, and y is 1.5 to 4.5 units above or below y = 0.
		transform.position = new Vector3(Camera.main.transform.position.x + (Camera.main.aspect*Camera.main.orthographicSize) + 1.0f + (3.0f*Random.value), (Random.value < 0.5f ? -1.5f - (3.0f*Random.value) : 1.5f + (3.0f*Random.value)), -0.5f);
	}


	void Update()
	{
		timer += Time.smoothDeltaTime * SPEED;

		// Scale swings between 0.9 and 1.1.
		transform.localScale = Vector3.one * (0.9f + Mathf.Abs(Mathf.Sin(timer)) * 0.2f);
	}


	public void Explode()
	{
		for (int i = 0; i < 10; i++)
		{
			// Ten particles, 36 degrees apart, each fired outward at speed 5.
			float angle = (i/10.0f) * Mathf.PI * 2.0f;
			SimpleParticle.Spawn(spriteRenderer.sprite, spriteRenderer.color, transform.position, 0.8f - (0.6f*Random.value), 0.7f, 0.0f, Mathf.Cos(angle)*5.0f, Mathf.Sin(angle)*5.0f, -3.0f);
		}

		GameObject.Destroy(gameObject);
	}
}
