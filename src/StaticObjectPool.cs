/*
 * Builds a name-to-prefab lookup from the inspector list in Awake. getPrefab returns the prefab
 * stored under a name, or null when havePrefab finds none.
 */
using System.Collections.Generic;
using UnityEngine;

public class StaticObjectPool : MonoBehaviour
{
    public List<GameObject> prefabsList;
    private Dictionary<string, GameObject> prefabDictionary = new Dictionary<string, GameObject>();

    void Awake()
    {
        foreach (GameObject go in prefabsList)
        {
            // Names must be unique, because Dictionary.Add throws when a name repeats.
            prefabDictionary.Add(go.name, go);
        }
    }

    public GameObject getPrefab(string prefabName)
    {
        if (havePrefab(prefabName))
        {
            return prefabDictionary[prefabName];
        }

        return null;
    }

    public bool havePrefab(string prefabName)
    {
        return prefabDictionary.ContainsKey(prefabName);
    }
}
