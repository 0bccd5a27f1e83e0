using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>Dispatches the touches to the registered ITouchable2D by priority (a focused, consuming one stops the rest) and keeps the stack of layer states.</summary>
public class Input2D : MonoBehaviour
{
	public static Input2D Instance { get; private set; }

	readonly List<ITouchable2D> touchables = new List<ITouchable2D>();
	readonly Stack<KeyValuePair<string, bool[]>> stack = new Stack<KeyValuePair<string, bool[]>>();
	bool[] layers = { true, true, true, true };

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this) Instance = null;
	}

	public void registerTouchable(ITouchable2D t)
	{
		if (!touchables.Contains(t)) touchables.Add(t);
	}

	public void unregisterTouchable(ITouchable2D t)
	{
		touchables.Remove(t);
	}

	public void setPriority(ITouchable2D t, int priority)
	{
		if (t != null) t.priority = priority;
	}

	public bool getLayerActivity(int layer)
	{
		return layer >= 0 && layer < layers.Length && layers[layer];
	}

	public void setLayerActivity(int layer, bool active)
	{
		if (layer >= 0 && layer < layers.Length) layers[layer] = active;
	}

	/// <summary>Saves the layer states under a tag; Pop brings them back.</summary>
	public void Push(string tag)
	{
		stack.Push(new KeyValuePair<string, bool[]>(tag, (bool[])layers.Clone()));
	}

	public void Pop()
	{
		if (stack.Count > 0) layers = stack.Pop().Value;
	}

	public void PopAll()
	{
		while (stack.Count > 1) stack.Pop();
		Pop();
	}

	void Update()
	{
		foreach (ITouchable2D t in touchables.Where(t => t != null && t.isActiveAndEnabled).OrderByDescending(t => t.priority).ToArray())
		{
			t.update();
			if (t.Focused && t.consume) break;
		}
	}
}
