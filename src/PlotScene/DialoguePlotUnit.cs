using UnityEngine;

namespace Garvibex.PlotScene
{
    /// <summary>
    /// One line of dialogue in a plot prefab; ManualName names the portrait prefab shown with it,
    /// which the loading scene caches before the plot plays.
    /// </summary>
    public class DialoguePlotUnit : MonoBehaviour
    {
        public string ManualName;
    }
}
