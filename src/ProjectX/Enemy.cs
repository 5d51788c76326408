/*
 * A soldier enemy that patrols left and right, pausing and turning at certain tiles, and shoots at
 * the player when near and level with it. EnemyType, set before LoadContent, picks the sprite set
 * and tunes range and timing. Each living Update runs either the shooting timer or the patrol.
 * After death, an explosion particle effect replaces the sprite, and the entity marks itself for
 * deletion once the particles are gone.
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
    class Enemy : BaseEntity, ICollidable, IHostile
    {
        /// <summary>
        /// Milliseconds left before the next shot; counts down by elapsed game time.
        /// </summary>
        private int shotCount;
        private const float MaxWaitTime = 0.5f;
        private const float MoveSpeed = 64.0f;
        private float waitTime;
        private BulletType bulletType;
        private bool playerDetected;

        /// <summary>
        /// Timings are in milliseconds, and distance is in the same units as Position; LoadContent
        /// overrides them per EnemyType.
        /// </summary>
        private int shotDelay = 1200;
        private int waitBeforeShoot = 450;
        private int distance = 280;

        private string spriteSet;

        private Texture2D particle;
        private ExplosionParticle explosionParticle;
        private SoundEffect gun;
        private SoundEffect dieSound;
        private Rectangle localBounds;

        private EnemyType enemyType;
        public EnemyType EnemyType { get { return enemyType; } set { enemyType = value; } }

        public Enemy()
        {
            Type = EntityType.Enemy;
            enemyType = EnemyType.Normal;
            Direction = FaceDirection.Left;
            bulletType = BulletType.Normal;
        }
        public Enemy(Vector2 position)
            : this()
        {
            Position = position;
        }

        public override void LoadContent()
        {

            // EnemyType must be set before this runs, because the switch reads it only here to
            // choose sprites and stats.
            switch (enemyType)
            {
                case EnemyType.Normal:
                    spriteSet = "A";
                    break;
                case EnemyType.Commando:
                    bulletType = BulletType.Sniper;
                    distance = 350;
                    spriteSet = "B";
                    break;
                case EnemyType.Swat:
                    waitBeforeShoot = 280;
                    shotDelay = 900;
                    distance = 300;
                    spriteSet = "C";
                    break;
            }

            particle = MemoryContent.Textures["blank"];

            AnimationManager.AddAnimation("idle", MemoryContent.Textures["Textures\\AI\\" + spriteSet + "_1"], 0.15f, true);
            AnimationManager.AddAnimation("run", MemoryContent.Textures["Textures\\AI\\" + spriteSet + "_2"], 0.10f, true);

            gun = MemoryContent.SoundEffects["SFX\\Gun"];
            dieSound = MemoryContent.SoundEffects["SFX\\Die"];

            // These steps produce a square box one frame wide with left and top both 0; for
            // 32-pixel frames that is (0, 0, 32, 32).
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
                // The target is taken from the manager's player once and kept afterwards.
                if (Target == null && EntityManager.Player != null)
                    Target = EntityManager.Player;

                if (TargetDetected())
                {
                    // On first sight the timer is reset to waitBeforeShoot, so the first shot
                    // comes after that delay (450 ms for Normal) and later shots every shotDelay
                    // (1200 ms).
                    if (!playerDetected)
                    {
                        playerDetected = true;
                        shotCount = waitBeforeShoot;
                    }

                    // An equal X leaves the facing unchanged.
                    if (EntityManager.Player.Position.X < this.Position.X)
                        Direction = FaceDirection.Left;
                    if (EntityManager.Player.Position.X > this.Position.X)
                        Direction = FaceDirection.Right;

                    if (shotCount <= 0)
                    {
                        gun.Play();
                        // The bullet is given the current facing, so the turn toward the player
                        // above has to happen first.
                        EntityManager.AddEntity(new Bullet(Direction, this, bulletType));
                        shotCount = shotDelay;
                    }
                    else
                        shotCount -= gameTime.ElapsedGameTime.Milliseconds;

                }
                else
                {
                    if (playerDetected)
                        playerDetected = false;

                    // Out of sight the timer keeps running down only while it is positive, so a
                    // reload started while the player was in view still completes.
                    if (shotCount > 0)
                        shotCount -= gameTime.ElapsedGameTime.Milliseconds;

                    float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
                    // The sign of Direction's integer value picks the side, so this is the front
                    // edge of the body.
                    var centerOfBody = this.Position.X + (this.localBounds.Width / 2 * (int)Direction);

                    // The checks below add Direction back, which gives floor(centerOfBody /
                    // TileWidth): with TileWidth 32 and centerOfBody 100, that is tile 3.
                    var tileX = (int)Math.Floor(centerOfBody / EntityManager.Level.Map.TileWidth) - (int)Direction;
                    var tileY = (int)Math.Floor(Position.Y / EntityManager.Level.Map.TileHeight);

                    // While paused, the wait runs down and the facing flips when it reaches 0, so
                    // the enemy turns only after the full 0.5 s pause.
                    if (waitTime > 0)
                    {
                        waitTime = Math.Max(0.0f, (waitTime - (float)gameTime.ElapsedGameTime.TotalSeconds));

                        if (waitTime <= 0.0f)
                            Direction = (FaceDirection)(-(int)Direction);
                    }
                    else
                    {
                        // An Impassable tile one row above the position's row, or a Spikes,
                        // Passable or Brakes tile in that row, starts a pause instead of a step.
                        if (EntityManager.Level.Map.GetCollision(tileX + (int)Direction, tileY - 1) == TiledLib.TileCollision.Impassable ||
                            EntityManager.Level.Map.GetCollision(tileX + (int)Direction, tileY) == TiledLib.TileCollision.Spikes ||
                            EntityManager.Level.Map.GetCollision(tileX + (int)Direction, tileY) == TiledLib.TileCollision.Passable ||
                            EntityManager.Level.Map.GetCollision(tileX + (int)Direction, tileY) == TiledLib.TileCollision.Brakes)
                            waitTime = MaxWaitTime;
                        else
                        {
                            // Speed is scaled by elapsed seconds, giving 64 units per second
                            // whatever the frame rate.
                            Vector2 velocity = new Vector2((int)Direction * MoveSpeed * elapsed, 0.0f);
                            Position = Position + velocity;
                        }
                    }
                }
            }
            else
            {
                // explosionParticle exists only after OnKilled, which Hit calls as it clears
                // IsAlive.
                explosionParticle.Update(gameTime);
            }

            // Deletion waits until the particle list is empty, so the explosion finishes drawing
            // first.
            if (!IsAlive && explosionParticle.particles.Count <= 0)
                Delete();
            base.Update(gameTime, gamepad);
        }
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
                // PlayAnimation ignores the animation already playing, so this only switches when
                // the enemy moves between pausing and walking.
                if (waitTime > 0.0f && IsAlive)
                    AnimationManager.PlayAnimation("idle");
                else if (IsAlive)
                    AnimationManager.PlayAnimation("run");

                // A positive Direction mirrors the sprite horizontally.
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

            // Targets that are not BaseEntity instances are ignored.
            if (target == null || entityTarget == null)
                return;

            switch (entityTarget.Type)
            {
                case EntityType.Bullet:
                    // The enemy's own bullets pass through it.
                    if (((Bullet)target).Owner == this)
                        break;

                    // 99 damage exceeds the starting health of 3, so one hit here kills.
                    Hit(null, 99);

                    entityTarget.Delete();

                    break;

                case EntityType.Granade:
                    // The grenade is also passed this enemy's position through KilledBy.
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
            // Health at 0 or below marks the enemy dead and runs OnKilled.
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
            // Only the rectangle carries real bounds; the circle is a default value.
            get { return default(Circle); }
        }
        public Rectangle BoundingRectangle
        {
            get
            {
                // The box is placed relative to the frame's bottom-centre origin: with 32-pixel
                // frames and Position (100, 200), origin (16, 32) puts a 32 by 32 box at (84,
                // 168). With nothing playing, the origin is zero.
                var x = (int)Math.Round(Position.X - AnimationManager.Origin.X) + localBounds.X;
                var y = (int)Math.Round(Position.Y - AnimationManager.Origin.Y) + localBounds.Y;

                return new Rectangle(x, y, localBounds.Width, localBounds.Height);
            }
        }

        public bool TargetDetected()
        {
            // Distance and height are measured to EntityManager.Player rather than Target. A
            // player 300 units away and 3 units off vertically is seen by a Commando (range 350)
            // but not by a Normal (280) or Swat (300) enemy, because the test is strictly less
            // than.
            var yDistance = Target == null ? 0 : MathHelper.Distance(this.Position.Y, EntityManager.Player.Position.Y);
            return Target != null && DistanceFromTarget() < distance
                && yDistance < 5 && !Target.Stealth;
        }
        public int DistanceFromTarget()
        {
            // Returns 0 without a target; otherwise it returns the distance truncated to a whole
            // number.
            int d = 0;
            if (Target != null)
                d = (int)Vector2.Distance(EntityManager.Player.Position, Position);
            return d;
        }
        public BaseEntity Target { get; set; }
    }
}
