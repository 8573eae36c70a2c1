// Stand-in for the NGUI package (no drawing): the sprite is only its name in the atlas.
public class UISprite : UIWidget
{
    public string spriteName = string.Empty;
}
