/*
 * Uses its GameObject's name as the collectable name and, on Collect, passes itself to ViewBookAR.
 */
using UnityEngine;

public class UICollectable : MonoBehaviour
{
    public string factPath = "";
    [HideInInspector]
    public string collectableName = "";

    private void Awake()
	{
        collectableName = gameObject.name;
    }

    public void Collect()
	{
        ViewBookAR.instance.CollectedCollectable(this);
    }
}
