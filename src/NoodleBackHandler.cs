/*
 * Keeps a stack of back actions in a singleton; the first instance wins and later ones destroy
 * their GameObject. Escape runs the top action without removing it, so each action must call
 * PopStack itself, as hideOptions does. With an empty stack, Escape moves the Android task to the
 * background instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NoodleBackHandler : MonoBehaviour
{
    public delegate void BackDelegate();

    Stack<BackDelegate> backStack;
    public static NoodleBackHandler backHandlerInstance;

    public bool backEnabled = true;


    void InitBackHandler(){
        backHandlerInstance = this;
        backStack = new Stack<BackDelegate>();
    }

    public void PushToBackStack(BackDelegate newDelegate){
        backStack.Push(newDelegate);
    }

    public BackDelegate PeekBackStack() {
        // Returns null instead of throwing when the stack is empty.
        if (backStack.Count <= 0) { return null; }
        return backStack.Peek();
    }

    public int GetCurrentCount(){
        return backStack.Count;
    }

    void BackPressed()
    {
        UnityEngine.Debug.Log("[NoodleBackHandler] PopStack () -- back pressed here ");
        if (backStack.Count > 0)
        {
            BackDelegate result = backStack.Peek();
            if(result != null)
                result();
        }
    }

    public void ClearStack() {
        UnityEngine.Debug.Log("[NoodleBackHandler] PopStack () -- clear stack here ");
        backStack.Clear();
    }


    /// <summary>
    /// Stack.Pop throws InvalidOperationException on an empty stack, so each call must match an
    /// earlier push.
    /// </summary>
    public void PopStack() {
        UnityEngine.Debug.Log("[NoodleBackHandler] PopStack () -- pop one stack here ");
        backStack.Pop();
    }

	// Use this for initialization
	void Awake () {
        if(backHandlerInstance == null){
            InitBackHandler();
        }
        else{
            GameObject.Destroy(gameObject);
        }
	}
	
	// Update is called once per frame
	void Update () {
        // backEnabled lets callers suspend back handling without touching the stack.
        if (Input.GetKeyUp(KeyCode.Escape) && backEnabled)
        {
            if (backStack.Count == 0)
            {
                AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
                activity.Call<bool>("moveTaskToBack", true);
            }
            else {
                BackPressed();
            }
        }
    }


}
