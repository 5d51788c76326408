using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MiraBex
{
    /// <summary>
    /// A screen is a single layer that has update and draw logic, and which
    /// can be combined wth other layers to build up a complex menu system.
    /// For instance the main menu, the options menu, the "are you sure you
    /// want to quit" message box, and the main game itself are all implemented
    /// as screens.
    /// </summary>
    public abstract class GameScreen
    {
        #region declare

        bool isPopup = false;

        System.TimeSpan transitionOnTime = System.TimeSpan.Zero;
        System.TimeSpan transitionOffTime = System.TimeSpan.Zero;

        /// <summary>
        /// Starts at 1 (fully off), so a new screen fades in from transparent.
        /// </summary>
        float transitionPosition = 1;

        ScreenState screenState;

        bool isExiting = false;
        bool otherScreenHasFocus;

        ScreenManager screenManager;

        #endregion

        #region properties

        /// <summary>
        /// Normally when one screen is brought up over the top of another,
        /// the first screen will transition off to make room for the new
        /// one. This property indicates whether the screen is only a small
        /// popup, in which case screens underneath it do not need to bother
        /// transitioning off.
        /// </summary>
        public bool IsPopup
        {
            get { return isPopup; }
            protected set { isPopup = value; }
        }


        /// <summary>
        /// Indicates how long the screen takes to
        /// transition on when it is activated.
        /// </summary>
        public System.TimeSpan TransitionOnTime
        {
            get { return transitionOnTime; }
            protected set { transitionOnTime = value; }
        }


        /// <summary>
        /// Indicates how long the screen takes to
        /// transition off when it is deactivated.
        /// </summary>
        public System.TimeSpan TransitionOffTime
        {
            get { return transitionOffTime; }
            protected set { transitionOffTime = value; }
        }

        /// <summary>
        /// Gets the current position of the screen transition, ranging
        /// from zero (fully active, no transition) to one (transitioned
        /// fully off to nothing).
        /// </summary>
        public float TransitionPosition
        {
            get { return transitionPosition; }
            protected set { transitionPosition = value; }
        }


        /// <summary>
        /// Gets the current alpha of the screen transition, ranging
        /// from 255 (fully active, no transition) to 0 (transitioned
        /// fully off to nothing).
        /// </summary>
        public byte TransitionAlpha
        {
            // Position 0.5 gives 255 - 127.5, which truncates to alpha 127.
            get { return (byte)(255 - TransitionPosition * 255); }
        }

        /// <summary>
        /// Gets the current screen transition state.
        /// </summary>
        public ScreenState ScreenState
        {
            get { return screenState; }
            protected set { screenState = value; }
        }

        /// <summary>
        /// There are two possible reasons why a screen might be transitioning
        /// off. It could be temporarily going away to make room for another
        /// screen that is on top of it, or it could be going away for good.
        /// This property indicates whether the screen is exiting for real:
        /// if set, the screen will automatically remove itself as soon as the
        /// transition finishes.
        /// </summary>
        public bool IsExiting
        {
            get { return isExiting; }
            // Settable outside the class within the assembly so the manager can mark a screen as
            // exiting.
            protected internal set { isExiting = value; }
        }

        /// <summary>
        /// Checks whether this screen is active and can respond to user input.
        /// </summary>
        public bool IsActive
        {
            get
            {
                // TransitionOn counts as active, so input works during the fade-in. Another screen
                // having focus overrides both states.
                return !otherScreenHasFocus &&
                       (screenState == MiraBex.ScreenState.TransitionOn ||
                        screenState == MiraBex.ScreenState.Active);
            }
        }

        /// <summary>
        /// Gets the manager that this screen belongs to.
        /// </summary>
        public ScreenManager ScreenManager
        {
            get { return screenManager; }
            internal set { screenManager = value; }
        }

        #endregion

        #region functions

        public virtual void LoadContent()
        { }

        public virtual void UnloadContent()
        { }

        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {

            // Stored every update so IsActive reflects the latest frame.
            this.otherScreenHasFocus = otherScreenHasFocus;

            // Exiting takes priority over being covered; an exiting screen always fades out and is
            // then removed.
            if (isExiting)
            {
                // if the screen is going away to die, it should transition off.
                screenState = MiraBex.ScreenState.TransitionOff;

                // False means the position reached 1, so the fade-out is complete.
                if (!UpdateTransition(gameTime, transitionOffTime, 1))
                {
                    // when transition finishes, remove the screen.
                    KillScreen();
                }
            }
            else if (coveredByOtherScreen)
            {
                // if the screen is covered by another, it should transition off.
                if (UpdateTransition(gameTime, transitionOffTime, 1))
                {
                    // still busy transitioning.
                    screenState = MiraBex.ScreenState.TransitionOff;
                }
                else
                {
                    //transition finished
                    screenState = MiraBex.ScreenState.Hidden;
                }

            }
            else
            {
                // otherwise the screen should transition on and become active.
                if (UpdateTransition(gameTime, transitionOnTime, -1))
                {
                    // still busy transitioning
                    screenState = MiraBex.ScreenState.TransitionOn;
                }
                else
                {
                    // transition finished.
                    screenState = MiraBex.ScreenState.Active;
                }
            }
        }


        /// <summary>
        /// Helper for updating the screen transition position.
        /// </summary>
        private bool UpdateTransition(GameTime gameTime, System.TimeSpan time, int direction)
        {
            float transitionDelta;

            // A zero duration finishes the transition in one update instead of dividing by zero.
            if (time == System.TimeSpan.Zero)
            {
                transitionDelta = 1;
            }
            else
            {
                // A 33.3 ms step with a 500 ms transition gives a delta of 0.067, about 15
                // updates.
                transitionDelta =
                    (float)(gameTime.ElapsedGameTime.TotalMilliseconds /
                            time.TotalMilliseconds);
            }

            // the transition direction reports the direction in wich the current screen should transition.
            // -1 = in, 1 = out.

            transitionPosition += transitionDelta * direction;

            // If the transition position is out of range, return false. Since the max and min transition time are reached.
            if (((direction < 0) && (transitionPosition <= 0)) ||
                ((direction > 0) && (transitionPosition >= 1)))
            {
                // Clamping drops any overshoot, keeping TransitionPosition within 0..1 for
                // TransitionAlpha.
                transitionPosition = MathHelper.Clamp(transitionPosition, 0, 1);
                return false;
            }

            // otherwise we are still busy transitioning.
            return true;
        }


        public virtual void HandleInput(InputState input)
        { }

        /// <summary>
        /// Allows the screen to draw it self.
        /// </summary>
        public virtual void Draw(GameTime gameTime)
        { }

        /// <summary>
        /// Removes the screen at once, with no off-transition.
        /// </summary>
        public virtual void KillScreen()
        {
            ScreenManager.RemoveScreen(this);
        }

        /// <summary>
        /// Lets the screen trigger its own exit. If the screen has an off
        /// transition, it transitions off before it is removed.
        /// </summary>
        public virtual void ExitScreen()
        {
            // With no off-time the screen is removed now. Otherwise Update fades it out and calls
            // KillScreen when done.
            if (TransitionOffTime == System.TimeSpan.Zero)
            {
                // if the screen have no transition, we can exit immediatly.
                ScreenManager.RemoveScreen(this);
            }
            else
            {
                // otherwise flag that its being transitioned off an let it kill
                // itself when doing so.
                isExiting = true;
            }
        }
        #endregion
    }
}
