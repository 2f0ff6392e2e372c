/*
 * Declares attribute types that attach inspector presentation hints to fields and properties, such
 * as a tooltip, slider bounds, a visibility condition keyed on another member's name and value, or
 * a named custom draw method with arguments. Each class only stores what its constructor receives
 * and does nothing with those values itself.
 */
using UnityEngine;
using System;
using System.Linq;

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class InspectorTooltip : Attribute
{
		
	public InspectorTooltip(string tooltip)
	{
		Tooltip=tooltip;
	}
	public string Tooltip
	{
		get;set;	
	}
}

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class IntSliderInInspector : Attribute
{
	public int MinValue;
	public int MaxValue;
	
	public IntSliderInInspector(int minValue, int maxValue)
	{
		MinValue = minValue;
		MaxValue = maxValue;
	}
}

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class FloatSliderInInspector : Attribute
{
	public float MinValue;
	public float MaxValue;
	
	public FloatSliderInInspector(float minValue, float maxValue)
	{
		MinValue = minValue;
		MaxValue = maxValue;
	}
}

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class ShowInInspectorIfBool : Attribute
{
	public string BooleanField;
	public bool EqualsValue;
	
	public ShowInInspectorIfBool(string booleanField, bool equalsValue)
	{
		BooleanField = booleanField;
		EqualsValue = equalsValue;
	}
}

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class ShowInInspectorIfEnum : Attribute
{
	public string EnumField;
	public object EnumValue;

	public ShowInInspectorIfEnum(string enumField, object enumValue)
	{
		EnumField = enumField;
		EnumValue = enumValue;
	}
}

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class CustomDrawMethod : Attribute
{
	public string DrawMethod;
	public object[] Parameters;

	public CustomDrawMethod(string drawMethod)
	{
		DrawMethod = drawMethod;
		Parameters = new object[]{};
	}

	public CustomDrawMethod(string drawMethod, params object[] parameters)
	{
		DrawMethod = drawMethod;
		Parameters = parameters;
	}

	public string ParametersToString()
	{
		// Prefixes every parameter with a comma and a space, so parameters (3, "a") yield ", 3,
		// a"; with no parameters the result is an empty string.
		return Parameters.Aggregate(string.Empty, (current, t) => current + (", " + t));
	}
}
