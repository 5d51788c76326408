/*
 * A moving platform entity of type MoveableTile with two behaviours, chosen by HoverSize. The
 * Small style patrols sideways and pauses, then turns, at Brakes or Impassable tiles; it also
 * turns when it overlaps another moving tile. The falling styles move along Y while active and
 * delete themselves once they have dropped more than 100 units. While PlayerIsOn is set, both
 * styles move the player by the same step so it rides along. HoverSize must be set before
 * LoadContent, which picks the texture and the starting active state from it.
 */
#region

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TiledLib;
using MiraBex;

#endregion

namespace ProjectX
{
    internal class Hover : BaseEntity, ICollidable
    {
        /// <summary>
        /// Seconds the platform pauses at a blocker before it reverses.
        /// </summary>
        private const float MaxWaitTime = 1f;
        /// <summary>
        /// Units per second. 4*30 = 120, so a 1/60 s frame moves 2 units.
        /// </summary>
        private float moveSpeed = 4*30;
        /// <summary>
        /// This frame's displacement, not a speed per second. Read through Velocity to carry the
        /// player.
        /// </summary>
        private Vector2 velocity;

        private bool active;
        private TileCollision collision;
        private HoverStyle hoverSize;

        private Rectangle localBounds;
        float waitTime;

        /// <summary>
        /// The spawn point. The falling styles measure their drop from it.
        /// </summary>
        private Vector2 orginalPosition;

        public Vector2 Velocity
        {
            get { return velocity; }
        }

        #region Properties

        public bool Active
        {
            get { return active; }
            set { active = value; }
        }

        /// <summary>
        /// Set from outside. While true, each update shifts the player by this frame's velocity.
        /// </summary>
        public bool PlayerIsOn { get; set; }

        public TileCollision Collision
        {
            get { return collision; }
            set { collision = value; }
        }

        public HoverStyle HoverSize
        {
            get { return hoverSize; }
            set { hoverSize = value; }
        }

