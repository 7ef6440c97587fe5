namespace BananaSplit
{
#if WINDOWS || XBOX
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            using (BananaSplit game = new BananaSplit())
            {
                // "editor" on the command line starts the level editor in place of the game.
                game.editorMode = System.Array.IndexOf(args, "editor") >= 0;
                game.Run();
            }
        }
    }
#endif
}
