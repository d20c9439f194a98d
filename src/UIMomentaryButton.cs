/*
 * OnPress(true) marks the button as held. While it is held and stateCall is whilePressed, Update
 * invokes the press method every frame. OnPress(false) invokes the release method once.
 */
using UnityEngine;

public class UIMomentaryButton : MonoBehaviour
{
    public bool isPressed = false;
    public MonoBehaviour eventTarget;
    public string methodNameOnPress;
    public string methodNameOnRelease;
    public CallState stateCall;

    public void OnPress(bool isDown)
	{
        if (isDown)
        {
            isPressed = true;
        }
        else
        {
            eventTarget.Invoke(methodNameOnRelease, 0.0f);
            isPressed = false;
        }
	}

    private void Update()
	{
        // Any other stateCall value means methodNameOnPress is never called from here.
        if (stateCall == CallState.whilePressed)
		{
            if (isPressed)
			{
                eventTarget.Invoke(methodNameOnPress, 0.0f);
            }
		}
	}
}
