using UnityEngine;

/// <summary>
/// Base of the frames. The NGUI reference size is the screen scaled to 480 high; a screen of 4:3
/// or narrower is scaled to 600 high instead (the table treats that height as a 4:3 screen).
/// </summary>
public class UIFrmBase : MonoBehaviour
{
    public static int normalScreenHeight
    {
        get { return Screen.width * 3 > Screen.height * 4 ? 480 : 600; }
    }

    public static int normalScreenWidth
    {
        get { return Screen.width * normalScreenHeight / Screen.height; }
    }

    /// <summary>
    /// Shows the frame with the text on its label "txt" (made when the frame has none).
    /// </summary>
    protected void ShowText(string val)
    {
        Transform trans = transform.FindChild("txt");
        if (trans == null)
        {
            GameObject obj = new GameObject("txt");
            obj.transform.parent = transform;
            obj.AddComponent<UILabel>();
            trans = obj.transform;
        }
        trans.GetComponent<UILabel>().text = val;
        gameObject.SetActive(true);
    }
}
