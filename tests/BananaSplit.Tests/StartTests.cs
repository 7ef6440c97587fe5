using Xunit;

namespace BananaSplit.Tests
{
    public class StartTests
    {
        [Fact]
        public void SplashFadesThroughItsStagesToTheTitleMenu()
        {
            using (TestGame game = new TestGame())
            {
                Assert.Equal(EGameState.SPLASH, game.Get<EGameState>("gameState"));
                game.Step(60 * 7);
                Assert.Equal(EGameState.MENU, game.Get<EGameState>("gameState"));
                Assert.False(game.Get<Menu>("menu").hasPressedStart);
            }
        }
    }
}
