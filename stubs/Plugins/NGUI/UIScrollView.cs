// Stand-in for NGUI's UIScrollView (third-party UI plug-in): moves its content inside the panel's clip region.
using UnityEngine;

/// <summary>
/// Unlike NGUI's view, this one has no drag, press, scroll-wheel, momentum or bounds-restriction
/// handling. Content moves only through SetDragAmount, MoveRelative and the scroll bars.
/// </summary>
[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
    public enum Movement
    {
        Horizontal,
        Vertical,
        Unrestricted
    }

    public Movement movement = Movement.Horizontal;
    public bool disableDragIfFits;
    public UIProgressBar horizontalScrollBar;
    public UIProgressBar verticalScrollBar;

    protected Transform mTrans;
    protected UIPanel mPanel;
    protected Bounds mBounds;
    protected bool mCalculatedBounds;
    protected bool mIgnoreCallbacks;

    public UIPanel panel
    {
        get
        {
            if (mPanel == null)
            {
                mPanel = GetComponent<UIPanel>();
            }
            return mPanel;
        }
    }

    public bool canMoveHorizontally
    {
        get { return movement == Movement.Horizontal || movement == Movement.Unrestricted; }
    }

    public bool canMoveVertically
    {
        get { return movement == Movement.Vertical || movement == Movement.Unrestricted; }
    }

    // Box around the content's widgets in the scroll view's own space.
    public virtual Bounds bounds
    {
        get
        {
            if (!mCalculatedBounds)
            {
                mCalculatedBounds = true;
                mTrans = transform;
                mBounds = NGUIMath.CalculateRelativeWidgetBounds(mTrans, mTrans);
            }
            return mBounds;
        }
    }

    public virtual bool shouldMoveHorizontally
    {
        get { return ContentExceedsView(bounds.size.x, ViewSize().x); }
    }

    public virtual bool shouldMoveVertically
    {
        get { return ContentExceedsView(bounds.size.y, ViewSize().y); }
    }

    protected virtual bool shouldMove
    {
        get
        {
            if (!disableDragIfFits)
            {
                return true;
            }
            return (canMoveHorizontally && shouldMoveHorizontally) || (canMoveVertically && shouldMoveVertically);
        }
    }

    private void Start()
    {
        if (horizontalScrollBar != null)
        {
            EventDelegate.Add(horizontalScrollBar.onChange, OnScrollBar);
        }
        if (verticalScrollBar != null)
        {
            EventDelegate.Add(verticalScrollBar.onChange, OnScrollBar);
        }
    }

    public void ResetPosition()
    {
        // This always scrolls to the top-left end in one call; NGUI's ResetPosition calls
        // SetDragAmount twice, first without updating the scroll bars and then with them.
        mCalculatedBounds = false;
        SetDragAmount(0f, 0f, true);
    }

    // Scrolls so that x and y (0..1) of the scrollable range are in view: 0,0 shows the top-left end.
    public virtual void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        UIPanel p = panel;
        if (p == null)
        {
            return;
        }
        Bounds b = bounds;
        if (b.min.x == b.max.x || b.min.y == b.max.y)
        {
            return;
        }
        Vector4 clip = p.finalClipRegion;
        Vector2 half = ViewSize() * 0.5f;
        Vector3 relative = Vector3.zero;
        if (canMoveHorizontally)
        {
            relative.x = clip.x - Mathf.Lerp(b.min.x + half.x, b.max.x - half.x, x);
        }
        if (canMoveVertically)
        {
            relative.y = clip.y - Mathf.Lerp(b.max.y - half.y, b.min.y + half.y, y);
        }
        Move(relative);
        if (updateScrollbars)
        {
            UpdateScrollbars(false);
        }
    }

    public virtual void MoveRelative(Vector3 relative)
    {
        Move(relative);
        UpdateScrollbars(false);
    }

    public void UpdateScrollbars()
    {
        UpdateScrollbars(true);
    }

    public virtual void UpdateScrollbars(bool recalculateBounds)
    {
        if (panel == null || (horizontalScrollBar == null && verticalScrollBar == null))
        {
            return;
        }
        if (recalculateBounds)
        {
            mCalculatedBounds = false;
        }
        Bounds b = bounds;
        Vector4 clip = mPanel.finalClipRegion;
        Vector2 half = ViewSize() * 0.5f;
        if (horizontalScrollBar != null)
        {
            UpdateScrollbar(horizontalScrollBar, b.min.x, b.max.x, clip.x - half.x, clip.x + half.x, false);
        }
        if (verticalScrollBar != null)
        {
            UpdateScrollbar(verticalScrollBar, b.min.y, b.max.y, clip.y - half.y, clip.y + half.y, true);
        }
    }

    private void UpdateScrollbar(UIProgressBar bar, float contentMin, float contentMax, float viewMin, float viewMax, bool inverted)
    {
        float contentSize = contentMax - contentMin;
        float viewSize = viewMax - viewMin;
        float range = contentSize - viewSize;
        float value = 0f;
        if (range > 0f)
        {
            value = inverted ? (contentMax - viewMax) / range : (viewMin - contentMin) / range;
        }
        mIgnoreCallbacks = true;
        UIScrollBar scrollBar = bar as UIScrollBar;
        if (scrollBar != null)
        {
            scrollBar.barSize = contentSize > 0f ? viewSize / contentSize : 1f;
        }
        bar.value = value;
        mIgnoreCallbacks = false;
    }

    private void OnScrollBar()
    {
        if (mIgnoreCallbacks)
        {
            return;
        }
        float x = horizontalScrollBar != null ? horizontalScrollBar.value : 0f;
        float y = verticalScrollBar != null ? verticalScrollBar.value : 0f;
        SetDragAmount(x, y, false);
    }

    // Moves the content while the clip region stays where it is on screen.
    private void Move(Vector3 relative)
    {
        mTrans = transform;
        mTrans.localPosition += relative;
        UIPanel p = panel;
        if (p != null)
        {
            Vector2 offset = p.clipOffset;
            p.clipOffset = new Vector2(offset.x - relative.x, offset.y - relative.y);
        }
    }

    // Size of the clip region that shows content fully (a soft clip fades out at its edges).
    private Vector2 ViewSize()
    {
        UIPanel p = panel;
        if (p == null)
        {
            return Vector2.zero;
        }
        Vector4 clip = p.finalClipRegion;
        Vector2 size = new Vector2(clip.z, clip.w);
        if (p.clipping == UIDrawCall.Clipping.SoftClip)
        {
            size -= p.clipSoftness * 2f;
        }
        return size;
    }

    private static bool ContentExceedsView(float contentSize, float viewSize)
    {
        return Mathf.RoundToInt(contentSize - viewSize) > 0;
    }
}
