/// <summary>
/// Holds one public Mac string field and has no behaviour of its own.
/// </summary>
public class MacInfo
{
    public string Mac;

    public MacInfo()
    {
    }
}
