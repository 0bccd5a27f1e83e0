/*
 * Wraps child transforms in UIUnit objects at Start and sets them all to white with the slider's
 * alpha whenever it changes.
 */
using UnityEngine;
using System.Collections.Generic;
using ALTEVEL;

public class TestCommonColor : MonoBehaviour {

	private float _alpha;

	private List<UIUnit> rends;

	[Range(0,1)]
	public float alpha = 1;

	void Start()
	{
		rends = new List<UIUnit>();
		
		// The depth argument 2 is passed through to Utils.IterateChildren.
		Utils.IterateChildren(transform, delegate(Transform t)
		              {
 
						rends.Add(UIUnit.Generate(t));

						},2);
	}

	void Update()
	{
		// _alpha starts at 0, so the default alpha of 1 is applied on the first frame.
		if(alpha != _alpha)
		{
			_alpha = alpha;

			foreach(UIUnit unit in rends) unit.Color = new Color(1,1,1,alpha);
		}
	}

}
