/*
 * Picks, on Awake, the inspector entry whose lang matches the lowercased system language name,
 * falling back to "english" when none does. It then gives that entry's font, the font's material
 * and its text to the TextMesh and Renderer on the same object.
 */
using com.syrilin.fboxnative;
using UnityEngine;

public class LocalizationText : MonoBehaviour
{
	#region Inspector
	[SerializeField] public Lang[] languages;
	[System.Serializable]
	public class Lang
	{
		public string lang;
		public string text;
		
		public Font specialFont;
	}
	#endregion
	
	TextMesh tMesh;
	string currentlanguage;
	bool foundLanguage;
	
	[HideInInspector] public Font localizedFont;
	[HideInInspector] public Material localizedFontMaterial;

	void Awake()
	{
		tMesh = GetComponent<TextMesh>();
		currentlanguage = BrivafenNative.systemLanguage.ToString().ToLower();
		// If no entry is named english either, the text comes out empty and the TextMesh keeps its
		// own font.
		if (!HasLocalizedText())
			currentlanguage = "english";
		localizedFont = GetLocalizedFont();
		localizedFontMaterial = localizedFont == null ? null : localizedFont.material;
		if (GetComponent<Renderer>() != null)
			GetComponent<Renderer>().material = localizedFontMaterial;
		if (tMesh != null)
		{
			tMesh.font = localizedFont;
			tMesh.text = GetLocalizedText();
		}
	}
	
	public string GetLocalizedText()
	{
		for (var i=0; i<languages.Length; i++)
		{
			if (currentlanguage == languages[i].lang.ToLower())
			{
				// Underscores mark line breaks, so "Tap_to start" shows as two lines.
				return languages[i].text.Replace("_","\n");
			}
		}
		return string.Empty;
	}
	public Font GetLocalizedFont()
	{
		for (var i=0; i<languages.Length; i++)
		{
			// A matching entry without a special font is skipped, so a later entry for the same
			// language can still supply one.
			if (currentlanguage == languages[i].lang.ToLower() && languages[i].specialFont != null)
			{
				return languages[i].specialFont;
			}
		}
		return tMesh == null ? null : tMesh.font;
	}
	
	public bool HasLocalizedText()
	{
		for (var i=0; i<languages.Length; i++)
		{
			if (currentlanguage == languages[i].lang.ToLower())
			{
				return true;
			}
		}
		return false;
	}
}
