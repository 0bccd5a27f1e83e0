/*
 * Times 1000 null checks on a cached Transform and prints the elapsed milliseconds. These checks
 * use Unity's overloaded equality.
 */
using UnityEngine;

using ALTEVEL;

public class MonoInputManager : MonoBehaviour {

    public GameObject cloneObj;
	
    void Awake()
    {
        int a = 20;
        int b = 30;
        float d = 1;
    }

    void Start()
    {
        Transform t = transform;

        long t1 = System.DateTime.Now.Ticks;

        int c = 1000;
        for (int i = 0; i < c; i++)
        {
            if (t == null)
            {
                ;
            }
        }

        Utils.print("time: " + (System.DateTime.Now.Ticks - t1)/10000f + " ms");
    }
}
