// Stand-in for NGUI's UIGrid (third-party UI plug-in): lays its active children out in cells.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
    public enum Arrangement
    {
        Horizontal,
        Vertical
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;
    public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;

    // Set to lay the children out again in the next Update.
    public bool repositionNow;

    protected virtual void Start()
    {
        Reposition();
    }

    protected virtual void Update()
    {
        if (repositionNow)
        {
            Reposition();
        }
    }

    // The children that take a cell, in sibling order.
    public List<Transform> GetChildList()
    {
        Transform t = transform;
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < t.childCount; ++i)
        {
            Transform child = t.GetChild(i);
            if (!hideInactive || child.gameObject.activeSelf)
            {
                list.Add(child);
            }
        }
        return list;
    }

    public Transform GetChild(int index)
    {
        List<Transform> list = GetChildList();
        return index >= 0 && index < list.Count ? list[index] : null;
    }

    /// <summary>
    /// This stub has no sorting, smooth animation, panel restriction or onReposition callback, all
    /// of which NGUI's grid has.
    /// </summary>
    public virtual void Reposition()
    {
        repositionNow = false;
        List<Transform> list = GetChildList();
        int column = 0;
        int line = 0;
        int maxColumn = 0;
        int maxLine = 0;
        foreach (Transform child in list)
        {
            float z = child.localPosition.z;
            child.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * column, -cellHeight * line, z)
                : new Vector3(cellWidth * line, -cellHeight * column, z);
            maxColumn = Mathf.Max(maxColumn, column);
            maxLine = Mathf.Max(maxLine, line);
            if (++column >= maxPerLine && maxPerLine > 0)
            {
                column = 0;
                ++line;
            }
        }
        if (pivot != UIWidget.Pivot.TopLeft)
        {
            int columns = arrangement == Arrangement.Horizontal ? maxColumn : maxLine;
            int rows = arrangement == Arrangement.Horizontal ? maxLine : maxColumn;
            Vector2 offset = NGUIMath.GetPivotOffset(pivot);
            float dx = Mathf.Lerp(0f, columns * cellWidth, offset.x);
            float dy = Mathf.Lerp(-rows * cellHeight, 0f, offset.y);
            foreach (Transform child in list)
            {
                Vector3 pos = child.localPosition;
                child.localPosition = new Vector3(pos.x - dx, pos.y - dy, pos.z);
            }
        }
    }
}
