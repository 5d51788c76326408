/*
 * Serializes an imported map as untagged fields that the runtime reader named in GetRuntimeReader
 * reads back in the same order. The order is map size, then tilesets with their collision entries,
 * then layers with their properties and cell ids. Any write added, dropped or reordered here must
 * be matched on the reading side.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;

namespace ContentPipeline
{
    /// <summary>
    /// Writes a map in the order TiledLib.MapReader reads it.
    /// </summary>
    [ContentTypeWriter]
    public class MapWriter : ContentTypeWriter<MapContent>
    {
        protected override void Write(ContentWriter output, MapContent map)
        {
            output.Write(map.Width);
            output.Write(map.Height);
            output.Write(map.TileWidth);
            output.Write(map.TileHeight);

            // Each collection is preceded by its count so the reader knows how many entries to
            // loop over.
            output.Write(map.Tilesets.Count);
            foreach (TilesetContent tileset in map.Tilesets)
            {
                output.Write(tileset.FirstGid);
                output.Write(tileset.Image);
                output.Write(tileset.TileWidth);
                output.Write(tileset.TileHeight);
                output.Write(tileset.TileCount);
                output.Write(tileset.Columns);
                output.Write(tileset.Collisions.Count);
                foreach (KeyValuePair<int, string> collision in tileset.Collisions)
                {
                    // The key is the tile's id within its tileset, not its global id, and the
                    // reader uses it to index a per-tileset array.
                    output.Write(collision.Key);
                    output.Write(collision.Value);
                }
            }

            output.Write(map.Layers.Count);
            foreach (LayerContent layer in map.Layers)
            {
                output.Write(layer.Name);
                output.Write(layer.Width);
                output.Write(layer.Height);
                output.Write(layer.Visible);
                output.Write(layer.Opacity);
                output.Write(layer.Properties.Count);
                foreach (KeyValuePair<string, string> property in layer.Properties)
                {
                    output.Write(property.Key);
                    output.Write(property.Value);
                }
                // No count precedes the cell ids: the reader reads Width times Height of them, so
                // Data must hold exactly that many.
                foreach (int id in layer.Data)
                    output.Write(id);
            }
        }

        public override string GetRuntimeReader(TargetPlatform targetPlatform)
        {
            return "TiledLib.MapReader, Game";
        }
    }
}
