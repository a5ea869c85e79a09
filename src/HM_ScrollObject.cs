using UnityEngine;

/// <summary>
/// Base of a row that an HM_ScrollView draws from its data reference when the row is pooled to a
/// new data entry.
/// </summary>
public class HM_ScrollObject : MonoBehaviour
{
    protected virtual void Awake()
    {
    }

    public virtual void Draw(object data, poolingInfo drawData)
    {
    }

    /// <summary>
    /// The scroll view's data reference as the row's data type, or default when it is another type.
    /// </summary>
    public T GetReference<T>(object data)
    {
        return data is T ? (T)data : default(T);
    }
}
