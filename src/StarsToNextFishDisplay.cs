/*
 * Shows the star count out of 100 next to a star icon and a fish icon, all tinted to the water
 * line colour. The single instance hides itself in Awake. Create then shows it, refreshes the text
 * and centres the row.
 */
using UnityEngine;

public class StarsToNextFishDisplay : MonoBehaviour
{
	public static StarsToNextFishDisplay instance;

	public TextMesh label;
	public SpriteRenderer star;
	public SpriteRenderer fish;


	public static void Create()
	{
		// Does nothing until a display has run Awake.
		if (instance != null)
		{
			instance.label.text = Globals.stars + " / 100";
			instance.gameObject.SetActive(true);

			instance.Reposition();
		}
	}


	void Awake()
	{
		instance = this;
		gameObject.SetActive(false);
	}


	void Start()
	{
		Color c = GameHandler.instance.waterLineColor;
		fish.color = c;
		star.color = c;
		label.color = c;
	}


	void Reposition()
	{
	 	// The label's rendered width places the star, and the fish sits 1.4 units further right.
	 	// The whole row is then shifted left by half its width to centre it.
	 	Bounds b = label.GetComponent<Renderer>().bounds;
		star.transform.localPosition = new Vector3(b.size.x + 0.35f, star.transform.localPosition.y, star.transform.localPosition.z);
		fish.transform.localPosition = new Vector3(star.transform.localPosition.x + 1.4f, fish.transform.localPosition.y, fish.transform.localPosition.z);

		float xmin = transform.position.x;
		float xmax = fish.bounds.max.x;
		transform.localPosition = new Vector3(-(xmax - xmin) / 2.0f + 0.02f, transform.localPosition.y, transform.localPosition.z);
	}
}
