using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TiledLib
{
    /// <summary>
    /// One tile of a tileset: the part of the tileset image it shows and how it collides.
    /// </summary>
    public class Tile
    {
        public Texture2D Texture { get; private set; }
        public Rectangle Source { get; private set; }
        public TileCollision Collision { get; private set; }

        internal Tile(Texture2D texture, Rectangle source, TileCollision collision)
        {
            Texture = texture;
            Source = source;
            Collision = collision;
        }
    }
}
