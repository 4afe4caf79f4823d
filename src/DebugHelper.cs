/// <summary>
/// An empty plain class with no members, so it carries no state or behaviour.
/// </summary>
public class DebugHelper
{
}
