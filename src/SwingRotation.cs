/*
 * Rocks the object back and forth by adding a sine-driven step to its z rotation each frame.
 */
using UnityEngine;

public class SwingRotation : MonoBehaviour
{
	float time;
	public float speed = 1.0f;

	void Update()
	{
		time += Time.smoothDeltaTime * 6.0f;

		transform.rotation = Quaternion.Euler(0, 0, transform.rotation.eulerAngles.z + Mathf.Sin(time) * 80.0f * speed * Time.smoothDeltaTime);
	}
}
