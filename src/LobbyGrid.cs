using UnityEngine;

/// <summary>
/// A lobby list: each Add copies the row prefab (itemPrefab) under this grid and hands the row its
/// data. Without a prefab the row is a blank object that gets the row script it needs.
/// </summary>
public partial class LobbyGrid : MonoBehaviour
{
    public GameObject itemPrefab;

    public GameObject AddItem()
    {
        GameObject row = itemPrefab != null ? Instantiate(itemPrefab) : new GameObject("Item");
        row.transform.SetParent(transform, false);
        row.SetActive(true);
        return row;
    }

    public void DeleteAllChild()
    {
        for (int i = transform.childCount - 1; i >= 0; --i)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
    }

    private T AddRow<T>() where T : MonoBehaviour
    {
        GameObject row = AddItem();
        T script = row.GetComponent<T>();
        if (script == null)
        {
            script = row.AddComponent<T>();
            GlobalUI.AddBlankWidgets(script);
        }
        return script;
    }
}
