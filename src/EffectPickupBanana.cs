/*
 * Emits a 0.1 s burst of yellow particles that spread out from a point. ToggleEffect(true) starts
 * the burst, and Update spawns particles at pos each frame until the accumulated timer reaches 0.1
 * s, then switches itself off and zeroes the timer.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BananaSplit
{
    public class EffectPickupBanana : Effect
    {
        Texture2D particleTex;
        float particleLife;
        bool on;
        float timer;
        Vector2 velocity;
        Color colour;
        Random r = new Random();

        public EffectPickupBanana(Texture2D tex)
        {
            particleTex = tex;
            particleLife = 0.5f;
            velocity = new Vector2(0, -2);
            colour = Color.Yellow;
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
                    // Both speed components are drawn from [-2, 2), so particles fly out from pos
                    // in random directions rather than mostly upward.
                    velocity.X = ((float)r.NextDouble() * 2 - 1) * 2;
                    velocity.Y = ((float)r.NextDouble() * 2 - 1) * 2;
                    particleManager.Spawn(particleTex, particleLife, pos, velocity, 0, colour);
                }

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
