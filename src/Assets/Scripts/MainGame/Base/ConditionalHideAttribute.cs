/*
 * An attribute for classes, structs, fields and properties that carries the name of a source field
 * plus two flags, HideInInspector and Inverse, all kept as public fields. Each constructor sets
 * the flags it is not given to false.
 */
using System;
using UnityEngine;

[AttributeUsage(
    AttributeTargets.Class |
    AttributeTargets.Property |
    AttributeTargets.Field |
    AttributeTargets.Struct,
    Inherited = true)]
public class ConditionalHideAttribute : PropertyAttribute
{
	public string ConditionalSourceField = string.Empty;
	public string ConditionalSourceField2 = string.Empty;
	public bool HideInInspector;
	public bool Inverse;
	
	public ConditionalHideAttribute(string conditionalSourceField)
	{
		ConditionalSourceField = conditionalSourceField;
		HideInInspector = false;
		Inverse = false;
	}

	public ConditionalHideAttribute(string conditionalSourceField, bool hideInInspector)
	{
		ConditionalSourceField = conditionalSourceField;
		HideInInspector = hideInInspector;
		Inverse = false;
	}

	public ConditionalHideAttribute(string conditionalSourceField, bool hideInInspector, bool inverse)
	{
		ConditionalSourceField = conditionalSourceField;
		HideInInspector = hideInInspector;
		Inverse = inverse;
	}

	/// <summary>
	/// This form gives no source field name and leaves Inverse false.
	/// </summary>
	public ConditionalHideAttribute(bool hideInInspector = false)
	{
		ConditionalSourceField = string.Empty;
		HideInInspector = hideInInspector;
		Inverse = false;
	}
}
