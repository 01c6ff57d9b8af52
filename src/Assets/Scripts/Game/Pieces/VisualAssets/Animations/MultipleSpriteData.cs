/*
 * A serializable frame: the sprite shown and the sequence number grouping it with other frames.
 */
using System;
using UnityEngine;

// One frame of a MultipleSpritesController
[Serializable]
public class MultipleSpriteData
{
    public Sprite Sprite;

    [Tooltip("Sequence of the frame: 0 is the usual cycle (GoToNextSprite), others are played by PlaySequence")]
    public int Sequence;
}
