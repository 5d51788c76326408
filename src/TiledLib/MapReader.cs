/*
 * Rebuilds a Map from the stream MapWriter produces, reading the fields in the same order. It
 * builds one Tile array indexed by global tile id across all tilesets, loading each tileset
 * texture through the asset's ContentManager. It then reads the tile layers, whose cell ids index
 * that array.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace TiledLib
{
    /// <summary>
    /// Reads a map as the content build writes it: the map's size, its tilesets (image, tile
    /// size, columns and each tile's TileCollision) and its tile layers. Tileset images are loaded
    /// through the same ContentManager, relative to the map's folder.
    /// </summary>
    public class MapReader : ContentTypeReader<Map>
    {
        protected override Map Read(ContentReader input, Map existingInstance)
        {
            int width = input.ReadInt32();
            int height = input.ReadInt32();
            int tileWidth = input.ReadInt32();
            int tileHeight = input.ReadInt32();

            // Slot 0 stays null so that a cell id of 0 yields no tile.
            List<Tile> tiles = new List<Tile> { null };
            int tilesets = input.ReadInt32();
            for (int i = 0; i < tilesets; i++)
            {
                int firstGid = input.ReadInt32();
                // The stored image path is relative to the map's folder, so it is joined with the
                // folder of this asset's name before loading.
                string image = Path.Combine(Path.GetDirectoryName(input.AssetName), input.ReadString());
                Texture2D texture = input.ContentManager.Load<Texture2D>(image);
                int setTileWidth = input.ReadInt32();
                int setTileHeight = input.ReadInt32();
                int tileCount = input.ReadInt32();
                int columns = input.ReadInt32();

                // Indexed by local tile id; tiles with no written entry keep the default
                // TileCollision value.
                TileCollision[] collisions = new TileCollision[tileCount];
                int propertied = input.ReadInt32();
                for (int j = 0; j < propertied; j++)
                    collisions[input.ReadInt32()] = (TileCollision)Enum.Parse(typeof(TileCollision), input.ReadString());

                // Pads the list with nulls up to the tileset's last global id plus one; any ids
                // between tilesets stay null.
                while (tiles.Count < firstGid + tileCount)
                    tiles.Add(null);
                for (int j = 0; j < tileCount; j++)
                {
                    // Tiles run left to right, then row by row: with 8 columns and 16x16 tiles,
                    // local tile 10 sits at (32, 16).
                    Rectangle source = new Rectangle(j % columns * setTileWidth, j / columns * setTileHeight, setTileWidth, setTileHeight);
                    tiles[firstGid + j] = new Tile(texture, source, collisions[j]);
                }
            }

            List<Layer> layers = new List<Layer>();
            int layerCount = input.ReadInt32();
            for (int i = 0; i < layerCount; i++)
            {
                string name = input.ReadString();
                int layerWidth = input.ReadInt32();
                int layerHeight = input.ReadInt32();
                bool visible = input.ReadBoolean();
                float opacity = input.ReadSingle();

                PropertyCollection properties = new PropertyCollection();
                int propertyCount = input.ReadInt32();
                for (int j = 0; j < propertyCount; j++)
                    properties.Add(input.ReadString(), input.ReadString());

                // The cell count is not written, so it is derived from the layer's size: a 20x15
                // layer reads 300 ids.
                int[] data = new int[layerWidth * layerHeight];
                for (int j = 0; j < data.Length; j++)
                    data[j] = input.ReadInt32();

                layers.Add(new TileLayer(name, layerWidth, layerHeight, visible, opacity, properties, data));
            }

            return new Map(width, height, tileWidth, tileHeight, layers, tiles.ToArray());
        }
    }
}
