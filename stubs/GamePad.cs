// Stand-in for the Xbox 360 controller, a device this machine lacks. When a real pad is
// connected its state is handed on; when none is, the keyboard acts as controller one: arrow
// keys = D-pad, the A, B, X and Y keys = those buttons, Enter = Start, Escape = Back.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace BananaSplit
{
    /// <summary>
    /// Answers the game's GamePad calls, with the keyboard standing in for a missing pad one.
    /// </summary>
    static class GamePad
    {
        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            GamePadState state = Microsoft.Xna.Framework.Input.GamePad.GetState(playerIndex);
            if (state.IsConnected || playerIndex != PlayerIndex.One)
                return state;

            KeyboardState keys = Keyboard.GetState();
            Buttons buttons = 0;
            if (keys.IsKeyDown(Keys.A)) buttons |= Buttons.A;
            if (keys.IsKeyDown(Keys.B)) buttons |= Buttons.B;
            if (keys.IsKeyDown(Keys.X)) buttons |= Buttons.X;
            if (keys.IsKeyDown(Keys.Y)) buttons |= Buttons.Y;
            if (keys.IsKeyDown(Keys.Enter)) buttons |= Buttons.Start;
            if (keys.IsKeyDown(Keys.Escape)) buttons |= Buttons.Back;

            // Sticks and triggers rest; a state built this way reports the pad as connected.
            GamePadDPad dPad = new GamePadDPad(Pressed(keys, Keys.Up), Pressed(keys, Keys.Down),
                Pressed(keys, Keys.Left), Pressed(keys, Keys.Right));
            return new GamePadState(new GamePadThumbSticks(), new GamePadTriggers(), new GamePadButtons(buttons), dPad);
        }

        public static bool SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            return Microsoft.Xna.Framework.Input.GamePad.SetVibration(playerIndex, leftMotor, rightMotor);
        }

        private static ButtonState Pressed(KeyboardState keys, Keys key)
        {
            return keys.IsKeyDown(key) ? ButtonState.Pressed : ButtonState.Released;
        }
    }
}
