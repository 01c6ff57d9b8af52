/*
 * Pop behaviour for decorations; it uses the base behaviour unchanged.
 */
using UnityEngine;

public class DecoPopVisualBehaviour : AbstractBasePopVisualBehaviour
{
}
