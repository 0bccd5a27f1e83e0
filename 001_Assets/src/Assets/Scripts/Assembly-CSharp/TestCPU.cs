/*
 * Burns CPU every frame with weight squared square roots, e.g. 10,000 at weight 100.
 */
using UnityEngine;

public class TestCPU : MonoBehaviour
{
    public int weight = 100;

    void Update()
    {
        for(int i=0; i < weight; i++)
        {
            for(int j=0; j < weight; j++)
            {
                test(i * weight + j);
            }
        }
    }

    void test(int i)
    {
        Mathf.Sqrt(i);
    }
}
