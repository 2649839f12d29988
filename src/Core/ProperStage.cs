/*
 * Stages of the prop that last acted; UseProper records Running.
 */
namespace Garvibex.Core
{
    public enum ProperStage
    {
        None,
        Running,
    }
}
