/*
 * Delegate types for callbacks taking zero, one or two arguments.
 */
namespace PelviRio
{
    public delegate void Callback();
    public delegate void Callback<T>(T arg);
    public delegate void Callback<T1, T2>(T1 arg1, T2 arg2);
}
