/*
 * Animates one fish in the selection row from the selected flag that FishSelectionHandler sets
 * each frame. It also greys out locked fish with the handler's black-and-white shader. The
 * selected portrait leaves the container and eases to the screen centre, enlarged and in front.
 * The others rejoin the container and ease back to their slots. GetTranslatedTargetX tells the
 * handler where a portrait's slot currently is.
 */
using UnityEngine;

public class FishSelectionPortrait : MonoBehaviour
{
	[HideInInspector]
	public float defaultX;
	[HideInInspector]
	public float targetY;
	
	[HideInInspector]
	public bool selected;
	
	[HideInInspector]
	public bool locked = true;
	public string iapID = string.Empty;
	public string specialText = string.Empty;
	public bool unlockableWithStars = true;
	
	[HideInInspector]
	public SpriteRenderer spriteRenderer;
	
	public bool hidden;
	
	private LocalizationText localLanguage;
	
	private Color targetColor = new Color(1f, 1f, 1f, 0.5f);
	
	public int menuOrder = 1000;
	
	private void Awake()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
	}
	
	private void LateUpdate()
	{
		locked = !Globals.IsFishUnlocked(gameObject.name);
		// The gold fish keeps its colours even when locked, since it is the one offered for sale.
		if (locked && name != "Gold Fish")
			spriteRenderer.material.shader = FishSelectionHandler.instance.blackWhiteShader;
		else
			spriteRenderer.material.shader = FishSelectionHandler.instance.defaultShader;

		if (selected)
		{
			targetColor = Color.white;
			if (locked)
			{
				targetColor.a = 0.7f;
			}
			
			targetY = 1.2f;
			
			// Unparenting lets the selected fish hold the screen centre while the row scrolls
			// beneath it.
			transform.parent = null;
			transform.localScale += (Vector3.one * 1.5f - transform.localScale) * 10f * Time.smoothDeltaTime;
			
			// Moves 10·dt of the remaining distance each frame toward x 0 and y 1.2. Z -1 draws it
			// in front of the row.
			transform.position += new Vector3((0f - transform.position.x) * 10f * Time.smoothDeltaTime, (targetY - transform.position.y) * 10f * Time.smoothDeltaTime, 0f);
			transform.position = new Vector3(transform.position.x, transform.position.y, -1f);
		}
		else
		{
			targetColor = new Color(1f, 1f, 1f, 0.5f);
			// Fish sink further from centre: at x 2 the target y is 0.8-0.24 = 0.56.
			targetY = 0.8f - Mathf.Abs(transform.position.x * 0.12f);
			transform.parent = FishSelectionHandler.instance.fishiesContainer.transform;
			transform.localScale += (Vector3.one - transform.localScale) * 10f * Time.smoothDeltaTime;
			
			transform.localPosition += new Vector3((defaultX - transform.localPosition.x) * 10f * Time.smoothDeltaTime, (targetY - transform.localPosition.y) * 10f * Time.smoothDeltaTime, 0f);
			transform.position = new Vector3(transform.position.x, transform.position.y, 1f);
		}
	
		spriteRenderer.color += (targetColor - spriteRenderer.color) * 7f * Time.smoothDeltaTime;
	}
	
	public float GetTranslatedTargetX()
	{
		// Adds defaultX to the container position, giving the slot's world x, which does not
		// depend on where the fish is currently drawn.
		return FishSelectionHandler.instance.fishiesContainer.transform.position.x + defaultX;
	}
}
