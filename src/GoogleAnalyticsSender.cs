/*
 * Sends one Google Analytics Measurement Protocol pageview hit per call, carrying the device, app
 * name, version and bundle id, then logs success or the request error.
 */
using System.Collections;
using UnityEngine;

public class GoogleAnalyticsSender
{
    private static string propertyId { get { return "UA-XXXXXXXXX-X"; } }

    private static string bundleID { get { return Application.identifier; } }
    private static string appName { get { return Application.productName; } }
    private static string appVersion { get { return Application.version; } }

    /// <summary>
    /// The device's unique identifier is used as the client id, so hits from one device are grouped
    /// together.
    /// </summary>
    private static string clientID { get { return SystemInfo.deviceUniqueIdentifier; } }

    public static IEnumerator LogScreenAsync(string title)
    {
        var tid = propertyId;

        var url = string.Empty;
        url += "http://www.google-analytics.com/collect?";
        url += "v=1";
        url += "&tid=" + tid;
        url += "&cid=" + WWW.EscapeURL(GoogleAnalyticsSender.clientID);
        url += "&t=pageview";
        url += "&an=" + WWW.EscapeURL(GoogleAnalyticsSender.appName);
        url += "&av=" + WWW.EscapeURL(GoogleAnalyticsSender.appVersion);
        url += "&aid=" + WWW.EscapeURL(GoogleAnalyticsSender.bundleID);
        url += "&dh=" + WWW.EscapeURL("game.example");
        url += "&dp=" + WWW.EscapeURL(title);
        // The page title drops the first character of title, so "/Home" gives "Home". title must
        // be non-null and non-empty, or Substring throws.
        url += "&dt=" + WWW.EscapeURL(title.Substring(1));
        var request = new WWW(url);
        yield return request;
        if (request.error == null)
        {
            Debug.Log("GoogleAnalyticsSuccess");
        }
        else
        {
            Debug.Log("GoogleAnalyticsError :" + request.error);
        }
        // The request is disposed once the result is logged; a failed hit is not retried.
        request.Dispose();
    }
}
