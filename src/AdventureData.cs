/*
 * Settings for one adventure chapter. The length of connectedPrefabID is read as its level count,
 * and requiredStars is shown as the unlock requirement.
 */
using System;

[Serializable]
public class AdventureData
{
    public int[] connectedPrefabID;
    public int requiredStars;
}
