/*
 * Renders one ranking row: the creator fills the string fields after instantiating it, and Start
 * copies them into the labels and the gender icon.
 */
using UnityEngine;

public class OptionRankItem : MonoBehaviour {

	public UILabel  lbRank;
    public UILabel  lbTime;
    public UILabel  lbDate;
    public UILabel  lbNick;
    public UISprite spGender;

    public string mstrRank;
    public string mstrMillisecond;
    public string mstrSecond;
    public string mstrUpdate;
    public string mstrNick;
    public string mstrGender;

    // Use this for initialization
    void Start () {
        if(lbRank){
            lbRank.text = mstrRank + UError.getEMessage( UError.RANK );
        }
        if(lbDate){
            lbDate.text = mstrUpdate;
        }
        if(lbNick){
            lbNick.text = mstrNick ;
        }
        // A one-digit value is padded, so seconds 12 with milliseconds 5 show as 12:05.
        if(mstrMillisecond.Length == 1){
            mstrMillisecond = mstrMillisecond.Insert(0,"0");
        }
        if(lbTime){
            lbTime.text = mstrSecond + ":" + mstrMillisecond;
        }
        if(spGender){
            // Gender "0" picks the M icon; any other value picks W.
            spGender.spriteName = mstrGender.Equals("0")?"Icon_Gender_M":"Icon_Gender_W";
        }

        spGender.MakePixelPerfect();
    }
    void Update(){

    }
}
