/*
 * Works out and reports score for a puzzle round, wrapping a CoreCounter built over the scene's
 * pan. Each Get...Score method reads the id's own data table for a base score, and most add a
 * target bonus when the level's collect targets match the id. Block and match scores may also be
 * negated by the counter. AddScore turns a score into a floating FX over a board cell and a battle
 * add-score event.
 */
using System;
using PelviRio;
using System.Collections.Generic;
using UnityEngine;

namespace Garvibex.Core
{
    public class PuzzleCounter
    {
        private PuzzlePanScene m_panScene;
        private CoreCounter m_counter;

        /// <summary>
        /// Collect targets of the level that is current when this counter is built; IsTarget checks
        /// ids against them.
        /// </summary>
        private List<CollectData> m_collectData;

        public PuzzleCounter(PuzzlePanScene panScene)
        {
            m_panScene = panScene;
			m_collectData = Singleton<GameManager>.Instance.CurrentLevelData.CollectTarget;
            m_counter = new CoreCounter(m_panScene.Pan);
        }

        public CoreCounter CoreCounter {
            get { return m_counter; }
        }

        public void Reset()
        {
            m_counter.Reset();
        }

        public void RoundEnd()
        {
            m_counter.RoundEnd();
        }

        /// <summary>
        /// True when any collect target matches the id per CoreDefine.IsTargetMatch; an empty
        /// target list gives false.
        /// </summary>
        public bool IsTarget(int id)
        {
            for (int i = 0; i < m_collectData.Count; ++i)
            {
                if (CoreDefine.IsTargetMatch(id, (int)m_collectData[i].Type))
                {
                    return true;
                }
            }
            return false;
        }

        public void AddScore(int score, Coordinate coord)
        {
            // A zero score shows no FX and fires no event.
            if (score == 0)
            {
                return;
            }
            // The coordinate becomes a local position under BlockRoot and then a world point, so
            // the FX appears over that cell.
            Vector3 bornPosition = m_panScene.BlockRoot.transform.TransformPoint(CoreUtility.CoordinateToPosition(coord));
            m_panScene.FXManager.PlayAddScoreFX(bornPosition, score);

			BattleAddScoreArg arg = new BattleAddScoreArg();
			arg.Score = score;
			Singleton<EventSystem>.Instance.FireBattleAddScoreEvent(this, arg);
        }

        public int GetBlockScore(int id)
        {
            int score = 0;
            // Ids that are not blocks score 0. Example: Score 10 and TargetScore 5 on a target id
            // give 15, or -15 if the counter reverses that match type.
            if (CoreDefine.IsBlock(id))
            {
                BlockInstanceData data = BlockInstanceDataManager.Instance.GetData(id);
                score = data.Score;
                if (IsTarget(id))
                {
                    score += data.TargetScore;
                }
                if (m_counter.NeedReverseScore(data.MatchData.MatchType))
                {
                    score = -score;
                }
            }
            return score;
        }

        public int GetMatchScore(MatchMethod type, MatchType matchType, int combo)
        {
            // Combo counts from zero: a base of 20 with combo 2 gives 20 * 3 = 60, negated when
            // the match type is reversed.
            int score = m_counter.GetMatchScore(type) * (combo + 1);
            if (m_counter.NeedReverseScore(matchType))
            {
                score = -score;
            }
            return score;
        }

        public int GetExpScore(int id)
        {
            return m_counter.FetchTriggerScore(id);
        }

        /// <summary>
        /// Unlike block and match scores, pan block, buff and special scores are not negated here.
        /// </summary>
        public int GetPanBlockScore(int id)
        {
            int score = 0;
            if (CoreDefine.IsPanBlock(id))
            {
                PanBlockData data = PanBlockDataManager.Instance.GetData(id);
                score = data.Score;
                if (IsTarget(id))
                {
                    score += data.TargetScore;
                }
            }
            return score;
        }

        public int GetBuffScore(int id)
        {
            int score = 0;
            if (CoreDefine.IsBuff(id))
            {
                BlockBuffData data = BlockBuffDataManager.Instance.GetData(id);
                score = data.Score;
                if (IsTarget(id))
                {
                    score += data.TargetScore;
                }
            }
            return score;
        }

        public int GetSpecialScore(int id)
        {
            int score = 0;
            // Special scores get no target bonus.
            if (CoreDefine.IsSpecial(id))
            {
                CoreBlockSpecialData data = BlockSpecialDataManager.Instance.GetData(id);
                score = data.Score;
            }
            return score;
        }
    }
}
