/*
 * A tappable pest: OnTouchUp spawns a particle effect and starts a spin-and-fly-off tween. When
 * the flight ends, it posts a kill request for the player's garden. On a '0' reply it asks its
 * controller to drop it and destroys itself, while other known codes show a popup leading to the
 * message or login scene.
 */
using UnityEngine;
using System.Collections;


public class Bee : MonoBehaviour {
	
	public int _index;
	public int Index
	{
		set
		{
			_index = value;
		}
		get
		{
			return _index;
		}
		
	}
	
	 private GameObject _beeEffect;
	 private BeeContoler  _beeContoler;
	
	public void  setContoler(BeeContoler contoler){
		_beeContoler = contoler;
	}
	
	public void  setPostion(Vector3 postion){
		// Subtracting (0,-30,9) raises the bee 30 units and moves it 9 back in z; (100,200,0)
		// becomes (100,230,-9).
		transform.localPosition = postion-new Vector3(0,-30,9);
	}
	
	void Start ()
	{
		// OnTouchUp instantiates this prefab, so it relies on Start having run first.
		_beeEffect=Resources.Load(FairyContext.RESOURCES_EFFECT_DIR + "Flower Effect03") as GameObject;
	
	}

	void Update ()
	{
	}
	
	
	
	
	/// <summary>
	/// Spins back and forth between 361° and 0° every 0.3 s while moving over 0.6 s to a random x
	/// from 0 to 399 at y 530. doSpringPositionFinished is invoked by name when the move ends.
	/// </summary>
	void doArrestedBug(){
		TweenRotationAngle spin = gameObject.AddComponent<TweenRotationAngle>();
		spin.from	 = new Vector3(0f,0f,361f);
		spin.to	     = new Vector3(0f,0f,0f);
		spin.duration = 0.3f;
		spin.style = UITweener.Style.PingPong;
		int randomX=UnityEngine.Random.Range(0,400);
		TweenPosition tp =  TweenPosition.Begin(gameObject,0.6f, new Vector3(randomX,530,-9));
		tp.eventReceiver = gameObject;
		tp.callWhenFinished = "doSpringPositionFinished";
	}
	
	void onPopFinished(UIPopupState state)
	{
		//message
		Application.LoadLevel("message");
	}
	
	void onPopFinishedLogin(UIPopupState state)
	{
		Application.LoadLevel("login");
	}
	
	
	/// <summary>
	/// The proxy sits on the parent object, so it outlives the bee's destruction; the completion
	/// handler disposes it.
	/// </summary>
	private  WebServiceProxy CreateProxy()
	{
		return this.gameObject.transform.parent.gameObject.AddComponent<WebServiceProxy>();
	}

	/// <summary>
	/// Only the first reply character is read; codes other than '0', '9' and '2' leave the bee in
	/// place. The proxy is disposed whatever the state.
	/// </summary>
	private void HandleProxyBugKillOnCompleted(System.Object sender, WebServiceProxyResponseArgs e)
	{
		if(e.State == EnumWebServiceProxyState.COMPLETED)
		{
			char resultCode = e.Response.text[0];
			
			if(resultCode=='0'){
				
				_beeContoler.DistroyBee(gameObject);
				NGUITools.DestroyImmediate(gameObject);
				
			}else if(resultCode=='9'){
				
				UIPopup popup	= UIPopup.makeOneMessagePopupFairy(UError.FAIIRY_INFO_PC_LOGIN);
				popup.SetClickDelegate(onPopFinished);
			}else if(resultCode=='2'){
				UIPopup popup	= UIPopup.makeOneMessagePopupFairy(UError.NOT_LOGIN_ERROR);
				popup.SetClickDelegate(onPopFinishedLogin);
			}
			
		}
		((WebServiceProxy)sender).Dispose();
	}
	
	
	/// <summary>
	/// Posts the stored garden serial with session cookies and a 10 s timeout; if the request fails
	/// to start, only an error is logged.
	/// </summary>
	void doSpringPositionFinished(){
		WebServiceProxy proxy = this.CreateProxy();
		proxy.OnCompleted += HandleProxyBugKillOnCompleted;
		
		Parser parser = new Parser();
		
		System.Collections.Generic.Dictionary<string, string> dict = parser.ReqFairyBugKill(PrefsManager.Instance.getFiarySN());
		
		EnumWebServiceProxyState state=	proxy.POST(Parser.WEB_URL+"FairyGarden/WMobileGardenBugKill.aspx",dict,PrefsManager.Instance.SessionCookietable(), 10f, false);
		if(state != EnumWebServiceProxyState.STARTED)
		{
			UDebug.LogError("EnumWebServiceProxyStateERROR"+state);
		}
			
	}
	
	public void OnTouchUp(){
		GameObject effect = NGUITools.AddChild(gameObject, _beeEffect);
		// Subtracting -6 in z places the effect 6 units further along z than the bee.
		effect.transform.localPosition -= new Vector3(0,0,-6);
		ParticleAnimator pa  = effect.GetComponent<ParticleAnimator>();
		StartCoroutine(OnParticle(pa));
		doArrestedBug();
	}
	
	public IEnumerator OnParticle(ParticleAnimator animator){
        
		yield return new WaitForSeconds(0.2f);
	}
	
		
}
