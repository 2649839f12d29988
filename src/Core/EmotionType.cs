/*
 * Emotion states: none, a hint, happy and sad.
 */
namespace Garvibex.Core
{
    public enum EmotionType
    {
        None,
        Emotion_Hint,
        Emotion_Happy,
        Emotion_Sad,
    }
}
