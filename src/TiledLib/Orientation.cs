namespace TiledLib
{
    /// <summary>
    /// Orientation of the tilemap in the game.
    /// </summary>
    public enum Orientation : byte
    {
        /// <summary>
        /// Stored as a byte. Orthogonal is 0 and therefore the default.
        /// </summary>
        Orthogonal, // orthogonal orientation, 90 degrees angle, default XNA-style isometry
        Isometric // isometric orientation, 45 degrees angle
    }
}
