/*
 * Animator state behaviour with no overrides, so its state runs no code.
 */
using UnityEngine;

public class PuzzleEmotionState : StateMachineBehaviour 
{
}
