/*
 * Non-negative whole number held as 12 base-1000 groups, enough for 36 decimal digits. Strings,
 * either comma-grouped or plain digits, are split into three-digit groups and stored lowest group
 * first. Add and Decrease carry or borrow between groups, and the number can be written as plain
 * digits, with commas, or shortened with a unit suffix. Comparisons scan from the highest group
 * down.
 */
using MoreMountains.Tools;
using System;
using System.Linq;
using MiveVex;
using UnityEngine;

public class LargeNum
{
    /// <summary>
    /// Lowest group first: index 0 holds ones and index 1 holds thousands; sized from units, so
    /// there are 12 slots.
    /// </summary>
    private int[] nums;
    /// <summary>
    /// Suffix for each group index, used by ToShortString.
    /// </summary>
    private string[] units = { "", "k", "m", "b", "T", "p", "e", "z", "dd", "ee", "ff", "gg" };


    public void Clear()
    {
        for (int i = 0; i < nums.Length; i++)
        {
            nums[i] = 0;
        }
    }

    public LargeNum()
    {
        nums = new int[units.Length];
        Clear();
    }

    public LargeNum(LargeNum value)
        : this()
    {
        Set(value);
    }

    public LargeNum(ulong value)
        : this()
    {
        Set(value);
    }

    public LargeNum(string value)
        : this()
    {
        Set(value);
    }

    public LargeNum Set(LargeNum value)
    {
        // Copies every group; both arrays have the same length because every instance sizes nums
        // from units.
        Array.Copy(value.nums, nums, nums.Length);
        return this;
    }

    public LargeNum Set(string value)
    {
        Clear();

        // Example: "1234567" splits into "1", "234" and "567"; walking from the end sets
        // nums[0]=567, nums[1]=234 and nums[2]=1.
        string[] splits = splitString(value);
        // Too many groups leaves the value at zero, as does any group that fails int parsing.
        if (splits.Length > nums.Length)
        {
            return this;
        }

        int countDown = 0;
        for (int i = splits.Length - 1; i >= 0; i--)
        {
            if (!int.TryParse(splits[i], out nums[countDown]))
            {
                Clear();
                return this;
            }
            countDown++;
            // Reaching the slot count also clears, so a string of 12 groups ends as zero; 11
            // groups is the most that parses.
            if (countDown >= nums.Length)
            {
                Clear();
                return this;
            }
        }
        return this;
    }

    public LargeNum Set(ulong value)
    {
        // Parsing splits only on ',', so this formats N0 with the invariant culture, which groups
        // with commas.
        return Set(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:N0}", value));
    }

    private string[] splitString(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return new string[0];
        }

        if (str.Contains(','))
        {
            return str.Split(',');
        }

