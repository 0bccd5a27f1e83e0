/*
 * Reports whether Unity sees any network reachability on the device.
 */
using UnityEngine;

public class InternetChecker
{
    public static bool InternetAvaible
    {
        get { return Application.internetReachability != NetworkReachability.NotReachable; }
    }
}
