using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class WWWRequest : MonoBehaviour {
	private const float TIME_OUT = 20f; //제한시간.
	
	private WWWForm mForm;
	private Hashtable mHeader;
	private string mUrl;
	private byte[] mFromBytes; //header경용
	private WWW mHttp;

	private bool isAutoDestroy = true;
	public bool isAutoDestory{
		get{ return isAutoDestroy; }
		set{ isAutoDestroy = value; }
	}

	public event WebAdvanced.OnResponseListener OnResponse;
	
	public WWWRequest(){}
	
	/// <summary>
	/// Picks the WWW overload by which fields are set, checking headers first; a request from Make
	/// that carries headers always takes the first branch.
	/// </summary>
	private WWW doMakeHttpClass() {
		if(mHeader != null) {
			return new WWW(mUrl, mFromBytes, mHeader);
		}else if(mFromBytes != null) {
			return new WWW(mUrl, mFromBytes);
		}else if(mForm != null) {
		return new WWW(mUrl, mForm);
		}else {
		return new WWW(mUrl);
		}
	}

	private void Awake() {
	}

	private IEnumerator OnTimeOut()
	{
		float preTime = 0f;
		while(!mHttp.isDone && preTime < TIME_OUT){
			// The counter adds 0.1 per wait, so the limit is reached after 200 polls; real waits
			// can run longer, so the elapsed time may exceed 20 seconds.
			preTime += 0.1f;
			yield return new WaitForSeconds(0.1f);
		}
		
		if(preTime >= TIME_OUT)
		{
			ProgressManager.Instance.StopAllprogress();
			
			if(OnResponse != null) {
				OnResponse(mHttp, UError.TIME_OUT);
			}
			mHttp.Dispose();
		}
		else
		{
			if(!string.IsNullOrEmpty(mHttp.error))
			{
				ProgressManager.Instance.StopAllprogress();
				
				if(OnResponse != null) {
					OnResponse(mHttp, UError.HTTP_PAGE_ERROR);
				}
			}
			else
			{
				if (OnResponse != null) {
					OnResponse(mHttp, UError.NOT_ERROR);
				}
			}
		}
			
		if(isAutoDestroy){
			Destroy(this.gameObject);
		}
	}

	private IEnumerator Start() {
		GameObject obj = GameObject.Find("Panel");
		ProgressManager.Instance.MakeProgress(obj);

		if(Application.internetReachability == NetworkReachability.NotReachable) {
			ProgressManager.Instance.StopAllprogress();
			
			if(OnResponse != null) {
				OnResponse(mHttp, UError.NON_NETWORK_CONNECT);
			}
			
			yield break;
		}

		mHttp = doMakeHttpClass();
		StartCoroutine(OnTimeOut());
		yield return mHttp;
	}
	
	private void OnDestroy(){
		if(mHttp != null){
			mHttp.Dispose();
			mHttp = null;
		}
	}
	
	#region property
	public WWW www { get { return mHttp; } }
	public bool IsDone { get { return mHttp == null ? false : mHttp.isDone; } }
	public float Progress { get { return mHttp == null ? 0f : mHttp.progress; } }
	#endregion

	#region staitc method
	public static WWWRequest Make(string url, byte[] frombytes, Hashtable header, WebAdvanced.OnResponseListener listener) {
		GameObject obj = new GameObject("WWWRequest");
		WWWRequest request = obj.AddComponent<WWWRequest>();
		
		request.mUrl = url;
		request.mFromBytes = frombytes;
		request.mHeader = header;
		request.OnResponse += listener;

		return request;
	}
   #endregion

    private class TimeOut
    {
        private float beforProgress;
        private float beforTime;

        public bool CheckTimeout(float progress)
        {
            float curTime = Time.time;
            if (curTime - beforTime > TIME_OUT)
            {
                return true;
            }

            if (beforProgress != progress)
            {
                beforProgress = progress;
                beforTime = curTime;
            }
            return false;
        }
    }
}
