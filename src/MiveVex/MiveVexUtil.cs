/*
 * Static helpers for Unity UI code: colour conversions between 0–255 components, hex strings and
 * Color; Unix-millisecond timestamps and the countdown strings built from them; number formatting;
 * and coroutines that count a TextMeshPro label between values. The time helpers measure against
 * ToJavascriptTicks of the current clock, so timestamps passed in are milliseconds since the Unix
 * epoch in UTC. The animation coroutines yield MovementEffects.Timing.WaitForOneFrame, so they are
 * meant to be run by that timing system, and each one restores white text and fires its callback
 * once the duration has passed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace MiveVex
{
    public static class MiveVexUtil
    {
        /// <summary>
        /// Tick count of the Unix epoch, subtracted in ToJavascriptTicks to turn DateTime ticks
        /// into epoch-relative values.
        /// </summary>
        private static readonly long UnixEpochTicks = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).Ticks;
        /// <summary>
        /// Shared buffer reused by ConvertMillisecondToMinuteString and cleared at each call;
        /// callers get a separate string from ToString.
        /// </summary>
        private static StringBuilder sb;
        /// <summary>
        /// Rotates counter-clockwise by the given degrees with the standard 2D rotation matrix; for
        /// example (1,0) rotated by 90 gives about (0,1).
        /// </summary>
        public static Vector2 Rotate(this Vector2 v, float degrees)
        {
            float radians = degrees * Mathf.Deg2Rad;
            float sin = Mathf.Sin(radians);
            float cos = Mathf.Cos(radians);
 
            float tx = v.x;
            float ty = v.y;
 
            return new Vector2(cos * tx - sin * ty, sin * tx + cos * ty);
        }
        
        /// <summary>
        /// Takes 0–255 components, and alpha defaults to 255, which is fully opaque; for example
        /// (255,128,0) gives (1, ~0.502, 0, 1).
        /// </summary>
        public static Color ConvertColor(float r, float g, float b, float a = 255f)
        {
            return new Color(r/255f, g/255f, b/255f, a/255f);
        }

        /// <summary>
        /// Returns a copy with only alpha replaced; the RGB channels are kept.
        /// </summary>
        public static Color GetAlphaColor(this Color color, float alpha = 1f)
        {
            return new Color(color.r, color.g, color.b, alpha);
        }

        public static string ConvertColor(Color color)
        {
            return "#" + ColorUtility.ToHtmlStringRGBA(color);
        }
        
        /// <summary>
        /// The colour with the given alpha, as "#RRGGBBAA".
        /// </summary>
        public static string ConvertColorToAlpha(Color color, float alpha = 1f)
        {
            var col = new Color(color.r,color.g,color.b,alpha);
            return "#" + ColorUtility.ToHtmlStringRGBA(col);
        }

        /// <summary>
        /// Parses "RRGGBBAA" hex with no leading '#'. The string needs at least eight characters or
        /// Substring throws, a non-hex pair makes int.Parse throw, and characters past the eighth
        /// are ignored; for example "FF800080" gives (1, ~0.502, 0, ~0.502). The empty fallback
        /// uses the three-argument constructor, so its alpha is 1.
        /// </summary>
        public static Color ConvertColor(string RGBA)
        {
            //기본은 주황색
            if (RGBA == null || RGBA == "")
                return new Color(255f / 255f, 123f / 255f, 26f / 255f);
            
            int r = int.Parse(RGBA.Substring(0,2), NumberStyles.HexNumber);
            int g = int.Parse(RGBA.Substring(2,2), NumberStyles.HexNumber);
            int b = int.Parse(RGBA.Substring(4,2), NumberStyles.HexNumber);
            int a = int.Parse(RGBA.Substring(6,2), NumberStyles.HexNumber);
            return new Color(r/255f, g/255f, b/255f, a/255f);
        }

        /// <summary>
        /// Splits the milliseconds into whole minutes and leftover whole seconds, truncating the
        /// remainder; for example 125500 gives minute 2 and second 5, so with ":" and "" the result
        /// is "2:5", because seconds are not zero-padded.
        /// </summary>
        public static string ConvertMillisecondToMinuteString(int millisecond, string minuteSeperator, string secondSeperator)
        {
            var minute = millisecond / 60000;
            var minuteTime = minute * 60000;
            var second = (millisecond - minuteTime) / 1000;
            if (sb == null)
            {
                sb = new StringBuilder();
            }
            else
            {
                sb.Remove(0, sb.Length);
            }
            sb.Append(minute);
            sb.Append(minuteSeperator);
            sb.Append(second);
            sb.Append(secondSeperator);
            return sb.ToString();

        }
        
        /// <summary>
        /// "n0" rounds to no decimals and uses the current culture's group separator, for example
        /// 1234567 becomes "1,234,567" under en-US.
        /// </summary>
        public static string NumericFormatCommaString(int value)
        {
            return string.Format("{0:n0}", value);
        }
        
        /// <summary>
        /// The float overload rounds to the nearest whole number before grouping.
        /// </summary>
        public static string NumericFormatCommaString(float value)
        {
            return string.Format("{0:n0}", value);
        }
        
        /// <summary>
        /// Converts to UTC first, so local and UTC inputs give the same result for the same
        /// instant; integer division drops sub-millisecond ticks.
        /// </summary>
        public static long ToJavascriptTicks(this DateTime value)
        {
            return (value.ToUniversalTime().Ticks - UnixEpochTicks) / TimeSpan.TicksPerMillisecond;
        }

        /// <summary>
        /// Days are folded into the hour field, so 1 day 2 h 3 m 4 s prints "26:03:04"; an end at
        /// or before now prints all zeros.
        /// </summary>
        public static string GetRemainTimeString(long endDate)
        {
            var startDate = ToJavascriptTicks(DateTime.UtcNow);
            if (endDate <= startDate)
                return "00:00:00";
            
            var timeSpan = TimeSpan.FromMilliseconds(endDate - startDate);
            string result = string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Days * 24 + timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
            return result;
        }

        /// <summary>
        /// Minutes elapsed since a Unix-millisecond start. DateTime.Now is converted to UTC inside
        /// ToJavascriptTicks, so it lines up with stamps built from UtcNow; the result is negative
        /// when the start lies in the future.
        /// </summary>
        public static double TimeSpanMinute(long startDate)
        {
            TimeSpan timeSpan = TimeSpan.FromMilliseconds(ToJavascriptTicks(DateTime.Now) - startDate);
            Debug.Log("间隔时间：" + timeSpan.TotalMinutes);
            return timeSpan.TotalMinutes;
        }

        /// <summary>
        /// The same elapsed span as TimeSpanMinute, returned whole and without logging.
        /// </summary>
        public static TimeSpan GetTimeSpan(long startDate)
        {
            return TimeSpan.FromMilliseconds(ToJavascriptTicks(DateTime.UtcNow) - startDate);
        }
        
        /// <summary>
        /// Keeps days separate: 1 day 2 h 3 m 4 s gives "1DAYS 02:03:04", while an end already past
        /// still gives "00:00:00" with no days part.
        /// </summary>
        public static string GetRemainTimeAndDays(long endDate)
        {
            var startDate = ToJavascriptTicks(DateTime.UtcNow);
            if (endDate <= startDate)
                return "00:00:00";
            
            var timeSpan = TimeSpan.FromMilliseconds(endDate - startDate);
            string result = string.Format("{0}DAYS {1:D2}:{2:D2}:{3:D2}", timeSpan.Days, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
            return result;
        }

        /// <summary>
        /// Counts the label linearly from prevValue toward endValue in unscaled real time, so it
        /// keeps running while Time.timeScale is 0. timeFlow sums the real time between frames; for
        /// example, going from 0 to 1000 over 2 s shows 250 at 0.5 s, and the int cast truncates
        /// toward zero. When runningTime is up, the exact endValue is written.
        /// </summary>
        public static IEnumerator<float> TextAddAnimation(TextMeshProUGUI textGO, int prevValue, int endValue, float runningTime, Color runningColor, Action completeCallback = null)
        {
            textGO.color = runningColor;
            float startTime = Time.realtimeSinceStartup;
            float timeFlow = 0f;
            float prevTime = Time.realtimeSinceStartup;
            while (startTime + runningTime > Time.realtimeSinceStartup)
            {
                timeFlow += Time.realtimeSinceStartup - prevTime;
                int currValue = prevValue + (int)((endValue-prevValue) * (timeFlow/runningTime));

                textGO.text = string.Format("{0:n0}",  currValue);
                prevTime = Time.realtimeSinceStartup;
                yield return MovementEffects.Timing.WaitForOneFrame;
            }
            
            textGO.text = string.Format("{0:n0}", endValue);;
            textGO.color = Color.white;
            
            if(completeCallback != null)
                completeCallback();
        }
         
        /// <summary>
        /// Holds the running colour for runningTime without touching the text, then writes
        /// endValue, restores white and calls back.
        /// </summary>
        public static IEnumerator<float> TextAddAnimation(TextMeshProUGUI textGO, int value, string endValue, float runningTime, Color runningColor, Action completeCallback = null)
        {
            textGO.color = runningColor;
            float startTime = Time.realtimeSinceStartup;
            float timeFlow = 0f;
            float prevTime = Time.realtimeSinceStartup;
            while (startTime + runningTime > Time.realtimeSinceStartup)
            {
                timeFlow += Time.realtimeSinceStartup - prevTime;
                prevTime = Time.realtimeSinceStartup;
                yield return MovementEffects.Timing.WaitForOneFrame;
            }
            
            textGO.text =endValue;
            textGO.color = Color.white;
            
            if(completeCallback != null)
                completeCallback();
        }

        /// <summary>
        /// Iterates pair sums starting from 0 and 1: count 0 gives 0, 1 gives 1, 2 gives 2, 3 gives
        /// 3 and 4 gives 5.
        /// </summary>
        public static int FibonacciFunc(int count)
        {
            int first = 0;
            int second = 1;

            int result = 0;
            for (int i = 0; i < count; i++)
            {                 
                result = first + second;
                first = second; 
                second = result; 
                
            }

            return result;
        }
        
        /// <summary>
        /// Uses the same count-up as TextAddAnimation, but while it runs it may prefix a
        /// TextMeshPro sprite tag chosen by the multiplier.
        /// </summary>
        public static IEnumerator<float> TextAddAnimationWithMultiplier(TextMeshProUGUI textGO, int prevValue, int endValue, float runningTime, Color runningColor, int multiplier, Action completeCallback = null)
        {
            textGO.color = runningColor;
            float startTime = Time.realtimeSinceStartup;
            float timeFlow = 0f;
            float prevTime = Time.realtimeSinceStartup;
            while (startTime + runningTime > Time.realtimeSinceStartup)
            {
                timeFlow += Time.realtimeSinceStartup - prevTime;
                int currValue = prevValue + (int)((endValue-prevValue) * (timeFlow/runningTime));

                // Multipliers 2, 3, 4, 5 and 10 map to sprite indices 0 to 4; any other value
                // shows the bare number.
                switch (multiplier)
                {
                    case 2:
                        textGO.text = string.Format("<sprite={0}> {1:n0}", 0, currValue);
                        break;
                    case 3:
                        textGO.text = string.Format("<sprite={0}> {1:n0}", 1, currValue);
                        break;
                    case 4:
                        textGO.text = string.Format("<sprite={0}> {1:n0}", 2, currValue);
                        break;
                    case 5:
                        textGO.text = string.Format("<sprite={0}> {1:n0}", 3, currValue);
                        break;
                    case 10:
                        textGO.text = string.Format("<sprite={0}> {1:n0}", 4, currValue);
                        break;
                    default:
                        textGO.text = string.Format("{0:n0}",  currValue);
                        break;
                }
                
                prevTime = Time.realtimeSinceStartup;
                yield return MovementEffects.Timing.WaitForOneFrame;
            }
            
            // The final text has no sprite prefix and shows only endValue.
            textGO.text = string.Format("{0:n0}", endValue);;
            textGO.color = Color.white;
            
            if(completeCallback != null)
                completeCallback();
        }
    }
}
