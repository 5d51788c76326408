/*
 * Shows one level thumbnail per page on a horizontally scrolling strip, lets the player step
 * between pages, and starts the level of the page in view. LoadContent lays the level buttons out
 * 800 pixels apart. The click handlers only set CurrentPage, ShiftDirection and Animating.
 * HandleInput then moves every button by ShiftDirection on each call until the current page's
 * button reaches x = 205, and then re-enables the unlocked ones.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using MiraBex;
namespace ProjectX
{
    class LevelSelect: Form 
    {
        /// <summary>
        /// Index in lstLevels of the first button on each page; LoadContent fills it with 0, 1,
        /// ..., levels - 1, so page p maps to button p.
        /// </summary>
        List<Int32> PageReference = new List<int>();
        List<Button> lstLevels = new List<Button>();
        List<Texture2D> images = new List<Texture2D>();
        SpriteFont font;
        /// <summary>
        /// Shared level count that must be set before LoadContent runs, since that loop loads one
        /// texture and builds one button per level.
        /// </summary>
        public static int levels;
        int pages;
        /// <summary>
        /// Pixels added to each button's X per animation step; negative scrolls toward later pages,
        /// positive toward earlier ones.
        /// </summary>
        public int ShiftDirection;
        private int CurrentPage;
        public bool Animating;
        private Button rightbutton;
        Button leftbutton;
        private Texture2D background;

        public LevelSelect()
            : base()
        {
            this.TransitionOnTime = TimeSpan.FromSeconds(1.0);
            this.TransitionOffTime = TimeSpan.FromSeconds(0.1);
        }

        public override void LoadContent()
        {
            string Path = @"Textures\Interface\";
            font = MemoryContent.Fonts["Fonts\\Hud"];
            rightbutton = new Button(new Vector2(700, 180), MemoryContent.Textures[Path+"C_1"],MemoryContent.Textures[Path +"C_1"], Color.White, 1, 1);
            leftbutton = new Button(new Vector2(0, 180), MemoryContent.Textures[Path + "C_2"], MemoryContent.Textures[Path + "C_2"], Color.White, 1, 1);
            background = MemoryContent.Textures[Path+"A_A"];
            this.rightbutton.Clicked += new MiraBex.control.ClickedEventHandler(this.rightbutton_Clicked);
            // Both buttons share one handler, which tells them apart by comparing the event's
            // touchId with each button's TouchId.
            this.leftbutton.Clicked +=new MiraBex.control.ClickedEventHandler(this.rightbutton_Clicked);

            Microsoft.Xna.Framework.Input.Touch.TouchPanel.EnabledGestures =  Microsoft.Xna.Framework.Input.Touch.GestureType.Flick;
            int xCounter = 0;
            int xpos=205;
            int y = 100;
            PageReference.Add(0);
            for (int i = 0; i < levels; i++)
            {
                images.Add(MemoryContent.Textures[@"Levels\img\Level_" + (i+1).ToString()]);
                // Button i sits at x = i * 800 + 205, so each 800-pixel page holds one level; for
                // example the third level (i = 2) starts at x = 1805.
                Button button = new Button(new Vector2(xCounter * 800+xpos, y), images[i], images[i], i>ScreenManager.SaveManager.CurrentLevel?Color.Gray:Color.White, 1, 1);
                // Unlocked uses the same comparison as the gray tint and decides which buttons
                // HandleInput re-enables after a scroll.
                button.Unlocked = i > ScreenManager.SaveManager.CurrentLevel ? false : true;
                button.Clicked += new MiraBex.control.ClickedEventHandler(this.button_Clicked);
                lstLevels.Add(button);
                this.AddControl("button" + i, button);
                if(i<levels-1)
                    PageReference.Add(i + 1);
                xCounter++;
                pages++;
            }

            AddControl("rightbutton", rightbutton);
            AddControl("leftbutton", leftbutton);
            base.LoadContent();
            // Scrolls to the player's furthest level with one large step: with CurrentLevel = 3
            // the step is -300 and CurrentPage becomes 2, so that button moves 1805, 1505, ..., 5,
            // and the snap in HandleInput adds 200 to land it on 205.
            if (ScreenManager.SaveManager.CurrentLevel > 1)
            {
                ShiftDirection = -ScreenManager.SaveManager.CurrentLevel * 100;
                CurrentPage = ScreenManager.SaveManager.CurrentLevel-1;
                Animating = true;
            }
        }

        private void button_Clicked(object sender, TouchEventArgs e)
        {

            // The level number comes from CurrentPage, not from the sender, so the level started
            // is the one on the page in view.
            MemoryLoader.Load(ScreenManager, 2, new Gameplay(CurrentPage+1, false));
        }
        private void rightbutton_Clicked(object sender, TouchEventArgs e)
        {
            // The right button does nothing once CurrentPage + 1 exceeds SaveManager.CurrentLevel;
            // in a trial, pressing it there on the last page opens the purchase screen.
            if ((CurrentPage + 1 > ScreenManager.SaveManager.CurrentLevel&&e.touchId==rightbutton.TouchId))
            {
                if (ScreenManager.IsTrial)
                {
                    if (CurrentPage + 1 >= levels)
                        ScreenManager.AddScreen(new PurchaseScreen());
                }

                return;
            }
            if (!Animating)
            {
                int ShiftDir =0;
                ResetAllButtons();
                if (e.touchId == rightbutton.TouchId) ShiftDir = -1;
                if (e.touchId == leftbutton.TouchId) ShiftDir = 1;
                    if(ShiftDir<0)
                        if (CurrentPage < PageReference.Count - 1)
                        {
                            // A 100-pixel step divides the 800-pixel page spacing, so eight
                            // HandleInput calls move the strip exactly one page.
                            ShiftDirection = -100;
                            CurrentPage++;
                            Animating = true;
                            return;
                        }
                        
                    if(ShiftDir>0)
                    if (CurrentPage > 0)
                    {
                        ShiftDirection = 100;
                        CurrentPage--;
                        Animating = true;
                    }
           }
        }

        private void ResetAllButtons()
        {
            foreach (Button b in lstLevels)
            {
                b.onReleased(b, new TouchEventArgs(Vector2.Zero,0));
            }
        }

        public override void HandleInput(InputState input)
        {
            
            if (input.IsBackButton())
            {
                this.ScreenManager.AddScreen(new MainMenu());
                this.ScreenManager.RemoveScreen(this);
            }
            if (Animating)
            {
                Button CurrentPageMarker = lstLevels[PageReference[CurrentPage]];

                // The large initial step from LoadContent can carry the marker past 205; the
                // overshoot is added back to every button so the page lands exactly on 205.
                if (ShiftDirection < 0 && CurrentPageMarker.Position.X <= 205)
                {
                    float ShiftBack = 205 - CurrentPageMarker.Position.X;
                    for (int i = 0; i < lstLevels.Count; i++)
                    {
                        Button CurrentButton = lstLevels[i];
                        CurrentButton.Position = new Vector2(CurrentButton.Position.X + (int)ShiftBack, CurrentButton.Position.Y);
                        if(CurrentButton.Unlocked)
                        CurrentButton.Enabled = true;
                    }
                    Animating = false;
                }
                else if (ShiftDirection > 0 && CurrentPageMarker.Position.X >= 205)
                {
                    for (int i = 0; i < lstLevels.Count; i++)
                    {
                        Button CurrentButton = lstLevels[i];
                        if (CurrentButton.Unlocked)
                            CurrentButton.Enabled = true;
                    }
                    Animating = false;
                }
                else
                {
                    // Buttons stay disabled for the whole slide, so taps on a moving level are
                    // ignored.
                    for (int i = 0; i < lstLevels.Count; i++)
                    {
                        Button CurrentButton = lstLevels[i];
                        CurrentButton.Position = new Vector2(CurrentButton.Position.X + ShiftDirection, CurrentButton.Position.Y);
                        CurrentButton.Enabled = false;
                    }
                }

            }
            
            base.HandleInput(input);
        }



        public override void Draw(GameTime gameTime)
        {
            
            ScreenManager.SpriteBatch.Begin(SpriteSortMode.Immediate, null, null, null, null, null, ScreenManager.Scale);
            for(int i=0;i<lstLevels.Count;i++)
            {
                ScreenManager.SpriteBatch.DrawString(font,lstLevels[i].TouchId.ToString(),new Vector2(lstLevels[i].Position.X,lstLevels[i].Position.Y-20),Color.White);
            }

            ScreenManager.SpriteBatch.DrawString(font,Animating.ToString(),new Vector2(20,50),Color.White);
            ScreenManager.SpriteBatch.DrawString(font, CurrentPage.ToString(), new Vector2(20, 20), Color.White);
            ScreenManager.SpriteBatch.Draw(background, new Rectangle(0, 0, 800, 480), Color.White);
            ScreenManager.SpriteBatch.End();
            base.Draw(gameTime);
        }

    }
}
