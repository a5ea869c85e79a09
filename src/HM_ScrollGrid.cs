using UnityEngine;

/// <summary>
/// The grid of an HM_ScrollView. Its pooled children stand for the lines from the view's head line
/// on, so they are laid out from that line rather than from the top.
/// </summary>
public class HM_ScrollGrid : UIGrid
{
    public override void Reposition()
    {
        base.Reposition();
        HM_ScrollView view = GetComponentInParent<HM_ScrollView>();
        if (view == null || view.headline == 0)
        {
            return;
        }
        Vector3 offset = arrangement == Arrangement.Horizontal
            ? new Vector3(0f, -cellHeight * view.headline, 0f)
            : new Vector3(cellWidth * view.headline, 0f, 0f);
        foreach (Transform child in GetChildList())
        {
            child.localPosition += offset;
        }
    }
}
