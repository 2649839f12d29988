/*
 * Carries one integer, Damage, to FireDamageToEnemyEvent's handlers.
 */
using System;

namespace Garvibex
{
    public class DamageToEnemyEventArg : EventArgs
    {
        public int Damage;
    }
}
