/*
 * Holds an entity type and its scene GameObject, both set once by the constructor.
 */
using UnityEngine;


public class EntityParams
{
    public EntityParams(EntityTypeEnum entityType, GameObject go)
    {
        EntityType = entityType;
        GameObject = go;
    }

    public EntityTypeEnum EntityType { get; private set; }

    public GameObject GameObject { get; private set; }
}
