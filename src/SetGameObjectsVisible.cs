/*
 * Toggles groups of objects. Each set activates its visible list and deactivates its invisible
 * list, or the reverse, and Start applies every set's stored Visible flag.
 */
using UnityEngine;

public class SetGameObjectsVisible : MonoBehaviour
{
    public GameObjectSet[] GameObjects;

    [System.Serializable]
    public class GameObjectSet
    {
        public bool Visible;
        public GameObject[] VisibleGameObjects;
        public GameObject[] InvisibleGameObjects;
    }

    public void SetGameObjectSetVisible(int i, bool visible)
    {
        foreach (GameObject go in GameObjects[i].VisibleGameObjects)
        {
            // Null entries are skipped.
            if (go != null)
                go.SetActive(visible);
        }
        foreach (GameObject go in GameObjects[i].InvisibleGameObjects)
        {
            if (go != null)
                go.SetActive(!visible);
        }
        // Stores the state so the flag matches the last call.
        GameObjects[i].Visible = visible;
    }

    void Start()
    {
        for (int i = 0; i < GameObjects.Length; i++)
        {
            SetGameObjectSetVisible(i, GameObjects[i].Visible);
        }
    }
}
