/*
 * Virtualised scroll list of live halls: only rows in the window of ViewCount rows from the first
 * visible index exist, spawned from and returned to a pool. Start sets up the scroll rect, hidden
 * template row, cell sizes, 50 items and a pool capped at ViewCount, then draws the first window.
 * Each scroll change calls OnValueChanged, which despawns rows outside the window and creates
 * missing ones through CreateItem.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using PathologicalGames;

/// <summary>
/// 正在直播的影厅滚动列表
/// </summary>
public class CinemaUIScroller : BaseUIScroller 
{

    List<CinemaScrollItem> shownItemsList;
    int oldCinemaIndex;

    public List<CinemaScrollItem> ShownItemsList
    {
        get
        {
            return shownItemsList;
        }

        set
        {
            shownItemsList = value;
        }
    }

    void Start ()
    {
        ScrollRect = transform.GetComponent<ScrollRect>();
        ScrollRect.onValueChanged.AddListener(OnValueChanged);

        //找到container
        Container = transform.FindChild("Viewport/ListContent").GetComponent<RectTransform>();
        //找到cell
        ItemPrefab = transform.FindChild("Viewport/ListContent/TempCinemaInfoItem").gameObject;
        ItemPrefab.SetActive(false);
        CellPadding = 0;
        CellHeight = ItemPrefab.GetComponent<RectTransform>().sizeDelta.y;
        CellWidth = ItemPrefab.GetComponent<RectTransform>().sizeDelta.x;

        ShownItemsList = new List<CinemaScrollItem>();
        ItemAmount = 50;
        // -1 so the first OnValueChanged, with first index 0, counts as a change and fills the
        // window.
        Index = -1;
        
        //一屏最大item数
        ViewCount = 6;

        ItemPool = PoolManager.Pools["Cinema"];
        PrefabPool prefabPool = new PrefabPool(ItemPrefab.transform);
        prefabPool.preloadAmount = this.ViewCount;
        prefabPool.cullDespawned = true;
        prefabPool.cullAbove = this.ViewCount;
        prefabPool.cullDelay = 3;
        prefabPool.cullMaxPerPass = 1;
        prefabPool.limitInstances = true;
        prefabPool.limitAmount = this.ViewCount;
        prefabPool.limitFIFO = true;
        ItemPool.CreatePrefabPool(prefabPool);
        

        OnValueChanged(Vector2.zero);
    }

    internal void OnEnterClick(int index)
    {
        Debug.Log("离开影厅：" + oldCinemaIndex + ";进入影厅：" + index);
        // Records the entered hall so the next entry logs it as the one being left.
        oldCinemaIndex = index;
    }

    public override void OnValueChanged(Vector2 pos)
    {
        int firstIndex = GetFirstItemIndex();

        // Rebuilds only when the first visible index changes: moving from 0 to 2 with ViewCount 6
        // despawns rows 0 and 1 and creates rows 6 and 7. The removal loop runs backwards so
        // Remove does not shift unchecked rows.
        if ((firstIndex != Index) && (firstIndex > -1))
        {
            Index = firstIndex;
            //主要是处理向上滚动，遍历现有item，判断是不是达到删除条件，如果现有item在新范围之外，就删除
            for (int j = shownItemsList.Count; j > 0; j--)
            {
                CinemaScrollItem item = shownItemsList[j - 1];
                //删掉超出边界（上面或者下面）的item
                if ((item.Index < Index) || (item.Index >= Index + ViewCount))
                {
                    shownItemsList.Remove(item);
                    ItemPool.Despawn(item.transform);
                }
            }

            for (int j = Index; j < Index + ViewCount; j++)
            {
                //某个j值，对应的Item是否已经显示出来
                if (j < 0 || j >= this.ItemAmount) continue;

                bool hasDisplayed = false;
                foreach (CinemaScrollItem item in shownItemsList)
                {
                    if (item.Index == j)
                        hasDisplayed = true;
                }
                if (hasDisplayed == false)
                {
                    //不存在，则补全
                    CreateItem(j);
                }
            }

        }
    }
    
    public override void CreateItem(int index)
    {
        CinemaScrollItem scrollListItem = ItemPool.Spawn(ItemPrefab).GetComponent<CinemaScrollItem>();
        scrollListItem.Scroller = this;
        scrollListItem.txtCinemaName.text = "影厅 NO." + index.ToString();
        // Seeding with the index keeps the shown count, 0 to 4 of 5, the same whenever that row is
        // respawned.
        System.Random rd = new System.Random(index);
        scrollListItem.txtPeopleNum.text = rd.Next(0, 5).ToString()  + "/5";
        // Set after Scroller, since the Index setter uses the scroller.
        scrollListItem.Index = index;
       
        shownItemsList.Add(scrollListItem);
        
    }
}
