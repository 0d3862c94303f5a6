/*
 * Animates reward icons on a UI canvas: each call takes pooled copies of a prefab (index 0 for
 * coins, 1 for jewels), bursts them from the centre to a random point, then flies them to a
 * destination rectangle. On arrival each copy is hidden for reuse, the matching animator gets a
 * "Hit" trigger and a random sound plays. The pools are built in Start, so the show methods need
 * Start to have run first.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using MiveVex.UI;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class MyCoinEffect : MonoBehaviour
{

	public GameObject[] CoinPrefabs;
	public bool PoolCanExpand = true;

	public float offSet=1;
	public List<GameObject>[] _pooledCoinObjects;

	public RectTransform CoinDestination;
	public Animator CoinAnimator;

	public RectTransform JewelDestination;
	public Animator JewelAnimator;
	

	void Start()
	{
		int numberOfObjects = CoinPrefabs.Length;

		// One list per prefab index; Start seeds each with a single inactive copy.
		_pooledCoinObjects = new List<GameObject>[numberOfObjects];
		for (int i = 0; i < numberOfObjects; i++)
		{
			_pooledCoinObjects[i] = new List<GameObject>();
		}

		for (int i = 0; i < numberOfObjects; i++)
		{
			AddOneObjectToThePool(i);
		}
	}

	GameObject GetPooledGameObject(int type)
	{
		List<GameObject> listToLookAt = _pooledCoinObjects[type];

		for (int i = 0; i < listToLookAt.Count; i++)
		{
			// An inactive object is free; active ones are still in flight.
			if ((listToLookAt[i] != null) && (!listToLookAt[i].gameObject.activeInHierarchy))
			{
				return listToLookAt[i];
			}
		}
		// A miss grows the pool by one and hands out the new object.
		if (PoolCanExpand)
		{
			return AddOneObjectToThePool(type);
		}
		return null;
	}

	GameObject AddOneObjectToThePool(int type)
	{
		GameObject original = CoinPrefabs[type];
		if (original == null)
		{
			Debug.LogWarning("The " + gameObject.name + " 没有定义任何object.", gameObject);
			return null;
		}

		GameObject newGameObject = (GameObject)Instantiate(original);
		RectTransform rectTransform=newGameObject.GetComponent<RectTransform>();
		// Parented without keeping its world position, so the copy sits in this canvas space,
		// anchored at the centre.
		rectTransform.SetParent(this.transform, false);
		rectTransform.anchoredPosition=new Vector2(0.5f, 0.5f);
		rectTransform.anchorMin=new Vector2(0.5f, 0.5f);
		rectTransform.anchorMax=new Vector2(0.5f, 0.5f);
		//已经有了的次数
		newGameObject.name = original.name + "-" + (_pooledCoinObjects[type].Count);
		_pooledCoinObjects[type].Add(newGameObject);
		newGameObject.gameObject.SetActive(false);
		
		return newGameObject;
	}
	
	private void TweenGOToUIPosition(GameObject GO, RectTransform destination, Animator anim, float duration, Action callBack)
	{
		Vector2 force = GetMainSpawnPosition();

		var rect = GO.GetComponent<RectTransform>();
		rect.anchoredPosition = new Vector2(0, 0);
		GO.SetActive(true);

		// anchoredPosition was just set to zero, so the burst target is only the random offset;
		// the second leg starts only when this 0.7 second move ends.
		LeanTween.move(rect, rect.anchoredPosition / 3f + force, 0.7f).setEaseOutCubic().setOnComplete(() =>
			{
				// The flight to the destination uses world positions, shifted right by offSet and
				// keeping this object's z.
				GO.transform.DOMove(new Vector3(destination.position.x+offSet,destination.position.y,transform.position.z), duration, false).SetEase(Ease.OutCubic).OnComplete(() => {
					GO.SetActive(false);
					anim.SetTrigger("Hit");
					float n = UnityEngine.Random.Range(0f, 1f);
					
					// n below 0.3 plays Coin_1, from 0.3 up to 0.6 plays JewelRewards, and the
					// rest plays Silver.
					SoundManager.Instance.PlaySoundOneTime(n<0.3?SoundManager.Instance.Coin_1:n<0.6&&n>=0.3?SoundManager.Instance.JewelRewards:SoundManager.Instance.Silver);
					callBack?.Invoke();
				});
				LeanTween.rotateY(GO, 720, duration);
				
			});
		LeanTween.rotateY(GO, 720, 1f);
	}

		
	Vector2 GetMainSpawnPosition()
	{
		// A random point in a circle whose radius is half this rect's width, e.g. a width of 800
		// gives up to 400 units from the centre.
		return (UnityEngine.Random.insideUnitCircle * transform.GetComponent<RectTransform>().rect.width / 2);
	}

	public void ShowGoldUICoinEffect()
	{
		try
		{
			for (int i = 0; i < 20; i++)
			{
				GameObject pooledGameObject = GetPooledGameObject(0);
				if (pooledGameObject != null)
				{
					float num = UnityEngine.Random.Range(0.5f, 1f);
					TweenGOToUIPosition(pooledGameObject, CoinDestination, CoinAnimator, num, null);
				}
			}
		}
		catch (Exception e)
		{
			Debug.Log(e.Message);
		}
	}

	public void ShowMainUIJewelEffect(int num=20)
	{
		try
		{
			for (int i = 0; i < num; i++)
			{
				GameObject pooledGameObject = GetPooledGameObject(1);
				if (pooledGameObject != null)
				{
					float duration = UnityEngine.Random.Range(0.5f, 1f);
					TweenGOToUIPosition(pooledGameObject, JewelDestination, JewelAnimator, duration, null);
				}
			}
		}
		catch (Exception e)
		{
			Debug.Log(e.Message);
		}
	}


}
