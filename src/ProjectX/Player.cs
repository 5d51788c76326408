/*
 * The player character. HandleInput turns the custom Gamepad, the keyboard and the first XNA
 * gamepad into a movement value, a jump request and grenade or bullet spawns. Update then runs the
 * stealth, shot-cooldown and revive timers, integrates velocity in ApplyPhysics and resolves
 * overlaps with moving tiles and map tiles. movement and isJumping are cleared at the end of each
 * Update, so they hold only input given since the previous Update. Hits are ignored during the
 * revive window that each accepted hit starts; zero health calls Die, which switches drawing to a
 * particle burst. LoadContent must run first, because it loads the sounds and calls Reset.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using ProjectX;
using MiraBex;

namespace ProjectX
{
    class Player : BaseEntity, ICollidable, IControllable
    {
        // Constants for controlling horizontal movement
        private const float MoveAcceleration = 8000.0f;
        /// <summary>
        /// Velocities are in pixels per second; ApplyPhysics scales accelerations by elapsed
        /// seconds.
        /// </summary>
        private const float MaxMoveSpeed = 800.0f;
        /// <summary>
        /// Each physics step multiplies X velocity by the drag. At 60 updates per second, full
        /// input adds about 133 per step, so ground speed settles near 123 and air speed near 184,
        /// below the 800 clamp.
        /// </summary>
        private const float GroundDragFactor = 0.48f;
        private const float AirDragFactor = 0.58f;

        // Constants for controlling vertical movement
        private const float MaxJumpTime = 0.4f;
        private const float JumpLaunchVelocity = -5800.0f;
        private const float GravityAcceleration = 3400.0f;
        /// <summary>
        /// This caps gravity only. The jump curve is applied after that clamp, so an upward launch
        /// can exceed 550.
        /// </summary>
        private const float MaxFallSpeed = 550.0f;
        private const float JumpControlPower = 0.14f;

        private SoundEffect gun;
        private SoundEffect stealthsfx;

        /// <summary>
        /// Milliseconds spent in the current revive window; once they pass revivingMax, the blink
        /// stops and hits count again.
        /// </summary>
        private int revivingTimer;
        private int revivingMax = 1200;
        private bool isReviving;

        /// <summary>
        /// The revive blink alpha, stepped by AlphaIncress each update and bounced between 0 and
        /// 255.
        /// </summary>
        private float alpha;
        private float AlphaIncress = 75f;
        /// <summary>
        /// The bottom edge of the bounds after the last collision pass; HandleCollision uses it to
        /// tell a landing from above.
        /// </summary>
        private float previousBottom;



        /// <summary>
        /// Remaining stealth time in milliseconds, set to stealthMaxTime by MakeStealth.
        /// </summary>
        private int stealthcounter;
        private int stealthMaxTime = 7000;

        /// <summary>
        /// The minimum milliseconds between bullets; shotCount counts down from this value.
        /// </summary>
        int shotDelay = 350;


        public bool IsReviving
        {
            get
            {
                return isReviving;
            }
        }
        Vector2 velocity;

        public Vector2 Velocity
        {
            get { return velocity; }
            set { velocity = value; }
        }

        bool isOnGround;

        public bool IsOnGround
        {
            get { return isOnGround; }
        }

        // Current user movement input.
        float movement;

        // Jumping state
        bool isJumping;
        bool wasJumping;
        float jumpTime;

        Rectangle localBounds;


        public Player()
        {
            Type = EntityType.Player;
            Direction = FaceDirection.Right;
            Flip = SpriteEffects.FlipHorizontally;
            Stealth = false;
        }

        public Player(Vector2 position)
            : this()
        {
            Position = position;
        }

        public override void LoadContent()
        {
            AnimationManager.AddAnimation("idle", MemoryContent.Textures["Textures\\Player\\A_1"], .1f, true);
            AnimationManager.AddAnimation("jump", MemoryContent.Textures["Textures\\Player\\A_2"], .1f, true);
            AnimationManager.AddAnimation("run", MemoryContent.Textures["Textures\\Player\\A_3"], .1f, true);

            particle = MemoryContent.Textures["blank"];


            gun = MemoryContent.SoundEffects["SFX\\Gun"];
            dieSound = MemoryContent.SoundEffects["SFX\\Die"];  //Dieing Sound
            stealthsfx = MemoryContent.SoundEffects["SFX\\Stealth"];

            // The box is 40% of the idle frame width, centred, and as tall as the frame is wide,
            // starting at the top. A 96-pixel frame gives width 38, left 29, height 96 and top 0.
            int width = (int)(AnimationManager.AnimationWidth("idle") * 0.4);
            int left = (AnimationManager.AnimationWidth("idle") - width) / 2;
            int height = AnimationManager.AnimationWidth("idle");
            int top = AnimationManager.AnimationWidth("idle") - height;
            localBounds = new Rectangle(left, top, width, height);

            // Reset also starts the revive window, so the player blinks and ignores hits right
            // after loading.
            Reset(Position);
        }

        /// <summary>
        /// Grenades held; HandleInput throws one and decrements the count.
        /// </summary>
        private int aantalGranaten;

        public int AantalGranaten
        {
            get
            {
                return aantalGranaten;
            }
        }

        public void GaranaatToevoegen()
        {
            aantalGranaten++;
        }

        /// <summary>
        /// Update caps Health at 3, so anything added above that is undone on the next update.
        /// </summary>
        public void LevenToevoegen()
        {
            Health += 1;
        }


        bool hasKey;

        public bool HasKey
        {
            get { return hasKey; }
            set { hasKey = value; }
        }

        public void Reset(Vector2 position)
        {
            Health = 3;
            Position = position;
            Velocity = Vector2.Zero;
            IsAlive = true;
            isReviving = true;
            Direction = FaceDirection.Right;
            AnimationManager.PlayAnimation("idle");
        }

        int shotCount;
        ExplosionParticle explosionParticle;
        public override void Update(GameTime gameTime, Gamepad gamepad)
        {
            if (!IsAlive)
            {
                explosionParticle.Update(gameTime);
            }

            if (Health > 3)
                Health = 3;

            // The countdown runs only while stealthed; the update on which it reaches zero or
            // below ends stealth and plays the sound again.
            if (Stealth)
            {
                if (stealthcounter <= 0)
                {
                    Stealth = false;
                    stealthsfx.Play();
                }
                else
                    stealthcounter -= gameTime.ElapsedGameTime.Milliseconds;
            }

            if (shotCount > 0)
                shotCount -= gameTime.ElapsedGameTime.Milliseconds;

            if (isReviving)
            {
                revivingTimer += gameTime.ElapsedGameTime.Milliseconds;

                // From 0 the alpha goes 75, 150 and 225. Then 300 flips the step and is clamped to
                // 255, followed by 180, 105 and 30, and -45 flips the step back and is clamped to
                // 0. When the window ends, alpha and the step are reset before the add, so alpha
                // is left at 75.
                if (revivingTimer > revivingMax)
                {
                    alpha = 0;
                    AlphaIncress = 75;
                    revivingTimer = 0;
                    isReviving = false;
                }

                alpha += AlphaIncress;

                if (alpha > 255 || alpha < 0)
                    AlphaIncress *= -1;

                if (alpha > 255)
                    alpha = 255;
                if (alpha < 0)
                    alpha = 0;
            }

            // && binds tighter than ||, so this means dead with no particles left, or out of
            // screen; it runs again on every update where that holds.
            if (!IsAlive && explosionParticle.particles.Count <= 0 || EntityManager.Level.OutOfScreen())
            {
                EntityManager.Level.ShowInGameMenu(InGameMenuStyle.Gameover);
            }

            // ApplyPhysics uses this update's movement and isJumping before they are cleared
            // below.
            ApplyPhysics(gameTime);

            if (IsAlive && IsOnGround)
            {
                // Run plays when horizontal speed is above 0.02, otherwise idle; the jump
                // animation is started inside DoJump.
                if (Math.Abs(Velocity.X) - 0.02f > 0)
                {
                    AnimationManager.PlayAnimation("run");
                }
                else
                {
                    AnimationManager.PlayAnimation("idle");
                }
            }

            // Clear input.
            movement = 0.0f;
            isJumping = false;

            base.Update(gameTime, gamepad);
        }

        public void ApplyPhysics(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            Vector2 previousPosition = Position;
            // Base velocity is a combination of horizontal movement control and
            // acceleration downward due to gravity.
            velocity.X += movement * MoveAcceleration * elapsed;
            // At 60 updates per second gravity adds about 56.7 per step, clamped to ±550.
            velocity.Y = MathHelper.Clamp(velocity.Y + GravityAcceleration * elapsed, -MaxFallSpeed, MaxFallSpeed);

            velocity.Y = DoJump(velocity.Y, gameTime);

            // Apply pseudo-drag horizontally.
            if (IsOnGround)
            {
                velocity.X *= GroundDragFactor;
            }
            else
            {
                velocity.X *= AirDragFactor;
            }

            // Prevent the player from running faster than his top speed. 
            velocity.X = MathHelper.Clamp(velocity.X, -MaxMoveSpeed, MaxMoveSpeed);

            // Apply velocity.
            Position += velocity * elapsed;
            // Rounding to whole pixels loses any step under half a pixel. For example, an X
            // velocity of 20 at 1/60 s moves 0.33 pixels, rounds back, and the test below then
            // zeroes the velocity.
            Position = new Vector2((float)Math.Round(Position.X), (float)Math.Round(Position.Y));

            // If the player is now colliding with the level, separate them.
            HandleCollisions();

            //Forces Idle Animation
            if (Position.X == previousPosition.X)
                velocity.X = 0;

            // This also zeroes vertical speed once landed, when gravity's one-pixel push is undone
            // by collision.
            if (Position.Y == previousPosition.Y)
                velocity.Y = 0;
        }

        /// <summary>
        /// Calculates the Y velocity accounting for jumping and
        /// animates accordingly.
        /// </summary>
        /// <remarks>
        /// During the accent of a jump, the Y velocity is completely
        /// overridden by a power curve. During the decent, gravity takes
        /// over. The jump velocity is controlled by the jumpTime field
        /// which measures time into the accent of the current jump.
        /// </remarks>
        /// <param name="velocityY">
        /// The player's current velocity along the Y axis.
        /// </param>
        /// <returns>
        /// A new Y velocity if beginning or continuing a jump.
        /// Otherwise, the existing Y velocity.
        /// </returns>
        private float DoJump(float velocityY, GameTime gameTime)
        {
            // If the player wants to jump
            if (isJumping)
            {
                // Begin or continue a jump
                if ((!wasJumping && IsOnGround) || jumpTime > 0.0f)
                {
                    // jumpTime is set only while it is 0, so it holds the first frame's elapsed
                    // time. At 1/60 s, 0.0167/0.4 is 0.042; raised to 0.14 that gives about 0.64,
                    // so the launch velocity is -5800 * 0.36, about -2080.
                    if (jumpTime == 0.0f)
                        jumpTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

                    AnimationManager.PlayAnimation("jump");
                }

                // If we are in the ascent of the jump
                if (0.0f < jumpTime && jumpTime <= MaxJumpTime)
                {
                    // Fully override the vertical velocity with a power curve that gives players more control over the top of the jump
                    velocityY = JumpLaunchVelocity * (1.0f - (float)Math.Pow(jumpTime / MaxJumpTime, JumpControlPower));
                }

                else
                    jumpTime = 0;
            }
            else
            {
                // Reset the jump time counter
                jumpTime = 0.0f;
            }

            // Remembering the last state stops a held jump button from starting a new jump on
            // landing. Jump input is read only on the ground, so the state is kept in the air.
            if (IsOnGround)
                wasJumping = isJumping;


            return velocityY;
        }

        private void HandleCollisions()
        {
            Rectangle bounds = BoundingRectangle;
            // Reset flag to search for ground collision.
            isOnGround = false;

            // For each potentially colliding tile,
            int leftTile = (int)Math.Floor((float)bounds.Left / EntityManager.Level.Map.TileWidth);
            // With 32-pixel tiles and bounds spanning x 70 to 100 and y 40 to 104, this covers
            // columns 2 to 3 and rows 0 to 3. The top row index is lowered by one, so the row
            // above is also checked.
            int rightTile = (int)Math.Ceiling(((float)bounds.Right / EntityManager.Level.Map.TileWidth)) - 1;
            int topTile = (int)Math.Floor((float)bounds.Top / EntityManager.Level.Map.TileHeight) - 1;
            int bottomTile = (int)Math.Ceiling(((float)bounds.Bottom / EntityManager.Level.Map.TileHeight)) - 1;

            // Moving tiles are resolved before map tiles. Each tile's PlayerIsOn is cleared, then
            // set, with the tile activated, when the player's bottom is exactly 4 pixels below the
            // tile's top and the player is within half a player width of its edges.
            foreach (Hover t in EntityManager.GetEntityByType(EntityType.MoveableTile))
            {
                t.PlayerIsOn = false;
                if (BoundingRectangle.Bottom == t.BoundingRectangle.Top + 4)
                {
                    if (BoundingRectangle.Left >= t.BoundingRectangle.Left - BoundingRectangle.Width / 2)
                    {
                        if (BoundingRectangle.Right <= t.BoundingRectangle.Right + BoundingRectangle.Width / 2)
                        {
                            if (!t.Active)
                                t.Active = true;
                            t.PlayerIsOn = true;
                        }
                    }
                }
                // Each moving tile uses its own collision kind, under the same shallow-axis rules
                // as map tiles.
                bounds = HandleCollision(bounds, t.Collision, t.BoundingRectangle);
            }

            for (int y = topTile; y <= bottomTile; ++y)
            {
                for (int x = leftTile; x <= rightTile; ++x)
                {
                    TiledLib.TileCollision collision = Level.Map.GetCollision(x, y);

                    //Spikes Tile
                    if (collision == TiledLib.TileCollision.Spikes)
                    {
                        // Spikes kill the player but are not skipped, so they are also resolved as
                        // a surface below.
                        if (IsAlive)
                            Die();
                    }

                    // Brakes tiles, like passable ones, are never collided against.
                    if (collision == TiledLib.TileCollision.Passable || collision == TiledLib.TileCollision.Brakes)
                        continue;

                    Rectangle tileBounds = Level.Map.GetBounds(x, y);

                    bounds = HandleCollision(bounds, collision, tileBounds);
                }
            }



            // Save the new bounds bottom.
            previousBottom = bounds.Bottom;
        }

        /// <summary>
        /// Returns the bounds after any push, so later tiles test the moved rectangle. A zero
        /// intersection depth means no overlap and leaves Position unchanged.
        /// </summary>
        private Rectangle HandleCollision(Rectangle bounds, TiledLib.TileCollision collision, Rectangle tileBounds)
        {
            Vector2 depth = RectangleExtensions.GetIntersectionDepth(bounds, tileBounds);
            if (depth != Vector2.Zero)
            {
                float absDepthX = Math.Abs(depth.X);
                float absDepthY = Math.Abs(depth.Y);

                // Resolve the collision along the shallow axis.
                if (absDepthY < absDepthX || collision == TiledLib.TileCollision.Platform)
                {
                    // If we crossed the top of a tile, we are on the ground.
                    if (previousBottom <= tileBounds.Top)
                        isOnGround = true;

                    // Ignore platforms, unless we are on the ground.
                    if (collision == TiledLib.TileCollision.Impassable || IsOnGround)
                    {
                        // Resolve the collision along the Y axis.
                        Position = new Vector2(Position.X, Position.Y + depth.Y);

                        // Perform further collisions with the new bounds.
                        bounds = BoundingRectangle;
                    }
                }
                else if (collision == TiledLib.TileCollision.Impassable) // Ignore platforms.
                {
                    // Resolve the collision along the X axis.
                    Position = new Vector2(Position.X + depth.X, Position.Y);

                    // Perform further collisions with the new bounds.
                    bounds = BoundingRectangle;
                }
            }

            return bounds;
        }

        /// <summary>
        /// Stealth lasts 7000 ms, and calling this again restarts the full duration.
        /// </summary>
        public void MakeStealth()
        {
            Stealth = true;
            stealthcounter = stealthMaxTime;
            stealthsfx.Play();
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (IsAlive)
            {
                // A zero X velocity keeps the previous flip; the constructor's FlipHorizontally
                // goes with facing right.
                if (Velocity.X > 0)
                {
                    Flip = SpriteEffects.FlipHorizontally;
                }
                else if (Velocity.X < 0)
                {
                    Flip = SpriteEffects.None;
                }

                // Stealth draws with alpha 0; otherwise the revive blink alpha is used.
                float stealthValue;
                if (Stealth)
                    stealthValue = 0;
                else
                    stealthValue = alpha;

                Color color = new Color(255f, 255f, 255f, stealthValue);
                AnimationManager.Draw(gameTime, spriteBatch, Position, Flip, color, EntityManager.LayerDepth);
            }
            else
            {

                // After death only the explosion particles are drawn, each as a square of the
                // blank texture.
                foreach (ParticleNew particle in explosionParticle.particles)
                {
                    spriteBatch.Draw(this.particle, new Rectangle((int)particle.position.X, (int)particle.position.Y, particle.size, particle.size), particle.color);
                }
            }
        }

        public void HandleInput(Gamepad Input)
        {
            if (IsAlive)
            {

                KeyboardState keyState = Keyboard.GetState();
                GamePadState gamePadState = GamePad.GetState(PlayerIndex.One);

                if (Math.Abs(movement) < 0.5f)
                    movement = 0.0f;

                // Left is checked first, so holding both directions moves left.
                if (Input.Left.IsDown || keyState.IsKeyDown(Keys.Left) || gamePadState.ThumbSticks.Left.X < 0)
                {
                    movement = -1.0f;
                    Direction = FaceDirection.Left;
                }
                else if (Input.Right.IsDown || keyState.IsKeyDown(Keys.Right) || gamePadState.ThumbSticks.Left.X > 0)
                {
                    movement = 1.0f;
                    Direction = FaceDirection.Right;
                }

                //Shooting
                if (Input.B.IsPressed || keyState.IsKeyDown(Keys.Z) || gamePadState.IsButtonDown(Buttons.X))
                {
                    // Nothing fires while any grenade entity exists. Otherwise a held grenade is
                    // thrown from 52 pixels above the player, or else a bullet fires if the 350 ms
                    // cooldown has run out.
                    if (EntityManager.CountEntityByType(EntityType.Granade) < 1 && aantalGranaten > 0)
                    {
                        EntityManager.AddEntity(new Granade(new Vector2(Position.X, Position.Y - 52), Direction, this));
                        aantalGranaten -= 1;
                    }
                    else if (EntityManager.CountEntityByType(EntityType.Granade) < 1 && shotCount <= 0)
                    {
                        gun.Play();
                        EntityManager.AddEntity(new Bullet(Direction, this, BulletType.Normal));
                        shotCount = shotDelay;
                    }
                }

                // Keeps the player at X 10 or more.
                if (Position.X < 10)
                    Position = new Vector2(10, Position.Y);

                // Check if the player wants to jump.
                if (IsOnGround)
                {
                    // Jump input is read only on the ground, so isJumping stays false on any
                    // update that starts airborne.
                    isJumping = Input.A.IsPressed || keyState.IsKeyDown(Keys.C) || gamePadState.IsButtonDown(Buttons.A);
                }
            }
        }

        #region ICollidable Members

        public void Collided(ICollidable target)
        {
            BaseEntity entity = target as BaseEntity;
            if (target == null || entity == null) return;

            EntityType type = entity.Type;
            switch (type)
            {
                case EntityType.Bullet:

                    // The player's own bullets are ignored. Any other bullet is deleted even
                    // during the revive window, when its damage is ignored.
                    Bullet bul = (Bullet)entity;
                    if (bul.Owner != this)
                    {
                        Hit(target, 1);
                        entity.Delete();
                    }
                    break;

                case EntityType.Enemy:
                    Hit(target, 1);
                    break;

                case EntityType.NinjaStar:
                    Hit(target, 1);
                    break;

                // The mark makes one blast count only on alternate contacts.
                case EntityType.Explosion:
                    Explosion exp = (Explosion)entity;
                    if (!exp.AlreadyHit)
                    {
                        Hit(target, 1);
                        exp.AlreadyHit = true;
                    }
                    else
                        exp.AlreadyHit = false;
                    break;

                // The item handles its own pickup when passed the player.
                case EntityType.Item:
                    target.Collided(this);
                    break;

                // This detonates the mine; its Hit spawns an Explosion, and damage comes from
                // colliding with that.
                case EntityType.Mine:
                    target.Hit(this, 99);
                    break;

                default:
                    break;
            }
        }

        public void Hit(ICollidable target, int damage)
        {
            // Each accepted hit restarts the revive window. With 3 health and one damage per hit,
            // three hits landing more than about 1200 ms apart kill the player.
            if (!isReviving)
            {
                isReviving = true;
                Health -= damage;
                if (Health <= 0)
                    Die();
            }
        }

        SoundEffect dieSound;
        Texture2D particle;
        private void Die()
        {
            IsAlive = false;
            dieSound.Play();
            // Update advances these particles while the player is dead, and the game-over check
            // waits for their count to reach zero.
            explosionParticle = new ExplosionParticle(Position, 70, 200, 250);

        }

        public Rectangle BoundingRectangle
        {
            get
            {
                // The rounded sprite corner (Position minus the animation origin), offset by the
                // localBounds set in LoadContent.
                int left = (int)Math.Round(Position.X - AnimationManager.Origin.X) + localBounds.X;
                int top = (int)Math.Round(Position.Y - AnimationManager.Origin.Y) + localBounds.Y;

                return new Rectangle(left, top, localBounds.Width, localBounds.Height);
            }
        }

        #endregion

        #region ICollidable Members

        public EntityShape Shape
        {
            get { return EntityShape.Square; }
        }

        /// <summary>
        /// A default circle; the player collides as a square.
        /// </summary>
        public Circle BoundingCircle
        {
            get { return new Circle(); }
        }

        #endregion
    }
}
