/*
 * Makes a child sprite match its parent sprite's color and visibility every frame, while keeping
 * its own fixed alpha.
 */
using UnityEngine;

public class ColorParentCopy : MonoBehaviour
{
	private SpriteRenderer spriteRenderer;
	private SpriteRenderer parentSpriteRenderer;
	public float alpha = 1f;

	void Start()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
		// Requires a parent that has a SpriteRenderer.
		parentSpriteRenderer = transform.parent.GetComponent<SpriteRenderer>();
		CopyColor();
	}

	void Update()
	{
		CopyColor();
	}

	void CopyColor()
	{
		Color color = parentSpriteRenderer.color;
		color.a = alpha;
		spriteRenderer.color = color;
		spriteRenderer.enabled = parentSpriteRenderer.enabled;
	}
}
