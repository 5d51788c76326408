namespace TiledLib
{
    /// <summary>
    /// An object placed on an object layer.
    /// </summary>
    public class MapObject
    {
    }
}
