/*
 * Provides the layout math for a vertical list inside a ScrollRect. Items of fixed height plus
 * padding are stacked downward from the container's top, the container is sized to hold ItemAmount
 * items, and the first visible index is derived from how far the container has scrolled. Settings
 * live in properties that callers assign. Setting ItemAmount resizes the container at once, so
 * Container, CellHeight and CellPadding should be set before it. AddChild instantiates a prefab
 * under a parent, while ViewCount, Index, CellWidth and ItemPool are only stored here.
 */
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;

public class BaseUIScroller : MonoBehaviour
{
    private int viewCount;
    private float cellPadding;
    private float cellHeight;
    private float cellWidth;
    private GameObject itemPrefab;
    private RectTransform container;
    private ScrollRect scrollRect;

    private int index;
    private int itemAmount;
    private SpawnPool itemPool;

    public int ItemAmount
    {
        get
        {
            return itemAmount;
        }

        set
        {
            itemAmount = value;
            // Resizing on every assignment keeps the scroll range in step with the item count, but
            // it uses whatever cell sizes are set at that moment.
            UpdateContainerScale();
        }
    }

    public int ViewCount
    {
        get
        {
            return viewCount;
        }

        set
        {
            viewCount = value;
        }
    }

    public RectTransform Container
    {
        get
        {
            return container;
        }

        set
        {
            container = value;
        }
    }

    public GameObject ItemPrefab
    {
        get
        {
            return itemPrefab;
        }

        set
        {
            itemPrefab = value;
        }
    }

    public float CellPadding
    {
        get
        {
            return cellPadding;
        }

        set
        {
            cellPadding = value;
        }
    }

    public float CellHeight
    {
        get
        {
            return cellHeight;
        }

        set
        {
            cellHeight = value;
        }
    }

    public float CellWidth
    {
        get
        {
            return cellWidth;
        }

        set
        {
            cellWidth = value;
        }
    }

    public ScrollRect ScrollRect
    {
        get
        {
            return scrollRect;
        }

        set
        {
            scrollRect = value;
        }
    }

    public int Index
    {
        get
        {
            return index;
        }

        set
        {
            index = value;
        }
    }

    public SpawnPool ItemPool
    {
        get
        {
            return itemPool;
        }

        set
        {
            itemPool = value;
        }
    }

    /// <summary>
    /// Empty here; subclasses override these to react to scrolling and to build the item for a
    /// given index.
    /// </summary>
    public virtual void OnValueChanged(Vector2 pos)
    {
    }

    public virtual void CreateItem(int index)
    {
    }

    /// <summary>
    /// 获取首个可见Item的索引
    /// </summary>
    public int GetFirstItemIndex()
    {
        // The stride is one cell plus its padding. With stride 110 and the container scrolled to y
        // 250, FloorToInt(250 / 110) gives 2. A zero stride returns 0 instead of dividing by zero.
        if (CellHeight + CellPadding != 0)
            return Mathf.FloorToInt(Container.anchoredPosition.y / (CellHeight + CellPadding));
        else
            return 0;
    }

    public Vector2 GetPosition(int index)
    {
        // Y is negative so items stack downward from the container's top: index 3 with stride 110
        // sits at (0, -330).
        return new Vector2(0, index * -(CellHeight + CellPadding));
    }

    /// <summary>
    /// 调整容器大小
    /// </summary>
    public void UpdateContainerScale()
    {
        if (Container)
        {
            // Padding falls only between items, so one padding is subtracted: 10 items of height
            // 100 with padding 10 give 110 * 10 - 10 = 1090. The width is left unchanged.
            Container.sizeDelta = new Vector2(Container.sizeDelta.x, (CellHeight + CellPadding) * ItemAmount - CellPadding);
        }
    }

    /// <summary>
    /// 添加一个Item
    /// </summary>
    public GameObject AddChild(Transform parent, GameObject prefab)
    {
        GameObject go = Instantiate(prefab);

        if (go != null && parent != null)
        {
            Transform t = go.transform;
            // Passing false keeps the prefab's local position, rotation and scale instead of
            // preserving its world placement.
            t.SetParent(parent, false);
            // The item takes the parent's layer so it sits on the same layer as the list it joins.
            go.layer = parent.gameObject.layer;
        }

        // The item is activated even if the prefab was saved inactive.
        go.SetActive(true);

        return go;
    }
}
