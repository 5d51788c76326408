using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace ProjectX
{
    /// <summary>
    /// A pickup that bobs up and down on screen and, when a player touches it, applies the effect
    /// chosen by its ItemType and then removes itself.
    /// </summary>
    class Item : BaseEntity, ICollidable
    {
        const int pointValue = 30;

        public string SpriteNaam
        {
            get { return spritenaam; }
            set
            {
                spritenaam = value;
            }
        }

        private string spritenaam;

        SoundEffect sound;
        Vector2 origin;
        Texture2D texture;
        ItemType itemType;
        float bounce;
        
        public Item()
            : base()
        {
            Type = EntityType.Item;
        }
        /// <summary>
        /// The item type picks the texture name that LoadContent looks up, so the type must be set
        /// here, before content is loaded.
        /// </summary>
        public Item(Vector2 position, ItemType itemType)
            : this()
        {
            this.itemType = itemType;
            Position = position;
            switch (this.itemType)
            {  
                case ItemType.Health:
                    spritenaam = "A_3";
                    break;
                case ItemType.Grenade:
                    spritenaam = "A_2";
                    break;
                case ItemType.Time:
                    spritenaam = "A_1";
                    break;
                case ItemType.Key:
                    spritenaam = "A_4";
                    break;
                case ItemType.Stealth:
                    spritenaam = "A_5";
                    break;
                default: break;
            }
            
        }

        public override void LoadContent()
        {
                    // The texture key is the items folder plus the sprite name, so a type left
                    // unmapped by the constructor's switch gets no name of its own in this key.
                    texture = MiraBex.MemoryContent.Textures["Textures\\Items\\" + spritenaam];
                    sound = MiraBex.MemoryContent.SoundEffects["SFX\\Item"];
                // Centring the origin makes Draw and the bounding circle both measure from the
                // middle of the sprite.
                origin = new Vector2(texture.Width / 2f, texture.Height / 2f);
        }
        public void PlaySound()
        {
                sound.Play();
        }
            
        public override void UnloadContent()
        {
            base.UnloadContent();
        }
        /// <summary>
        /// Only the vertical offset from Update is added, so X stays the stored value.
        /// </summary>
        public override Vector2 Position { get { return base.Position + new Vector2(0, bounce); } }
        
        public override void Update(GameTime gameTime, Gamepad gamepad)
        {
                // Position.X shifts the phase, so items at different x bob out of step. Time
                // advances at 3 radians per second, which gives a cycle of about 2.1 seconds.
                double elapsedTime = gameTime.TotalGameTime.TotalSeconds * 3 + Position.X * -0.75f;
                // The amplitude scales with sprite height: a 32-pixel texture swings ±5.76 pixels.
                // Texture must already be loaded.
                bounce = (float)Math.Sin(elapsedTime) * 0.18f * texture.Height;
            base.Update(gameTime, gamepad);
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            

                spriteBatch.Draw(texture, Position, null, Color.White, 0f, origin, 1f, SpriteEffects.None, 0);
            
            base.Draw(gameTime, spriteBatch);
        }

        public void Collided(ICollidable target)
        {
            BaseEntity entity = target as BaseEntity;
            // The DeleteMe check stops an item already picked up in this frame from applying its
            // effect twice.
            if (target != null && entity != null && !DeleteMe)
            {
                switch (entity.Type)
                {
                    case EntityType.Player:
                        // The cast to Player relies on entities typed Player being Player
                        // instances. A Time item matches no case here, so it only plays the sound
                        // and is removed.
                        switch (itemType)
                        {
                            case ItemType.Health:
                                ((Player)target).LevenToevoegen();
                                break;
                            case ItemType.Grenade:
                                ((Player)target).GaranaatToevoegen();
                                break;
                            case ItemType.Key:
                                ((Player)target).HasKey = true;
                                break;
                            case ItemType.Stealth:
                                ((Player)target).MakeStealth();
                                break;
                            default:
                                break;
                        }
                        // Stealth pickups make no sound.
                        if (itemType != ItemType.Stealth)
                        {
                            PlaySound();
                        }
                        Delete();
                        break;
                    default:
                        break;
                }
            }
        }

        public EntityShape Shape
        {
            get 
            { 
                return EntityShape.Round; 
            }
        }

        public Rectangle BoundingRectangle
        {
            get 
            {
                // The shape is Round, so the collision code is expected to use BoundingCircle
                // rather than this rectangle.
                return Rectangle.Empty;
            }
        }

        /// <summary>
        /// The radius is a third of the map's tile width: tiles 48 wide give 16. The circle follows
        /// the bouncing position.
        /// </summary>
        public Circle BoundingCircle { get { return new Circle(Position, this.EntityManager.Level.Map.TileWidth / 3f); } }


        /// <summary>
        /// Items take no damage, so hits are ignored.
        /// </summary>
        public void Hit(ICollidable target, int damage) { }            
    }
}
