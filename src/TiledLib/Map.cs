using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TiledLib
{
    /// <summary>
    /// A Tiled map of Width x Height cells of TileWidth x TileHeight pixels. Tiles is indexed by the
    /// global tile id the layers hold; id 0 is no tile and gives null.
    /// </summary>
    public class Map
    {
        public int Width { get; private set; }
        public int Height { get; private set; }
        public int TileWidth { get; private set; }
        public int TileHeight { get; private set; }
        public List<Layer> Layers { get; private set; }
        public Tile[] Tiles { get; private set; }

        internal Map(int width, int height, int tileWidth, int tileHeight, List<Layer> layers, Tile[] tiles)
        {
            Width = width;
            Height = height;
            TileWidth = tileWidth;
            TileHeight = tileHeight;
            Layers = layers;
            Tiles = tiles;
        }

        /// <summary>
        /// Returns null when no layer has that name.
        /// </summary>
        public Layer GetLayer(string name)
        {
            return Layers.Find(layer => layer.Name == name);
        }

        /// <summary>
        /// The first collision other than Passable among the tiles in that cell. Left and right of
        /// the map is Impassable; above and below it is Passable, so things can fall out of it.
        /// </summary>
        public TileCollision GetCollision(int x, int y)
        {
            if (x < 0 || x >= Width)
                return TileCollision.Impassable;
            if (y < 0 || y >= Height)
                return TileCollision.Passable;

            foreach (Layer layer in Layers)
            {
                TileLayer tileLayer = layer as TileLayer;
                if (tileLayer == null)
                    continue;
                Tile tile = Tiles[tileLayer.Data[x + y * tileLayer.Width]];
                if (tile != null && tile.Collision != TileCollision.Passable)
                    return tile.Collision;
            }
            return TileCollision.Passable;
        }

        /// <summary>
        /// The cell's rectangle in pixels.
        /// </summary>
        public Rectangle GetBounds(int x, int y)
        {
            return new Rectangle(x * TileWidth, y * TileHeight, TileWidth, TileHeight);
        }

        /// <summary>
        /// Draws the tiles of the visible tile layers that lie in visibleArea, each layer at its
        /// LayerDepth and Opacity.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, Rectangle visibleArea)
        {
            int left = Math.Max(0, visibleArea.Left / TileWidth);
            int top = Math.Max(0, visibleArea.Top / TileHeight);
            int right = Math.Min(Width - 1, (visibleArea.Right - 1) / TileWidth);
            int bottom = Math.Min(Height - 1, (visibleArea.Bottom - 1) / TileHeight);

            foreach (Layer layer in Layers)
            {
                TileLayer tileLayer = layer as TileLayer;
                if (tileLayer == null || !tileLayer.Visible)
                    continue;

                for (int y = top; y <= bottom; y++)
                {
                    for (int x = left; x <= right; x++)
                    {
                        Tile tile = Tiles[tileLayer.Data[x + y * tileLayer.Width]];
                        if (tile != null)
                            spriteBatch.Draw(tile.Texture, GetBounds(x, y), tile.Source, Color.White * layer.Opacity,
                                             0, Vector2.Zero, SpriteEffects.None, layer.LayerDepth);
                    }
                }
            }
        }
    }
}
