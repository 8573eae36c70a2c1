// Stand-in for the NGUI package (no drawing): the texture widget keeps its texture and uv rectangle.
using UnityEngine;

public class UITexture : UIWidget
{
    public Texture mainTexture;
    public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
}
