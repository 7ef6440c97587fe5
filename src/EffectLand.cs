/*
 * Emits a 0.1 s burst of short-lived white particles at a point. ToggleEffect(true) starts the
 * burst, and Update spawns particles until the accumulated timer reaches 0.1 s, then turns itself
 * off. Existing particles keep updating either way.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BananaSplit
{
    public class EffectLand : Effect
    {
        Texture2D particleTex;
        float particleLife;
        bool on;
        float timer;
        Vector2 velocity;
        Color colour;
        Random r = new Random();

        public EffectLand(Texture2D tex)
        {
            particleTex = tex;
            particleLife = 0.3f;
            velocity = new Vector2(0, -2);
            colour = Color.White;
        }

        public void ToggleEffect(bool toggle)
        {
            on = toggle;
        }

        public override void Update(GameTime gameTime, Vector2 pos)
        {
            float time = (float)gameTime.ElapsedGameTime.TotalSeconds;
            particleManager.Update(gameTime, pos);
            if (on)
            {
                timer += time;
                for (int i = 0; i < emissionRate * time; i++)
                {
                    // Only the sideways speed is randomized, in [-2, 2); the upward speed of 2
                    // comes from the constructor.
                    velocity.X = ((float)r.NextDouble() * 2 - 1) * 2;
                    particleManager.Spawn(particleTex, particleLife, pos, velocity, 0, colour);
                }

                // Setting on again during a burst does not reset the timer, so the burst still
                // ends 0.1 s after it began.
                if (timer >= 0.1f)
                {
                    timer = 0;
                    on = false;
                }
            }
            base.Update(gameTime, pos);
        }
    }
}
