/*
 * A short-lived blast. LoadContent starts its animation and plays the explosion sound, and Update
 * deletes the entity once the animation manager reports the end of its frames. It collides as a
 * circle that shrinks as the animation advances. Mine.Hit creates one at the mine's position.
 */
using System;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using MiraBex;

namespace ProjectX
{
    class Explosion : BaseEntity, ICollidable
    {
        SoundEffect sound;
        public Explosion()
            : base()
        {
            Type = EntityType.Explosion;
        }

        /// <summary>
        /// Sets IsAlive, which Draw requires before it draws the animation.
        /// </summary>
        public Explosion(Vector2 position)
            : this()
        {
            Position = position;
            IsAlive = true;
        }

        public override void LoadContent()
        {
            AnimationManager.AddAnimation("animation", MemoryContent.Textures["Textures\\MISC\\A_2"], .1f, true);
            sound = MemoryContent.SoundEffects["SFX\\Explosion"];
            sound.Play();
            AnimationManager.PlayAnimation("animation");
        }

        public override void Update(GameTime gameTime, Gamepad gamepad)
        {
            if (AnimationManager.EndOfFrame())
            {
                IsAlive = false;
                base.Delete();
            }
            base.Update(gameTime, gamepad);
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (IsAlive)
                AnimationManager.Draw(gameTime, spriteBatch, Position, SpriteEffects.None);

            base.Draw(gameTime, spriteBatch);
        }

        public void Collided(ICollidable target)
        {
        }

        /// <summary>
        /// Toggled by Player.Collided. A contact that finds it false deals one damage and sets it,
        /// and the next contact clears it, so a lingering overlap damages on every other call.
        /// </summary>
        public bool AlreadyHit { get; set; }

        public void Hit(ICollidable target, int damage)
        {
            Health -= damage;
            if (Health <= 0)
            {
                IsAlive = false;
                OnKilled();
            }
        }

        public EntityShape Shape
        {
            get { return EntityShape.Round; }
        }

        public Rectangle BoundingRectangle
        {
            get
            {
                return Rectangle.Empty;
            }
        }

        public Circle BoundingCircle
        {
            get
            {
                // Frames 0 to 5 use radius 50; frame 6 onward uses radius 30.
                if (AnimationManager.FrameIndex < 6)
                    return new Circle(Position, 50);
                else
                    return new Circle(Position, 30);
            }
        }
    }
}
