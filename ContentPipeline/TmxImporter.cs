/*
 * Parses a Tiled .tmx file into MapContent, which the pass-through processor hands unchanged to
 * MapWriter. Import reads the map's size, then each tileset element, then each layer element. When
 * a tileset element has a source attribute, Import follows it to an external .tsx file. Object
 * layers and other elements are not read. The Int and Properties helpers read attributes and
 * custom properties for maps, tilesets, tiles and layers alike.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework.Content.Pipeline;

namespace ContentPipeline
{
    public class TilesetContent
    {
        public int FirstGid;
        public string Image;
        public int TileWidth;
        public int TileHeight;
        public int TileCount;
        public int Columns;
        /// <summary>
        /// Keyed by tile id local to the tileset; only tiles carrying a TileCollision property get
        /// an entry.
        /// </summary>
        public Dictionary<int, string> Collisions = new Dictionary<int, string>();
    }

    public class LayerContent
    {
        public string Name;
        public int Width;
        public int Height;
        public bool Visible;
        public float Opacity;
        public Dictionary<string, string> Properties;
        public int[] Data;
    }

    public class MapContent
    {
        public int Width;
        public int Height;
        public int TileWidth;
        public int TileHeight;
        public List<TilesetContent> Tilesets = new List<TilesetContent>();
        public List<LayerContent> Layers = new List<LayerContent>();
    }

    /// <summary>
    /// Reads an orthogonal Tiled map with CSV layer data and inline or external (.tsx) tilesets.
    /// A tile's TileCollision property gives its collision; tileset images are named relative to
    /// the map's folder, without extension.
    /// </summary>
    [ContentImporter(".tmx", DisplayName = "Tiled Map Importer", DefaultProcessor = "PassThroughProcessor")]
    public class TmxImporter : ContentImporter<MapContent>
    {
        public override MapContent Import(string filename, ContentImporterContext context)
        {
            // Resolved to a full path so the file references combined with it below become
            // absolute paths.
            string mapDirectory = Path.GetDirectoryName(Path.GetFullPath(filename));
            XElement map = XDocument.Load(filename).Root;
            MapContent content = new MapContent
            {
                Width = Int(map, "width"),
                Height = Int(map, "height"),
                TileWidth = Int(map, "tilewidth"),
                TileHeight = Int(map, "tileheight")
            };

            foreach (XElement reference in map.Elements("tileset"))
            {
                // For an inline tileset the map's element holds everything. An external one is
                // replaced by the .tsx root, whose image path is relative to the .tsx file's
                // folder.
                XElement tileset = reference;
                string tilesetDirectory = mapDirectory;
                if (reference.Attribute("source") != null)
                {
                    string source = Path.Combine(mapDirectory, (string)reference.Attribute("source"));
                    // Registers the .tsx so the content build treats the map as out of date when
                    // that file changes.
                    context.AddDependency(source);
                    tileset = XDocument.Load(source).Root;
                    tilesetDirectory = Path.GetDirectoryName(source);
                }

                string image = Path.Combine(tilesetDirectory, (string)tileset.Element("image").Attribute("source"));
                // FirstGid is read from the map's tileset element even when the rest comes from a
                // .tsx. Image becomes a path relative to the map's folder, without extension and
                // with forward slashes, and the reader joins it to the asset's folder. For
                // example, a map in Maps using a .tsx in Maps/Tilesets that names ../Art/tiles.png
                // gives Art/tiles.
                TilesetContent set = new TilesetContent
                {
                    FirstGid = Int(reference, "firstgid"),
                    Image = Path.ChangeExtension(Path.GetRelativePath(mapDirectory, image), null).Replace('\\', '/'),
                    TileWidth = Int(tileset, "tilewidth"),
                    TileHeight = Int(tileset, "tileheight"),
                    TileCount = Int(tileset, "tilecount"),
                    Columns = Int(tileset, "columns")
                };
                foreach (XElement tile in tileset.Elements("tile"))
                {
                    string collision;
                    // Only the property's text is kept; the reader later parses it as a
                    // TileCollision name.
                    if (Properties(tile).TryGetValue("TileCollision", out collision))
                        set.Collisions.Add(Int(tile, "id"), collision);
                }
                content.Tilesets.Add(set);
            }

            // Only layer elements are read, in document order.
            foreach (XElement layer in map.Elements("layer"))
            {
                // A missing visible attribute counts as visible and a missing opacity as 1. Data
                // expects CSV text, and each id is trimmed because the text may break lines
                // between rows, so "1,2,\n3,0" gives 1, 2, 3, 0.
                content.Layers.Add(new LayerContent
                {
                    Name = (string)layer.Attribute("name"),
                    Width = Int(layer, "width"),
                    Height = Int(layer, "height"),
                    Visible = (string)layer.Attribute("visible") != "0",
                    Opacity = (float?)layer.Attribute("opacity") ?? 1f,
                    Properties = Properties(layer),
                    Data = ((string)layer.Element("data")).Split(',').Select(id => int.Parse(id.Trim())).ToArray()
                });
            }
            return content;
        }

        static int Int(XElement element, string attribute)
        {
            // The explicit XAttribute conversion throws on a missing attribute rather than giving
            // 0.
            return (int)element.Attribute(attribute);
        }

        static Dictionary<string, string> Properties(XElement element)
        {
            // Always returns a dictionary, empty when the element has no properties child, so
            // callers can take its Count. A repeated property name keeps its last value.
            Dictionary<string, string> properties = new Dictionary<string, string>();
            XElement list = element.Element("properties");
            if (list != null)
                foreach (XElement property in list.Elements("property"))
                    properties[(string)property.Attribute("name")] = (string)property.Attribute("value");
            return properties;
        }
    }
}
