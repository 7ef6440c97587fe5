using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace BananaSplit
{
    /// <summary>
    /// Reads the bound controller, the keyboard and the mouse once a frame and keeps last frame's
    /// states, so a press can be told from a hold; it also runs the queued controller rumbles.
    /// </summary>
    class InputState : GameComponent
    {
        /// <summary>
        /// Set in the constructor; screens and entities read it when they are built.
        /// </summary>
        public static InputState instance;

        /// <summary>
        /// The controller that is read; the menu binds the pad that pressed Start.
        /// </summary>
        public PlayerIndex playerIndex;

        private GamePadState padState, prevPadState;
        private KeyboardState keyState, prevKeyState;
        private MouseState mouseState, prevMouseState;

        /// <summary>
        /// Rumbles run one after another, the oldest first.
        /// </summary>
        private List<Rumble> rumbles = new List<Rumble>();

        public InputState(Game game, PlayerIndex index)
            : base(game)
        {
            instance = this;
            playerIndex = index;
        }

        public void SetPlayerIndex(PlayerIndex index)
        {
            playerIndex = index;
        }

        /// <summary>
        /// Reads the states once, so the game's first Update, which runs before this component's,
        /// already sees the controller connected.
        /// </summary>
        public override void Initialize()
        {
            padState = GamePad.GetState(playerIndex);
            keyState = Keyboard.GetState();
            mouseState = Mouse.GetState();

            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            prevPadState = padState;
            prevKeyState = keyState;
            prevMouseState = mouseState;

            padState = GamePad.GetState(playerIndex);
            keyState = Keyboard.GetState();
            mouseState = Mouse.GetState();

            UpdateRumble(gameTime);

            base.Update(gameTime);
        }

        #region Controller
        public bool IsControllerConnected()
        {
            return padState.IsConnected;
        }

        public bool IsPadButtonDown(PadButtons button)
        {
            return IsDown(padState, button);
        }

        /// <summary>
        /// True only on the frame the button goes down.
        /// </summary>
        public bool IsPadButtonHit(PadButtons button)
        {
            return IsDown(padState, button) && !IsDown(prevPadState, button);
        }

        public Vector2 GetAnalogueStick(PadButtons stick)
        {
            if (stick == PadButtons.RightStick)
                return padState.ThumbSticks.Right;

            return padState.ThumbSticks.Left;
        }

        /// <summary>
        /// The names ending in Dig count a stick or trigger pushed past half as a press.
        /// </summary>
        private static bool IsDown(GamePadState state, PadButtons button)
        {
            switch (button)
            {
                case PadButtons.A: return state.Buttons.A == ButtonState.Pressed;
                case PadButtons.B: return state.Buttons.B == ButtonState.Pressed;
                case PadButtons.X: return state.Buttons.X == ButtonState.Pressed;
                case PadButtons.Y: return state.Buttons.Y == ButtonState.Pressed;
                case PadButtons.Start: return state.Buttons.Start == ButtonState.Pressed;
                case PadButtons.Select: return state.Buttons.Back == ButtonState.Pressed;
                case PadButtons.DPadUp: return state.DPad.Up == ButtonState.Pressed;
                case PadButtons.DPadDown: return state.DPad.Down == ButtonState.Pressed;
                case PadButtons.DPadLeft: return state.DPad.Left == ButtonState.Pressed;
                case PadButtons.DPadRight: return state.DPad.Right == ButtonState.Pressed;
                case PadButtons.LeftStickClick: return state.Buttons.LeftStick == ButtonState.Pressed;
                case PadButtons.RightStickClick: return state.Buttons.RightStick == ButtonState.Pressed;
                case PadButtons.LB: return state.Buttons.LeftShoulder == ButtonState.Pressed;
                case PadButtons.RB: return state.Buttons.RightShoulder == ButtonState.Pressed;
                case PadButtons.LeftTrigger: return state.Triggers.Left > 0.0f;
                case PadButtons.RightTrigger: return state.Triggers.Right > 0.0f;
                case PadButtons.BigButton: return state.Buttons.BigButton == ButtonState.Pressed;
                case PadButtons.LeftStickDigUp: return state.ThumbSticks.Left.Y > 0.5f;
                case PadButtons.LeftStickDigDown: return state.ThumbSticks.Left.Y < -0.5f;
                case PadButtons.LeftStickDigLeft: return state.ThumbSticks.Left.X < -0.5f;
                case PadButtons.LeftStickDigRight: return state.ThumbSticks.Left.X > 0.5f;
                case PadButtons.RightStickDigUp: return state.ThumbSticks.Right.Y > 0.5f;
                case PadButtons.RightStickDigDown: return state.ThumbSticks.Right.Y < -0.5f;
                case PadButtons.RightStickDigLeft: return state.ThumbSticks.Right.X < -0.5f;
                case PadButtons.RightStickDigRight: return state.ThumbSticks.Right.X > 0.5f;
                case PadButtons.LeftTriggerDig: return state.Triggers.Left > 0.5f;
                case PadButtons.RightTriggerDig: return state.Triggers.Right > 0.5f;
                default: return false;
            }
        }
        #endregion

        #region Keyboard
        public bool IsKeyDown(Keys key)
        {
            return keyState.IsKeyDown(key);
        }

        /// <summary>
        /// True only on the frame the key goes down.
        /// </summary>
        public bool IsKeyPress(Keys key)
        {
            return keyState.IsKeyDown(key) && !prevKeyState.IsKeyDown(key);
        }
        #endregion

        #region Mouse
        public int GetMouseX()
        {
            return mouseState.X;
        }

        public int GetMouseY()
        {
            return mouseState.Y;
        }

        public bool IsMouseButtonDown(MouseButtons button)
        {
            return GetButton(mouseState, button) == ButtonState.Pressed;
        }

        public bool IsMouseButtonPress(MouseButtons button)
        {
            return GetButton(mouseState, button) == ButtonState.Pressed && GetButton(prevMouseState, button) == ButtonState.Released;
        }

        public bool IsMouseButtonRelease(MouseButtons button)
        {
            return GetButton(mouseState, button) == ButtonState.Released && GetButton(prevMouseState, button) == ButtonState.Pressed;
        }

        private static ButtonState GetButton(MouseState state, MouseButtons button)
        {
            switch (button)
            {
                case MouseButtons.LeftButton: return state.LeftButton;
                case MouseButtons.MiddleButton: return state.MiddleButton;
                case MouseButtons.RightButton: return state.RightButton;
                case MouseButtons.XButton1: return state.XButton1;
                default: return state.XButton2;
            }
        }
        #endregion

        #region Rumble
        /// <summary>
        /// Queues a vibration of the bound controller for duration seconds.
        /// </summary>
        public void SetRumble(float duration, float lMotor, float rMotor)
        {
            rumbles.Add(new Rumble(duration, lMotor, rMotor));
        }

        private void UpdateRumble(GameTime gameTime)
        {
            if (rumbles.Count == 0)
                return;

            Rumble rumble = rumbles[0];
            rumble.timer += (float)gameTime.ElapsedGameTime.TotalSeconds;

            // The motors stop when a rumble ends; the next queued one starts on the next frame.
            if (rumble.timer >= rumble.duration)
            {
                rumble.isFinished = true;
                rumbles.RemoveAt(0);
                GamePad.SetVibration(playerIndex, 0.0f, 0.0f);
            }
            else
            {
                GamePad.SetVibration(playerIndex, rumble.lMotor, rumble.rMotor);
            }
        }
        #endregion
    }
}
