using System.Linq;
using Microsoft.Xna.Framework;

namespace TiledLib
{
    /// <summary>
    /// Controls the collision detection and response behavior of a tile.
    /// </summary>
    public enum TileCollision
    {
        /// <summary>
        /// A passable tile is one that does not hinder player motion at all.
        /// </summary>
        Passable = 0,

        /// <summary>
        /// An impassable tile is one that does not allow the player to move through
        /// it at all. It is completely solid.
        /// </summary>
        Impassable = 1,

        /// <summary>
        /// A passable platform is one that cannot be moved through, but can be moved
        /// onto from above. Solid only when at the top.
        /// </summary>
        Platform = 2,

        /// <summary>
        /// Just like passable but makes the Player move slowly
        /// </summary>
        Brakes = 3,

        /// <summary>
        /// Is passable but when the Player runs ontop it, he takes damage
        /// </summary>
        Spikes = 4
    }
}
