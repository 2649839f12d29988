/*
 * Holds one row of the group equipment table. ParseCSV reads, in order, the id, the user ids
 * allowed to trigger the row, a list of ints stored as LevelScene values, and a list of effect
 * strings. Each effect string becomes a GroupEquipEffectData. The two trigger checks treat an
 * empty limit list as no limit at all.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

namespace Garvibex
{
    public class GroupEquipData : CSVData
    {
        private List<int> m_GroupUserLimit = new List<int>();
        private List<LevelScene> m_LevelSceneLimit = new List<LevelScene>();
        private List<GroupEquipEffectData> m_EffectData = new List<GroupEquipEffectData>();

        public GroupEquipData() { }

        public List<int> GroupUserLimit
        {
            get { return m_GroupUserLimit; }
        }
        public List<GroupEquipEffectData> EffectData
        {
            get { return m_EffectData; }
        }

        public override bool ParseCSV(string[] ItemData)
        {
            bool ok = true;
            CSVUtility csv = new CSVUtility(ItemData);
            m_Id = csv.GetInt;
            m_GroupUserLimit = csv.GetIntList;
            List<int> temp = csv.GetIntList;
            for (int i = 0; i < temp.Count; i++)
            {
                m_LevelSceneLimit.Add((LevelScene)temp[i]);
            }
            List<string> effect = csv.GetStringList;
            // The effect list is replaced with a fresh one on every parse.
            m_EffectData = new List<GroupEquipEffectData>();
            for (int i = 0; i < effect.Count; i++)
            {
                GroupEquipEffectData effectData = new GroupEquipEffectData(effect[i]);
                m_EffectData.Add(effectData);
            }
            return ok;
        }

        /// <summary>
        /// True when the limit list is empty or contains UserId. For example, a limit of
        /// [1001,1002] lets 1001 trigger but not 1003, and an empty limit lets any id trigger.
        /// </summary>
        public bool IsUserCanTrigger(int UserId)
        {
            bool ok = false;
            if (m_GroupUserLimit.Count == 0 || m_GroupUserLimit.Contains(UserId))
            {
                ok = true;
            }
            return ok;
        }

        /// <summary>
        /// Same rule for scenes: an empty scene list allows every scene.
        /// </summary>
        public bool IsSceneCanTrigger(LevelScene scene)
        {
            bool ok = false;
            if (m_LevelSceneLimit.Count == 0 || m_LevelSceneLimit.Contains(scene))
            {
                ok = true;
            }
            return ok;
        }
    }
}
