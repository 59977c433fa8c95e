using UnityEngine;

public class scNextscene : MonoBehaviour {

	public int nextsceneindex ;

	void Start () 
	{
	
	
	}
	
	
	
	// Update is called once per frame
	void Update () 
	{
	
	
	}
	
	
	void OnNexted()
	{

		Application.LoadLevel(nextsceneindex);
		
	}
	
	
}
