/*
 * A robot enemy that moves back and forth slowly. When it spots the player level with it, it
 * speeds up, turns toward the player and shifts its Y toward the player's while the player's Y is
 * smaller. It destroys itself into an Explosion entity when within 50 units, when it loses the
 * player after a chase, or on any damaging collision. Turning at a wall resets detection and
 * blocks it until detectCount has run down again.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using MiraBex;

namespace ProjectX
{
    class Robot : BaseEntity, ICollidable, IHostile
    {

        private const float MaxWaitTime = 0.3f;
        private const float EnemyMinMoveSpeed = 84.0f;
        private const float EnemyMaxMoveSpeed = 300f;

        /// <summary>
        /// Milliseconds a chase lingers after the player leaves range; this is also the lockout
        /// after turning at a wall.
        /// </summary>
        private int detectDelay = 1700;
        private float waitTime;

        private int distance = 400;

        /// <summary>
        /// Starts at 0, so the first Update without the player in view already allows detection.
        /// </summary>
        private int detectCount;
        private bool CanDetect = false;

        private bool playerDetected;

        /// <summary>
        /// Switches between the minimum speed while patrolling and the maximum during a chase.
        /// </summary>
        private float MoveSpeed;

        private Texture2D particle;
        private ExplosionParticle explosionParticle;
        private SoundEffect dieSound;
        private Rectangle localBounds;

        public Robot()
        {
            IsAlive = true;
            Type = EntityType.Enemy;
            Direction = FaceDirection.Left;
            MoveSpeed = EnemyMinMoveSpeed;
        }
        public Robot(Vector2 position)
            : this()
        {
            Position = position;
        }

        public override void LoadContent()
        {
            AnimationManager.AddAnimation("idle", MemoryContent.Textures["Textures\\AI\\E_1"], 0.1f, true);
            particle = MemoryContent.Textures["blank"];

            dieSound = MemoryContent.SoundEffects["SFX\\Die"];

            int width = AnimationManager.AnimationWidth("idle");
            int left = (AnimationManager.AnimationWidth("idle") - width) / 2;
            int height = AnimationManager.AnimationWidth("idle");
            int top = AnimationManager.AnimationWidth("idle") - height;

            localBounds = new Microsoft.Xna.Framework.Rectangle(left, top, width, height);

            AnimationManager.PlayAnimation("idle");
        }
        public override void Update(GameTime gameTime, Gamepad gamepad)
        {
            if (IsAlive)
            {
                if (Target == null && EntityManager.Player != null)
                    Target = EntityManager.Player;

                // CanDetect keeps the robot from reacting during the lockout after a wall turn.
                if (TargetDetected() && CanDetect)
                {
                    // Getting within 50 units sets off the robot itself; OnKilled then spawns the
                    // explosion.
                    if (DistanceFromTarget() < 50)
                    {
                        Hit(null, 99);
                    }

                    if (EntityManager.Player.Position.X < this.Position.X)
                        Direction = FaceDirection.Left;
                    if (EntityManager.Player.Position.X > this.Position.X)
                        Direction = FaceDirection.Right;

                    if (!playerDetected)
                        playerDetected = true;

                    // Each Update with the player at a smaller Y lowers the robot's Y by one unit,
                    // regardless of frame time.
                    if (EntityManager.Player.Position.Y < Position.Y)
                    {
                        var y = Position.Y;
                        Position = new Vector2(Position.X, --y);
                    }

                    MoveSpeed = EnemyMaxMoveSpeed;
                    // The delay is refilled on every detected frame, so the countdown below only
                    // starts once the player is lost.
                    detectCount = detectDelay;

                }
                else
                {
                    if (detectCount > 0)
                        detectCount -= gameTime.ElapsedGameTime.Milliseconds;
                    // After 1700 ms without a sighting, a robot that had been chasing destroys
                    // itself; one that was only patrolling just re-enables detection at low speed.
                    if (detectCount <= 0)
                    {
                        if (playerDetected)
                            Hit(null, 99);
                        
                        CanDetect = true;
                        playerDetected = false;
                        MoveSpeed = EnemyMinMoveSpeed;
                    }
                }
            }
            else
            {
                explosionParticle.Update(gameTime);
            }

            // Walking runs after the chase logic, so it uses the facing and speed set above.
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            var centerOfBody = this.Position.X + (this.localBounds.Width / 2 * (int)Direction);

            // As in Enemy, tileX plus Direction equals floor(centerOfBody / TileWidth), the tile
            // under the front edge.
            var tileX = (int)Math.Floor(centerOfBody / EntityManager.Level.Map.TileWidth) - (int)Direction;
            var tileY = (int)Math.Floor(Position.Y / EntityManager.Level.Map.TileHeight);

            if (waitTime > 0)
            {
                waitTime = Math.Max(0.0f, (waitTime - (float)gameTime.ElapsedGameTime.TotalSeconds));

                if (waitTime <= 0.0f)
                {
                    Direction = (FaceDirection)(-(int)Direction);
                }
            }
            else
            {
                // Only an Impassable tile one row above, or Spikes in the position's row, stops
                // the robot; this is fewer cases than Enemy checks.
                if (EntityManager.Level.Map.GetCollision(tileX + (int)Direction, tileY - 1) == TiledLib.TileCollision.Impassable
                    || EntityManager.Level.Map.GetCollision(tileX + (int)Direction, tileY) == TiledLib.TileCollision.Spikes)
                {
                    // Turning resets detection. With detectCount at 1700 and CanDetect false, the
                    // robot ignores the player for about 1.7 s, and because playerDetected is
                    // cleared, the end of that countdown does not trigger self-destruction.
                    waitTime = MaxWaitTime;
                    detectCount = detectDelay;
                    playerDetected = false;
                    CanDetect = false;
                }
                else
                {
                    Vector2 velocity = new Vector2((int)Direction * MoveSpeed * elapsed, 0.0f);
                    Position = Position + velocity;
                }
            }
            base.Update(gameTime, gamepad);
        }
        public override void OnKilled()
        {
            // Death hands off to an Explosion entity and marks this robot for deletion at once.
            EntityManager.AddEntity(new Explosion(Position));
            Delete();
            base.OnKilled();
        }
        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (IsAlive)
            {
                SpriteEffects flip = (int)Direction > 0 ? SpriteEffects.FlipHorizontally : SpriteEffects.None;
                AnimationManager.Draw(gameTime, spriteBatch, Position, flip, Color.White, EntityManager.LayerDepth);
            }
            else
            {
                foreach (ParticleNew p in explosionParticle.particles)
                    spriteBatch.Draw(particle, new Rectangle((int)p.position.X, (int)p.position.Y, p.size, p.size), p.color);
            }
        }

        /// <summary>
        /// Collides with another object
        /// </summary>
        /// <param name="target">target to hit</param>
        public void Collided(ICollidable target)
        {
            var entityTarget = target as BaseEntity;

            // The IsAlive guard keeps a second collision from running Hit and OnKilled again.
            if (target == null || entityTarget == null || !IsAlive)
                return;

            switch (entityTarget.Type)
            {
                case EntityType.Player:
                    // Touching the player destroys the robot.
                    Hit(null, 99);
                    break;

                case EntityType.Bullet:
                    if (((Bullet)target).Owner == this)
                        break;

                    Hit(null, 99);

                    entityTarget.Delete();

                    break;

                case EntityType.Granade:
                    Hit(null, 99);
                    ((Granade)target).KilledBy(new Vector2(Position.X, Position.Y));
                    break;

                case EntityType.Explosion:
                    Hit(null, 99);
                    break;
            }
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
        public Circle BoundingCircle
        {
            get { return default(Circle); }
        }
        public Rectangle BoundingRectangle
        {
            get
            {

                // The box is offset from the frame's bottom-centre origin, as in Enemy.
                var x = (int)Math.Round(Position.X - AnimationManager.Origin.X) + localBounds.X;
                var y = (int)Math.Round(Position.Y - AnimationManager.Origin.Y) + localBounds.Y;

                return new Rectangle(x, y, localBounds.Width, localBounds.Height);
            }
        }

        public bool TargetDetected()
        {
            // Same rule as Enemy: within 400 units, less than 5 units apart vertically, and the
            // target not in stealth.
            var yDistance = Target == null ? 0 : MathHelper.Distance(this.Position.Y, EntityManager.Player.Position.Y);
            return Target != null && DistanceFromTarget() < distance
                && yDistance < 5 && !Target.Stealth;
        }
        public int DistanceFromTarget()
        {
            int d = 0;
            if (Target != null)
                d = (int)Vector2.Distance(EntityManager.Player.Position, Position);
            return d;
        }
        public BaseEntity Target { get; set; }
    }
}
