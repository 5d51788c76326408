using Microsoft.Xna.Framework;

namespace TiledLib
{
    /// <summary>
    /// Receives the layer along with the object, so a test can use both.
    /// </summary>
    public delegate bool MapObjectFinder(MapObjectLayer layer, MapObject mapObj);
}
