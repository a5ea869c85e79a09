using System.Collections.Generic;

/// <summary>
/// The drawing order of a scroll list: sortList holds data indexes in the order they are shown.
/// Sort orders it with a comparer that may read the sort keys handed in with it.
/// </summary>
public class stSortInfo
{
    public delegate int onCompleteSortc(int lhs, int rhs, stSortInfo info);

    public List<int> sortList = new List<int>();
    public onCompleteSortc pSort;
    public int[] sortKey = new int[0];

    public void InitializeContentList(int count)
    {
        sortList.Clear();
        for (int i = 0; i < count; ++i)
        {
            sortList.Add(i);
        }
    }

    public void Sort(onCompleteSortc sortFunc, int compareSize = 0)
    {
        Sort(sortFunc, new int[compareSize]);
    }

    public void Sort(onCompleteSortc sortFunc, params int[] sortKeys)
    {
        pSort = sortFunc;
        sortKey = sortKeys;
        if (pSort != null)
        {
            sortList.Sort((lhs, rhs) => pSort(lhs, rhs, this));
        }
    }
}
