// Stand-in for the NGUI package (no drawing): the label's text and gradient are plain state.
using UnityEngine;

public class UILabel : UIWidget
{
    public string text = string.Empty;
    public bool applyGradient;
    public Color gradientTop = Color.white;
    public Color gradientBottom = Color.white;
}
