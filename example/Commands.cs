/*
 * Runs one typed line of input against the game by splitting off its first word and passing
 * control to a handler that sets simulated input on Input and then advances the game through
 * Engine.RunFrame. Tap and Drag keep the mouse button down for whole frames, so scripts see the
 * press and the release on separate frames. Look prints the scene's active, visible texts and the
 * names of its buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Typed input, one command a line: frames N, tap [NAME], drag DX, key escape,
/// alert positive|neutral|negative, look, seed N.
/// </summary>
public static class Commands
{
	public static void Run(string line)
	{
		// The split limit of 2 keeps everything after the first word as one argument, so "tap Play
		// Button" looks for an object named "Play Button"; a blank line returns here.
		string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return;
		string arg = words.Length > 1 ? words[1] : null;
		int n;
		switch (words[0])
		{
			case "frames":
				// A missing or non-numeric count runs one frame; drag and seed fall back to 0
				// instead.
				Frames(int.TryParse(arg, out n) ? n : 1);
				break;
			case "tap":
				Tap(arg);
				break;
			case "drag":
				Drag(int.TryParse(arg, out n) ? n : 0);
				break;
			case "key":
				if (arg == "escape")
					Input.PressKey(KeyCode.Escape);
				// A frame runs even for a key other than escape, so an unknown key only advances
				// the game.
				Frames(1);
				break;
			case "alert":
				if (!JavaAlertManager.Answer(arg))
					Console.WriteLine("No alert is open");
				break;
			case "look":
				Look();
				break;
			case "seed":
				UnityEngine.Random.InitState(int.TryParse(arg, out n) ? n : 0);
				break;
			default:
				Console.WriteLine("Unknown command: " + line);
				break;
		}
	}

	public static void Frames(int count)
	{
		// The loop stops early once quit is requested, so "frames 1000" does not run past a quit.
		for (int i = 0; i < count && !Application.quitRequested; i++)
			Engine.RunFrame();
	}

	/// <summary>
	/// With the 540x960 screen set in Host.Setup, this is (270, 480).
	/// </summary>
	static Vector3 middle { get { return new Vector3(Screen.width / 2f, Screen.height / 2f, 0); } }

	/// <summary>Presses on one frame and releases on the next, at the middle or on the named object.</summary>
	static void Tap(string name)
	{
		Vector3 at = middle;
		if (name != null)
		{
			GameObject go = Find(name);
			if (go == null)
			{
				Console.WriteLine("No active object named " + name);
				return;
			}
			// The main camera converts the world position to screen pixels, the same space as
			// Input.mousePosition.
			at = Camera.main.WorldToScreenPoint(go.transform.position);
		}
		Input.mousePosition = at;
		Input.SetMouseButton(true);
		Frames(1);
		Input.SetMouseButton(false);
		Frames(1);
	}

	static void Drag(int dx)
	{
		Input.mousePosition = middle;
		Input.SetMouseButton(true);
		Frames(1);
		// The pointer moves in five equal steps of one frame each; for "drag 100" it sits at +20,
		// +40, +60, +80 and +100 pixels from the middle before the release.
		for (int i = 1; i <= 5; i++)
		{
			Input.mousePosition = middle + new Vector3(dx * i / 5f, 0, 0);
			Frames(1);
		}
		Input.SetMouseButton(false);
		Frames(1);
	}

	/// <summary>The newest active object of that name, so an overlay's button wins over one below it.</summary>
	public static GameObject Find(string name)
	{
		for (int i = Engine.objects.Count - 1; i >= 0; i--)
			if (Engine.objects[i].name == name && Engine.objects[i].activeInHierarchy)
				return Engine.objects[i];
		return null;
	}

	static void Look()
	{
		Console.WriteLine("Scene: " + Engine.sceneName);
		List<string> buttons = new List<string>();
		foreach (GameObject go in Engine.objects)
		{
			if (!go.activeInHierarchy)
				continue;
			TextMesh text = go.GetComponent<TextMesh>();
			MeshRenderer renderer = go.GetComponent<MeshRenderer>();
			// An empty text or a disabled renderer hides the line, which leaves out the
			// LocalizationText meshes that Host turns off.
			if (text != null && text.text != string.Empty && (renderer == null || renderer.enabled))
				Console.WriteLine("  " + go.name + ": " + text.text.Replace("\n", " "));
			if (go.GetComponent<SimpleButton>() != null)
				buttons.Add(go.name);
		}
		Console.WriteLine("Buttons: " + string.Join(", ", buttons));
	}
}
