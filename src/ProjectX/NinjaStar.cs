/*
 * A hostile projectile that waits at its spawn point until it detects the player. It then locks a
 * direction toward the player and slides 16 pixels per update. Detection needs a target, a
 * straight-line distance under 400, a vertical gap under 5 pixels and a target not in stealth. The
 * star deletes itself once it is 300 pixels from its spawn, or on contact with the player, whose
 * own Collided applies one damage.
 */
using System;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using MiraBex;

namespace ProjectX
{
    class NinjaStar : BaseEntity, ICollidable, IHostile
    {
        private bool shoot;
        private int distance = 400;
        /// <summary>
        /// The spawn position, kept to measure travel; at 16 pixels per update the star reaches 300
        /// pixels after 19 updates.
        /// </summary>
        private Vector2 orgVec;
        public NinjaStar(Vector2 position)
            : base()
        {
            Type = EntityType.NinjaStar;
            Position = position;
            orgVec = position;
        }

        public override void LoadContent()
        {
            AnimationManager.AddAnimation("animation", MemoryContent.Textures["Textures\\AI\\F_1"], .1f, true);
            AnimationManager.PlayAnimation("animation");
            base.LoadContent();
        }

        public override void Update(GameTime gameTime, Gamepad gamepad)
        {

            int dist = (int)Vector2.Distance(Position, orgVec);

            if (dist >= 300)
                Delete();

            // Target is taken from EntityManager.Player the first time one exists, but the
            // distance math reads EntityManager.Player directly.
            if (Target == null && EntityManager.Player != null)
                Target = EntityManager.Player;

            // shoot latches, so the direction is chosen only once; if the player has the same X,
            // Direction keeps its prior value.
            if (TargetDetected() && shoot == false)
            {
                shoot = true;

                if (EntityManager.Player.Position.X < this.Position.X)
                    Direction = FaceDirection.Left;
                else if (EntityManager.Player.Position.X > this.Position.X)
                    Direction = FaceDirection.Right;
            }

            if (shoot == true)
            {
                if (Direction == FaceDirection.Left)
                    Position = new Vector2(Position.X - 16, Position.Y);
                if (Direction == FaceDirection.Right)
                    Position = new Vector2(Position.X + 16, Position.Y);
            }

            base.Update(gameTime, gamepad);
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            AnimationManager.Draw(gameTime, spriteBatch, Position, SpriteEffects.None, Color.White, EntityManager.LayerDepth);
            base.Draw(gameTime, spriteBatch);
        }

        public void Collided(ICollidable target)
        {
            var entity = target as BaseEntity;
            // Only an entity whose Type is Player removes the star; every other collision is
            // ignored.
            if (target == null || entity == null) return;

            EntityType type = entity.Type;
            switch (type)
            {
                case EntityType.Player:
                    Delete();
                    break;
                default:
                    break;
            }

        }


        public void Hit(ICollidable target, int damage)
        {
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

                // The radius is a third of the tile width; 32-pixel tiles give about 10.7.
                return new Circle(Position, (EntityManager.Level.Map.TileWidth / 3f));
            }
        }


        public bool TargetDetected()
        {
            // Without a target the vertical gap counts as 0, but the next test still fails on the
            // null target.
            float yDistance = Target == null ? 0 : MathHelper.Distance(Position.Y, EntityManager.Player.Position.Y);
            if (Target != null && DistanceFromTarget() < distance && yDistance < 5 && !Target.Stealth)
                return true;
            return false;
        }

        public int DistanceFromTarget()
        {
            int distance = 0;
            if (Target != null)
                distance = (int)Vector2.Distance(EntityManager.Player.Position, this.Position);

            return distance;
        }


        public BaseEntity Target
        {
            get;
            set;
        }
    }
}
