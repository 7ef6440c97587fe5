/*
 * Emits flame particles at a point while switched on and draws them with additive blending.
 * ToggleFire turns emission on or off. Update first advances the existing particles, then, if
 * firing, spawns new ones at pos, and Render draws them.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BananaSplit
{
    public class EffectFlameMachineFire : Effect
    {
        Texture2D particleTex;
        float particleLife;
        Vector2 velocity;
        Color colour = Color.White;
        Random r = new Random();
        bool fire;

        public EffectFlameMachineFire(Texture2D tex)
        {
            particleTex = tex;
            particleLife = 0.6f;
            velocity = new Vector2(0, -3);
        }

        public override void Initialise(float emissionRate)
        {
            this.emissionRate = emissionRate;
            particleManager.Initialise(70);
        }

        public void ToggleFire(bool tog)
        {
            fire = tog;
        }

        public override void Update(GameTime gameTime, Vector2 pos)
        {
            float time = (float)gameTime.ElapsedGameTime.TotalSeconds;

            particleManager.Update(gameTime, pos);

            if (fire)
            {

                // The loop runs once per started unit of emissionRate * time: a rate of 100 over a
                // 1/60 s frame gives 1.67, so two passes and four particles, each pass spawning
                // one white and one orange.
                for (int i = 0; i < emissionRate * time; i++)
                {
                    // Each particle gets its own sideways drift in [-1, 1) while keeping the
                    // upward speed of 3 set in the constructor.
                    velocity.X = ((float)r.NextDouble() * 2 - 1);
                    particleManager.Spawn(particleTex, particleLife, pos, velocity, 0, colour);
                    velocity.X = ((float)r.NextDouble() * 2 - 1);
                    particleManager.Spawn(particleTex, particleLife, pos, velocity, 0, Color.Orange);
                }
            }

            base.Update(gameTime, pos);
        }

        public override void Render(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Additive blending is switched on only for this render and set back to the batch's
            // blend state afterward.
            BananaSplit.graphics.GraphicsDevice.BlendState = BlendState.Additive;
            base.Render(gameTime, spriteBatch);
            BananaSplit.graphics.GraphicsDevice.BlendState = BlendState.NonPremultiplied;
        }
    }
}
