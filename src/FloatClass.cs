/// <summary>
/// A float held by reference, so a GuiHelper's flash start time is kept in one place.
/// </summary>
public class FloatClass
{
    public float FloatValue;
}
