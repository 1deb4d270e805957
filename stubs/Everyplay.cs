// Stand-in for the Everyplay recording SDK: a phone that can record; videos are only described.
using System;
using UnityEngine;

public static class Everyplay
{
	static bool recording;
	static float recordingStart;
	static float lastRecordingLength;

	/// <summary>Each handler added is told at once that recording is possible.</summary>
	public static event Action<bool> ReadyForRecording
	{
		add { value(true); }
		remove { }
	}

	public static bool IsRecording() { return recording; }

	public static void StartRecording()
	{
		recording = true;
		recordingStart = Time.time;
		Debug.Log("[Recording] started");
	}

	public static void StopRecording()
	{
		if (!recording)
			return;
		recording = false;
		lastRecordingLength = Time.time - recordingStart;
		Debug.Log("[Recording] stopped after " + lastRecordingLength.ToString("0.0") + " s");
	}

	public static void ShowSharingModal() { Debug.Log("[Recording] sharing modal for the last video (" + lastRecordingLength.ToString("0.0") + " s)"); }
	public static void PlayLastRecording() { Debug.Log("[Recording] playing the last video (" + lastRecordingLength.ToString("0.0") + " s)"); }
	public static void ShowWithPath(string path) { Debug.Log("[Recording] showing " + path); }
}
