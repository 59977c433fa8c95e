using System.Collections.Generic;
using UnityEngine;

public class UGet : WebAdvanced {
	public UGet() {
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public override void onConnection(Dictionary<string, string> dic) {
	}
}
