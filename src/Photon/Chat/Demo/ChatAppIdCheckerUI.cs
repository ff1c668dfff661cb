/*
 * Shows a red warning in the Description text while the Chat AppId in PhotonServerSettings is
 * missing or empty, and runs in edit mode too.
 */
using Photon.Chat.Demo;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.UI;


namespace Photon.Chat.Demo {
    [ExecuteInEditMode]
    public class ChatAppIdCheckerUI : MonoBehaviour {
        public Text Description;

        public bool WizardOpenedOnce = false;

        // Update is called once per frame
        public void Update () {
            // The text is reassigned every frame, so the warning clears as soon as an AppId is
            // entered.
            string newHelpText = string.Empty;
            if (string.IsNullOrEmpty(PhotonNetwork.PhotonServerSettings.AppSettings.AppIdChat)) {
                newHelpText = "<Color=Red>WARNING:</Color>\nPlease setup a Chat AppId in the PhotonServerSettings file.";
            }

            Description.text = newHelpText;
        }
    }
}
