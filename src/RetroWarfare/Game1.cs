/*
 * Starts the game by configuring a full-screen landscape display and creating the screen manager
 * for an 800 by 480 virtual resolution. It registers the manager as a game component and queues
 * the intro screen through MemoryLoader.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;


using MiraBex;
using ProjectX;

namespace RetroWarfare
{
    public class Game1 : Game
    {
        #region declare

        GraphicsDeviceManager graphics;

        #endregion

        public Game1()
        {           
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";

            graphics.IsFullScreen = true;

            //set the landscape orientations avaliable.
            graphics.SupportedOrientations = DisplayOrientation.LandscapeLeft | DisplayOrientation.LandscapeRight;

            #region Creat ScreenManager

            ScreenManager screenManager = new ScreenManager(this, graphics, 800, 480);
            Components.Add(screenManager);

            MemoryLoader.Load(screenManager, 10, new IntroScreen());
            
            #endregion

            // 1666666 / 5 = 333333 ticks of 100 ns each, about 33.3 ms per update.
            base.TargetElapsedTime = TimeSpan.FromTicks(1666666 / 5); // updated 30x per second.
        }
    }
}
