/*
 * Switches a group bar between its open and closed look whenever its parent is clicked. Each click
 * plays the attached UIButtonTween and swaps the plus/minus icon and the bar sprite, and isOpen
 * records the current state.
 */
using UnityEngine;


/**
 * 그룹 바를 구현한 컴포넌트
 * 눌렸을시 그룹의 친구 항목을 열고놓는 기능
 */
public class FriendGroupBar : MonoBehaviour {

    /* 그룹 바 외부 컴포넌트 */
    public UISprite spPlusMinner;
    public UISprite spGroupBar;

    private bool isOpen;

    void OnClick(GameObject go) {
        GetComponent<UIButtonTween>().Play( true );

        if (!isOpen) {
            spPlusMinner.spriteName = "FriendsList_Icon_Minus";
            spPlusMinner.MakePixelPerfect();
            spGroupBar.spriteName = "FriendsList_Bar_Open";

            isOpen = !isOpen;
        } else {
            spPlusMinner.spriteName = "FriendsList_Icon_Plus";
            spPlusMinner.MakePixelPerfect();
            spGroupBar.spriteName = "FriendsList_Bar_Normal";

            isOpen = !isOpen;
        }
    }

    void Start() {
        // Replaces any onClick handler already set on the parent's listener.
        transform.parent.GetComponent<UIEventListener>().onClick = OnClick;
    }
}
