namespace BananaSplit
{
    /// <summary>
    /// Enumerator for the enemy types
    /// </summary>
    enum EnemyType
    {
        /// <summary>
        /// Kinds of enemy; EnemyCrumpet sets Crumpet.
        /// </summary>
        SourMilk,
        SourMilkBouncy,
        SourMilkSpecial,
        Crumpet,
        Muffin
    }
}
