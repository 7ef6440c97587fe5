namespace BananaSplit
{
    /// <summary>
    /// Enumerator for Splash Screen stages
    /// </summary>
    public enum SplashStage
    {
        /// <summary>
        /// Stages of the splash screen, shown in this order.
        /// </summary>
        Notice,
        Boss,
        EndSplash
    }
}
