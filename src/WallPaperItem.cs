/*
 * Shrinks a wallpaper cell as it moves away from the origin its WallPaperTable parent scrolls
 * around. The cell width and shrink factor are read from that table once, in Start.
 */
using UnityEngine;

public class WallPaperItem : MonoBehaviour {
    private Transform mTrans;
    private Transform mParent;
    private Vector3 scale = new Vector3();
    private float cellWidth;
    private float downScale;
    private WallPaperTable table;

    public string mstrSpriteName = null;
    public string mstrWallPaperName = null;

    private void Start() {
        mTrans = this.transform;
        scale = mTrans.localScale;
        mParent = mTrans.parent;
        table = mParent.GetComponent<WallPaperTable>();
        cellWidth = table.cellWidth;
        downScale = table.downScale;
		mstrSpriteName = GetComponent<UISprite>().spriteName;
    }

    private void Update() {
        // Summing both local positions gives the item's x in the table's parent space. This
        // ignores any scaling on the parent.
        Vector3 distance = mTrans.localPosition + mParent.localPosition;
        float posX = Mathf.Clamp(Mathf.Abs(distance.x), 0, cellWidth);
        // With width 160 and downScale 0.4, an item at 0 keeps factor 1 and one at 80 gets 0.8.
        // From 160 on, the factor stays at 0.6.
        mTrans.localScale = ((cellWidth - posX * downScale) / cellWidth) * scale;
    }
}
