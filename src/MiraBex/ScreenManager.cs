using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using Xamarin.InAppBilling;
using Xamarin.InAppBilling.Utilities;

namespace MiraBex
{
	/// <summary>
	/// The screen manager is a component which manages one or more GameScreen
	/// instances. It maintains a stack of screens, calls their Update and Draw
	/// methods at the appropriate times, and automatically routes input to the
	/// topmost active screen.
	/// </summary>
	public class ScreenManager : DrawableGameComponent
	{
		SpriteBatch spriteBatch;
		SpriteFont font;
		Texture2D blankTexture;

		bool isInitialized;
		int virtualWidth;
		int virtualHeight;
		GraphicsDeviceManager graphicsDeviceManager;
		AudioManager audioManager;
		SaveManager saveManager;

		//Scaling from the virtual resolution
		bool updateMatrix = true;
		/// <summary>
		/// Rebuilt lazily on the next Scale read whenever updateMatrix is set.
		/// </summary>
		Matrix scaleMatrix = Matrix.Identity;

		//List of screens
		List<GameScreen> screens = new List<GameScreen>();
		/// <summary>
		/// A per-frame copy of screens, so screens can be added or removed while Update runs.
		/// </summary>
		List<GameScreen> screensToUpdate = new List<GameScreen>();

		//Input
		public InputState input = new InputState();

		//Key for in app billing
		public readonly String Key      = Security.Unify(new [] {"YOUR_BILLING_KEY_PART_1", "YOUR_BILLING_KEY_PART_2", "YOUR_BILLING_KEY_PART_3", "YOUR_BILLING_KEY_PART_4"}, new [] {0, 1, 2, 3});

        public ScreenManager(Game game, GraphicsDeviceManager graphics, int virtualWidth, int virtualHeight) : base(game)
        {
			audioManager = new AudioManager (null, game.Content);
			// Trial stays on until a PurchaseCheck callback finds at least one purchased product.
			IsTrial = true;

			this.virtualHeight = virtualHeight;
			this.virtualWidth = virtualWidth;

			this.graphicsDeviceManager = graphics;

			input.ScreenManager = this;
        }

		public bool IsFocused
		{
			set 
			{ 
				// Focus also gates Update and Draw. Since isFocused starts false, nothing updates
				// or draws until it is set to true.
				if (value)
					AudioManager.Resume ();
				else
					AudioManager.Pause ();
				isFocused = value;
			}
			get { return isFocused; }
		}
		bool isFocused = false;

		public GraphicsDeviceManager GraphicsDeviceManager{
			get { return graphicsDeviceManager; }
		}
		public Viewport Viewport{
			// This is the fixed virtual resolution screens lay out against, not the device
			// viewport.
			get{ return new Viewport(0, 0, virtualWidth, virtualHeight); }
		}
		/// <summary>
		/// Return the inverse matrix to allow the transformation under all situations
		/// </summary>
		public Matrix InputScale{
			// The inverse of Scale maps render coordinates back to virtual coordinates.
			// InputTranslate gives the letterbox offset.
			get{return Matrix.Invert(Scale);}
		}
		public Vector2 InputTranslate{
			get{ return new Vector2(GraphicsDevice.Viewport.X, GraphicsDevice.Viewport.Y); }
		}

		public SpriteBatch SpriteBatch{
			get{ return spriteBatch; }
		}
		public SpriteFont Font{
			get { return font; }
		}
		public AudioManager AudioManager{
			get { return audioManager; }
			set { audioManager = value; }
		}
        public bool IsTrial { get; set; }

		public SaveManager SaveManager{
			get{ return saveManager; }
			set { saveManager = value; }
		}
        public Matrix Scale
		{
			get
			{
				if (updateMatrix) {
					CreateScaleMatrix();
					updateMatrix = false;
				}
				return scaleMatrix;
			}
		}
        public AndroidGameActivity Activity { get; set; }

		/// <summary>
		/// Initialize the screen manager
		/// </summary>
        public override void Initialize()
        {
            base.Initialize();

			isInitialized = true;
		}

