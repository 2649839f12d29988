namespace Garvibex.Battle
{
    using UnityEngine;

    /// <summary>
    /// One floating number over a character (damage, heal, miss).
    /// </summary>
    public class DamageShow
    {
        public Color color = Color.white;
        public string text = string.Empty;
    }
}
