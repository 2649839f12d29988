/*
 * Event payload carrying the purchased product's id.
 */
using System;

namespace Garvibex
{
    public class BuySomethingSuccessArg : EventArgs
    {
        public string ProductId;
    }
}
