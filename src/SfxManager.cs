/*
 * Holds the global mute flag that Sfx checks whenever it sets a volume.
 */
using UnityEngine;

public class SfxManager : MonoBehaviour
{
	public static bool muted = false;
}
