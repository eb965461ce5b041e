/*
 * Opens the configured urlToOpen through Application.OpenURL when openURL is called.
 */
using UnityEngine;

public class URLLauncherObject : MonoBehaviour {

    public string urlToOpen;

	public void openURL()
    {
        Application.OpenURL(urlToOpen);
	}
}
