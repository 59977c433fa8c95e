/*
 * Binds every listed click listener to OnClick, which spawns the bottom-menu prefab under this
 * object's parent, calls OnBottomMenu on it and then immediately destroys this screen;
 * OnActiveTopBar does nothing.
 */
using UnityEngine;

public class Diary : MonoBehaviour {

	public UIEventListener[] mClickLIstener;

	private GameObject mBottomMenu;
	
	// Use this for initialization
	void Start () 
	{
		
		foreach(UIEventListener mClick in mClickLIstener)
		{
			mClick.onClick = OnClick;
		}

		mBottomMenu = Resources.Load("prefab/BottmMenu") as GameObject;


	
	}
	

	
	public void OnActiveTopBar()
	{

	
	}


	private void OnClick(GameObject go)
	{



		GameObject obj = NGUITools.AddChild(transform.parent.gameObject, mBottomMenu);
		ButtomMenu bottomMenu = obj.GetComponent<ButtomMenu>();
		bottomMenu.OnBottomMenu();
		
		DestroyImmediate(gameObject);

	}

}
