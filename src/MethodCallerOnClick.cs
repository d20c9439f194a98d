/*
 * When OnClick is received, calls the method named mehodToInvoke on scriptWithMetod, either as a
 * coroutine started by name or through Invoke with zero delay.
 */
using UnityEngine;

public class MethodCallerOnClick : MonoBehaviour
{
    public MonoBehaviour scriptWithMetod;
    public string mehodToInvoke;
    public bool startingCourotine;

    private void Start()
	{
        // A missing target is only logged; a later OnClick would still try to use it.
        if (scriptWithMetod == null)
		{
            Debug.LogError("Method caller empty on: " + name);
		}
	}

    private void OnClick()
    {
        if (startingCourotine)
        {
            scriptWithMetod.StartCoroutine(mehodToInvoke);
        }
        else
        {
            scriptWithMetod.Invoke(mehodToInvoke, 0.0f);
        }
    }
}
