using UnityEngine;

public class HaveItemControler : MonoBehaviour {
	public HaveItem[] _haveitems ;
	/// <summary>
	/// 아이템의 갯수가 변하면 이 부분으로 들어오게 됨.
	/// </summary>
	/// <param name="itemid">Itemid.</param>
	/// <param name="count">갯수.</param>
	public void setItemCount(int itemid ,string count ){
		foreach(HaveItem item in _haveitems){
			if(itemid == item.getItemID()){
				item.setSyncCount(count);
			}
		}
	}
}
