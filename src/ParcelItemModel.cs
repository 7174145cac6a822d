/*
 * Plain data holders: a weighted item entry, and a parcel that names a container, its catalog and
 * a count.
 */
using UnityEngine;

public class ParcelItemModel
{
    public string ItemClass;
    public float Chance;
}

[System.Serializable]
public class ParcelModel
{
    public string ID;
    public string ContainerName;
    public string ContainerCatalog = "Characters";
    public int count = 1;
}
