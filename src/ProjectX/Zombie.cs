/*
 * A ground enemy that patrols slowly and turns at walls, hazards and drops. It speeds up toward
 * the player once the player is near and at almost the same height. Detection is held by a
 * millisecond countdown: each sighting refreshes it, and when it runs out the zombie may detect
 * again and falls back to patrol speed. A touch from the player, from a bullet it did not fire, or
 * from a grenade or an explosion deals 99 damage. On death it plays a sound and spawns particles
 * that are updated and drawn instead of the sprite, and it deletes itself once they are gone.
 */
#region

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using MiraBex;

#endregion

namespace ProjectX
{
    internal class Zombie : BaseEntity, ICollidable, IHostile
    {
        /// <summary>
        /// Seconds the zombie pauses at a blocker before turning.
        /// </summary>
        private const float MaxWaitTime = 0.3f;
        /// <summary>
        /// 4*16 = 64 units per second on patrol, against 200 while chasing.
        /// </summary>
        private const float EnemyMinMoveSpeed = 4*16;
        private const float EnemyMaxMoveSpeed = 200;
        /// <summary>
        /// Detection range in units from the player.
        /// </summary>
        private int distance = 300;
        /// <summary>
        /// Milliseconds detection stays held after the last sighting. Hitting a blocker also blocks
        /// detection for this long.
        /// </summary>
        private int detectDelay = 1500;
        private float waitTime;
        private int detectCount;
        /// <summary>
        /// Starts false, and detectCount starts at 0. So the first update that does not detect sets
        /// it true, and chasing can begin from the next update.
        /// </summary>
        private bool CanDetect;
        private bool playerDetected;
        private float MoveSpeed;
        private Texture2D particle;
        private ExplosionParticle explosionParticle;
        private SoundEffect dieSound;
        private Rectangle localBounds;

        #region Constructor

        /// <summary>
        /// Faces Left at patrol speed.
        /// </summary>
        public Zombie()
            : base()
        {
            IsAlive = true;
            Type = EntityType.Enemy;

            Direction = FaceDirection.Left;
            MoveSpeed = EnemyMinMoveSpeed;
        }

        public Zombie(Vector2 position)
            : this()
        {
            Position = position;
        }

        #endregion

        #region Overrides

        public override void LoadContent()
        {
            AnimationManager.AddAnimation("idle", MemoryContent.Textures["Textures\\AI\\D_1"], 0.15f, true);
            AnimationManager.AddAnimation("run", MemoryContent.Textures["Textures\\AI\\D_2"], 0.1f, true);

            // The blank texture and the die sound are loaded here so that OnKilled and the dead
            // Draw path can use them.
            particle = MemoryContent.Textures["blank"];
            dieSound = MemoryContent.SoundEffects["SFX\\Die"];

            int spriteWidth = AnimationManager.AnimationWidth("idle");
            int offsetX = (AnimationManager.AnimationWidth("idle") - spriteWidth)/2;

            int spriteHeight = AnimationManager.AnimationWidth("idle");
            int offsetY = AnimationManager.AnimationWidth("idle") - spriteHeight;

            localBounds = new Rectangle(offsetX, offsetY, spriteWidth, spriteHeight);

            AnimationManager.PlayAnimation("idle");
        }

