/*
 * Holds one row of the board list. Title, nickname, date and counts are read and written straight
 * through their labels' text. Post number, board ID and writer serial are kept as plain strings
 * for the screens that open the post.
 */
using UnityEngine;

public class StudioBoardItem : MonoBehaviour {

    public UILabel              mlbTitle;
    public UILabel              mlbNick;
    public UILabel              mlbDate;
    public UILabel              mlbViewCount;
    public UILabel              mlbReplyCount;
    public UILabel              mlbNumber;

    /// <summary>
    /// Enabled on notice posts; the list passes this state on as a notice flag of 1 or 0.
    /// </summary>
    public UISprite             mspNotice;

    string                      mnBoardSeq;
    string                      mnBoardID;
    string                      mnWriteUserSN;

    /// <summary>
    /// Its sprite name is "icon_" plus one more than the server's icon index, and it is handed on
    /// to the view screen.
    /// </summary>
    public UISprite             mIconSprite;

    public string WriteSN
    {
        get { return mnWriteUserSN; }
        set { mnWriteUserSN = value; }
    }

    public string Seq
    {
        get { return mnBoardSeq; }
        set { mnBoardSeq = value; }
    }

    public string BoardID
    {
        get { return mnBoardID; }
        set { mnBoardID = value; }
    }

    public string Title
    {
        get { return mlbTitle.text; }
        set { mlbTitle.text = value; }
    }

    public string Nick
    {
        get { return mlbNick.text; }
        set { mlbNick.text = value; }
    }

    public string Date
    {
        get { return mlbDate.text; }
        set { mlbDate.text = value; }
    }

    public string ViewCount
    {
        get { return mlbViewCount.text; }
        set { mlbViewCount.text = value; }
    }

    public string ReplyCount
    {
        get { return mlbReplyCount.text; }
        set { mlbReplyCount.text = value; }
    }
}
