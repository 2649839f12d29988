/*
 * Event data pairing a NewMaskType with its HadNew flag.
 */
using System;
using Garvibex.UI;

namespace Garvibex
{
    public class RefreshNewMaskArg : EventArgs
    {
        public NewMaskType type;
        public bool HadNew;
    }
}
