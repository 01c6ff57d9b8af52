/*
 * Inspector-set width and height of a tiled item, both defaulting to 1.
 */
using UnityEngine;


public class TiledItemControllerSetup : MonoBehaviour
{
    [Header("Tiled Item Properties")]
    public int Width = 1;
    public int Height = 1;
}
