/*
 * Steps the splash screen at 60 frames a second and checks its stage and the game state at set
 * times.
 */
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
                SplashMenu splash = game.Get<SplashMenu>("splash");
                // After 1 s the splash shows the notice, after 4 s the Boss stage, and by 7 s the
                // title menu with Start not yet pressed.
                game.Step(60);
                Assert.Equal(SplashStage.Notice, splash.currentStage);
                game.Step(60 * 3);
                Assert.Equal(SplashStage.Boss, splash.currentStage);
                Assert.Equal(EGameState.SPLASH, game.Get<EGameState>("gameState"));
                game.Step(60 * 3);
                Assert.Equal(EGameState.MENU, game.Get<EGameState>("gameState"));
                Assert.False(game.Get<Menu>("menu").hasPressedStart);
            }
        }
    }
}
