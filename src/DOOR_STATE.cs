/// <summary>
/// Lists four door phases: closed, then opening, open and closing.
/// </summary>
public enum DOOR_STATE
{
    CLOSED,
    OPENING,
    OPEN,
    CLOSING
}
