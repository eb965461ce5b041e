/*
 * A mouse press on this object's collider calls manager.unTap().
 */
using UnityEngine;
using AUDIO;

public class UntapObject : MonoBehaviour
{
    public cgChessBoardScript manager;

    void OnMouseDown()
    {
        manager.unTap();
    }
}
