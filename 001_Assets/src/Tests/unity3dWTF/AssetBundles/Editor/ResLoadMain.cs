/*
 * On Start, prints the JSON form of a LangInput built from fixed values.
 */
using UnityEngine;
using ALTEVEL;

public class ResLoadMain : MonoBehaviour 
{

	public Transform rotational;
	public SpriteRenderer left;
	public SpriteRenderer right;

	private Vector2 size;

	void Start()
	{
		Utils.print(new LangInput(new[]{0,1,2,3,54,6}, "some date").ToJSON);
	}



}
