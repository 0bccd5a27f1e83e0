using UnityEngine;
using ALTEVEL;

/// <summary>
/// Logs mouse events for an item and can forward them to one ancestor item. A child item searches
/// its ancestors on Awake for the nearest InputItem that accepts children. Each mouse event runs
/// the item's own handler, unless inputParentControl is set, and then also runs the parent's
/// handler. Forwarding goes up one level only, since the protected handlers just log.
/// </summary>
public class InputItem : MonoBehaviour 
{

	public InputItem parent
	{
		get;
		private set;
	}

	public bool isChildOfInputItem;

	public bool receiveChildInputItem;

	private bool inputParentControl;

	void Awake()
	{
		if(isChildOfInputItem)
		{
			Transform p = transform;

			// The loop stops at the first matching ancestor, so the nearest one wins.
			while((p = p.parent) != null && parent == null)
			{
				InputItem inp = p.GetComponent<InputItem>();

				if(inp != null && inp.receiveChildInputItem)
				{
					parent = inp;
				}
			}

			if(parent == null)
			{
				// Only logged; later forwarded calls would then hit a null parent.
				Utils.print("ERROR : Parent InputItem was not found for ["+name+"]");
			}
		}
	}

	void OnMouseDown()
	{
		if(!inputParentControl) _OnMouseDown();
		if(isChildOfInputItem) parent._OnMouseDown();
	}

	void OnMouseDrag()
	{
		if(!inputParentControl) _OnMouseDrag();
		if(isChildOfInputItem) parent._OnMouseDrag();
	}

	void OnMouseUp()
	{
		if(!inputParentControl) _OnMouseUp();
		if(isChildOfInputItem) parent._OnMouseUp();
		
		// Reset on every release, so each press begins with the item handling its own events.
		inputParentControl = false;
	}

	void OnMouseUpAsButton()
	{
		if(!inputParentControl) _OnMouseUpAsButton();
		if(isChildOfInputItem) parent._OnMouseUpAsButton();
	}

	protected void _OnMouseDown()
	{
		Utils.print("["+name+"] : mouse down");
	}

	protected void _OnMouseDrag()
	{
		Utils.print("["+name+"] : mouse drag");
	}

	protected void _OnMouseUp()
	{
		Utils.print("["+name+"] : mouse up");
	}

	protected void _OnMouseUpAsButton()
	{
		Utils.print("["+name+"] : mouse up as button");
	}

}
