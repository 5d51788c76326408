/*
 * Models a thrown grenade entity that follows a parabola from its owner and explodes after a fixed
 * lifetime. LoadContent places it at the owner's top edge on the facing side and sets the launch
 * velocity. Update recomputes the drawn position pos from the launch point Position and the
 * accumulated time t2. After 600 ms it spawns an Explosion at pos and deletes itself. Drawing and
 * the bounding rectangle both use pos, while Position is read here as the launch point.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
    #endregion

    namespace ProjectX
    {
        class Granade :BaseEntity, ICollidable 
        {
            Vector2 pos;

            public Granade ()
            {

                Type = EntityType.Granade;
                
            }

            double vx;
            double vy;
            double alpha;
           
            double t2;
            /// <summary>
            /// Gravity in pixels per second squared; positive pulls down because screen Y grows
            /// downward.
            /// </summary>
            double g = 720;
            double v = -400;
            BaseEntity owner;

            public BaseEntity Owner {
                get { return owner; }
            }

            int TijInleven = 0;
            int LevensDuur = 600; //welke tijd dan ook in milliseconde.

            public Granade(Vector2 position, FaceDirection direction, BaseEntity owner)
                : this()
            {
                this.owner = owner;
                Position = position;
                pos = position;
                Direction = direction;

            }

           public override void LoadContent()
            {
            
            AnimationManager.AddAnimation("animation", MiraBex.MemoryContent.Textures["Textures\\Items\\A_2"], 0.1f, true);
            AnimationManager.PlayAnimation("animation");
            
            ICollidable ownerCollidable = owner as ICollidable;
                int Yvalue = 0;
                int xValue = 0;

            // If the owner is not ICollidable, the grenade starts at (0, 0) with zero velocity and
            // only falls.
            if (ownerCollidable != null)
            {
                // Starts one bounding-box height above the owner's Position.Y.
                Yvalue = (int)owner.Position.Y - ownerCollidable.BoundingRectangle.Height;
                
                   xValue = 0;
                if (Direction == FaceDirection.Right)
                {
                    // With v = -400 and 60 degrees, vx = -200 and vy ≈ -346; Update negates vx, so
                    // X grows by 200·t2 to the right while Y first rises.
                    alpha = MathHelper.ToRadians(60);

                vx = v * Math.Cos(alpha);
                vy = v * Math.Sin(alpha);

                xValue = (int)owner.Position.X + ownerCollidable.BoundingRectangle.Width;
                }
                else
                {
                    // Negating both the angle and v gives vx = 200 and vy ≈ -346, so the grenade
                    // rises the same way but moves left.
                    alpha = -MathHelper.ToRadians(60);

                    vx = -v * Math.Cos(alpha);
                    vy = -v * Math.Sin(alpha);

                    xValue = (int)owner.Position.X;
                
                } 
            }

                Position = new Vector2(xValue, Yvalue);
                base.LoadContent();
            }


            public override void Update(GameTime gameTime, Gamepad gamepad)
            {
                // dit staat allemaal op tijd belangrijk is ook sx = 0 maar nu even zonder
                pos.Y = (float)((vy * t2) + g * t2 * t2 / 2) + Position.Y;
                pos.X = (float)(vx * -1 * t2) + Position.X;
                // t2 gains the elapsed seconds plus a fixed 0.03 on each update. At 1/30 s per
                // update that adds about 0.063, so the apex at t2 = 346 / 720 ≈ 0.48 comes after
                // roughly 8 updates.
                t2 = t2 + gameTime.ElapsedGameTime.TotalSeconds + 0.03;
                TijInleven += gameTime.ElapsedGameTime.Milliseconds;

                if (TijInleven > LevensDuur)
                {
                    KilledBy();

                }

                 base.Update(gameTime, gamepad);
            }

            /// <summary>
            /// Moves pos to the given point first, so the explosion appears there instead of at the
            /// flight position.
            /// </summary>
            public void KilledBy(Vector2 pos)
            {
                this.pos = pos;
                EntityManager.AddEntity(new Explosion(this.pos));
                Delete();
            }

            public void KilledBy()
            {
                EntityManager.AddEntity(new Explosion(pos));
                Delete();
            }

            public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
            {
                AnimationManager.Draw(gameTime, spriteBatch, pos, SpriteEffects.None);
                base.Draw (gameTime, spriteBatch);
            }

#region interface

            public void Collided(ICollidable target)
            {
                // in this method is for us only needed for the case where one entity is not allowed to colide with another.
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
                get
                {
                    return EntityShape.Square;
                }
            }

            public Rectangle BoundingRectangle
            {
                get {

                    int left = (int)Math.Round(pos.X - AnimationManager.Origin.X);
                    int top = (int)Math.Round(pos.Y - AnimationManager.Origin.Y);
                    int width = AnimationManager.AnimationWidth("animation");
                    int hight = AnimationManager.AnimationWidth("animation");

                    return new Rectangle(left, top, width, hight);
                }
            }

            public Circle BoundingCircle
            {
                get { throw new NotImplementedException(); }
            }

#endregion
        }
    }
