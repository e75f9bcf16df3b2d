/*
 * Keeps a scene reference to an Art_PrefabSeed and that seed's prefab path in step with each
 * other, also in edit mode. Start fills whichever of the two is missing. Update compares both with
 * the values from the last frame and updates the other one, and a set seed finally overrides the
 * path. A path is resolved by scanning the scene's seeds for one that reports the same path.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Art/PrefabMock")]
public class Art_PrefabMock : MonoBehaviour {
    /// <summary>
    /// Values from the previous Update, used only to detect changes made between frames.
    /// </summary>
    private Art_PrefabSeed		lastPrefabSeed;
    private string				lastPrefabSeedName = string.Empty;
    public string               prefabSeedPath = string.Empty;

	public Art_PrefabSeed prefabSeed;

    void Start()
    {
        Repair();
    }

    public void Repair()
    {
        // Fills only a missing side. It does nothing when both are set or both are empty.
        if (prefabSeedPath == string.Empty && prefabSeed!=null) {
            prefabSeedPath = prefabSeed.GetPrefabPath();
        }

        if (prefabSeed == null && prefabSeedPath != string.Empty) {
            prefabSeed = FindSeedObjectByPrefabPath(prefabSeedPath);
        }
    }
    
    void Update()
    {
		// A newly assigned seed makes the path follow it. A cleared seed is looked up again by the
		// stored path, so it comes back whenever a matching seed exists.
		if(prefabSeed!=lastPrefabSeed) {
			if(prefabSeed) {
                Art_PrefabSeed prefabSeedScript = prefabSeed.GetComponent<Art_PrefabSeed>();
                if (prefabSeedScript != null) {
                    prefabSeedPath = prefabSeedScript.GetPrefabPath();
                    lastPrefabSeedName = prefabSeedPath;
                }
			}
			else {
                prefabSeed = FindSeedObjectByPrefabPath(prefabSeedPath);
            }
        }
		
		lastPrefabSeed=prefabSeed;
		
        // if prefabName changed - update prefabSeed too
        if (prefabSeedPath != lastPrefabSeedName)
        {
            if (prefabSeedPath.Length > 0)
            {
                if (prefabSeed == null || prefabSeed.name != prefabSeedPath)
                {
                    prefabSeed = FindSeedObjectByPrefabPath(prefabSeedPath);
                }
            }

            lastPrefabSeedName = prefabSeedPath;
        }//if

        // if prefabSeed changed - override prefabSeedPath
        if (prefabSeed != null)
        {
            // Runs last, so whenever a seed is set the path always ends the frame equal to that
            // seed's current path.
            if (prefabSeed.GetPrefabPath() != prefabSeedPath)
            {
                prefabSeedPath = prefabSeed.GetPrefabPath();
            }
        }//if

    }//Update

    /// <summary>
    /// Throws when neither the reference nor a lookup by path yields a seed.
    /// </summary>
    public void RepairPrefabSeedOrDie()
    {
        if (prefabSeed == null)
        {
            prefabSeed = FindSeedObjectByPrefabPath(prefabSeedPath);
        }

        if (prefabSeed == null)
        {
            throw new System.Exception("GameObject " + this.gameObject.name + " has Art_PrefabMock component, but its prefabSeed property is not specified.");
        }//if
    }//RepairPrefabSeedOrDie

    static public Art_PrefabSeed FindSeedObjectByPrefabPath(string prefabPath)
    {
        // FindObjectsOfType returns only active loaded objects. The first one whose path matches
        // is returned, and null is returned when none match.
        Art_PrefabSeed[] allPrefabSeedScenaObjs = Object.FindObjectsOfType<Art_PrefabSeed>();
        foreach (Art_PrefabSeed prefabSeedObjScena in allPrefabSeedScenaObjs)
        {
            if (prefabSeedObjScena.GetPrefabPath() == prefabPath) {
                return prefabSeedObjScena;
            }
        }
        return null;
    }
}
