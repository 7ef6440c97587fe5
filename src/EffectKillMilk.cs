/*
 * Emits a short burst of white particles at a point. ToggleEffect(true) starts the burst, and
 * Update spawns particles until about 0.1 s of time has accumulated, then switches itself off and
 * clears the timer. Existing particles keep updating after the burst ends.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BananaSplit
{
    public class EffectKillMilk : Effect
    {
        Texture2D particleTex;
        float particleLife;
        bool on;
        float timer;
        Vector2 velocity;
        Color colour;
        Random r = new Random();

        public EffectKillMilk(Texture2D tex)
        {
            particleTex = tex;
            particleLife = 2f;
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
                    // Sideways speed is random in [-2, 2), and the upward speed is fixed at 1,
                    // replacing the constructor's 2.
                    velocity.X = ((float)r.NextDouble() * 2 - 1) * 2;
                    velocity.Y = -1;
                    particleManager.Spawn(particleTex, particleLife, pos, velocity, 0, colour);
                }

                // At 60 fps the sixth frame reaches 0.1 s and ends the burst.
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
