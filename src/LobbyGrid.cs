using UnityEngine;

/// <summary>
/// A lobby list: AddItem puts a copy of the row prefab (itemPrefab) under this grid, or a blank row
/// where there is no prefab.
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
}
