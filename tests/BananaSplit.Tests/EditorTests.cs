/*
 * Drives the editor on level 0 with input sent through TestGame: it paints one collision tile,
 * places an entity, and places a trigger whose text is read from a replaced console input.
 * Pressing s then saves the level, and a fresh Level loaded from disk checks all three. The level
 * file and Triggers.xml are read before the test and written back in the finally block, so the
 * content on disk is restored even when an assertion fails.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.Storage;
using Xunit;

namespace BananaSplit.Tests
{
    public class EditorTests
    {
        /// <summary>
        /// Moves the pointer inside the game window, then presses and releases button 1 with frames
        /// stepped after each command. InputState therefore sees the button up, then down, then up
        /// on separate Updates, so its press and release checks each fire once.
        /// </summary>
        private static void Click(TestGame game, int x, int y)
        {
            game.Xdo("mousemove --window %w " + x + " " + y);
            game.Step(2);
            game.Xdo("mousedown 1");
            game.Step(3);
            game.Xdo("mouseup 1");
            game.Step(3);
        }

        /// <summary>
        /// Picks an entity from the picker, shown while Tab is held: 11 cells of 64x60 a row.
        /// </summary>
        private static void Pick(TestGame game, int entity)
        {
            game.Xdo("keydown Tab");
            // The cell centre for entity 2 is column 2, row 0: x = 2 * 64 + 32 = 160, y = 0 * 60 +
            // 30 = 30. For entity 7 it is x = 480.
            Click(game, entity % 11 * 64 + 32, entity / 11 * 60 + 30);
            game.Xdo("keyup Tab");
            game.Step(2);
        }

        [Fact]
        public void WhatIsPlacedAndPaintedIsSavedIntoTheLevelFile()
        {
            string folder = Path.Combine(StorageContainer.TitleLocation, "Content/Levels");
            byte[] level0 = File.ReadAllBytes(Path.Combine(folder, "0.lvl"));
            string triggers = File.ReadAllText(Path.Combine(folder, "Triggers.xml"));
            TextReader console = Console.In;
            try
            {
                using (TestGame game = new TestGame(true))
                {
                    Assert.Equal(EGameState.EDITOR, game.Get<EGameState>("gameState"));
                    Assert.Equal(0, TestGame.Get<int>(game.Get<Editor>("editor"), "levelIndex"));

                    // Collision painting: tile (10, 10) becomes solid.
                    game.Press("Control_L");
                    Click(game, 330, 315);
                    game.Press("Control_L");

                    Pick(game, 2);
                    Click(game, 640, 400);

                    // A trigger asks for its text, typed as a line on the console.
                    Console.SetIn(new StringReader("Hello there\n"));
                    Pick(game, 7);
                    Click(game, 500, 600);
                    Level editing = TestGame.Get<Level>(game.Get<Editor>("editor"), "level");
                    // The console line is read on a background thread, and the trigger's callback
                    // only runs from a frame's Update. So the loop steps up to 100 frames,
                    // sleeping 10 ms before each, until the trigger shows up in the level.
                    for (int i = 0; i < 100 && !TestGame.Entities(editing).Any(e => e is ObjectTrigger); i++)
                    {
                        System.Threading.Thread.Sleep(10);
                        game.Step();
                    }
                    game.Press("s");

                    // The level is reloaded from the file, so it holds only what the s press
                    // saved.
                    Level saved = new Level(game.Services, Path.Combine(folder, "0.lvl"), 0);
                    Assert.True(saved.GetCollision(10, 10));
                    Assert.Contains(TestGame.Entities(saved), e => e is EnemySourMilk && e.Position.X == 640 && e.Position.Y == 400);
                    ObjectTrigger trigger = (ObjectTrigger)TestGame.Entities(saved).Single(e => e is ObjectTrigger);
                    Assert.Equal("Hello there", TestGame.Get<string>(trigger, "triggerText"));
                    Assert.Equal(500, trigger.Position.X);
                }
            }
            finally
            {
                Console.SetIn(console);
                File.WriteAllBytes(Path.Combine(folder, "0.lvl"), level0);
                File.WriteAllText(Path.Combine(folder, "Triggers.xml"), triggers);
            }
        }
    }
}
