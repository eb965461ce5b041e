/*
 * Opens the GDPR consent popup from a menu and blocks clicks on the surrounding buttons while it
 * is open. showGdprPopup sets a shown flag and turns off the colliders on the GDPR object, the
 * optional Haptics object and three inspector-assigned buttons. Its callback clears the flag,
 * hands the consent choice to the news session and IronSource, and turns the colliders back on.
 * IsPopupDisappear lets callers check whether the popup is closed.
 */
using Noodle.Gdpr;
using Noodle.Gdpr.UI;
using UnityEngine;

namespace IxnoNia
{
    public class PrivacyButton : MonoBehaviour
    {
        /// <summary>
        /// True from showGdprPopup until the popup's callback runs.
        /// </summary>
        private bool popupShown;
        private GameObject GDPR;
        private GameObject Haptics;


		public GameObject VersusTutorialButton;
        public GameObject SwitchColor;
        public GameObject MenuQuit;



		public bool IsPopupDisappear()
		{
            return !popupShown;
		}



		public void showGdprPopup()
		{
            popupShown = true;
            GDPR = GameObject.Find("GDPR");
            GDPR.GetComponent<Collider>().enabled = false;
            Debug.Log("[PrivacyButton] showGdprPopup () -- Privacy button should be Inactive now ");

            Haptics = GameObject.Find("Haptics");
            // Haptics is optional, so it is only touched when the scene has an object with that
            // name.
            if (Haptics != null)
            {
                Haptics.GetComponent<Collider>().enabled = false;
                Debug.Log("[PrivacyButton] showGdprPopup () -- Haptics button should be Disabled now ");
            }


			VersusTutorialButton.GetComponent<Collider>().enabled = false;
			Debug.Log("[PrivacyButton] showGdprPopup () -- VersusTutorial button should be Disabled now ");




            SwitchColor.GetComponent<Collider>().enabled = false;
            Debug.Log("[PrivacyButton] showGdprPopup () -- SwitchColor button should be Disabled now ");



            MenuQuit.GetComponent<Collider>().enabled = false;
            Debug.Log("[PrivacyButton] showGdprPopup () -- MenuQuit button should be Disabled now ");



            // Logs the back-handler stack depth before the popup adds to it.
            Debug.Log("[PrivacyButton] showGdprPopup () -- before show gdpr in setting menu, the number of stacks exist is " + NoodleBackHandler.backHandlerInstance.GetCurrentCount());
			// Runs once the user answers, and reuses the GDPR and Haptics references cached above
			// to restore their colliders.
			GdprConsentPopupWindow.Show((bool trackingAllowed) => {
                popupShown = false;

                NoodleNewsClient.StartSession ("google", !trackingAllowed);

                MenuQuit.GetComponent<Collider>().enabled = true;
                GDPR.GetComponent<Collider>().enabled = true;
                if (Haptics != null) {
                    Haptics.GetComponent<Collider>().enabled = true;
                    }
                VersusTutorialButton.GetComponent<Collider>().enabled = true;
                SwitchColor.GetComponent<Collider>().enabled = true;
                IronSource.Agent.setConsent(trackingAllowed);
			});

		}
    }
}
