namespace Garvibex
{
}
