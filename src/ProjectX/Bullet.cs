/*
 * A projectile that an owner spawns facing left or right. Each Update it checks the map tile at
 * its leading edge and deletes itself on an impassable tile or once its lifetime runs out;
 * otherwise it moves a fixed distance along X. LoadContent must run before Update, Draw or
 * BoundingRectangle, because each of them reads the textures LoadContent assigns. Owner lets a
 * collider skip its own shots, as Player.Collided does.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Input;
using MiraBex;

namespace ProjectX
{
    class Bullet : BaseEntity, ICollidable
    {
        private Texture2D bulletTexture;
        private Texture2D sparkTexture;
        /// <summary>
        /// Set only by the three-argument constructor and cleared by the first Draw, so the muzzle
        /// spark shows for a single frame.
        /// </summary>
        private bool Spark;

        private BaseEntity owner;
        public BaseEntity Owner
        {
            get { return owner; }
        }

        /// <summary>
        /// Pixels moved per Update call; it is not scaled by elapsed time.
        /// </summary>
        private int speed;

        public Vector2 Origin
        {
            get { return new Vector2(bulletTexture.Height / 2f, bulletTexture.Height); }
        }

        private int lifetime;
        public int LifeTime
        {
            get { return lifetime; }
            set { lifetime = value; }
        }

        private int lifeCounter;
        public int LifeCounter
        {
            get { return lifeCounter; }
            set { lifeCounter = value; }
        }

        public Bullet()
            : base()
        {
            Type = EntityType.Bullet;
            speed = 30;
            // LifeCounter adds elapsed milliseconds, so 60 * 5 means 300 ms.
            LifeTime = 60 * 5;
            LifeCounter = 0;
        }

        public Bullet(FaceDirection direction, BaseEntity entity, BulletType bullettype)
            : this()
        {
            Direction = direction;
            owner = entity;

            // Sniper shots move 40 pixels per update for 400 ms instead of 30 pixels for 300 ms.
            if (bullettype == BulletType.Sniper)
            {
                speed = 40;
                LifeTime = 400;
            }

            // Both directions start at the owner's X, 30 pixels above the owner's position.
            if (Direction == FaceDirection.Right)
            {
                Position = new Vector2(entity.Position.X, entity.Position.Y - 30);
            }
            if (Direction == FaceDirection.Left)
            {
                Position = new Vector2(entity.Position.X, entity.Position.Y - 30);
            }
            Spark = true;
        }

        public override void LoadContent()
        {
            bulletTexture = MemoryContent.Textures["Textures\\MISC\\A_3"];
            sparkTexture = MemoryContent.Textures["Textures\\MISC\\A_4"];
        }

        public override void UnloadContent()
        {
            base.UnloadContent();
        }

        public override void Update(GameTime gameTime, Gamepad gamepad)
        {
            // The probe point is half the bounding width away from Position, offset by the integer
            // value of Direction. tileX subtracts that value and the collision test adds it back.
            // With 32-pixel tiles and posX 100, floor gives 3, so the tile tested is column 3, the
            // one holding the probe point.
            float posX = Position.X + ((BoundingRectangle.Width / 2) * (int)Direction);
            int tileX = (int)Math.Floor(posX / EntityManager.Level.Map.TileWidth) - (int)Direction;

            int tileY = (int)Math.Floor(Position.Y / EntityManager.Level.Map.TileHeight);

            if (EntityManager.Level.Map.GetCollision(tileX + (int)Direction, tileY) == TiledLib.TileCollision.Impassable)
            {
                Delete();
            }

            // Skipped when DeleteMe is set, so a bullet stopped by a wall does not age or move
            // this frame.
            if (!DeleteMe)
            {

                // At about 16 ms per frame, a normal bullet passes 300 ms on its 19th update and
                // still moves that update, covering about 570 pixels in all.
                LifeCounter += gameTime.ElapsedGameTime.Milliseconds;
                if (LifeCounter > LifeTime)
                    Delete();

                if (Direction == FaceDirection.Right)
                {
                    Position = new Vector2(Position.X + speed, Position.Y);
                }


                if (Direction == FaceDirection.Left)
                {
                    Position = new Vector2(Position.X - speed, Position.Y);
                }
            }
            base.Update(gameTime, gamepad);
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (sparkTexture.IsDisposed)
                return;

            spriteBatch.Draw(bulletTexture, BoundingRectangle, Color.White);

            if (Spark)
            {
                Vector2 sparkPosition = Position;
                // The spark sits 13 pixels above the bullet. Facing left it shifts 35 pixels left
                // and is mirrored; facing right it shifts 5 pixels left.
                sparkPosition.Y -= 13;
                if (Direction == FaceDirection.Left)
                {
                    sparkPosition.X -= 35;
                    spriteBatch.Draw(sparkTexture, sparkPosition, null, Color.White, 0, new Vector2(0, 0), 1.0f, SpriteEffects.FlipHorizontally, 0);
                }
                else
                {
                   sparkPosition.X -= 5;
                   spriteBatch.Draw(sparkTexture, sparkPosition, Color.White); 
                }
                Spark = false;
            }
        }

        #region ICollidable Members

        public void Collided(ICollidable target)
        {
        }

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
            get { return EntityShape.Square; }
        }

        public Rectangle BoundingRectangle
        {
            // A square whose side is the texture height, with its top-left at Position; Draw
            // stretches the bullet texture into it.
            get { return new Rectangle((int)this.Position.X, (int)this.Position.Y, bulletTexture.Height, bulletTexture.Height); }
        }

        public Circle BoundingCircle
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        #endregion
    }
}
