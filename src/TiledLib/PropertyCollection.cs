using System.Collections.Generic;

namespace TiledLib
{
    /// <summary>
    /// Custom name/value properties of a map part, as Tiled stores them.
    /// </summary>
    public class PropertyCollection : Dictionary<string, string>
    {
    }
}
