using UnityEngine;

namespace Garvibex
{
    public static partial class SpriteUtility
    {
        /// <summary>
        /// The portrait of the player's icon index (a GameConfigData portrait).
        /// </summary>
        public static Sprite GetPortrait(int iconIndex)
        {
            return GetSprite(GameConfigDataManager.Instance.GetIconStr(iconIndex));
        }
    }
}
