using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class GameSession
{
    public int currentMapID;
    public int sessionCount;
    public List<int> availableMapIDs;

    public GameSession()
    {
        availableMapIDs = new List<int>();
    }

    /// <summary>
    /// Refills the list with the pool's ids, then shuffles them. The first map is taken and the
    /// session counter restarts at 0.
    /// </summary>
    public void ResetSessionData(Map[] pool)
    {
        availableMapIDs.Clear();
        foreach (Map m in pool)
        {
            availableMapIDs.Add(m.id);
        }

        //Shuffle
        int n = availableMapIDs.Count;
        while (n > 1)
        {
            n--;
            int k = UnityEngine.Random.Range(0, n + 1);
            var value = availableMapIDs[k];
            availableMapIDs[k] = availableMapIDs[n];
            availableMapIDs[n] = value;
        }

        currentMapID = GetNextMap();
        sessionCount = 0;
    }

    public void NextSession()
    {
        sessionCount++;
        currentMapID = GetNextMap();
    }

    /// <summary>
    /// Rotates the list: the front id is returned and moved to the back, so maps repeat in shuffled
    /// order. An empty list throws here.
    /// </summary>
    private int GetNextMap()
    {
        var id = availableMapIDs[0];
        availableMapIDs.Remove(id);
        availableMapIDs.Add(id);
        return id;
    }
}
