/*
 * Abstract base for map layers, holding the name, size, depth, visibility, opacity and properties
 * they share.
 */
namespace TiledLib
{
    public abstract class Layer
    {
        public string Name { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }
        public float LayerDepth { get; set; }
        public bool Visible { get; set; }
        public float Opacity { get; set; }
        public PropertyCollection Properties { get; private set; }

        /// <summary>
        /// Being internal, this constructor lets only types in this assembly derive layers; name,
        /// size and properties are fixed here.
        /// </summary>
        internal Layer(string name, int width, int height, float layerDepth, bool visible, float opacity, PropertyCollection properties)
        {
            Name = name;
            Width = width;
            Height = height;
            LayerDepth = layerDepth;
            Visible = visible;
            Opacity = opacity;
            Properties = properties;
        }
    }
}
