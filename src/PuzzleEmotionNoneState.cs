using UnityEngine;
using Garvibex.Core;

public class PuzzleEmotionNoneState : StateMachineBehaviour 
{
	// OnStateEnter is called when transition starts and the state machine starts to evaluate this state
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// Expects the animator to be a direct child of the block wrapper; otherwise nothing is
		// hidden.
		PuzzleBlockWrapper wrapper = animator.gameObject.transform.parent.GetComponent<PuzzleBlockWrapper>();
		if (wrapper) {
			wrapper.HideAnim();
		}
	}
}
