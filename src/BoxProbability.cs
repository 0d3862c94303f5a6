/*
 * Rolls a random coin reward for box types 0 to 3, with higher types drawing from larger ranges;
 * any other type gives 0.
 */
using UnityEngine;
using MoreMountains.Tools;

public class BoxProbability : Singleton<BoxProbability>
{
    /// <summary>
    /// 根据宝箱类型随机奖励金币
    /// </summary>
    public int CalculateBoxProbablity(int _type)
    {
        // Unity's int Random.Range excludes its upper bound, so roll runs from 1 to 99. Rolls 1 to
        // 9 (9 of 99) pick the top range, 10 to 39 (30 of 99) the middle one, and 40 to 99 (60 of
        // 99) the lowest.
        int roll = Random.Range(1, 100);
        int reward = 0;
        if (_type == 0)
        {
            if (roll < 10)
            {
                // Reward bounds are exclusive too, so this tier yields 5000 to 9999. Within a
                // type, each range ends just below the next higher range's start.
                reward = Random.Range(5000, 10000);
            }
            else if (roll < 40)
            {
                reward = Random.Range(2000, 5000);
            }
            else
            {
                reward = Random.Range(500, 2000);
            }
        }
        else if (_type == 1)
        {
            if (roll < 10)
            {
                reward = Random.Range(20000, 50000);
            }
            else if (roll < 40)
            {
                reward = Random.Range(10000, 20000);
            }
            else
            {
                reward = Random.Range(5000, 10000);
            }
        }
        else if (_type == 2)
        {
            if (roll < 10)
            {
                reward = Random.Range(50000, 100000);
            }
            else if (roll < 40)
            {
                reward = Random.Range(20000, 50000);
            }
            else
            {
                reward = Random.Range(10000, 20000);
            }
        }
        else if (_type == 3)
        {
            if (roll < 10)
            {
                reward = Random.Range(100000, 200000);
            }
            else if (roll < 40)
            {
                reward = Random.Range(50000, 100000);
            }
            else
            {
                reward = Random.Range(20000, 50000);
            }
        }
        return reward;
    }
}
