/*
 * Asset holding badge sprites, created with five empty slots.
 */
using System;
using UnityEngine;

[Serializable]
public class BadgesSO : ScriptableObject
{
    public Sprite[] Sprites = new Sprite[5];
}
