/*
 * Keeps a single shared first-in, first-out queue of page data. AddPageData appends to it, and
 * GetPageData removes and returns the oldest entry, or null when the queue is empty.
 */
using System.Collections.Generic;

public sealed class AppDataManager
{
	private AppDataManager() { }

	/// <summary>
	/// Created eagerly by the static initializer, and the private constructor leaves Instance as
	/// the only way to reach it.
	/// </summary>
	private readonly static AppDataManager instance = new AppDataManager();

	public static AppDataManager Instance
	{
		get
		{
			return instance;
		}
	}

	//appdata used by page
	private List<PageData> pageDataList = new List<PageData>();

	public void AddPageData(PageData pageData)
	{
		pageDataList.Add(pageData);
	}

	public PageData GetPageData()
	{
		PageData data = null;
		if (pageDataList.Count > 0)
		{
			data = pageDataList[0];
			pageDataList.Remove(data);
		}
		return data;
	}

	public void ClearPageData()
	{
		pageDataList.Clear();
	}

	public bool HasPageData()
	{
		return pageDataList.Count > 0;
	}

}

public class PageData
{
	public string pageName;
	public System.Object data;
}
