// Stand-in for the ad SDK's Unity bridge (global ExampleAd, namespace Martian): an interstitial shows at once
// and a rewarded video plays for half a second of real time (it runs while the game is paused) and then
// reports NextResult (Success unless a test sets it; it returns to Success after each video) or Failed when
// VideoReady is false. The counters say how many were shown.
using System;
using MovementEffects;
using UnityEngine;

namespace Martian
{
    public enum ADResult { Success, Failed }
}

public class ExampleAd
{
    private static readonly ExampleAd instance = new ExampleAd();

    public static bool VideoReady = true;
    public static bool InterstitialReady = true;
    public static Martian.ADResult NextResult = Martian.ADResult.Success;
    private const float VideoSeconds = 0.5f;
    public static int VideoShows { get; private set; }
    public static int InterstitialShows { get; private set; }

    static ExampleAd()
    {
        Engine.OnReset += () =>
        {
            VideoReady = InterstitialReady = true; NextResult = Martian.ADResult.Success;
            VideoShows = InterstitialShows = 0;
        };
    }

    public static ExampleAd GetInstance() => instance;

    public bool getVideoFlag() => VideoReady;
    public bool getIntersFlag() => InterstitialReady;

    public void showInterstitialAd()
    {
        if (!InterstitialReady) return;
        InterstitialShows++;
        Debug.Log("Ad: interstitial shown");
    }

    public void playVideoSample(Action<Martian.ADResult> callback)
    {
        var result = VideoReady ? NextResult : Martian.ADResult.Failed;
        NextResult = Martian.ADResult.Success;
        if (VideoReady) VideoShows++;
        Debug.Log("Ad: rewarded video " + (VideoReady ? "playing" : "not ready"));
        if (!VideoReady) callback?.Invoke(result);
        else Timing.CallDelayed(VideoSeconds, () => callback?.Invoke(result));
    }
}
