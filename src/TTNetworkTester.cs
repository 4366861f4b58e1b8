/*
 * Reports whether the device has any network reachability: every state except NotReachable counts
 * as online.
 */
using UnityEngine;

public class TTNetworkTester
{
    public static bool IsOnline()
    {
        bool result = false;

        switch (Application.internetReachability)
        {
            case NetworkReachability.NotReachable:
                result = false;
                break;
            case NetworkReachability.ReachableViaCarrierDataNetwork:
            case NetworkReachability.ReachableViaLocalAreaNetwork:
            // Any other reachability value also ends up here and counts as online.
            default:
                result = true;
                break;
        }
        return result;
    }
}
