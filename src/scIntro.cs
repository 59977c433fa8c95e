using UnityEngine;

public class scIntro : MonoBehaviour {

	// Use this for initialization
	void Awake () 
	{
		
		
	}
	
	void Start()
	{
		
		
		
	}
	
	
	
	// Update is called once per frame
	void Update () 
	{


	
	}
	
	
	void OnFinish()
	{
		
		Application.LoadLevel(1);
		
	}
	
	
}
