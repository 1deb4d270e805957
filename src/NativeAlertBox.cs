/*
 * Shows a native alert with up to three buttons through BrivafenNative.alert and reports which
 * button was pressed by its label. Show records the labels in a fixed three-slot array (two
 * optional labels, then the close label), leaving empty strings where a label is absent. The
 * plugin's button value, as an integer, indexes that array, and the stored callback receives the
 * label.
 */
using UnityEngine;
using com.syrilin.fboxnative;

public class NativeAlertBox : MonoBehaviour
{
	private static NativeAlertBox instance;
	private static void Create()
	{
		GameObject go = new GameObject("NativeAlertBox");
		// AddComponent runs Awake straight away, which sets instance before Show uses it.
		go.AddComponent<NativeAlertBox>();
	}
	
	public static void Show(System.Action<string> onClickLabelEvent, string title, string message, string closeLabel, params string[] otherLabels)
	{
		if (instance == null)
			Create();
		instance.onClickLabelEvent = onClickLabelEvent;
		System.Action<BrivafenNativeAlertButton> onClick = button => instance.AlertBoxEvent(((int)button).ToString());
		
		if (otherLabels != null && otherLabels.Length >= 2)
		{
			instance.buttons = new string[] { otherLabels[0], otherLabels[1], closeLabel };
			BrivafenNative.alert.Show(title, message, otherLabels[0], otherLabels[1], closeLabel, onClick);
		}
		else if (otherLabels != null && otherLabels.Length >= 1)
		{
			instance.buttons = new string[] { otherLabels[0], string.Empty, closeLabel };
			BrivafenNative.alert.Show(title, message, otherLabels[0], string.Empty, closeLabel, onClick);
		}
		else
		{
			instance.buttons = new string[] { string.Empty, string.Empty, closeLabel };
			BrivafenNative.alert.Show(title, message, string.Empty, string.Empty, closeLabel, onClick);
		}
	}
	
	private void Awake()
	{
		instance = this;
	}
	
	private System.Action<string> onClickLabelEvent;
	
	private string[] buttons;
	private void AlertBoxEvent(string clickIndex)
	{
		int i = 0;
		// If parsing fails, i stays 0, so the first slot's label is reported.
		int.TryParse(clickIndex, out i);
		if (onClickLabelEvent != null)
		{
			onClickLabelEvent(buttons[i]);
		}
	}
}
