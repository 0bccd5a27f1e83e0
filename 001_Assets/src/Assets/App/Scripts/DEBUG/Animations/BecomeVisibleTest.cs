/*
 * Logs the object's bounds at start, prints each of the 256 single-byte chars with m applied once
 * and twice, and logs visibility changes.
 */
using UnityEngine;

using ALTEVEL;

public class BecomeVisibleTest : MonoBehaviour {

	// Use this for initialization
	void Start () {

        Utils.print("COIN SIZE : " + Utils.GetGameObjectBounds(transform));

        for (int i = 0; i < 256; i++)
        {
            char c = (char)i;
            Utils.print(c + " -> " + m(c) + " -> " + m(m(c)));
        }

	}
	
    private void OnBecameVisible()
    {
        char c = 'd';
        short s = (short)c;
        byte b = (byte)c;
        byte h = (byte)~(b >> 4);
        byte l = (byte)~(b << 4);
        byte v = (byte)(h + l);
        short result = (short)((s>>8<<8) + v);

        char result12 = (char)(short)(((short)c>>8<<8) + (byte)((byte)~((byte)c>>4) + (byte)~((byte)c<<4)));

        
        Utils.print(" --------------> OnBecameVisible vvvvvv");
    }

    /// <summary>
    /// Keeps the char's high byte. The new low byte is the eight-bit sum of the complements of the
    /// low byte shifted right by four and shifted left by four.
    /// </summary>
    char m(char c)
    {
        return (char)(short)(((short)c >> 8 << 8) + (byte)((byte)~((byte)c >> 4) + (byte)~((byte)c << 4)));
    }

    private void OnBecameInvisible()
    {
        Utils.print(" --------------> OnBecameInvisible ^^^^^^");
    }
}
