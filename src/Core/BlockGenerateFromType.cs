/*
 * Where a block came from; mole appearance passes Spawn.
 */
namespace Garvibex.Core
{
    public enum BlockGenerateFromType
    {
        Init,
        Spawn,
        CharacterThrow,
    }
}