        public override void Update(GameTime gameTime, Gamepad gamepad)
        {
            if (IsAlive)
            {
                // Target is filled from the manager's player on the first update that finds one.
                if (Target == null && EntityManager.Player != null)
                {
                    Target = EntityManager.Player;
                }
                // While the player is seen, the zombie faces them, runs at 200 units/s and resets
                // the countdown to 1500 ms.
                if (TargetDetected() && CanDetect)
                {
                    if (EntityManager.Player.Position.X < Position.X)
                    {
                        Direction = FaceDirection.Left;
                    }
                    else if (EntityManager.Player.Position.X > Position.X)
                    {
                        Direction = FaceDirection.Right;
                    }
                    if (!playerDetected)
                    {
                        playerDetected = true;
                    }
                    MoveSpeed = EnemyMaxMoveSpeed;
                    detectCount = detectDelay;
                }
                else
                {
                    if (detectCount > 0)
                    {
                        // The countdown drops by the frame's elapsed milliseconds. For example,
                        // with 16 ms frames, 1500 lasts about 94 frames; then speed returns to 64
                        // and detection is re-armed.
                        detectCount -= gameTime.ElapsedGameTime.Milliseconds;
                    }
                    if (detectCount <= 0)
                    {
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

            float deltaSeconds = (float) gameTime.ElapsedGameTime.TotalSeconds;

            // Calculate tile position based on the side we are walking towards.
            float posX = Position.X + localBounds.Width/2*(int) Direction;
            // Same leading-edge tile calculation as a patrolling Hover: tileX + Direction is the
            // tile under the front edge.
            int tileX = (int) Math.Floor(posX/EntityManager.Level.Map.TileWidth) - (int) Direction;
            int tileY = (int) Math.Floor(Position.Y/EntityManager.Level.Map.TileHeight);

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
            // The enemy stops at a wall one row above its feet, or at spikes, no tile or Brakes at
            // foot level ahead. The check for Passable keeps it from walking off ledges.
            if (EntityManager.Level.Map.GetCollision(tileX + (int) Direction, tileY - 1) == TiledLib.TileCollision.Impassable ||
                EntityManager.Level.Map.GetCollision(tileX + (int) Direction, tileY) == TiledLib.TileCollision.Spikes ||
                EntityManager.Level.Map.GetCollision(tileX + (int)Direction, tileY) == TiledLib.TileCollision.Passable ||
                EntityManager.Level.Map.GetCollision(tileX + (int)Direction, tileY) == TiledLib.TileCollision.Brakes)
            {
                // Initiate waiting.
                waitTime = MaxWaitTime;
                // Reaching a blocker cancels the chase, and it cannot restart until detectCount
                // runs out, even with the player in range.
                detectCount = detectDelay;
                playerDetected = false;
                CanDetect = false;
            }
            else
            {
                // Move in the current direction.
                Vector2 velocity = new Vector2((int)Direction * MoveSpeed * deltaSeconds, 0.0f);
                Position = Position + velocity;
            }
            }

            // Deletion waits until every explosion particle is gone, so the death effect is drawn
            // to the end.
            if (!IsAlive && explosionParticle.particles.Count <= 0)
            {
                Delete();
            }

            base.Update(gameTime, gamepad);
        }

        /// <summary>
        /// The sound and particles are created before base.OnKilled.
        /// </summary>
        public override void OnKilled()
        {
            dieSound.Play();
            explosionParticle = new ExplosionParticle(Position, 50, 200, 250);
            base.OnKilled();
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (IsAlive)
            {
                // The animation is picked at draw time: idle while waiting, run otherwise.
                if (waitTime > 0 && IsAlive )
                {
                    
                    AnimationManager.PlayAnimation("idle");
                }
                else if (IsAlive)
                {
                    
                    AnimationManager.PlayAnimation("run");
                }

            // Flipped when Direction is positive, so the unflipped texture is used when facing
            // Left.
            SpriteEffects flip = ((int) Direction > 0) ? SpriteEffects.FlipHorizontally : SpriteEffects.None;
                AnimationManager.Draw(gameTime, spriteBatch, Position, flip, Color.White, EntityManager.LayerDepth);
            }
            else
            {
                // When dead, each particle is drawn as a square of the blank texture, with the
                // particle's size and colour.
                foreach (ParticleNew p in explosionParticle.particles)
                {
                    spriteBatch.Draw(particle, new Rectangle((int) p.position.X, (int) p.position.Y, p.size, p.size),p.color);
                }
            }
        }

        public void Collided(ICollidable target)
        {
            BaseEntity entity = target as BaseEntity;
            // Returns when the target is not a BaseEntity or the zombie is already dead, so a
            // second contact in the same pass does not kill it again.
            if (target == null || entity == null || !IsAlive)
            {
                return;
            }
            switch (entity.Type)
            {
                case EntityType.Player: 
                    // Touching the player adds an Explosion at the zombie's position. It enters
                    // the manager's list and is tested in later collision passes.
                    EntityManager.AddEntity(new Explosion(Position));
                    Hit(null, 99);
                    break;
                case EntityType.Bullet:
                    // Bullets fired by this zombie pass through. Any other bullet kills it and is
                    // deleted.
                    if (((Bullet)target).Owner != this)
                    {
                        Hit(null, 99);
                        entity.Delete();
                    }
                    break;
                case EntityType.Granade:
                    Hit(null, 99);
                    ((Granade) target).KilledBy(new Vector2(Position.X, Position.Y));
                    break;
                case EntityType.Explosion:
                    Hit(null, 99);
                    break;
            }
        }

        /// <summary>
        /// The target argument is not read. Health drops by damage, and at 0 or below IsAlive is
        /// cleared before OnKilled runs, so Collided ignores any later hits.
        /// </summary>
        public void Hit(ICollidable target, int damage)
        {
            Health -= damage;
            if (Health <= 0)
            {
                IsAlive = false;
                OnKilled();
            }
        }

        #region Bounding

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
                int left = (int) Math.Round(Position.X - AnimationManager.Origin.X) + localBounds.X;
                int top = (int) Math.Round(Position.Y - AnimationManager.Origin.Y) + localBounds.Y;

                return new Rectangle(left, top, localBounds.Width, localBounds.Height);
            }
        }
        #endregion

        #region Target

        /// <summary>
        /// Detection needs a target, a straight-line distance under 300, a vertical gap under 5
        /// units, and a target not in Stealth. For example, a player 200 units away but 10 units
        /// higher is not seen.
        /// </summary>
        public bool TargetDetected()
        {
            // EntityManager.Player is read only once there is a target, so a level may update
            // before it has a player.
            float Dist = Target == null ? 0 : MathHelper.Distance(Position.Y,EntityManager.Player.Position.Y);

            return Target != null && DistanceFromTarget() < distance && Dist < 5 && !Target.Stealth;
        }

        /// <summary>
        /// Distance to the manager's player, cut to an int. It is 0 when there is no target.
        /// </summary>
        public int DistanceFromTarget()
        {
           int Dist = 0;
           if (Target != null)
           {
               Dist = (int)(Vector2.Distance(EntityManager.Player.Position, Position));
           }
         return Dist;
        }
        #endregion
         
        /// <summary>
        /// Set from EntityManager.Player in Update. TargetDetected reads Stealth from Target, but
        /// takes positions from EntityManager.Player.
        /// </summary>
        public BaseEntity Target
        {
            get;
            set;
        }

        #endregion
    }
}
