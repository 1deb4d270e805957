/*
 * Fades the alpha of the SpriteRenderers and TextMeshes on a GameObject and its children, then
 * removes itself. FromTo adds the component, sets its fields and calls Init. Init snapshots each
 * color with alpha forced to 1 and applies the start alpha at once. Update waits out the delay,
 * then lerps the alpha each frame and calls onCompleted when the fade reaches its end.
 */
using System.Collections.Generic;
using UnityEngine;

public class FadeGameObject : MonoBehaviour
{
	public float time;
	public float from;
	public float to;
	public float duration;
	public float delay;
	public System.Action<FadeGameObject> onCompleted;

	private List<SpriteRenderer> spriteRenderers = new List<SpriteRenderer>();
	private List<TextMesh> textMeshes = new List<TextMesh>();
	private List<Color> spriteRenderersColors = new List<Color>();
	private List<Color> textMeshesColors = new List<Color>();

	public static FadeGameObject FromTo(GameObject gameObject, float fromAlpha, float toAlpha, float duration, float delay, System.Action<FadeGameObject> onCompleted)
	{
		FadeGameObject fadegameobject = gameObject.AddComponent<FadeGameObject>();
		fadegameobject.from = fromAlpha;
		fadegameobject.to = toAlpha;
		fadegameobject.duration = duration;
		fadegameobject.delay = delay;
		fadegameobject.onCompleted = onCompleted;
		fadegameobject.Init();

		return fadegameobject;
	}

	void Init()
	{
		spriteRenderers.AddRange(GetComponents<SpriteRenderer>());
		spriteRenderers.AddRange(GetComponentsInChildren<SpriteRenderer>());
		textMeshes.AddRange(GetComponents<TextMesh>());
		textMeshes.AddRange(GetComponentsInChildren<TextMesh>());

		for (int i = 0 ; i < spriteRenderers.Count ; i++)
		{
			Color color = spriteRenderers[i].color;
			// The original alpha is discarded, so a sprite at alpha 0.5 ends at alpha equal to to,
			// not half of it.
			color.a = 1;
			spriteRenderersColors.Add(color);
		}
		for (int i = 0 ; i < textMeshes.Count ; i++)
		{
			Color color = textMeshes[i].color;
			color.a = 1;
			textMeshesColors.Add(color);
		}

		float a = from;
		for (int i = 0 ; i < spriteRenderers.Count ; i++)
		{
			spriteRenderers[i].color = spriteRenderersColors[i] * new Color(1, 1, 1, a);
		}
		for (int i = 0 ; i < textMeshes.Count ; i++)
		{
			textMeshes[i].color = textMeshesColors[i] * new Color(1, 1, 1, a);
		}

	}

	void Update()
	{
		if (delay > 0)
		{
			// Overshoot below zero is not carried into time; the fade starts from 0 on the next
			// frame.
			delay -= Time.smoothDeltaTime;
			return;
		}
		
		time += Time.smoothDeltaTime;
		// For example, duration 2 and time 0.5 give t 0.25, and fading from 1 to 0 gives alpha
		// 0.75. With duration 0, any positive time becomes infinity and is clamped to 1.
		float t = time/duration;
		if (t > 1)
		{
			t = 1;
		}
		float alpha = Mathf.Lerp(from, to, t);
		for (int i = 0 ; i < spriteRenderers.Count ; i++)
		{
			spriteRenderers[i].color = spriteRenderersColors[i] * new Color(1, 1, 1, alpha);
		}
		for (int i = 0 ; i < textMeshes.Count ; i++)
		{
			textMeshes[i].color = textMeshesColors[i] * new Color(1, 1, 1, alpha);
		}

		if (t >= 1)
		{
			if (onCompleted != null)
			{
				onCompleted(this);
			}
			// Removes only this component and leaves the GameObject at its final alpha.
			Destroy(this);
		}
	}

}