        public float MoveSpeed
        {
            get { return moveSpeed; }
            set { moveSpeed = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Starts facing Right, which is the direction a Small hover first moves.
        /// </summary>
        public Hover(Vector2 position, TileCollision collision)
        {
            Type = EntityType.MoveableTile;
            Position = position;
            this.collision = collision;
            Direction = FaceDirection.Right;
            orginalPosition = position;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Small starts active. Stone and snow start inactive and stay put until Active is set from
        /// outside.
        /// </summary>
        public override void LoadContent()
        {
            if (hoverSize == HoverStyle.Small)
            {
                AnimationManager.AddAnimation("animation", MemoryContent.Textures["Textures\\MISC\\A_1"], 0.1f, true);
                active = true;
            }
                  else if (hoverSize == HoverStyle.FallingGras)
                  {
                      AnimationManager.AddAnimation("animation", MemoryContent.Textures["Textures\\MISC\\A_9"], 0.1f, true);
                  }
            else if (hoverSize == HoverStyle.FallingStone)
            {
                AnimationManager.AddAnimation("animation", MemoryContent.Textures["Textures\\MISC\\A_10"], 0.1f, true);

                active = false;
            }
            else if (hoverSize == HoverStyle.FallingSnow)
            {
                AnimationManager.AddAnimation("animation", MemoryContent.Textures["Textures\\MISC\\A_11"], 0.1f, true);

                active = false;
            }

            // localBounds is a square at offset 0,0 whose side is the animation width.
            localBounds = new Rectangle(0, 0, AnimationManager.AnimationWidth("animation"), AnimationManager.AnimationWidth("animation"));
            AnimationManager.PlayAnimation("animation");
        }

        /// <summary>
        /// Movement runs before base.Update.
        /// </summary>
        public override void Update(GameTime gameTime, Gamepad gamepad)
        {
            switch (hoverSize)
            {
                case HoverStyle.Small:
                    updateHover(gameTime);
                    break;
                case HoverStyle.FallingGras:
                case HoverStyle.FallingStone:
                case HoverStyle.FallingSnow:
                    updateFalling(gameTime);
                    break;
            }
            base.Update(gameTime, gamepad);
        }

        /// <summary>
        /// The step is Direction*MoveSpeed*dt along Y, so Direction's sign sets the fall direction.
        /// For example, 120 units/s at dt 1/60 gives 2 units. Delete runs once Y is more than 100
        /// past the spawn point, and the manager removes the platform at the end of that Update
        /// pass.
        /// </summary>
        private void updateFalling(GameTime gameTime)
        {
            if (active)
            {
                float deltaSeconds = (float) gameTime.ElapsedGameTime.TotalSeconds;
                velocity = new Vector2(0, (int) Direction*MoveSpeed*deltaSeconds);
                Position = Position + velocity;

                if (PlayerIsOn)
                {
                    EntityManager.Player.Position += Velocity;
                }

                if (Position.Y - orginalPosition.Y > 100)
                {
                    Delete();
                }
            }
        }

        private void updateHover(GameTime gameTime)
        {
            if (active)
            {
                // Calculate tile position based on the side we are walking towards.
                float deltaSeconds = (float) gameTime.ElapsedGameTime.TotalSeconds;
                // posX is the leading edge, half the width ahead in Direction. tileX steps back
                // one tile, so tileX + Direction below is the tile holding that edge. For example,
                // with tile width 32, X 100, width 32 and Direction +1: posX is 116, floor(116/32)
                // is 3, tileX is 2, and tile 3 is checked.
                float posX = Position.X + localBounds.Width/2*(int) Direction;
                int tileX = (int) Math.Floor(posX/EntityManager.Level.Map.TileWidth) - (int) Direction;
                int tileY =
                    (int) Math.Floor(Position.Y/EntityManager.Level.Map.TileHeight);

                // While waiting, velocity stays zero from the blocking step, so a riding player is
                // not moved. Direction flips when the timer reaches 0, and the next frame moves
                // the other way.
                if (waitTime > 0)
                {
                    // Wait for some amount of time.
                    waitTime = Math.Max(0.0f, waitTime - (float) gameTime.ElapsedGameTime.TotalSeconds);
                    if (waitTime <= 0.0f)
                    {
                        // Then turn around.
                        Direction = (FaceDirection) (-(int) Direction);
                    }
                }
                else
                {
                    // A Brakes or Impassable tile ahead stops the platform and starts a 1 second
                    // wait.
                    if (Level.Map.GetCollision(tileX + (int) Direction, tileY) == TileCollision.Brakes ||
                        Level.Map.GetCollision(tileX + (int) Direction, tileY) == TileCollision.Impassable)
                    {
                        velocity = new Vector2(0, 0);
                        // Initiate waiting.
                        waitTime = MaxWaitTime;
                    }
                    else
                    {
                        velocity = new Vector2((int) Direction*MoveSpeed*deltaSeconds, 0.0f);
                        Position = Position + velocity;
                    }
                }

                if (PlayerIsOn)
                {
                    EntityManager.Player.Position += Velocity;
                }

                // Each visible moveable tile is tested. The platform skips its own entry by
                // comparing rectangles, not references.
                if (EntityManager.CountEntityByType(EntityType.MoveableTile) > 0)
                {
                    foreach (BaseEntity entity in EntityManager.GetEntityByType(EntityType.MoveableTile))
                    {
                        ICollidable collidable = entity as ICollidable;
                        if (collidable != null && BoundingRectangle != collidable.BoundingRectangle)
                        {
                            if (BoundingRectangle.Intersects(collidable.BoundingRectangle))
                            {
                                // On overlap it reverses at once, without waiting. Velocity is
                                // recomputed in the new direction, but Position is not moved back
                                // this frame.
                                Direction = (FaceDirection) (-(int) Direction);
                                velocity = new Vector2((int) Direction*MoveSpeed*deltaSeconds, 0.0f);
                            }
                        }
                    }
                }
            }
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Drawn at the manager's LayerDepth, never flipped.
            AnimationManager.Draw(gameTime, spriteBatch, Position, SpriteEffects.None, Color.White, EntityManager.LayerDepth);
            base.Draw(gameTime, spriteBatch);
        }

        /// <summary>
        /// Empty: the platform itself ignores collisions and hits. Only other entities react to its
        /// rectangle.
        /// </summary>
        public void Collided(ICollidable target)
        {
        }

        public void Hit(ICollidable target, int damage)
        {
        }

        #region Bounding

        public EntityShape Shape
        {
            get { return EntityShape.Square; }
        }

        /// <summary>
        /// Position minus the animation origin, rounded, plus the local offset. Since localBounds
        /// starts at 0,0, this is the sprite square at its top-left.
        /// </summary>
        public Rectangle BoundingRectangle
        {
            get
            {
                int left = (int)Math.Round(Position.X - AnimationManager.Origin.X) + localBounds.X;
                int top = (int)Math.Round(Position.Y - AnimationManager.Origin.Y) + localBounds.Y;

                return new Rectangle(left, top, localBounds.Width, localBounds.Height);
            }
        }

        /// <summary>
        /// Shape is always Square, so CheckCollision never reads this default circle.
        /// </summary>
        public Circle BoundingCircle
        {
            get { return default(Circle); }
        }

        #endregion

        #endregion
    }
}
