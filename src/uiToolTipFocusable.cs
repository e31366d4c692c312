// A tooltip that offers focus while the current choice can be focused (gCanFocus, set by the menus).
public class uiToolTipFocusable : uiToolTipGeneral
{
    public static bool gCanFocus;

    public override bool IsFocus()
    {
        return gCanFocus;
    }
}
