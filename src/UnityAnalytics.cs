/*
 * Posts a custom event named key with one parameter named key + "Data", e.g. Level with LevelData.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class UnityAnalytics : MonoBehaviour
{
    public static void Post(string key, object value)
    {
        Analytics.CustomEvent(key, new Dictionary<string, object>{
		{ key + "Data", value }});
    }
}
