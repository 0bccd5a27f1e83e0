using UnityEngine;

// Calls a method of an object by name after a delay: the project's CallWithDelay, removed once it has called
public static class InvokeDelayed
{
    /// <summary>
    /// methodName is a string, so renaming the target method still compiles but breaks this call.
    /// </summary>
    public static CallWithDelay New(GameObject target, string methodName, object argument, float delay)
    {
        return CallWithDelay.CreateOrAdd(target, methodName, argument, delay, true);
    }
}
