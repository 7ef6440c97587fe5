namespace BananaSplit
{
    /// <summary>
    /// Enumerator for the hazard types
    /// </summary>
    enum HazardType
    {
        /// <summary>
        /// Kinds of hazard; HazardFlameMachine sets FlameMachine.
        /// </summary>
        IceMachine,
        FlameMachine,
        Knife,
        Rotor
    }
}
