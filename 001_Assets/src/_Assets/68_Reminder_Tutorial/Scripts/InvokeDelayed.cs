using UnityEngine;

// Calls a method of an object by name after a delay (SendMessage with an optional argument)
public class InvokeDelayed : MonoBehaviour
{
    public string methodName;
    public object argument;
    public float delay;

    public static InvokeDelayed New(GameObject target, string methodName, object argument, float delay)
    {
        InvokeDelayed d = target.AddComponent<InvokeDelayed>();
        d.methodName = methodName;
        d.argument = argument;
        d.delay = delay;
        return d;
    }

    void Update()
    {
        delay -= Time.deltaTime;
        if (delay > 0) return;
        gameObject.SendMessage(methodName, argument);
        Destroy(this);
    }
}