        var ret = new System.Collections.Generic.List<string>();
        int pos = 0;
        // Example: length 7 gives a leading group of 1 then two groups of 3; length 6 gives remind
        // 3 and count 1, so two groups of 3.
        int remind = str.Length % 3;
        int count = str.Length / 3;
        if (remind == 0)
        {
            remind = 3;
            count--;
        }
        ret.Add(str.Substring(pos, remind));
        pos += remind;
        for (int i = 0; i < count; i++)
        {
            ret.Add(str.Substring(pos, 3));
            pos += 3;
        }
        return ret.ToArray();
    }

    public LargeNum Add(LargeNum n)
    {
        int addNum = 0;
        for (int i = 0; i < nums.Length; i++)
        {
            // The carry goes into the next group before that group is visited; a carry out of the
            // top group is dropped.
            addNum = nums[i] + n.nums[i];
            nums[i] = addNum % 1000;
            if (i + 1 < nums.Length)
            {
                nums[i + 1] += addNum / 1000;
            }
        }
        return this;
    }

    public LargeNum Add(string s)
    {
        return Add(new LargeNum(s));
    }

    public LargeNum Add(ulong v)
    {
        return Add(new LargeNum(v));
    }

    public LargeNum Decrease(LargeNum n)
    {
        int subNum = 0;
        for (int i = 0; i < nums.Length; i++)
        {
            subNum = nums[i] - n.nums[i];
            if (subNum >= 0)
            {
                nums[i] = subNum;
            }
            else
            {
                // A borrow takes 1 from the next group. Example: 1,000 minus 1 sets group 0 to 999
                // and borrows group 1 down to 0.
                nums[i] = subNum + 1000;
                if (i + 1 < nums.Length)
                {
                    nums[i + 1] -= 1;
                }
            }
        }
        return this;
    }

    public LargeNum Decrease(string s)
    {
        return Decrease(new LargeNum(s));
    }

    public LargeNum Decrease(ulong v)
    {
        return Decrease(new LargeNum(v));
    }

    public string ToShortString()
    {
        // Shows the highest non-zero group with its unit. Example: 1,234,567 gives 1 + 234/1000
        // with "m", printed as "1.23m"; 2,004 gives "2k" because the next group is below 5, and
        // zero gives "0".
        int pos = 0;
        for (int i = nums.Length - 1; i >= 0; i--)
        {
            if (nums[i] != 0)
            {
                pos = i;
                break;
            }
        }
        if (pos > 0)
        {
            int nextPos = pos - 1;
            if (nums[nextPos] >= 5)
            {

                return string.Format("{0:#.##}{1}", nums[pos] + ((float)nums[nextPos] / 1000.0f), units[pos]);
            }
        }

        return string.Format("{0}{1}", nums[pos], units[pos]);
    }

    public string ToStringN()
    {
        // The leading group is unpadded and later groups are zero-padded to three digits after
        // commas, so 1,005,000 prints as "1,005,000".
        int pos = nums.Length - 1;
        for (; pos > 0; pos--)
        {
            if (nums[pos] != 0)
            {
                break;
            }
        }

        var str = nums[pos].ToString();
        for (int i = pos - 1; i >= 0; i--)
        {
            str += string.Format(",{0:D3}", nums[i]);
        }
        return str;
    }

    public override string ToString()
    {

        // Same as ToStringN without commas, giving plain digits that Set(string) parses back.
        int pos = nums.Length - 1;
        for (; pos > 0; pos--)
        {
            if (nums[pos] != 0)
            {
                break;
            }
        }

        var str = nums[pos].ToString();
        for (int i = pos - 1; i >= 0; i--)
        {
            str += string.Format("{0:D3}", nums[i]);
        }
        return str;
    }

    public static LargeNum Add(LargeNum n, params LargeNum[] ns)
    {
        // Works on a copy, so n and the items of ns stay unchanged.
        LargeNum ret = new LargeNum(n);
        foreach (var item in ns)
        {
            ret.Add(item);
        }
        return ret;
    }

    public static LargeNum Decrease(LargeNum n, params LargeNum[] ns)
    {
        LargeNum ret = new LargeNum(n);
        foreach (var item in ns)
        {
            ret.Decrease(item);
        }
        return ret;
    }

    public static string ToString(LargeNum n)
    {
        return n.ToString();
    }

    public static string ToString(ulong n)
    {
        return ToString(new LargeNum(n));
    }

    public static string ToShortString(LargeNum n)
    {
        return n.ToShortString();
    }

    public static string ToShortString(ulong n)
    {
        return ToShortString(new LargeNum(n));
    }

    public bool Equals(LargeNum value)
    {
        for (int i = 0; i < nums.Length; i++)
        {
            if (nums[i] != value.nums[i])
            {
                return false;
            }
        }
        return true;
    }

    public bool Equals(ulong value)
    {
        return Equals(new LargeNum(value));
    }

    /// <summary>
    /// 目前數字是否比給的數字大，是的話回傳true
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public bool LargerThan(LargeNum value)
    {
        // Starts from the highest group where either side is non-zero and compares downward from
        // there.
        int max = nums.Length - 1;
        for (int i = max; i >= 0; i--)
        {
            if (nums[i] != 0 || value.nums[i] != 0)
            {
                max = i;
                break;
            }
        }

        for (int i = max; i >= 0; i--)
        {
            if (nums[i] > value.nums[i]) return true;
            if (nums[i] < value.nums[i]) return false;
        }
        //兩者的數字其實是相等的,就回傳false
        return false;
    }

    public bool LargerThan(ulong value)
    {
        return LargerThan(new LargeNum(value));
    }

    /// <summary>
    /// 目前數字是否比給的數字小，是的話回傳true
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public bool LitterThan(LargeNum value)
    {
        // Mirrors LargerThan, so equal values return false here too.
        int max = nums.Length - 1;
        for (int i = max; i >= 0; i--)
        {
            if (nums[i] != 0 || value.nums[i] != 0)
            {
                max = i;
                break;
            }
        }

        for (int i = max; i >= 0; i--)
        {
            if (nums[i] < value.nums[i]) return true;
            if (nums[i] > value.nums[i]) return false;
        }
        return false;
    }

    public bool LitterThan(ulong value)
    {
        return LitterThan(new LargeNum(value));
    }
}
