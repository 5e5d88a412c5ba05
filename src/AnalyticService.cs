/*
 * Sends analytics events to the modules named by ANALYTIC_MODULE. The analytics SDKs behind those
 * modules are services not available here, so each event is written to the log with its name, its
 * parameters and the module.
 */
using System.Collections.Generic;
using System.Linq;
using Evvezo.Utils;
using UnityEngine;

public class AnalyticService : SingletonMono<AnalyticService>
{
    public void LogEvent(string eventName, Dictionary<string, object> parameters, ANALYTIC_MODULE module)
    {
        string values = parameters == null ? string.Empty : string.Join(", ", parameters.Select(parameter => parameter.Key + "=" + parameter.Value));
        Debug.Log("[AnalyticService] " + eventName + " {" + values + "} " + module);
    }
}
