/// <summary>
/// How a logical button is read: a key or joystick button by its Unity name, or an axis that counts
/// as pressed past a threshold.
/// </summary>
public enum EPLI_ButtonType
{
    Button,
    Axis
}
