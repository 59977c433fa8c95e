/*
 * Horizontal wallpaper picker that shifts its row one cell width per seq step, snaps to the
 * nearest cell on release, and shows that cell's name. Awake records the resting position, and
 * Start restores the saved index. A coroutine then gathers the child sprites, places the row and
 * sets their depths. Press and drag events move the row with the pointer.
 */
using System;
using System.Collections;
using UnityEngine;
using Holoville.HOTween;

public class WallPaperTable : MonoBehaviour {
    private UISprite[] wallPaperSprites;

    public UILabel titleLabel;

    public float cellWidth		= 160.0f;
    public float downScale      = 0.4f;

    public int cellTotal        = 6;
    public int seq              = 3;

    private Transform	mTrans;
    private bool		mIsDragging;
    private Vector3		mLocalPosition = new Vector3();		//类中所有物体原始位置
	private Vector3		mDragStartPosition = new Vector3();	//拖动之前的位置
    private Vector3		mDragPosition = new Vector3();		//正在拖动的
	private Vector3		mStartPosition = new Vector3();		//本市UIPanel的位置

	#region monobehaviour method

	private void Start() {
        seq = PrefsManager.Instance.getWallPaperSeq();
        // A negative saved index falls back to cell 3.
        if (seq < 0)
        {
            seq = 3;
        }
        StartCoroutine(DelayStart(0.0f));
    }

    private void Awake() {
        mTrans = transform;
        mLocalPosition = mTrans.localPosition;
    }

    private IEnumerator DelayStart(float delayTime) {
		yield return new WaitForSeconds(delayTime);
        wallPaperSprites = gameObject.GetComponentsInChildren<UISprite>();
        SetPosition(false);
       
        for (int i = 0; i < wallPaperSprites.Length; ++i) {
			// With seq 3, sprite 3 gets depth 1 and sprites 2, 1 and 0 get -2, -3 and -4. This
			// makes nearer cells draw over farther ones.
			int distance 		= Mathf.Abs(seq - i);
            wallPaperSprites[i].depth = 0 - (distance + 1);
            if (seq == i)
            {
                wallPaperSprites[i].depth = 1;
            }
        }
	}
		
	#endregion

	#region method
	
    private void SetSequence(bool isRight) {//右滑动和左滑动？

        Vector3 offset  = mLocalPosition - mTrans.localPosition;
        // With width 160, a row dragged 250 left gives offset 250, and 1.5625 rounds to 2. The
        // result is then clamped to 0..cellTotal-1.
        float row       = Mathf.Round(offset.x / cellWidth);
        seq             = (int)row;
        if (seq >= cellTotal)
        {
            seq = cellTotal - 1;
        }
        if (seq <= 0)
        {
            seq = 0;
        }
    }

    private void SetPosition(bool isMotion) {
        Vector3 position    = mLocalPosition;
        // Centers cell seq by moving the row left by seq cell widths from where Awake found it.
        position -= new Vector3(seq * cellWidth, 0, 0);

        // Only the animated path refreshes depths; on the instant path, DelayStart sets them
        // itself.
        if (isMotion) {
            TweenParms tweenParam   = new TweenParms();
            tweenParam.Prop("localPosition", position);
            tweenParam.Ease(Holoville.HOTween.EaseType.Linear);
            HOTween.To(mTrans, 0.1F, tweenParam);
            HOTween.Play();

            for (int i = 0; i < wallPaperSprites.Length; ++i) {
                int distance    = Mathf.Abs(seq - i);
                wallPaperSprites[i].depth = 0 - (distance + 1);
                if (seq == i)
                {
                    wallPaperSprites[i].depth = 1;
                }
            }
        }
        else {
            mTrans.localPosition = position;
        }
        // WALL_NAME needs an entry for every index up to cellTotal-1.
        titleLabel.text = UError.WALL_NAME[seq];
    }

	/// <summary>
	/// Runs on release: picks the nearest cell from where the row now sits, then tweens there.
	/// </summary>
	private void Drop() {
        if ((mDragPosition - mDragStartPosition).x > 0)
            SetSequence(true);
		else SetSequence(false);
        SetPosition(true);
	}

	#endregion

	#region event

	private void OnDrag(Vector2 delta) {
		var ray 		= UICamera.currentCamera.ScreenPointToRay(UICamera.lastTouchPosition);
		// GetPoint(0) is the ray origin, which is the pointer's world position at the camera.
		var mousepos 	= ray.GetPoint(0f);

		// The first drag callback only arms dragging, so the row starts moving on the second.
		if (!mIsDragging) {
			mIsDragging 		= true;
			mDragPosition 		= mousepos;
		}
		else {
			// New x is the press-time row x plus how far the pointer has moved since the press,
			// while y and z stay put.
			var transPos	= mStartPosition - (mDragStartPosition - mousepos);
			var position 	= new Vector3(transPos.x, mTrans.position.y, mTrans.position.z);
			mTrans.position = position;
		}
	}

	private void OnPress(bool isPressed) {
		mIsDragging 			= false;

		var box					= GetComponent<Collider>();
		if (box != null) {
			var ray 			= UICamera.currentCamera.ScreenPointToRay(UICamera.lastTouchPosition);
			mDragStartPosition 	= ray.GetPoint(0f);
			mStartPosition		= mTrans.position;
			// The collider is off while pressed and back on at release.
			box.enabled 		= !isPressed;
		}

		if (!isPressed) {
			Drop();
		}
	}

	#endregion

	#region getter

	public String getSpriteName() {
        // Valid only after DelayStart has filled wallPaperSprites.
        return wallPaperSprites[seq].spriteName;
	}

	#endregion
}
