// Stand-in for the uGUI InfiniteScroll list plugin: clones itemBase into rows "0".."n-1" under this content, binds each, re-binds rows scrolled past.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InfiniteScroll : UIBehaviour
{
	[Serializable]
	public class OnItemPositionChange : UnityEvent<int, GameObject> { }

	public RectTransform itemBase;
	public int instantateItemCount = 9;
	public OnItemPositionChange onUpdateItem = new OnItemPositionChange();

	readonly LinkedList<RectTransform> itemList = new LinkedList<RectTransform>();
	float diffPreFramePosition;
	int currentItemNo;

	public float ItemScale { get { return itemBase.sizeDelta.y; } }
	float Position { get { return -((RectTransform)transform).anchoredPosition.y; } }

	void Start()
	{
		IInfiniteScrollSetup[] controllers = GetComponents<IInfiniteScrollSetup>();
		ScrollRect scrollRect = GetComponentInParent<ScrollRect>();
		if (scrollRect != null)
		{
			// This stub always sets the scroll rect to vertical and lays out and recycles items
			// along y only, unlike the InfiniteScroll component it imitates, which can also be set
			// to horizontal.
			scrollRect.horizontal = false;
			scrollRect.vertical = true;
			scrollRect.content = (RectTransform)transform;
		}
		itemBase.gameObject.SetActive(false);
		for (int i = 0; i < instantateItemCount; i++)
		{
			GameObject go = (GameObject)Instantiate(itemBase.gameObject);
			RectTransform item = (RectTransform)go.transform;
			item.SetParent(transform, false);
			go.name = i.ToString();
			item.anchoredPosition = new Vector2(0, -ItemScale * i);
			itemList.AddLast(item);
			go.SetActive(true);
			foreach (IInfiniteScrollSetup c in controllers) c.OnUpdateItem(i, go);
		}
		foreach (IInfiniteScrollSetup c in controllers) c.OnPostSetupItems();
	}

	void Update()
	{
		if (itemList.First == null) return;
		while (Position - diffPreFramePosition < -ItemScale * 2)
		{
			diffPreFramePosition -= ItemScale;
			RectTransform item = itemList.First.Value;
			itemList.RemoveFirst();
			itemList.AddLast(item);
			item.anchoredPosition = new Vector2(0, -(ItemScale * instantateItemCount + ItemScale * currentItemNo));
			onUpdateItem.Invoke(currentItemNo + instantateItemCount, item.gameObject);
			currentItemNo++;
		}
		while (Position - diffPreFramePosition > 0)
		{
			diffPreFramePosition += ItemScale;
			RectTransform item = itemList.Last.Value;
			itemList.RemoveLast();
			itemList.AddFirst(item);
			currentItemNo--;
			item.anchoredPosition = new Vector2(0, -ItemScale * currentItemNo);
			onUpdateItem.Invoke(currentItemNo, item.gameObject);
		}
	}
}
