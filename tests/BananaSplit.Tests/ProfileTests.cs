/*
 * Exercises profile sign-in, the saving and loading of options, and trial mode through the menu,
 * after StartAtMenu has passed the splash and pressed Start. One test saves changed volumes and
 * screen scale, then checks that a second PlayerProfile loads the same values once it has a
 * storage device and two updates. The trial tests move through the menu with held keys and check
 * afterwards that trial mode is still on.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace BananaSplit.Tests
{
    public class ProfileTests
    {
        [Fact]
        public void StartSignsInAndSavedOptionsLoadIntoANewProfile()
        {
            using (TestGame game = new TestGame())
            {
                game.StartAtMenu();
                PlayerProfile profile = PlayerProfile.instance;
                Assert.True(game.Get<Menu>("menu").hasPressedStart);
                Assert.NotNull(profile.gamer);
                Assert.True(profile.profileLoaded);

                profile.effectsVol = 0.3f;
                profile.musicVol = 0.6f;
                profile.screenScale = 0.9f;
                profile.SaveProfile(false, -1);

                // A new profile is built beside the shared one and given two Update calls before
                // its loaded values are checked.
                PlayerProfile loaded = new PlayerProfile(game, game.Services);
                loaded.SelectStorageDevice();
                loaded.Update(new GameTime());
                loaded.Update(new GameTime());
                Assert.True(loaded.profileLoaded);
                Assert.Equal(0.3f, loaded.effectsVol);
                Assert.Equal(0.6f, loaded.musicVol);
                Assert.Equal(0.9f, loaded.screenScale);
            }
        }

        [Fact]
        public void TrialMenuOffersPurchaseAndBuyingLeavesTheTrialOn()
        {
            using (TestGame game = new TestGame())
            {
                game.StartAtMenu();
                Menu menu = game.Get<Menu>("menu");
                Assert.True(PlayerProfile.instance.isInTrialMode);

                // In trial mode Up from New Game wraps to Buy Full Version, one step a press.
                game.Press("Up", 10);
                Assert.Equal(EMenuItems.Purchase, menu.currentSelection);

                // Pressing A on Purchase puts the selection back on Start, and the simulated trial
                // stays on in both the guide and the profile.
                game.Press("a");
                Assert.Equal(EMenuItems.Start, menu.currentSelection);
                Assert.True(Guide.IsTrialMode);
                Assert.True(PlayerProfile.instance.isInTrialMode);
            }
        }

        [Fact]
        public void TrialEndsOnLevelSixteenWithTheFeaturesScreen()
        {
            using (TestGame game = new TestGame())
            {
                game.StartAtMenu();
                game.Play(16);
                Assert.True(game.Get<bool>("onFeatures"));

                // Input waits five seconds; then X goes to the menu and asks to purchase.
                game.Press("x");
                // The first X falls inside the five seconds, so play continues; 300 frames later
                // the second X is taken.
                Assert.Equal(EGameState.GAME, game.Get<EGameState>("gameState"));
                game.Step(60 * 5);
                game.Press("x");
                Assert.Equal(EGameState.MENU, game.Get<EGameState>("gameState"));
                Assert.True(PlayerProfile.instance.isInTrialMode);
            }
        }
    }
}
