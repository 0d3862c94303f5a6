// Stand-in for UnityEngine.Advertisements.ShowResult (Unity Ads), declared in the global namespace where the
// game's files use it without importing Unity Ads.
public enum ShowResult { Failed, Skipped, Finished }
