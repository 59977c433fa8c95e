/*
 * Shows and tracks the count of one owned item as an "X" label. Start derives the action state
 * from the GameObject's name and finds the panel used for toasts. The count only changes when the
 * label is assigned.
 */
using UnityEngine;
using System;

public class HaveItem : MonoBehaviour
{
	public UILabel _lbCount ;
	public ActionState.State _actionState;
	private int _count ;
	public bool _free = false;

	private GameObject _toastPanel ;
	private Toast _toast ;
	
	public int _itemID;

	public int Count 
	{
		get{
			return _count ;
		}
		set{
			_count = value ;
		}

	}
	void Start ()
	{
		_actionState = ActionState.SeleteNameToActionState(gameObject.name);
		_toastPanel=GameObject.Find("ExUiPanel");
		_toast=new Toast();
	}
	public int getItemID()
	{
		return _itemID;
	}
	public void setCount(string count)
	{
		if(_lbCount != null)
		{
			_lbCount.text ="X" + count;
			Count = Convert.ToInt32(count);
		}
	}
	public void setSyncCount(string count)
	{
		// Accepts only counts at or below the current one: with Count 5, "3" shows X3, while "7"
		// is ignored.
		if(_lbCount != null && Convert.ToInt32(count) <= Count)
		{
			_lbCount.text ="X" + count;
			Count = Convert.ToInt32(count);
		}
	}
	public void minnerCount()
	{
		if(_lbCount != null)
		{
			_lbCount.text ="X" + (Count-1);
			Count = Count -1;
		}
	}

	public void NottingItemToast(){
		// The toast is only made when no object named "Toast_03(Clone)" exists, so repeated calls
		// don't stack toasts.
		if(!GameObject.Find("Toast_03(Clone)")){
			_toast.init();
			_toast.MakeToast03(_toastPanel,UError.getEMessage(UError.FAIIRY_GARDEN_HAVE_NOT_ITEM),null);
		}
	}

}
