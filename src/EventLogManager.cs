/*
 * Defines event-name constants for login and tutorial events, and three SendEventLog overloads
 * that gather their parameters into a string-keyed dictionary: one with no parameters, one with a
 * single key/value pair, and one with any number of LogParam pairs.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventLogManager
{
  /// <summary>
  /// Key/value pair consumed by the params overload.
  /// </summary>
  public class LogParam
  {
    public LogParam(string key, string value)
    {
      this.key = key;
      this.value = value;
    }
    public string key;
    public string value;
  }

  public const string facebook_login = "facebook_login";
  public const string googleplay_login = "googleplay_login";
  public const string guest_login = "guest_login";
  public const string tutorial_complete = "new_one_tutorial_complete";
  public const string tutorial_skip = "new_one_tutorial_skip";
  public const string tutorial_start = "new_one_tutorial_start";
  
  public static void SendEventLog( string eventName )
  {
    var parameters = new Dictionary<string, string>();
  }

  public static void SendEventLog(string eventName, string paramKey, string value)
  {
    var parameters = new Dictionary<string, string>();
    parameters.Add(paramKey, value);
  }

  public static void SendEventLog(string eventName, params LogParam[] parameters)
  {
    // A repeated key makes Dictionary.Add throw, and the catch only logs it. For example, two
    // LogParam entries with key "a" stop the collection at the second one.
    try
    {
      var pDic = new Dictionary<string, string>();
      for (int i = 0; i < parameters.Length; i++)
      {
        pDic.Add(parameters[i].key, parameters[i].value);
      }
    }
    catch (System.Exception e)
    {
      Debug.Log(e.ToString());
    }
  }
}
