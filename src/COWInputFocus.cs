// The input focus of a character on the overworld: holds the movement input (mode InGameMovement) while it is that
// character's turn; menus take the focus from it and give it back when they close.
public class COWInputFocus : FTKInputFocus
{
}
