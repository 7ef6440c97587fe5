/*
 * Runs a flame-machine hazard that alternates between 2 seconds idle and 2 seconds of fire. Update
 * advances one of two timers depending on the firing flag and switches the flame effect on or off
 * when each limit is passed. It also moves the effect to 38 pixels above position.
 * HandleEntityCollisions kills the player only while the machine is firing. The constructor's
 * offset delays the first firing by that many seconds.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace BananaSplit
{
    class HazardFlameMachine : Hazard
    {
        EffectFlameMachineFire fireEffect;
        float time;
        float waitTime = 2f;
        float fireTime;
        bool firing;

        public HazardFlameMachine(Level level, Vector2 position, float offset)
        {
            this.level = level;
            hazardType = HazardType.FlameMachine;
            size.X = 64;
            size.Y = 150;
            this.offset = offset;
            // time starts at -offset, so with an offset of 1 the first fire comes after 3 seconds,
            // and each later fire 2 seconds after the previous one ends.
            time -= offset;
            Initialise();
            Reset(position);
        }
        public override void Initialise()
        {
            // A single non-looping idle animation with 64 by 150 frames.
            idleAnimation = new Animation(level.Content.Load<Texture2D>("Sprites/FlameMachine/Hob"), (int)size.X, (int)size.Y, 0.1f, false);
            fireEffect = new EffectFlameMachineFire(level.Content.Load<Texture2D>("Sprites/Particles/Flame"));
            fireEffect.Initialise(1f);
            base.Initialise();
        }
        public override void Update(GameTime gameTime)
        {
            // Seconds, as are waitTime and the 2-second fire length.
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (!firing)
                time += elapsed;
            else
                fireTime += elapsed;

            // time is reset here and does not advance while firing, so each idle wait restarts
            // from 0.
            if (time > waitTime)
            {
                fireEffect.ToggleFire(true);
                firing = true;
                fireTime = 0;
                time = 0;
            }

            // fireTime keeps its last value while idle, so this branch runs on every idle frame
            // until the next fire resets it.
            if (fireTime > 2)
            {
                fireEffect.ToggleFire(false);
                firing = false;
            }

            fireEffect.Update(gameTime, position + new Vector2(0, -38));

            base.Update(gameTime);
        }
        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // The effect is drawn after the machine so the flames appear over it.
            base.Draw(gameTime, spriteBatch);
            fireEffect.Render(gameTime, spriteBatch);
        }

        public override void HandleEntityCollisions(Entity other, GameTime gameTime)
        {
            Rectangle bounds = BoundingRectangle;

            switch (other.EntityType)
            {
                //Check collision with the player
                case EntityType.Player:
                    {
                        Player player = (Player)other;
                        Vector2 depth = RectangleExtensions.GetIntersectionDepth(bounds, player.BoundingRectangle);
                        if (depth != Vector2.Zero)
                        {
                            float absDepthX = Math.Abs(depth.X);
                            float absDepthY = Math.Abs(depth.Y);
                            // Any horizontal overlap of more than 10 pixels kills while firing,
                            // whatever the vertical depth.
                            if (absDepthX > 10f && firing)
                            {
                                player.Die();
                            }
                        }
                        previousBottom = bounds.Bottom;
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
