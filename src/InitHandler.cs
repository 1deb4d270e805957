/*
 * Runs startup once in Awake: signs in to Game Center, sets up the back button, recording and ads,
 * then loads the game scene.
 */
using UnityEngine;

using com.syrilin.fboxnative;

public class InitHandler : MonoBehaviour
{

    void Awake ()
	{
		Debug.Log ("Init Game");
		NativeGameCenter.Authenticate ();
		
		BrivafenNative.ShowTelbetorSelfPromotion("jumpingfish");
		
		BrivafenNative.InitAndroidBackButton();

		Everyplay.ReadyForRecording += Globals.allowRecordingEvent;
		AdManager.Init ();

		Application.LoadLevel ("GameScene");
	}

	public void OnEnable()
	{
	}
	
	void Update ()
	{
	}
}
