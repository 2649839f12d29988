/*
 * Event data handing over the main camera for a UI refresh.
 */
using System;
using UnityEngine;

namespace Garvibex
{
    public class RefreshGameUICameraArg : EventArgs
    {
        public Camera mainCamera;
    }
}
