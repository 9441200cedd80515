/*
 * Keeps a static registry of GameObjects that survive scene loads: Awake adds each object once and
 * marks it DontDestroyOnLoad, and the static kill methods destroy those objects and drop them from
 * the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class DontDestroyComponent : MonoBehaviour
{
    public static List<GameObject> Undeads = new List<GameObject>();
    
    public static void KillUndeads()
    {
        int undeadCount = Undeads.Count;
        for (int i = 0; i < undeadCount; i++)
        {
            Destroy(Undeads[i].GetComponent<DontDestroyComponent>().gameObject);
        }
        Undeads.Clear();
    }

    public static void KillOneUndead(DontDestroyComponent target)
    {
        Undeads.Remove(target.gameObject);
        Destroy(target.gameObject);
    }

    private void Awake()
    {
        if (!Undeads.Contains(gameObject))
        {
            Undeads.Add(gameObject);
            DontDestroyOnLoad(gameObject);
        }
    }
}
