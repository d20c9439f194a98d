using System.Collections.Generic;
using UnityEngine;

public class Place
{
    public string placeName = "";
    /// <summary>
    /// Names are added without a duplicate check, so one can appear more than once.
    /// </summary>
    public List<string> collectedCollectables = new List<string>();

    public Place(string placeName)
	{
        this.placeName = placeName;
	}

    public void Collected(string collectable)
	{
        // Add the collectables name that was in range to the place.
        collectedCollectables.Add(collectable);
    }

    public bool IsCollectableCollected(string collectableName)
    {
        // Return if the collectable name exists.
        return collectedCollectables.Contains(collectableName);
    }
}
