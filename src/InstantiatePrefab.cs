using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// 해당 오브젝트할 일정 개수만큼 생성하는 클래스
/// this class instantiate prefab in line
/// </summary>
public class InstantiatePrefab : MonoBehaviour
{
    /// <summary>
    /// 생성될 오브젝트
    /// prefab
    /// </summary>
    public GameObject Prefab;

    /// <summary>
    /// 생성될 위치
    /// create position
    /// </summary>
    public Vector3 CreatePosition;

    /// <summary>
    /// 생성할 양
    /// how many create
    /// </summary>
    public int HowMany;

    /// <summary>
    /// 생성된 오브젝트를 저장함
    /// instanceList contain engendered object
    /// </summary>
    public List<GameObject> instanceList;

    private Text text;
    /// <summary>
    /// Awake method
    /// reset all instance
    /// </summary>
    public void Awake()
    {
        instanceList = new List<GameObject>();
        text = this.GetComponentInChildren<Text>();
    }

    /// <summary>
    /// create prefab
    /// </summary>
    public void CreatePrefab()
    {
        // Each instance is 3 units further along z. The int overload of Random.Range gives an x
        // offset of -2, -1, 0 or 1.
        for (int i = 0; i < HowMany; i++)
        {
            var ob = Instantiate(Prefab);
            float pos = Random.Range(-2, 2);
            ob.transform.position = CreatePosition + Vector3.forward * (i) * 3 + new Vector3(pos, 0, 0);

            instanceList.Add(ob);
        }

        // The count includes instances from earlier calls, because the list is only emptied by
        // Clear.
        text.text = this.instanceList.Count.ToString();
    }

    /// <summary>
    /// destroy prefab
    /// </summary>
    public void Clear()
    {
        foreach (var instance in instanceList)
        {
            Destroy(instance);
        }

        instanceList.Clear();
    }
}
