/*
 * Drives a paged strip of scAlramItem entries inside a draggable panel. Start collects the items
 * and wires the side buttons. sideClickEvent springs the panel one item over and updates the page
 * counter, and OnFinished fades the side arrows to show whether more items lie in each direction.
 * Both methods read the current page from the index of UICenterOnChild's centeredObject, so that
 * object and each item's index must agree.
 */
using UnityEngine;

[RequireComponent(typeof(UIDraggablePanel))]
public class UIDraggablePanelSelectedObjectFollower : MonoBehaviour
{
    private UIDraggablePanel draggablePanel;
	private UIGrid mGrid;
	private UICenterOnChild mCenter;
	private Transform mTrans;
	
	public UILabel Lablemin;
	public UILabel Labelmax;
	
	public UISprite mspLeft;
	public UISprite mspRight;
	
	public UIEventListener btnPreItem;
	public UIEventListener btnNextItem;
	
	private scAlramItem[] mItem;
	
	void Awake()
	{
		
	}
	// Use this for initialization
	void Start ()
	{
		mTrans = transform;
		draggablePanel = GetComponent<UIDraggablePanel>();
		mGrid = GetComponentInChildren<UIGrid>();
		mCenter = mGrid.GetComponent<UICenterOnChild>();
		mCenter.onFinished += OnFinished;

		// Start reads mItem[0] right after this, so at least one item must be under the grid; a
		// first item named NotMessage leaves the buttons unwired.
		mItem = mGrid.GetComponentsInChildren<scAlramItem>();

		// Notice 는 왼쪽 오른쪽이 없어야 된다.
		if (mItem[0].name.Equals("NotMessage"))
		{
			if(Labelmax) 
				Labelmax.text = "0";
			if(Lablemin) 
				Lablemin.text = "0";
			
			TweenAlpha.Begin(mspRight.gameObject, 0.1f,0.3f);
		}
		else
		{
			if(Labelmax) 
				Labelmax.text = string.Format("{0}",mGrid.transform.childCount);
			if(Lablemin) 
				Lablemin.text = "1";
			
			btnPreItem.onClick = sideClickEvent;
			btnNextItem.onClick = sideClickEvent;
		}
	}
	
	void OnFinished() 
    { 
    	GameObject go = mCenter.centeredObject; 
    	int index=0;
    	int itemchildCount = mItem.Length;
    	
    	if (go != null)
    	{
    		index = go.GetComponent<scAlramItem>().index;
    	}
    	
    	
		// At the last index the right arrow fades to alpha 0.3 over 0.1 s, otherwise it snaps to
		// full alpha; the left arrow follows the same rule at index 0.
		if (index == itemchildCount - 1)
		{
        	TweenAlpha.Begin(mspRight.gameObject, 0.1f,0.3f);
		}
		else
		{
        	TweenAlpha.Begin(mspRight.gameObject, 0f,1f);
		}
		
		if (index == 0)
		{
        	TweenAlpha.Begin(mspLeft.gameObject, 0.1f,0.3f);
		}
		else
		{
        	TweenAlpha.Begin(mspLeft.gameObject, 0f,1f);
		}
    
    } 
	
    private void sideClickEvent(GameObject e)
    {
    	mCenter.Recenter();
    	
    	GameObject go = mCenter.centeredObject;
    	
    	int index=0;
    	
    	if (go != null)
    	{
    		index = go.GetComponent<scAlramItem>().index;
    	}
    	
    	if (e.name == "btnleft")
    	{
    		index     = index - 1;
    	}
    	else
    	{
    		index     = index + 1;
    	}
    	
    	// An out-of-range target returns before anything changes, so at the first or last item the
    	// button does nothing.
    	if (mItem.Length <= index) return;
    	if (index < 0) return;
    	
    	if (Lablemin) Lablemin.text = string.Format("{0} ",index +1);
    	
    	Transform target = null;
    	
    	foreach (scAlramItem listItem in mItem)
    	{
    		if (listItem.index == index)
    		{
    			target = listItem.transform;
    		}
    	}
        // Calculate the local bounds required to center on the panel
		Bounds targetBounds = NGUIMath.CalculateRelativeWidgetBounds(draggablePanel.transform, target);
		
        UIPanel panel = GetComponent<UIPanel>();
		Vector3 constraintOffset = panel.CalculateConstrainOffset(targetBounds.min, targetBounds.max);
        
		// The spring runs only when the offset is non-negligible; its onFinished re-runs
		// OnFinished so the arrows match the new page, and centeredObject is set by hand so the
		// next click counts from the target.
		if (constraintOffset.sqrMagnitude > 1e-06f)
        {
            SpringPanel.Begin(panel.gameObject, mTrans.localPosition + constraintOffset, 13.0f).onFinished = OnFinished;
            mCenter.centeredObject = target.gameObject;
        }
    }
    
}
