/*
 * Abstract MonoBehaviour base that requires subclasses to provide a protected InitObject setup
 * hook.
 */
using UnityEngine;
using PelviRio;
using Garvibex.UI;
using UnityEngine.UI;
using Garvibex;

namespace Garvibex.UI
{
    public abstract class ShareObject : MonoBehaviour
    {
        protected abstract void InitObject();
    }
}
