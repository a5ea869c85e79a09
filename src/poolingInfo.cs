using UnityEngine;

/// <summary>
/// One pooled row of an HM_ScrollView: its object, the row script on it, its place among the grid's
/// children (uiIndex) and the data entry it shows now (dataIndex).
/// </summary>
public class poolingInfo
{
    public GameObject uiObj;
    public HM_ScrollObject uiScrollObj;
    public int uiIndex;
    public int dataIndex;

    public poolingInfo(GameObject obj)
    {
        uiObj = obj;
        uiScrollObj = obj.GetComponent<HM_ScrollObject>();
        RefreshUiIndex();
    }

    public void RefreshUiIndex()
    {
        Transform t = uiObj.transform;
        uiIndex = 0;
        for (int i = 0; t.parent != null && i < t.parent.childCount; ++i)
        {
            if (t.parent.GetChild(i) == t)
            {
                uiIndex = i;
            }
        }
    }
}
