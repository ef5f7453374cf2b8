/*
 * A pooled row of the live cinema list; setting Index moves it to the scroller's position for that
 * index, renames it and rebinds its enter button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///正在直播的影厅滚动列表项
/// </summary>
public class CinemaScrollItem : BaseScrollItem
{
    public Text txtCinemaName;
    public Text txtPeopleNum;
    public Button btnEnterCinema;
    private CinemaUIScroller scroller;
    private int index = -1;
    public CinemaUIScroller Scroller
    {
        set { scroller = value; }
    }
    public int Index
    {
        get
        {
            return index;
        }
        set
        {
            // Needs Scroller set first. Index 7 gives LiveCinema07; listeners are cleared so a
            // reused row reports only its current index.
            index = value;
            transform.localPosition = scroller.GetPosition(index);

            name = "LiveCinema" + (index < 10 ? "0" + index : index.ToString());
            btnEnterCinema.onClick.RemoveAllListeners();
            btnEnterCinema.onClick.AddListener(() => 
            {
                scroller.OnEnterClick(index);
            });
        }
    }
}
