/*
 * Defines an anchor asset that belongs to a node, carries a type and an untyped value, and finds
 * its node's input or output attribute by its own title. OnEnable resets it through init, which
 * clears type and value and names the asset after the title.
 */
using System;
using UnityEngine;

[Serializable]
public class Anchor : ScriptableObject
{
	public string Id;
	public string title;
	public string stringValue;
	public Node parentNode;
	public AnchorType anchorType;
	
	[SerializeField]
	public object Value;
	public bool IsInput;
	public bool IsOutput;
	
	void OnEnable ()
	{
		init ();
	}
	
	public FlowgraphInput getFlowgraphInput ()
	{
		if (parentNode) {
			return parentNode.getInputAttribute (title);
		}
		return null;
	}
	
	public FlowgraphOutput getFlowgraphOutput ()
	{
		if (parentNode) {
			return parentNode.getOutputAttribute (title);
		}
		return null;
	}
	
	public bool IsPrimitiveType {
		get {
			// Default, and any other type not listed here, counts as a sync anchor.
			return anchorType == AnchorType.Array || anchorType == AnchorType.Bool || anchorType == AnchorType.Float || anchorType == AnchorType.Integer || anchorType == AnchorType.Other || anchorType == AnchorType.String;
		}
	}
	
	public bool IsSync {
		get {
			return !IsPrimitiveType;
		}
	}
	
	public virtual void init ()
	{
		anchorType = AnchorType.Default;
		stringValue = string.Empty;
		Value = null;
		name = title;
	}
	
	public float getFloatValue (float def = 0)
	{
		// Unboxing needs the exact stored type, so a boxed int read here throws
		// InvalidCastException.
		if (Value != null)
			return (float)Value;
		
		return def;
	}
	
	public bool getBoolValue (bool def = false)
	{
		if (Value != null)
			return (bool)Value;
		return def;
	}
	
	public int getIntValue (int def = 0)
	{
		if (Value != null)
			return (int)Value;
		
		return def;
	}
	
	public string getStringValue (string def = "")
	{
		if (Value != null)
			return (string)Value;
		return def;
	}
	
}
