namespace TiledLib
{
    /// <summary>
    /// A layer of tiles. Data holds one global tile id per cell, row after row; 0 is an empty cell.
    /// </summary>
    public class TileLayer : Layer
    {
        public int[] Data { get; private set; }

        internal TileLayer(string name, int width, int height, bool visible, float opacity, PropertyCollection properties, int[] data)
            : base(name, width, height, 0, visible, opacity, properties)
        {
            Data = data;
        }
    }
}
