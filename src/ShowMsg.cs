using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// The chat room's message list: each message is a "MsgItem" prefab copy under this object, with
/// TxtSender and TxtMsg texts.
/// </summary>
public class ShowMsg : Singleton<ShowMsg>
{
	private GameObject itemPrefab;
	private List<GameObject> items = new List<GameObject>();

	/// <summary>
	/// Adds a message at the end of the list and returns its item.
	/// </summary>
	public GameObject CreateItem(string sender, string msg)
	{
		if (itemPrefab == null)
		{
			itemPrefab = Resources.Load<GameObject>("MsgItem");
		}
		GameObject item = Instantiate(itemPrefab, transform);
		item.SetActive(true);
		item.transform.FindChild("TxtSender").GetComponent<Text>().text = sender;
		item.transform.FindChild("TxtMsg").GetComponent<Text>().text = msg;
		items.Add(item);
		return item;
	}

	/// <summary>
	/// Removes every message item.
	/// </summary>
	public void ClearItems()
	{
		for (int i = 0; i < items.Count; i++)
		{
			if (items[i] != null)
			{
				Destroy(items[i]);
			}
		}
		items.Clear();
	}
}