		/// <summary>
		/// Matrix transform to change the virtual resolution into a render resolution
		/// using only the width to determine the transform
		/// </summary>
		protected void CreateScaleMatrix(){
			// Both axes use the width ratio, so the scale is uniform. For example, a 1440-wide
			// viewport over a 480-wide virtual resolution gives 3x.
			scaleMatrix = Matrix.CreateScale(
				(float)GraphicsDevice.Viewport.Width / virtualWidth,
				(float)GraphicsDevice.Viewport.Width / virtualWidth,
				1);
		}
		/// <summary>
		/// Load the content of the screen manager
		/// </summary>
		protected override void LoadContent(){
			ContentManager content = Game.Content;

			spriteBatch = new SpriteBatch (GraphicsDevice);
			font = content.Load<SpriteFont>("Fonts/text");
			blankTexture = content.Load<Texture2D>("blank");

            // Runs before the screens load. IsTrial changes only when the billing OnConnected
            // callback fires.
            PurchaseCheck();

			// Tell each screen to load its content.
			foreach (GameScreen screen in screens){
				screen.LoadContent();
			}

			// Screens' LoadContent runs before this, so on first load they see saveManager only if
			// it was assigned earlier through SaveManager.
			saveManager = SaveManager.Load();
		}
		/// <summary>
		/// Unload the content for the screen screen manager.
		/// </summary>
		protected override void UnloadContent()
		{
			foreach (GameScreen screen in screens)
			{
				screen.UnloadContent();
			}
		}
		/// <summary>
		/// Update every screen in this screen manager.
		/// </summary>
		public override void Update(GameTime gameTime)
		{
            // Updated every frame before the focus check, so the level count follows IsTrial even
            // while unfocused.
            ProjectX.LevelSelect.levels = IsTrial ? 3 : 17;
			if (!IsFocused)
				return;

			input.Update();

			screensToUpdate.Clear();

			foreach (GameScreen screen in screens)
				screensToUpdate.Add(screen);

			// An inactive game window means no screen receives input this frame.
			bool otherScreenHasFocus = !Game.IsActive;
			bool coveredByOtherScreen = false;

			// Walks from the topmost (last added) screen down. The first active screen takes the
			// input, and any active non-popup screen marks every screen below it as covered.
			while (screensToUpdate.Count > 0)
			{
				GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];

				screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

				screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

				if (screen.ScreenState == ScreenState.TransitionOn || screen.ScreenState == ScreenState.Active)
				{
					if (!otherScreenHasFocus)
					{
						screen.HandleInput(input);
						otherScreenHasFocus = true;
					}

					if(!screen.IsPopup)
						coveredByOtherScreen = true;
				}
			}
		}
		/// <summary>
		/// Draw every screen.
		/// </summary>
		public override void Draw(GameTime gameTime)
		{
			if (!IsFocused)
				return;

			BeginDraw ();

			// Drawn bottom to top, so later screens draw over earlier ones.
			foreach (GameScreen screen in screens)
			{
				if (screen.ScreenState != ScreenState.Hidden){
					screen.Draw(gameTime);
				}
			}
		}

		/// <summary>
		/// Add a new screen
		/// </summary>
		public void AddScreen(GameScreen screen)
		{
			screen.ScreenManager = this;
			screen.IsExiting = false;

			// If we have a graphics device, tell the screen to load content.
			if (isInitialized){
				// base.Initialize calls LoadContent, which loads the screens already in the list.
				// After that, screens load as they are added.
				screen.LoadContent();
			}
			screens.Add(screen);
		}
		/// <summary>
		/// Remove a screen
		/// </summary>
		public void RemoveScreen(GameScreen screen)
		{
			// If we have a graphics device, tell the screen to unload content.
			if (isInitialized)
			{
				screen.UnloadContent();
			}
			screens.Remove(screen);
			// Also removed from the pending list so a screen removed mid-Update is not updated
			// later in that frame.
			screensToUpdate.Remove(screen);
		}
		/// <summary>
		/// Get a screen in array
		/// </summary>
		public GameScreen[] GetScreens(){
			// Returns a copy, so callers may add or remove screens while iterating it.
			return screens.ToArray ();
		}
		/// <summary>
		/// Test if a screen exists
		/// </summary>
		public bool ScreenExists(GameScreen screen){
			return screens.Contains (screen);
		}

