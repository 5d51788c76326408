using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace MiraBex
{
    /// <summary>
    /// Reads the input once per update: the touches, with the left mouse button as one more touch
    /// (id 1, since controls treat id 0 as no touch), and the back button (GamePad Back or Escape).
    /// Positions are mapped into the virtual resolution of the screen manager.
    /// </summary>
    public class InputState
    {
        const int MouseTouchId = 1;

        public TouchCollection TouchState = new TouchCollection(new TouchLocation[0]);

        public KeyboardState CurrentKeyboardState;
        public KeyboardState LastKeyboardState;
        public GamePadState CurrentGamePadState;
        public GamePadState LastGamePadState;

        ButtonState lastMouseButton = ButtonState.Released;

        public ScreenManager ScreenManager { get; set; }

        public void Update()
        {
            LastKeyboardState = CurrentKeyboardState;
            LastGamePadState = CurrentGamePadState;
            CurrentKeyboardState = Keyboard.GetState();
            CurrentGamePadState = GamePad.GetState(PlayerIndex.One);

            List<TouchLocation> touches = new List<TouchLocation>();
            foreach (TouchLocation touch in TouchPanel.GetState())
                touches.Add(new TouchLocation(touch.Id, touch.State, ToVirtual(touch.Position)));

            MouseState mouse = Mouse.GetState();
            Vector2 position = ToVirtual(new Vector2(mouse.X, mouse.Y));
            if (mouse.LeftButton == ButtonState.Pressed)
                touches.Add(new TouchLocation(MouseTouchId, lastMouseButton == ButtonState.Pressed ? TouchLocationState.Moved : TouchLocationState.Pressed, position));
            else if (lastMouseButton == ButtonState.Pressed)
                touches.Add(new TouchLocation(MouseTouchId, TouchLocationState.Released, position));
            lastMouseButton = mouse.LeftButton;

            TouchState = new TouchCollection(touches.ToArray());
        }

        Vector2 ToVirtual(Vector2 position)
        {
            return Vector2.Transform(position - ScreenManager.InputTranslate, ScreenManager.InputScale);
        }

        /// <summary>
        /// True only on the update the back button goes down.
        /// </summary>
        public bool IsBackButton()
        {
            return (CurrentGamePadState.Buttons.Back == ButtonState.Pressed && LastGamePadState.Buttons.Back == ButtonState.Released) ||
                   (CurrentKeyboardState.IsKeyDown(Keys.Escape) && LastKeyboardState.IsKeyUp(Keys.Escape));
        }
    }
}
