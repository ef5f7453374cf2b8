/*
 * Turns an Escape key release into a call of the static OnEscapeClick handlers, which other code
 * subscribes to.
 */
using System;
using UnityEngine;

public class InputManager : Singleton<InputManager>
{
    public static Action OnEscapeClick;
    public static Action OnUIShow;

    void Update()
    {
        //按下ESC返回
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            AppEscape();
        }
    }

    public void AppEscape()
    {
        // Nothing is invoked when no handler has subscribed.
        if (OnEscapeClick != null)
        {
            OnEscapeClick();
        }
    }
}
