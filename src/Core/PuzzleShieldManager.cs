/*
 * Animates shields absorbing matched blocks. CheckPlayShieldEffect looks at each match type that
 * has shield blocks in CoreShieldManager. If the block counter eliminated any of that type, it
 * flies copies of the eliminated same-type blocks into the first shield block, then plays a
 * coloured shine on that shield. Both effects are started through UnityTimer when their delay is
 * positive and run at once otherwise.
 */
using System.Collections.Generic;
using PelviRio;
using UnityEngine;
using DG.Tweening;

namespace Garvibex.Core
{
	public class PuzzleShieldManager
	{
		/// <summary>
		/// Seconds used for the fly tween, the shine FX lifetime and the time the shield image
		/// stays hidden.
		/// </summary>
		public const float m_shieldTime = 0.8f;

		private PuzzlePanScene m_panScene;
		private CoreShieldManager m_coreShieldManager;
		/// <summary>
		/// Shine FX name for each of six match types; PlayShieldShineEffect looks up the shield
		/// block's own match type here.
		/// </summary>
		private Dictionary<MatchType, string> m_matchStringList = new Dictionary<MatchType, string>();

		public PuzzleShieldManager(PuzzlePanScene pan)
		{
			m_panScene = pan;
			m_coreShieldManager = pan.Pan.ShieldManager;
			initMatchStringList ();
		}

		private void initMatchStringList()
		{
			m_matchStringList.Add(MatchType.Warrior, "FX_Shield_Absorb_Green");
			m_matchStringList.Add(MatchType.Sniper, "FX_Shield_Absorb_Yellow");
			m_matchStringList.Add(MatchType.Wizard, "FX_Shield_Absorb_White");
			m_matchStringList.Add(MatchType.Healer, "FX_Shield_Absorb_Blue");
			m_matchStringList.Add(MatchType.Supporter, "FX_Shield_Absorb_Red");
			m_matchStringList.Add(MatchType.Assassin, "FX_Shield_Absorb_Black");
		}

		public void CheckPlayShieldEffect(CoreBlockCounter counter)
		{
			if (counter != null)
			{
				if (m_coreShieldManager.ShieldDict.Count > 0)
				{
					foreach (KeyValuePair<MatchType, List<CoreBlock>> pair in m_coreShieldManager.ShieldDict)
					{
						if (pair.Value.Count > 0) {
							MatchType matchType = pair.Key;
							List<CoreBlock> list = pair.Value;
							int matchTypeId = CoreDefine.GetIdFromType(matchType);
							// Only a type with a positive id and a positive total in the counter
							// triggers an effect, and only the first shield block of that type is
							// animated.
							if (matchTypeId > 0)
							{
								if (counter.TotalCounter.ContainsKey(matchTypeId))
								{
									int count = counter.TotalCounter[matchTypeId];
									if (count > 0)
									{
										// Do Absorb Animation & Shine Fx //

										CoreBlock coreBlock = list[0];
										PuzzleBlockWrapper wrapper = m_panScene[coreBlock.Coord];
										float delay = PlayAbsorbBlockEffect(wrapper);
										PlayShieldShineEffect(wrapper, delay);
									}
								}
							}
						}
					}
				}
			}
		}

		public bool IsBlockedByShield(int id)
		{
			return m_coreShieldManager.IsBlockedByShield (id);
		}

		private void PlayShieldShineEffect(PuzzleBlockWrapper node, float delay)
		{
			Callback callback = new Callback(() => {
				MatchType matchType = node.Block.Data.MatchData.MatchType;
				string path = m_matchStringList[matchType];
				GameObject fx = Singleton<AssetManager>.Instance.LoadInstance(path, node.transform, Vector3.zero, Vector3.zero, Vector3.one);
				// The shield image is hidden while the FX plays and shown again when the FX is
				// despawned after m_shieldTime.
				node.Image.enabled = false;
				Singleton<AssetManager>.Instance.DeSpawn(fx, m_shieldTime);
				Singleton<UnityTimer>.Instance.StartTimer(m_shieldTime, () => {
					node.Image.enabled = true;
				});
			});
			if (delay > 0f)
			{
				Singleton<UnityTimer>.Instance.StartTimer(delay, callback);
			}
			else 
			{
				callback.Invoke();
			}
		}

		private float PlayAbsorbBlockEffect(PuzzleBlockWrapper node)
		{
			List<float> delayList = new List<float> ();
			List<CoreEliminateUnit> unitList = m_panScene.Pan.EliminateUnits;
			for (int index = 0; index < unitList.Count; ++index)
			{
				CoreEliminateUnit unit = unitList[index];
				EliminatedTargets targets = unit.EliTarget;
				// Walks every eliminated coordinate of every eliminate unit. A block whose match
				// type equals the shield's converted type flies to the shield, delayed by its
				// trigger method's offset, or by 0 when it has no trigger info.
				foreach (KeyValuePair<Coordinate, EliminatedCoordInfo> pair in targets.EliminatedInfos)
				{
					Coordinate coord = pair.Key;
					EliminatedCoordInfo info = pair.Value;
					FindBlockMethods method = FindBlockMethods.None;
					if (info.TriggerInfo != null)
					{
						method = info.TriggerInfo.Method;
					}
					CoreBlock block = info.GetBlock();
					if (block != null)
					{
						PuzzleBlockWrapper wrapper = m_panScene[coord];
						MatchType shieldType = CoreDefine.ShieldTypeToMatchType(node.Block.Type);
						MatchType wrapperType = wrapper.Block.Data.MatchData.MatchType;
						if (shieldType == wrapperType)
						{
							float delay = 0f;
							if (method != FindBlockMethods.None)
							{
								delay = m_panScene.GetOffsetDelay(method);
							}
							delayList.Add(delay);
							PlaySingleFlyBlockEffect(wrapper, node, delay);
						}
					}
				}
			}

			float maxDelay = 0f;
			if (delayList.Count > 0)
			{
				delayList.Sort();
				maxDelay = delayList[0];
			}

			return maxDelay;
		}

		private void PlaySingleFlyBlockEffect(PuzzleBlockWrapper fromNode, PuzzleBlockWrapper toNode, float delay)
		{
			Callback callback = new Callback(() => 
				{
				// create a copy
				GameObject go = GameObject.Instantiate(fromNode.gameObject);
				Vector3 tempFrom = m_panScene.CoordinateToWorldPosition(fromNode.Block.Coord);
				go.transform.SetParent(m_panScene.FXManager.FrontRoot.transform);
				go.transform.localScale  = Vector3.one;
				go.transform.position = tempFrom;
				Vector3 tempTo = m_panScene.CoordinateToWorldPosition(toNode.Block.Coord);
				Vector3[] path = TweenUtility.GetBezierMovePath(tempFrom, tempTo, true);
				Sequence seq = DOTween.Sequence();
				// The copy moves along a curved path while shrinking to 0.2 scale over
				// m_shieldTime, and is destroyed when the path ends.
				seq.Append(go.transform.DOPath(path, m_shieldTime, PathType.CatmullRom, PathMode.Full3D).OnComplete(() => 
				    {
						GameObject.Destroy(go);
					}))
						.Join(go.transform.DOScale(0.2f, m_shieldTime));
			});

			if (delay > 0f)
			{
				Singleton<UnityTimer>.Instance.StartTimer(delay, callback);
			}
			else 
			{
				callback.Invoke();
			}
		}
	}
}
