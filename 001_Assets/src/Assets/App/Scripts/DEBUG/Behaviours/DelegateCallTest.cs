/*
 * Times 10,000 calls to an empty method, first through a delegate and then directly, and prints
 * each time in milliseconds.
 */
using UnityEngine;

public class DelegateCallTest : MonoBehaviour {

	// Use this for initialization
	
    delegate void del();
    private del d;

    void Start () {

        d += DelCall;

        int I = 10000;

        long t1 = System.DateTime.Now.Ticks;
        for (int i = 0; i < I; i++)
        {
            d();
        }
        // A tick is 100 ns, so dividing by 10,000 gives milliseconds.
        print("delegate call: " + (System.DateTime.Now.Ticks - t1) / 10000f);

        d -= DelCall;

        t1 = System.DateTime.Now.Ticks;
        for (int i = 0; i < I; i++)
        {
            DelCall();
        }
        print("direct call: " + (System.DateTime.Now.Ticks - t1) / 10000f);
		
	}

    void DelCall()
    {

    }
}
