/*
 * Keeps a large coin amount as groups of three decimal digits and adds to or subtracts from it
 * group by group. valueList holds the groups with the lowest first, and list holds one suffix per
 * group. Awake fills both, seeds valueList from the num string, and runs one addition and one
 * subtraction, each of which logs its result.
 */
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.Tools;
//科学数字处理器，金币特别大的时候用于表示和计算

public class ScientificNumberManager : Singleton<ScientificNumberManager>
{
    List<string> list = new List<string>();

    List<int> oriList = new List<int>();
    List<int> valueList = new List<int>();

    /// <summary>
    /// Ten groups of three digits, so valueList and list both end up with ten entries. Because the
    /// lengths match, the log can pair the top group with list's last suffix.
    /// </summary>
    string num = "123,456,789,012,345,678,901,234,567,890";

    protected override void Awake()
    {
        DontDestroyOnLoad(this);

        list.Add("K");
        list.Add("M");
        list.Add("B");
        list.Add("T");
        list.Add("AA");
        list.Add("BB");
        list.Add("CC");
        list.Add("DD");
        list.Add("EE");
        list.Add("FF");

        string[] tempArr = num.Split(',');
        // Reversing the split puts the last group, 890, at index 0.
        for (int i = tempArr.Length - 1; i >= 0; i--)
        {
            valueList.Add(int.Parse(tempArr[i]));
        }

        // Example: adding "2" makes group 0 equal 892 with no carry, then subtracting "1" leaves
        // 891.
        AddNum("2"); MinNum("1");
    }

    public void Init()
    {
        
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 传入小于1000的数字，用于加法计算
    /// </summary>
    /// <param name="s"></param>
    void AddNum(string s)
    {
        // The input uses the same comma grouping as num. Each group is added to the matching group
        // of valueList, and anything of 1000 or more carries upward; e.g. 999 + 5 keeps 4 and
        // carries one.
        string[] tempArr = s.Split(',');
        List<int> tempList = new List<int>();

        for (int i = tempArr.Length - 1; i >= 0; i--)
        {
            tempList.Add(int.Parse(tempArr[i]));
        }

        for (int i = 0; i < tempList.Count; i++)
        {
            int num = valueList[i] + tempList[i];
            valueList[i] = num % 1000;
            Carry(i, num / 1000);
        }
        Debug.Log("----------------------");

        string str = "";
        for (int i = valueList.Count - 1; i >= 0; i--)
        {
            str += valueList[i] + ",";
        }
        Debug.Log(str.Substring(0, str.Length - 1));
        Debug.Log(valueList[valueList.Count - 1] + list[valueList.Count - 1]);
    }

    /// <summary>
    /// 进位
    /// </summary>
    void Carry(int index, int num)
    {
        // A positive carry adds exactly 1 to the next group. A group that reaches 1000 wraps to 0
        // and carries on, so groups 999 and 999 above it both turn to 0 and the group above them
        // gains 1.
        if (num > 0)
        {
            int value = valueList[index + 1] + 1;
            valueList[index + 1] += 1;
            valueList[index + 1] = valueList[index + 1] % 1000;
            Carry(index + 1, value / 1000);
        }
    }


    /// <summary>
    /// 减法
    /// </summary>
    /// <param name="s"></param>
    void MinNum(string s)
    {
        string[] tempArr = s.Split(',');
        List<int> tempList = new List<int>();

        for (int i = tempArr.Length - 1; i >= 0; i--)
        {
            tempList.Add(int.Parse(tempArr[i]));
        }
        // A copy of every group is kept so that a subtraction larger than the whole amount can be
        // undone.
        oriList.Clear();
        for (int i = 0; i < valueList.Count; i++)
        {
            oriList.Add(valueList[i]);
        }
        for (int i = 0; i < tempList.Count; i++)
        {

            int num = valueList[i] - tempList[i];
            int flag = 0;
            // A negative group borrows: Back takes 1 from the nearest nonzero higher group and
            // sets any zero groups on the way to 999.
            if (num < 0)
            {
                flag = Back(i);
            }
            if (flag == 2)
            {
                Debug.Log("金币不足");
                for (int j = valueList.Count - 1; j >= 0; j--)
                {
                    valueList[j] = oriList[j];
                }
            }
            else if (flag == 1)
            {
                // Example: 3,000,005 minus "7" makes Back turn 000 into 999 and 3 into 2, and
                // group 0 becomes 5 + 1000 - 7 = 998, giving 2,999,998.
                valueList[i] = valueList[i] + 1000 - tempList[i];
            }
            else
            {
                valueList[i] = num;
            }
        }
        string str = "";
        for (int i = valueList.Count - 1; i >= 0; i--)
        {
            str += valueList[i] + ",";
        }
        Debug.Log(str.Substring(0, str.Length - 1));
        Debug.Log(valueList[valueList.Count - 1] + list[valueList.Count - 1]);
    }


    /// <summary>
    /// 退位
    /// </summary>
    /// <param name="index"></param>
    int Back(int index)
    {
        // Returns 1 after a successful borrow. It returns 2 when no higher group has anything
        // left, and MinNum then restores the saved groups.
        if (index + 1 < valueList.Count)
        {
            if (valueList[index + 1] != 0)
            {
                valueList[index + 1] -= 1;
                return 1;
            }
            else
            {
                valueList[index + 1] = 999;
                return Back(index + 1);
            }
        }
        else
        {
            return 2;
        }
    }
}
