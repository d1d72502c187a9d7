// Stand-in for the AppsFlyer SDK's callback receiver: AppFlyerWrapper only holds a reference, nothing calls it.
using UnityEngine;

public class AppsFlyerTrackerCallbacks : MonoBehaviour
{
}
