/*
 * Runs one level. LoadContent loads the tiled map for the level number and picks the backdrop and
 * music track. LoadLevel then spawns entities from the "Objects" tile layer and builds a camera
 * focused on the player. While LevelState is Playing, Update advances the entities and checks for
 * the key, and HandleInput feeds the gamepad to the entities and camera. Pausing, finishing and
 * game over all set LevelState to Pause. Pause and finish open an InGameMenu whose Selected event
 * this class handles, while game over counts down restartWaitTime and then reloads the level. With
 * hasAchievements set, play time is tracked and achievement flags are saved on finishing.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using MiraBex;
using TiledLib;

namespace ProjectX
{
    class Gameplay : MiraBex.Form
    {
        // Entity Manager handle all the entities
        private EntityManager entityManager = null;
        /// <summary>
        /// Created in LoadContent. HandleInput passes it to the entities and camera, and Draw
        /// renders it.
        /// </summary>
        private Gamepad gamepad;
        public EntityManager EntityManager
        {
            get { return entityManager; }
        }
        private Game game;
        public Game Game
        {
            get { return game; }
        }
        private LevelState levelState;
        public LevelState LevelState
        {
            get { return levelState; }
            set { levelState = value; }
        }
        private ContentManager content;
        public ContentManager Content
        {
            get { return content; }
        }
        private Vector2 screenSize;
        public Vector2 ScreenSize
        {
            get { return screenSize; }
        }
        private Camera camera;
        public Camera Camera
        {
            get { return camera; }
            set { camera = value; }
        }
        private LevelType levelType;
        private TiledLib.Map map;
        public TiledLib.Map Map
        {
            get { return map; }
        }

        public string LevelName{set;get;}
        public string TrackName{set;get;}

        /// <summary>
        /// Seconds between a game over and the automatic reload of the level.
        /// </summary>
        const float MaxRestartWaitTime = 0.8f;

        private HUD hud;

        SpriteFont font;

        public TimeSpan Time
        {
            get { return time; }
            set { time = value; }
        }
        /// <summary>
        /// Only grows while hasAchievements is set and the level is Playing. LoadLevel resets it in
        /// that mode, so each retry restarts the clock.
        /// </summary>
        private TimeSpan time = TimeSpan.Zero;

        /// <summary>
        /// Selects the map asset, the music band and the save-progress logic.
        /// </summary>
        private int levelnum;

        private Texture2D backdrop;
        public bool HasAchievements
        {
            get { return hasAchievements; }
            set { hasAchievements = value; }
        }
        private bool hasAchievements;

        private MiraBex.CheckBox musicbox;

        /// <summary>
        /// Counts down in seconds after a game over. Zero means no restart is pending.
        /// </summary>
        private float restartWaitTime;

        public Gameplay()
            : base()
        {
            // This is the only assignment of levelType in the class, so CheckLevelProgress always
            // takes the FindKey branch.
            levelState = LevelState.Playing;
            levelType = LevelType.FindKey;
        } 
        /// <summary>
        /// 
        /// </summary>
        /// <param name="level"></param>
        /// <param name="hasAchiements"></param>
        public Gameplay(int level, bool hasAchiements)
            :this()
        {
            this.hasAchievements = hasAchiements;
            this.levelnum = level;
            // Placeholder size that LoadContent replaces with the preferred back-buffer size.
            this.screenSize = new Vector2(800, 480);
            // For 99, LevelName stays unset. Other numbers become two-digit text, for example 7
            // becomes "07".
            if (level != 99 )
            {
                this.LevelName = level.ToString("00");
            }
        }

        public override void LoadContent()
        {
            game = ScreenManager.Game;
            content = Game.Content;
            screenSize = new Vector2(ScreenManager.GraphicsDeviceManager.PreferredBackBufferWidth,
                                     ScreenManager.GraphicsDeviceManager.PreferredBackBufferHeight);
            gamepad = new Gamepad(this.Game, ScreenManager);

            // The asset name uses the raw number with no padding, for example level 7 loads
            // "Levels/Level_7".
            map = content.Load<TiledLib.Map>("Levels/Level_" + levelnum);
            if (map == null)
                throw new Exception("Fout bij het laden van map!");

            font = MemoryContent.Fonts["Fonts\\Menu"];

            if (hasAchievements)
            {
                backdrop = MemoryContent.Textures["Textures\\backdropB"];
            }
            else
            {
                backdrop = MemoryContent.Textures["Textures\\backdrop"];
            }

            musicbox = new MiraBex.CheckBox(new Vector2(740,10),
                                                  MemoryContent.Textures["Textures\\Interface\\B_1"],
                                                  MemoryContent.Textures["Textures\\Interface\\B_2"],
                                                  Color.White, 1f, 1f);
            // The box starts checked when audio is off or paused, so checked means music is not
            // playing.
            musicbox.setCheck(ScreenManager.AudioManager.Off || ScreenManager.AudioManager.IsPaused());
            musicbox.Clicked += new MiraBex.control.ClickedEventHandler(musicbox_Clicked);
            // When audio is disabled, the checkbox is created but never registered, so it is
            // neither drawn nor clickable.
            if (!ScreenManager.AudioManager.Disabled)
                this.AddControl("musicbox", musicbox);
            // LoadLevel reads the map loaded above and the viewport size, so it must follow the
            // map load.
            LoadLevel();
            hud = new HUD(this);

            // Chooses the track by level band: 1 to 3 and below give "1", 4 to 5 give "2", 6 to 7
            // give "3", 8 to 9 give "4", 10 to 15 give "5", 16 to 17 give "1", and 99 gives "4".
            // Any other number starts no track here.
            if (levelnum <= 3)
            {
                ScreenManager.AudioManager.LoadAndPlay("1");
            }
            else if (levelnum > 3 && levelnum <= 5)
            {
                ScreenManager.AudioManager.LoadAndPlay("2");
            }
            else if (levelnum > 5&& levelnum <= 7)
            {
                ScreenManager.AudioManager.LoadAndPlay("3");
            }
            else if (levelnum > 7 && levelnum <= 9)
            {
                ScreenManager.AudioManager.LoadAndPlay("4");
            }
            else if (levelnum > 9 && levelnum <= 15)
            {
                ScreenManager.AudioManager.LoadAndPlay("5");
            }
            else if (levelnum > 15 && levelnum <= 17)
            {
                ScreenManager.AudioManager.LoadAndPlay("1");
            } 
            else if(levelnum==99)
            {
                ScreenManager.AudioManager.LoadAndPlay("4");
            }

            base.LoadContent();
        }

        private void LoadLevel()
        {
            // Load level assets
            if (hasAchievements)
            {
                time = TimeSpan.Zero;
            }
            // Drops the previous manager's entities so a retry or replay rebuilds everything from
            // the map rather than keeping old state.
            if (entityManager != null)
            {
                entityManager.EntityList.Clear();
                entityManager = null;
            }
            
            entityManager = new EntityManager(this);
            // Must run after the new EntityManager exists, because SetLayerDepth writes the
            // "Objects" depth into it.
            SetLayerDepth(map);
            
            TileLayer tileLayer = map.GetLayer("Objects") as TileLayer;
            if (tileLayer != null)
            {
                for (int x = 0; x < tileLayer.Width; ++x)
                {
                    for (int y = 0; y < tileLayer.Height; ++y)
                    {
                        // Data is stored row by row. For example, with a width of 40, cell x=3,
                        // y=2 reads index 3 + 2 * 40 = 83. Each cell maps to a 50-pixel grid
                        // position.
                        int tileIdentifier = tileLayer.Data[x + y * tileLayer.Width];
                        // Empty or unknown cells can yield a null tile, which loadObjectUsingTile
                        // ignores.
                        Tile tile = map.Tiles[tileIdentifier];
                        
                        loadObjectUsingTile(tile, tileIdentifier, x*50, y*50);
                    }
                }
            }
            // Built from the map size in tiles, the tile size and the viewport. It only focuses
            // when a player tile was found.
            camera = new Camera(new Vector2(map.Width,map.Height), new Vector2(map.TileWidth, map.TileHeight), new Vector2(ScreenManager.Viewport.Width, ScreenManager.Viewport.Height));
            camera.ScreenMatrix = ScreenManager.Scale;
            if (entityManager.Player != null)
            {
                camera.FocusOn(entityManager.Player);
            }
        }
        /// <summary>
        /// Loads an object using its tile id, and assigns it to the proper index.
        /// </summary>
        /// <param name="tile">The kind of tile you want to load!</param>
        /// <param name="index">the tile index.</param>
        /// <param name="x">the x position where the object should be</param>
        /// <param name="y">the y position where the objecct should be</param>
        public void loadObjectUsingTile(Tile tile, int index, int x, int y)
        {
            // Only the tile's presence is checked. The entity kind is chosen by index alone, and
            // ids without a case spawn nothing.
            if (tile == null)
                return;

            //this is were the magic happens :D
            Vector2 position = new Vector2(x, y+50);
            // Entities sit one 50-pixel cell below the cell's top, for example y=100 gives
            // position.Y=150. Text entities subtract 50 again to sit at the cell's top.
            switch (index)
            {
                //Tutorial Text
                case 138:
                    entityManager.AddEntity(new TextEntity(new Vector2(position.X, position.Y-50), "Press gently on the arrows to move"));
                    break;
                case 139:
                    entityManager.AddEntity(new TextEntity(new Vector2(position.X, position.Y - 50), "Press A to jump"));
                    break;
                case 140:
                    entityManager.AddEntity(new TextEntity(new Vector2(position.X, position.Y - 50), "Press B to shoot"));
                    break;
                case 141:
                    entityManager.AddEntity(new TextEntity(new Vector2(position.X, position.Y - 50), "Your mission is to find the keycard."));
                    break;
                case 144:
                        entityManager.AddEntity(new Player(position));
                    break;
                case 145:
                    entityManager.AddEntity(new Enemy(position){EnemyType=EnemyType.Normal});
                    break;
                case 146:
                    entityManager.AddEntity(new Enemy(position){EnemyType=EnemyType.Commando});
                    break;
                case 147:
                    entityManager.AddEntity(new Enemy(position){EnemyType=EnemyType.Swat});
                    break;
                case 148:
                    entityManager.AddEntity(new Zombie(position));
                    break;
                case 155:
                    entityManager.AddEntity(new Robot(position));
                    break;
                case 156:
                    entityManager.AddEntity(new NinjaStar(position));
                    break;
                case 166:
                    entityManager.AddEntity(new Mine(position));
                    break;
                case 167:
                        entityManager.AddEntity(new Hover(position, TiledLib.TileCollision.Platform) { HoverSize = HoverStyle.Small });
                    break;
                case 168:
                        entityManager.AddEntity(new Hover(position, TiledLib.TileCollision.Platform) { HoverSize = HoverStyle.FallingGras });
                    break;
                case 169:
                        entityManager.AddEntity(new Hover(position, TiledLib.TileCollision.Platform) { HoverSize = HoverStyle.FallingStone });
                    break;
                case 170:
                        entityManager.AddEntity(new Hover(position, TiledLib.TileCollision.Platform) { HoverSize = HoverStyle.FallingSnow });
                    break;
                case 177:
                    entityManager.AddEntity(new Item(position, ItemType.Key));
                    break;
                case 178:
                    entityManager.AddEntity(new Item(position, ItemType.Health));
                    break;
                case 179:
                    entityManager.AddEntity(new Item(position, ItemType.Grenade));
                    break;
                case 181:
                    entityManager.AddEntity(new Item(position, ItemType.Stealth));
                    break;
            }
        } // End LoadObjectTilebj
        
        #region // Handle input
        /// <summary>
        /// Toggles the music based on the audio manager's state rather than the checkbox's checked
        /// state.
        /// </summary>
        private void musicbox_Clicked(object sender, TouchEventArgs e)
        {
            if (ScreenManager.AudioManager.IsPaused())
                ScreenManager.AudioManager.Resume();
            else
                ScreenManager.AudioManager.Pause();
        }

        public void ShowInGameMenu(InGameMenuStyle style)
        {
            // Game over opens no menu. It counts the death, saves, freezes play and starts the
            // countdown that Update uses to reload the level.
            if (style == InGameMenuStyle.Gameover)
            {
                ScreenManager.SaveManager.Killed++;
                ScreenManager.SaveManager.Save();
                this.LevelState = LevelState.Pause;
                restartWaitTime = MaxRestartWaitTime;
            }
            else
            {
                this.LevelState = LevelState.Pause;
                // The menu is kept in a field so "continue", "tryAgain" and "replay" can remove it
                // later.
                menu = new InGameMenu(style);
                ScreenManager.AddScreen(menu);
                menu.Selected += new InGameMenu.SelectedEventHandler(Selected);
            }
        }

        private InGameMenu menu;

        /// <summary>
        /// The names are the keys InGameMenu registers its buttons under, plus "continue", which
        /// its back button sends while paused.
        /// </summary>
        private void Selected(object sender, SelectedEventArgs e)
        {
            switch (e.Name)
            {
                case "continue":
                    ScreenManager.RemoveScreen(menu);
                    menu = null;
                    this.LevelState = LevelState.Playing;
                    break;
                case "mainMenu":
                    MemoryLoader.Load(ScreenManager, 10, new MainMenu());
                    break;
                case "tryAgain":
                case "replay":
                    ScreenManager.RemoveScreen(menu);
                    menu = null;
                    // Reloads the entities and camera from the map before play resumes.
                    LoadLevel();
                    this.LevelState = LevelState.Playing;
                    break;
                case "nextMission":
                    {
                        // -99 means NextLevel has already queued the main menu and purchase
                        // screen. The second NextLevel call below returns the same number, since
                        // none of the state it reads changes in between.
                        int level = NextLevel();
                        if (level == -99)
                            return;
                        MemoryLoader.Load(ScreenManager, 20,
                                           new Gameplay(NextLevel(),false));
                    }
                    break;
            }
        }

        #endregion
        /// <summary>
        /// Sets the layer depth of the sent layers.
        /// </summary>
        /// <param name="map">The map whose layers get their layerDepth set.</param>
        private void SetLayerDepth(TiledLib.Map map)
        {
            //Greater depth will be drawn first?
            //less depth will be drawn on top?
            //0.0f is the most front layer
            //1.0f is the most back layer
            if (map == null)
                return;

            // Layers with other names keep their existing depth. The entity manager takes the
            // "Objects" depth, so entities sort between Layer_1 (0.2) and Layer_2 (0.0).
            foreach (var layer in map.Layers)
            {
                switch (layer.Name)
                {
                    case "Layer_1":
                        layer.LayerDepth = 0.2f;
                        break;
                    case "Objects":
                        layer.LayerDepth = 0.1f;
                        entityManager.LayerDepth = layer.LayerDepth;
                        break;
                    case "Layer_2":
                        layer.LayerDepth = 0.0f;
                        break;
                }
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Time spent paused, in a menu or in the restart wait is not counted.
            if (hasAchievements)
            {
                if (LevelState == LevelState.Playing)
                    time += gameTime.ElapsedGameTime;
            }
            if (this.LevelState == LevelState.Playing)
            {
                entityManager.Update(gameTime, null);
                // Runs after the entities update, so a key picked up this frame is seen at once.
                CheckLevelProgress();
            }

            // Runs in any LevelState. Math.Max clamps the value at zero, so the reload fires once.
            // For example, 0.8 s at 60 frames per second lasts about 48 frames.
            if (restartWaitTime > 0)
            {
                restartWaitTime = Math.Max(0.0f, restartWaitTime - (float)gameTime.ElapsedGameTime.TotalSeconds);
                if (restartWaitTime <= 0.0f)
                {
                    LoadLevel();
                    this.LevelState = LevelState.Playing;
                }
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void HandleInput(InputState input)
        {
            // Back pauses only during play, not in the wait after a game over.
            if (input.IsBackButton() && this.LevelState == LevelState.Playing)
            {
                ShowInGameMenu(InGameMenuStyle.Pause);
            }

            // Pausing in the block above has already changed LevelState, so the entities and
            // camera get no input on that frame.
            if (this.LevelState == LevelState.Playing)
            {
                gamepad.Update(input);
                entityManager.UpdateHandle(gamepad);
                camera.Update(gamepad);
            }

            base.HandleInput(input);
        }

        #region Increase Levels
        /// <summary>
        /// Unlocks the next level only when this is the newest unlocked level and a next level
        /// exists. For example, with CurrentLevel 4 and levelnum 5, the check 6 &gt; 5 passes and
        /// CurrentLevel becomes 5. Replaying level 3 changes nothing.
        /// </summary>
        private void IncressLevel()
        {
            int currenLevel = ScreenManager.SaveManager.CurrentLevel + 1;
            if (levelnum + 1 > currenLevel)
            {
                if (levelnum + 1 <= LevelSelect.levels)
                {
                    ScreenManager.SaveManager.CurrentLevel++;
                    ScreenManager.SaveManager.Save();
                }
            }
        }

        /// <summary>
        /// Achievement mode always returns the current level. Otherwise it advances when levelnum +
        /// 1 exists and is at most CurrentLevel + 1. When it cannot advance in trial mode, it
        /// queues the main menu and purchase screen and returns -99. Outside trial mode on the last
        /// level, it returns levelnum, so "nextMission" restarts the same level.
        /// </summary>
        private int NextLevel()
        {
            if (hasAchievements)
                return this.levelnum;

            int nextLevel = this.levelnum;
            int levels = ScreenManager.SaveManager.CurrentLevel + 1;

            if (levelnum + 1 <= LevelSelect.levels)
            {
                if (levelnum + 1 <= levels)
                {
                    nextLevel = levelnum + 1;
                }
            }
            if (nextLevel == levelnum && ScreenManager.IsTrial)
            {
                MemoryLoader.Load(ScreenManager, 10, new MainMenu(), new PurchaseScreen());
                return -99;
            }
            
            return nextLevel;
        } // Increasing Levels
        #endregion

        private void CheckLevelProgress()
        {
            switch (levelType)
            {
                case LevelType.Standard:
                    break;
                case LevelType.FindKey:

                    // Finishing switches LevelState away from Playing, so this branch cannot run
                    // twice, since Update only calls it while Playing.
                    if (((Player)entityManager.Player).HasKey)
                    {
                        
                        if (!hasAchievements)
                            IncressLevel();
                       if (hasAchievements)
                        {
                            // Each achievement flag is only ever set to true here, never cleared.
                            // Minutes is the minutes component of the time, so 2 min 59 s
                            // qualifies and 3 min 0 s does not.
                            if (entityManager.Player.Health >= 3 && !ScreenManager.SaveManager.Untouchable)
                            {
                                ScreenManager.SaveManager.Untouchable = true;
                            }
                            if (time.Minutes <= 2 && !ScreenManager.SaveManager.SpeedofLight)
                            {
                                ScreenManager.SaveManager.SpeedofLight = true;
                            }
                            // Awarded when no entity of type Enemy remains in the manager.
                            if (entityManager.CountEntityByType(EntityType.Enemy) == 0 && !ScreenManager.SaveManager.TheKiller)
                            {
                                ScreenManager.SaveManager.TheKiller = true;
                            }
                        }
                        if (hasAchievements)
                        {
                            // Saves the flags, stops play and loads CaveOfDeath instead of showing
                            // the finish menu.
                            ScreenManager.SaveManager.Save();
                            this.LevelState = LevelState.Finished;
                            MemoryLoader.Load(ScreenManager, 10, new CaveOfDeath());
                        }else
                        {
                            ShowInGameMenu(InGameMenuStyle.Finish);
                        }
                    }
                    break;
            }
        }

        public bool OutOfScreen()
        {
            // The player's Y is compared in pixels against the map height times 50. For example, a
            // 12-row map gives true once Y exceeds 600.
            if (entityManager.Player.Position.Y > (map.Height * 50))
                return true;
            return false;
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch sb = this.ScreenManager.SpriteBatch;
            sb.Begin(SpriteSortMode.Immediate, null, null, null, null, null, ScreenManager.Scale);
            // The backdrop is stretched to 800 by 480 and then scaled. It does not move with the
            // camera.
            sb.Draw(backdrop, new Rectangle(0, 0, 800, 480), Color.White); 
            sb.End();

            Matrix cameraMatrix = camera.Matrix * ScreenManager.Scale;
            //Draw the map
            sb.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend, SamplerState.PointClamp, null, null, null, cameraMatrix);
            map.Draw(sb, camera.VisibleArea);
            entityManager.Draw(gameTime, sb);
            sb.End();
            
            // Receives the batch between End and the next Begin. The HUD drawn afterwards lands on
            // top of everything.
            gamepad.Draw(sb);
            sb.Begin(SpriteSortMode.Immediate, null, null, null, null, null, ScreenManager.Scale);
            hud.Draw(gameTime, sb);
            sb.End();

            base.Draw(gameTime);
        }
    }
}
