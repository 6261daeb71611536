// Plain stand-in of the Vungle ad SDK. It is not Vungle and serves no ads: no placement is ever
// reported playable, except by a test's own call to setTestAd.
using System;
using System.Collections.Generic;

public class AdFinishedEventArgs
{
    public bool IsCompletedView { get; set; }
    public bool WasCallToActionClicked { get; set; }
}

public static class Vungle
{
    public static event Action<string> onAdStartedEvent;
    public static event Action<string, AdFinishedEventArgs> onAdFinishedEvent;
    public static event Action<string, bool> adPlayableEvent;
    public static event Action onInitializeEvent;

    static readonly Dictionary<string, AdFinishedEventArgs> ads = new Dictionary<string, AdFinishedEventArgs>();

    // A new session: the listeners and test ads of an earlier one are dropped.
    public static void init(string appID)
    {
        ads.Clear();
        onAdStartedEvent = null;
        onAdFinishedEvent = null;
        adPlayableEvent = null;
        Action initialized = onInitializeEvent;
        onInitializeEvent = null;
        initialized?.Invoke();
    }

    // A placement that is not playable plays nothing.
    public static void playAd(Dictionary<string, object> options, string placementID)
    {
        if (ads.TryGetValue(placementID, out AdFinishedEventArgs end))
        {
            onAdStartedEvent?.Invoke(placementID);
            onAdFinishedEvent?.Invoke(placementID, end);
        }
    }

    /// <summary>For tests only: makes the placement playable, with how its ad ends.</summary>
    public static void setTestAd(string placementID, bool completedView, bool callToActionClicked)
    {
        ads[placementID] = new AdFinishedEventArgs { IsCompletedView = completedView, WasCallToActionClicked = callToActionClicked };
        adPlayableEvent?.Invoke(placementID, true);
    }
}
