/*
 * Holds one uiUserEff per seat, hides them all at start, and plays an item effect from one seat
 * toward another, with the receiver's piaofen label showing the signed value.
 */
using UnityEngine;

public class uiEffObj : MonoBehaviour
{
    static uiEffObj self = null;
    public static uiEffObj Self
    {
        get { return uiEffObj.self; }
    }

    [SerializeField]
    uiUserEff[] userArr;

    void Start()
    {
        if (self == null)
        {
            self = this;
        }
        foreach (uiUserEff o in userArr)
        {
            o.Hide();
        }
    }

    public void ShowEff(int use_idx, int rec_idx, int itemid, int val)
    {
        UILabel lb = userArr[rec_idx].piaofen;
        // Positive values get a leading '+' and negatives keep their '-', so val 3 gives "+3";
        // zero passes no label, so no value is shown.
        if (val > 0)
        {
            lb.text = "+" + val.ToString();
        }
        else if (val < 0)
        {
            lb.text = val.ToString();
        }
        else
        {
            lb = null;
        }
        userArr[use_idx].Play(userArr[rec_idx].transRec, itemid, lb);
    }
}
