/*
 * At start, hides the iOS container, disables the iOS button's collider and shows the Android
 * container. The two collider methods toggle only the Android button's BoxCollider. Every
 * reference is null-checked, so any may be left unassigned.
 */
using UnityEngine;

public class NoodleButtonSlot : MonoBehaviour {

    public GameObject ios;
    public GameObject iosContainer;
    public GameObject android;
    public GameObject androidContainer;

    
    void Start () {
        if(iosContainer != null)
            iosContainer.SetActive(false);
        if (ios != null)
            ios.GetComponent<BoxCollider>().enabled = false;


        if (androidContainer != null)
            androidContainer.SetActive(true);
    }

    void disableColliders(){
        
        if (android != null)
            android.GetComponent<BoxCollider>().enabled = false;
    }
    void enableColliders()
    {
        
        if (android != null)
            android.GetComponent<BoxCollider>().enabled = true;
    }

}
