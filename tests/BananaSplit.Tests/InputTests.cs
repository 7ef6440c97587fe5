/*
 * Sets a rumble on the shared input state, then reads its private rumbles list by reflection as
 * frames pass.
 */
using System.Collections;
using Xunit;

namespace BananaSplit.Tests
{
    public class InputTests
    {
        [Fact]
        public void RumbleStopsAfterItsDuration()
        {
            using (TestGame game = new TestGame())
            {
                InputState.instance.SetRumble(0.2f, 1, 1);
                // Six frames is 0.1 s of game time; six plus the next twelve is 0.3 s, either side
                // of the 0.2 passed in.
                game.Step(6);
                Assert.Single(TestGame.Get<IList>(InputState.instance, "rumbles"));
                game.Step(12);
                Assert.Empty(TestGame.Get<IList>(InputState.instance, "rumbles"));
            }
        }
    }
}
