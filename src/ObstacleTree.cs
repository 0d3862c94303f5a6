/*
 * Serializable record of an obstacle set's difficulty, ID, name, asset paths and length, plus
 * index links for an obstacle tree.
 */
using System;

[Serializable]
public class ObsJson
{
    public DifficultyEditor.Difficulty difficulty;
    public string _ID = "1-1-1";
    public string _name;
    public string _path;
    public string railPath;
    public int length;
}

public class ObstacleRoot
{
    public int selfIndex;

    public ObstacleTree obstacleTree;
}

public class ObstacleTree
{
    public int parentIndex, selfIndex;
}
