// Stands in for the Android native plug-in's event argument.
public class CEvent
{
    public readonly object data;

    public CEvent(object data)
    {
        this.data = data;
    }
}
