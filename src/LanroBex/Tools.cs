/*
 * Returns the current UTC time as a decimal string of whole seconds, counted from a fixed tick
 * offset.
 */
using System;
using UnityEngine;
namespace LanroBex
{
    public class Tools
    {
        public static string getNowTimeStamp()
        {
            long timeStamp;
            DateTime dt = DateTime.Now;
            dt = dt.ToUniversalTime();
            // Ticks are 100-nanosecond units, so dividing by 10,000,000 gives whole seconds and
            // drops any fraction.
            timeStamp = (dt.Ticks - 621355968000000000) / 10000000;
            return timeStamp.ToString();
        }
    }
}
