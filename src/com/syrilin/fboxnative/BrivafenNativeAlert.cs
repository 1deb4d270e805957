/*
 * Shows native Android alerts and routes each button press back to a C# callback. Show stores the
 * callback under a running id and passes that id with the texts to the Java AlertManager. The
 * click comes back as a string of the form id<;>button, which OnClick parses before invoking the
 * matching callback once and removing it. The id counter and callback table live on the single
 * component kept in instance.
 */
using System;

using UnityEngine;
using System.Collections.Generic;

namespace com.syrilin.fboxnative
{
    public class BrivafenNativeAlert : MonoBehaviour
    {
        public static BrivafenNativeAlert instance;
        /// <summary>
        /// Callbacks waiting for a click, keyed by alert id; an alert shown with a null callback
        /// has no entry here.
        /// </summary>
        private Dictionary<int, Action<BrivafenNativeAlertButton>> onClickEvents = new Dictionary<int, Action<BrivafenNativeAlertButton>>();
        private int nextAlertId = 0;

        public static void Create(GameObject parent)
        {
            GameObject go = new GameObject("BrivafenNativeAlert");
            go.transform.parent = parent.transform;
            instance = go.AddComponent<BrivafenNativeAlert>();
        }

        public void Show(string title, string message, string positiveButton, string neutralButton, string negativeButton, Action<BrivafenNativeAlertButton> onClick)
        {
            if (onClick != null)
            {
                onClickEvents.Add(nextAlertId, onClick);
            }
            AndroidJavaClass javaAlert = new AndroidJavaClass("com.syrilin.fboxnativeandroid.AlertManager");
            javaAlert.CallStatic("Show", nextAlertId, title, message, positiveButton, neutralButton, negativeButton);
            nextAlertId++;
        }

        #pragma warning disable 0168
        #pragma warning disable 0219
        /// <summary>
        /// Example: "3&lt;;&gt;Neutral" splits into "3" and "neutral", calls the callback stored
        /// for id 3 with Neutral and then drops it, so a second message for id 3 does nothing. An
        /// unknown button word stays Negative, and an unparsable id becomes 0.
        /// </summary>
        private void OnClick(string message)
        {
            string[] args = message.Split(new string[] { "<;>" }, StringSplitOptions.None);
            BrivafenNativeAlertButton clickedButton = BrivafenNativeAlertButton.Negative;
            switch (args[1].ToLower())
            {
                case "positive":
                    clickedButton = BrivafenNativeAlertButton.Positive;
                    break;

                case "neutral":
                    clickedButton = BrivafenNativeAlertButton.Neutral;
                    break;

                case "negative":
                    clickedButton = BrivafenNativeAlertButton.Negative;
                    break;
            }
            int id = 0;
            int.TryParse(args[0], out id);
            if (onClickEvents.ContainsKey(id))
            {
                if (onClickEvents[id] != null)
                {
                    onClickEvents[id](clickedButton);
                }
                onClickEvents.Remove(id);
            }
        }
        #pragma warning restore 0168
        #pragma warning restore 0219
    }
}
