using System;
using Microsoft.Xna.Framework;

namespace ProjectX
{
    /// <summary>
    /// Keeps the focused entity in the middle of the view without showing past the map's edges.
    /// Position is the top left of the view in the world.
    /// </summary>
    class Camera
    {
        Vector2 worldSize;
        Vector2 viewportSize;
        BaseEntity focus;

        public Vector2 Position { get; private set; }

        /// <summary>
        /// The screen scale; Gameplay applies it after Matrix.
        /// </summary>
        public Matrix ScreenMatrix { get; set; }

        public Matrix Matrix
        {
            get { return Matrix.CreateTranslation(-Position.X, -Position.Y, 0); }
        }

        public Rectangle VisibleArea
        {
            get { return new Rectangle((int)Position.X, (int)Position.Y, (int)viewportSize.X, (int)viewportSize.Y); }
        }

        public Camera(Vector2 mapSizeInTiles, Vector2 tileSize, Vector2 viewportSize)
        {
            worldSize = mapSizeInTiles * tileSize;
            this.viewportSize = viewportSize;
        }

        public void FocusOn(BaseEntity entity)
        {
            focus = entity;
            Update(null);
        }

        public void Update(Gamepad gamepad)
        {
            if (focus == null)
                return;

            Vector2 position = focus.Position - viewportSize / 2;
            Position = new Vector2(MathHelper.Clamp(position.X, 0, Math.Max(0, worldSize.X - viewportSize.X)),
                                   MathHelper.Clamp(position.Y, 0, Math.Max(0, worldSize.Y - viewportSize.Y)));
        }
    }
}
