/*
 * Passes design and progression events unchanged to GameAnalytics; as a SingeltonBase it is
 * reached through Instance and kept across scenes.
 */
using GameAnalyticsSDK;

public class GAManager : SingeltonBase<GAManager>
{
    public void LogDesignEvent(string eventName)
    {
        GameAnalytics.NewDesignEvent(eventName);
    }

    public void LogProgressionEvent(GAProgressionStatus status, string progression01, string progression02, string progression03, int score)
    {
        GameAnalytics.NewProgressionEvent(status, progression01, progression02, progression03, score);
    }
}
