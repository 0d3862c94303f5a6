// Stand-in for Console Pro's remote logging API (global ConsoleProDebug): a filtered log line is an
// ordinary Debug.Log line here.
using UnityEngine;

public static class ConsoleProDebug
{
    public static void LogToFilter(string logString, string filterName) => Debug.Log(logString);
}
