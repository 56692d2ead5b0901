/// <summary>
/// Holds the display form a DialogData line names; no line of the game names a value.
/// </summary>
public class DialogManager
{
    public enum DISPLAY_TYPE
    {
    }
}
