/*
 * Finds a material by exact name in the materials array and puts it on the SkinnedMeshRenderer of
 * the first child object, filling two material slots for the Astro type and one otherwise.
 */
using UnityEngine;

public class AlienAppearance : MonoBehaviour
{
    public Material[] materials;

    public void SetMaterial(string materialName)
	{
        if (SetCurrentMaterial(materialName))
		{
            // The type is read from the selector's current alien, not from an Alien on this
            // object.
            if (ExplorerSelector.instance.currentAlien.alienType == AlienType.Astro)
            {
                // The sharedMaterials getter returns a copy, so the edited array must be assigned
                // back for the change to show.
                Material[] mat = transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().sharedMaterials;
                mat[0] = SetCurrentMaterial(materialName);
                mat[1] = SetCurrentMaterial(materialName);
                transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().sharedMaterials = mat;
            }
            else
            {
                transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material = SetCurrentMaterial(materialName);
            }
        }
    }

    /// <summary>
    /// Only searches and changes nothing; returns the first match or null when no name matches.
    /// </summary>
    public Material SetCurrentMaterial(string materialName)
	{
        for (int i = 0; i < materials.Length; i++)
        {
            if (materialName == materials[i].name)
			{
                return materials[i];
			}
        }

        return null;
	}

    /// <summary>
    /// The index must lie within the materials array.
    /// </summary>
    public void SetCurrentMaterial(int materialIndex)
	{
        SetMaterial(materials[materialIndex].name);
    }
}
