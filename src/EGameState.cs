namespace BananaSplit
{
    /// <summary>
    /// Enumerator for Gamestates
    /// </summary>
    enum EGameState
    {
        /// <summary>
        /// Top-level screens the game switches between.
        /// </summary>
        SPLASH,
        MENU,
        OPTIONS,
        GAME,
        CREDITS,
        GAMEOVER,
        EDITOR
    }
}
