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
                game.Run();
            }
        }
    }
#endif
}
