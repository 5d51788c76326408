/*
 * Declares a delegate that tests a map object within its layer, and the object-layer type. That
 * type passes its settings to Layer with 0 as the fourth argument.
 */
using Microsoft.Xna.Framework;

namespace TiledLib
{
    public delegate bool MapObjectFinder(MapObjectLayer layer, MapObject mapObj);
}

namespace TiledLib
{
    /// <summary>
    /// A layer of free-placed objects.
    /// </summary>
    public class MapObjectLayer : Layer
    {
        /// <summary>
        /// Internal, so only code inside the TiledLib assembly can create these layers.
        /// </summary>
        internal MapObjectLayer(string name, int width, int height, bool visible, float opacity, PropertyCollection properties)
            : base(name, width, height, 0, visible, opacity, properties)
        {
        }
    }
}
