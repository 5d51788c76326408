/*
 * A stationary hazard that draws its animation at a fixed position and reports a square bounding
 * box. Any Hit deletes it and adds an Explosion at the same spot, so the damage comes from the
 * blast rather than from the mine. Player.Collided calls Hit with 99 on contact.
 */
using System;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using ProjectX;
using MiraBex;

namespace ProjectX
{
    class Mine : BaseEntity, ICollidable
    {
        public Mine(Vector2 position)
            : base()
        {
            Type = EntityType.Mine;
            Position = position;
        }

        public override void LoadContent()
        {
            AnimationManager.AddAnimation("animation", MemoryContent.Textures["Textures\\MISC\\A_8"], .1f, true);
            // Both sides use the animation width, so the box is square; LoadContent must run
            // before BoundingRectangle is read.
            localBounds = new Rectangle(0, 0, AnimationManager.AnimationWidth("animation"), AnimationManager.AnimationWidth("animation"));
            AnimationManager.PlayAnimation("animation");
            base.LoadContent();
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            AnimationManager.Draw(gameTime, spriteBatch, Position, SpriteEffects.None, Color.White, EntityManager.LayerDepth);
            base.Draw(gameTime, spriteBatch);
        }
        public void Collided(ICollidable target)
        {

        }

        public void Hit(ICollidable target, int damage)
        {
            // The damage value is ignored; any hit replaces the mine with its explosion.
            Delete();
            EntityManager.AddEntity(new Explosion(Position));
        }

        public EntityShape Shape
        {
            get { return EntityShape.Square; }
        }

        private Rectangle localBounds;
        public Rectangle BoundingRectangle
        {
            get
            {
                // The top-left is Position minus the animation origin, rounded, plus the local
                // offset, which is zero here.
                int left = (int)Math.Round(Position.X - AnimationManager.Origin.X) + localBounds.X;
                int top = (int)Math.Round(Position.Y - AnimationManager.Origin.Y) + localBounds.Y;
                return new Rectangle(left, top, localBounds.Width, localBounds.Height);
            }
        }

        public Circle BoundingCircle
        {
            get
            {
                throw new NotImplementedException();
            }
        }
    }
}
