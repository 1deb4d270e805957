using UnityEngine;
using com.syrilin.fboxnative;

public class NativeAlertBox : MonoBehaviour
{
	private static NativeAlertBox instance;
	private static void Create()
	{
		GameObject go = new GameObject("NativeAlertBox");
		go.AddComponent<NativeAlertBox>();
	}
	
	public static void Show(System.Action<string> onClickLabelEvent, string title, string message, string closeLabel, params string[] otherLabels)
	{
		if (instance == null)
			Create();
		
		if (otherLabels != null && otherLabels.Length >= 2)
		{
			BrivafenNative.alert.Show(title, message, otherLabels[0], otherLabels[1], closeLabel, null);
		}
		else if (otherLabels != null && otherLabels.Length >= 1)
		{
			BrivafenNative.alert.Show(title, message, otherLabels[0], string.Empty, closeLabel, null);
		}
		else
		{
			BrivafenNative.alert.Show(title, message, string.Empty, string.Empty, closeLabel, null);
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
		int.TryParse(clickIndex, out i);
		if (onClickLabelEvent != null)
		{
			onClickLabelEvent(buttons[i]);
		}
	}
}
