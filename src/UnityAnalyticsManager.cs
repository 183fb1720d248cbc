/*
 * Starts the Unity Analytics SDK when this component's Start runs.
 */
using UnityEngine;
using UnityEngine.Cloud.Analytics;

public class UnityAnalyticsManager : MonoBehaviour {

    public static UnityAnalyticsManager instance;

    void Start()
    {
		UnityAnalytics.StartSDK("YOUR_UNITY_ANALYTICS_APP_ID");
    }
}
