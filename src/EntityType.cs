/*
 * Tags that the collision code switches on before casting the other entity.
 */
using System;

namespace BananaSplit
{
    //Entity Enumerator
    public enum EntityType
    {
        Player,
        Enemy,
        Hazard,
        Object,
        Bullet,
        Buddy,
        NotDeclared
    }
}
