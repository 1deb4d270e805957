/*
 * Turns a sprite with 2D colliders into a touch/mouse button. Each frame it checks the primary
 * mouse button against its colliders: a press over it scales it up and calls onPressed, a release
 * while still over it calls onReleased, and moving off while held calls onCancelled at once. Every
 * transition plays a short blip.
 */
using System.Collections.Generic;
using UnityEngine;

public class SimpleButton : MonoBehaviour
{
	[HideInInspector] public bool isDown = false;
	
	public System.Action<SimpleButton> onPressed;
	public System.Action<SimpleButton> onReleased;
	public System.Action<SimpleButton> onCancelled;
	
	bool _enabled = true;
	/// <summary>
	/// This property hides the inherited Behaviour.enabled, so setting it on a SimpleButton
	/// reference leaves the component running; Update just returns early.
	/// </summary>
	public bool enabled
	{
		get { return _enabled; }
		set
		{
			_enabled = value;
			// Disabling while held cancels the press through the callback only, without restoring
			// scale or playing a sound.
			if (isDown && !_enabled)
			{
				isDown = false;
				if (onCancelled != null)
					onCancelled(this);
			}
		}
	}
	
	public float hitScale = 1.1f;
	public float defaultScale = 1f;
	
	void Start()
	{
		
	}
	void Update()
	{
		if (!_enabled)
			return;
		
		if (isDown)
		{
			bool overlap = OverlapsPoint(Input.mousePosition, true);
			if (!overlap)
			{//can't release anymore, as we already left the area -> cancelled!
				// Leaving the colliders while held cancels at once, so a later release never
				// counts.
				OnCancelled();
				return;
			}
			if (Input.GetMouseButtonUp(0))
				OnRelease();
		}
		else if (Input.GetMouseButtonDown(0))
		{
			if (OverlapsPoint(Input.mousePosition, true))
				OnPressed();
		}
	}
	
	Sfx sfx;
	/// <summary>
	/// The sound object is created on first use and reused. It is kept across scene loads, so a
	/// blip still plays when a button press changes the scene.
	/// </summary>
	void PlaySound(float pitch)
	{
		if (sfx == null)
			sfx = Sfx.Create("Sounds/ButtonBlip");
		
		sfx.autodestruct = true;
		sfx.pitch = pitch;
		sfx.Play(0.5f);
		DontDestroyOnLoad(sfx.gameObject);
	}
	
	public virtual void OnPressed()
	{
		transform.localScale = Vector3.one * hitScale;
		isDown = true;
		PlaySound(1f);
		
		if (onPressed != null)
			onPressed(this);
	}
	public virtual void OnCancelled()
	{
		transform.localScale = Vector3.one * defaultScale;
		PlaySound(0.8f);
		isDown = false;
		
		if (onCancelled != null)
			onCancelled(this);
	}
	public virtual void OnRelease()
	{
		isDown = false;
		
		transform.localScale = Vector3.one * defaultScale;
		PlaySound(0.8f);
		
		if (onReleased != null)
			onReleased(this);
	}
	
	/// <summary>
	/// Gets whether a supplied point (usually, result of raycast, like Input.mousePosition)
	/// overlaps with most Collider2D and all child Colliders.
	/// </summary>
	/// <returns><c>true</c>, if overlap was found, <c>false</c> otherwise.</returns>
	/// <param name="point">Assumed as worldPosition.</param>
	public bool OverlapsPoint(Vector2 point, bool pointIsInScreenCoordinates)
	{
		// Screen coordinates go through the main camera, so the button only works with that
		// camera.
		if (pointIsInScreenCoordinates)
			point = Camera.main.ScreenToWorldPoint(point);
		
		List<Collider2D> cols = new List<Collider2D>();
		cols.AddRange(GetComponents<Collider2D>());
		cols.AddRange(GetComponentsInChildren<Collider2D>());
		
		int l = cols.Count;
		for (int i=0; i<l; i++)
		{
			if (cols[i].OverlapPoint(point))
				return true;
		}
		
		return false;
	}
}
