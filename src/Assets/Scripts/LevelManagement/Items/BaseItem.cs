/// <summary>
/// Base for level items, holding an Entity with its sprite name and sorting order.
/// </summary>
public abstract class BaseItem
{
    #region Exposed Properties
    public Entity Entity { get; set; }
    #endregion //Exposed Properties

    #region Public Variables
    public string SpriteName;
    public int SortingOrder;
    #endregion //Public Variables

    #region Constructors
    public BaseItem()
    {
    }

    public BaseItem(Entity entity, string spriteName, int sortingOrder)
    {
        Entity = entity;
        SpriteName = spriteName;
        SortingOrder = sortingOrder;
    }

    protected BaseItem(BaseItem copyItem)
    {
        // Builds a new Entity from the source's prefab and type, so copies do not share one
        // Entity; copyItem.Entity must be non-null.
        Entity = new Entity(copyItem.Entity.Prefab, copyItem.Entity.EntityType);
        SpriteName = copyItem.SpriteName;
        SortingOrder = copyItem.SortingOrder;
    }
    #endregion //Constructors
}
