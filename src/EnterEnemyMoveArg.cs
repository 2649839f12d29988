/*
 * An empty argument passed through FireEnterEnemyMoveEvent to EnterEnemyMoveHandler.
 */
using System;

namespace Garvibex
{
    public class EnterEnemyMoveArg : EventArgs
    {
    }
}
