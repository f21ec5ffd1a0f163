/// <summary>
/// Requires an implementer to expose a readable and writable file name string.
/// </summary>
public interface ISettings
{
    string fileName { get; set; }
}
