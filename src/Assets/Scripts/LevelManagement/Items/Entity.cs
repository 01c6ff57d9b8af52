/*
 * Serializable pair of a prefab and its entity type; ToString gives the prefab's name, or "(null)"
 * when no prefab is set, so it can be logged safely either way.
 */
using System;
using UnityEngine;







[Serializable]
public class Entity
{
    #region Public Fields
    public GameObject Prefab;
    public EntityTypeEnum EntityType;
    #endregion //Public Fields

    #region Constructor
    public Entity(GameObject prefab, EntityTypeEnum entityType)
    {
        Prefab = prefab;
        EntityType = entityType;
    }
    #endregion //Constructor

    #region Internal Functions
    public override string ToString()
    {
        return Prefab != null ? Prefab.name : "(null)";
    }
    #endregion //Internal Functions
}
