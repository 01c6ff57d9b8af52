/*
 * Event data that carries a single Sprite to an event's handlers.
 */
using System;
using UnityEngine;

internal class SpriteEventArgs : EventArgs
{
	#region Public members

	public Sprite Sprite;

	#endregion



	#region Constructors

	public SpriteEventArgs(Sprite sprite)
	{
		Sprite = sprite;
	}

	#endregion
}
