using UnityEngine;

public class OnClose : MonoBehaviour {

    public UIImageButton mbtnClose;
    public GameObject mPopUp;

	// Use this for initialization
	void Start () {

	}



	// Update is called once per frame
	void Update () {
	
	}

    void OnClick()
    {
        if(mPopUp != null)
        DestroyImmediate(mPopUp); 
    }
}
