/*
 * Tints a water dot: the background takes the camera colour, and the dot takes the water line
 * colour, or orange in hmFish mode.
 */
using UnityEngine;

public class WaterDotPrefab : MonoBehaviour
{
	public SpriteRenderer spriteRenderer;
	public SpriteRenderer bgRenderer;

	// Use this for initialization
	void Start()
	{
		bgRenderer.color = Camera.main.backgroundColor;
		spriteRenderer.color = GameHandler.instance.waterLineColor;

		if (GameHandler.hmFish)
			spriteRenderer.color = new Color32(255, 128, 0, 255);
	}
}