		public void FadeBackBufferToBlack(int alpha){
			Viewport viewport = GraphicsDevice.Viewport;

			spriteBatch.Begin (SpriteSortMode.Immediate, null, null, null, null, null, Scale);

			spriteBatch.Draw (blankTexture,
				            new Rectangle (0, 0, viewport.Width, viewport.Height),
				            new Color (0, 0, 0, (int)(byte)alpha));

			spriteBatch.End ();
		}


		/// <summary>
		/// Make the full use of the display when needed
		/// </summary>
		protected void FullViewport(){
			Viewport FullViewport = new Viewport ();
			FullViewport.X = FullViewport.Y = 0;
			FullViewport.Width = graphicsDeviceManager.PreferredBackBufferWidth;
			FullViewport.Height = graphicsDeviceManager.PreferredBackBufferHeight;
			GraphicsDevice.Viewport = FullViewport;
		}
		/// <summary>
		/// Return aspect ratio based on the virtual resolution
		/// </summary>
		/// <returns></returns>
		protected float GetVirtualAspectRatio(){
			return (float)virtualWidth / (float)virtualHeight;
		}
		/// <summary>
		/// Reset the viewport to keep all content in the proper aspect ratio
		/// </summary>
		protected void ResetViewport(){
			float targetAspectRatio = GetVirtualAspectRatio();

			int width = graphicsDeviceManager.PreferredBackBufferWidth;
			// Adding 0.5 rounds to the nearest pixel.
			int height = (int)((float)width / targetAspectRatio + 0.5f);

			bool updateNeeded = false;

			// The width is reduced only if the height does not fit. For example, a 1920x1080
			// buffer with an 800x480 virtual resolution gives 1152 > 1080, so the viewport becomes
			// 1800x1080 at X 60.
			if (height > graphicsDeviceManager.PreferredBackBufferHeight)
			{
				height = graphicsDeviceManager.PreferredBackBufferHeight;

				width = (int)(height * targetAspectRatio + 0.5f);

				updateNeeded = true;
			}

			// set up the new viewport, centered in the backbuffer, this is considered to be the middle of the device
			Viewport viewport = new Viewport();
			viewport.X  = (graphicsDeviceManager.PreferredBackBufferWidth / 2) - (width / 2);
			viewport.Y      = (graphicsDeviceManager.PreferredBackBufferHeight / 2) - (height / 2);
			viewport.Width  = width;
			viewport.Height = height;
			viewport.MinDepth = 0.0f;
			viewport.MaxDepth = 1.0f;

			// The width changed, so the uniform scale must be recomputed.
			if (updateNeeded)
				updateMatrix = true;

			graphicsDeviceManager.GraphicsDevice.Viewport = viewport;
		}
		/// <summary>
		/// C'est le fameux truc pour forcer le reset du viewport avt les render
		/// </summary>
		protected void BeginDraw()
		{
			// Start by resetting back to the entire backbuffer and clear it
			FullViewport();
			// Clears the whole back buffer so the bars outside the sub-viewport are black.
			GraphicsDevice.Clear(Color.Black);

			// Reset to our sub-viewport, so that everything we draw (now) is
			// automatically rendered at the proper virtual resolutions.
			ResetViewport();
			GraphicsDevice.Clear(Color.Black);
		}

        public void RefreshPurchase()
        {
            PurchaseCheck();

            // After a refresh, an open purchase screen is closed.
            GameScreen screen = GetPurchaseScreen();
            if (screen != null)
                screen.KillScreen();
        }

        public void PurchaseCheck(){
            // Activity must be set before this runs, because it is cast to the Android Activity
            // the billing connection needs.
            var iab = new InAppBillingServiceConnection((Activity)Activity, Key);
            // Any purchased product ends the trial. The connection is closed after this single
            // query, so each check opens a new one.
            iab.OnConnected += () => {
                //List all inventory of the app
                var inventory = iab.BillingHandler.GetPurchases(ItemType.Product);

                //Decide if trial or not
                IsTrial = inventory.Count == 0;
  
                //Cleann
                iab.Disconnect ();
                iab.Dispose();
                iab = null;
            };
            iab.Connect();
        }

        public GameScreen GetPurchaseScreen()
        {
            foreach (GameScreen g in GetScreens())
            {
                // Returns the first PurchaseScreen in stack order, from the bottom up.
                if(g is ProjectX.PurchaseScreen)
                    return g;
            }
            return null;
        }
	}


}
