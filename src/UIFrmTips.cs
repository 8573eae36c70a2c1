/*
 * A tip frame: Show sets its text through ShowText, and Hide deactivates its object.
 */
using UnityEngine;

public class UIFrmTips : UIFrmBase
{
    public void Show(string val)
    {
        ShowText(val);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
