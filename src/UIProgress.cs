/*
 * Places and removes a busy indicator: setPosition moves the first child to x, y at z -1, and
 * animateDestroy strips the listed colliders before destroying the whole object.
 */
using UnityEngine;

/**
 *	프로그래스 인디케이터 팝업
 * 
 * Destroy시킬때에는 외부에서 인디케이터에 SendMessage('animateDestroy')
 */
public class UIProgress:MonoBehaviour {
	public BoxCollider[] mCollider;

	void Start() { // invoked when the object is created

	}

	public void setPosition(float x,float y){
		
		Transform ChildTm =this.transform.GetChild(0);
		ChildTm.localPosition = new Vector3(x,y,-1.0f);

	}
	
	void Destroy() {
		
	}
	
	/**
	 * 'animateDestroy'라는 메서드명으로 외부에서 호출. destroy전에 실행
	 */ 
	public void animateDestroy() {
		foreach(BoxCollider box in mCollider)	
		{
		box.size =new Vector3();
		box.center =new  Vector3();
		Destroy(box);
		}
		
		NGUITools.Destroy(gameObject);
	}
}
