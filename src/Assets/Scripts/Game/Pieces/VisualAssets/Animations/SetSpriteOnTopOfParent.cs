/*
 * At Start, sets this sprite's sorting order one above its parent's sprite so it draws on top.
 */
using UnityEngine;


public class SetSpriteOnTopOfParent : MonoBehaviour
{
    private void Start()
    {
        var parent = transform.parent;
        var parentSprite = parent.gameObject.GetComponent<SpriteRenderer>();
        var sprite = gameObject.GetComponent<SpriteRenderer>();

        sprite.sortingOrder = parentSprite.sortingOrder + 1;
    }
}
