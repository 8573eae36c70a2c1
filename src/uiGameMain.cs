/*
 * Declares the main game frame as a UIFrmBase subclass with no members of its own.
 */
using UnityEngine;

public class uiGameMain : UIFrmBase
{
}
