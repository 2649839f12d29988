using System.Collections.Generic;
using UnityEngine;

namespace Garvibex
{
	/// <summary>
	/// One row of the character model table: animation timings plus two per-hit delay lists, read
	/// in fixed column order.
	/// </summary>
	public class CharModelData : CSVData
	{
		string m_ModelName;
		float m_AttackPreTime;
		float m_AttackTime;
		float m_HitTime;
		float m_ConjureTime;
		float m_DieTime;
		float m_HeavyAttackPreTime;
		float m_HeavyAttackTime;
		List<float> m_AtkDelayTime;
		List<float> m_HeavyDelayTime;
		float m_Delay_Skill_SkillTime;
		float m_Delay_Skill_NormalTime;
		float m_Delay_Normal_NormalTime;

		/// <summary>
		/// Gets the name of the model.
		/// </summary>
		/// <value>The name of the model.</value>
		public string ModelName
		{
			get { return m_ModelName; }
		}

		/// <summary>
		/// Gets the attack pre time.
		/// </summary>
		/// <value>The attack pre time.</value>
		public float AttackPreTime
		{
			get { return m_AttackPreTime; }
		}

		/// <summary>
		/// Gets the attack time.
		/// </summary>
		/// <value>The attack time.</value>
		public float AttackTime
		{
			get { return m_AttackTime; }
		}

		/// <summary>
		/// Gets the hit time.
		/// </summary>
		/// <value>The hit time.</value>
		public float HitTime
		{
			get { return m_HitTime; }
		}

		/// <summary>
		/// Gets the conjure time.
		/// </summary>
		/// <value>The conjure time.</value>
		public float ConjureTime
		{
			get { return m_ConjureTime; }
		}

		/// <summary>
		/// Gets the die time.
		/// </summary>
		/// <value>The die time.</value>
		public float DieTime
		{
			get { return m_DieTime; }
		}

		/// <summary>
		/// Gets the heavy attack pre time.
		/// </summary>
		/// <value>The heavy attack pre time.</value>
		public float HeavyAttackPreTime
		{
			get { return m_HeavyAttackPreTime; }
		}

		/// <summary>
		/// Gets the heavy attack time.
		/// </summary>
		/// <value>The heavy attack time.</value>
		public float HeavyAttackTime
		{
			get { return m_HeavyAttackTime; }
		}

		public List<float> AtkDelayTime
		{
			get { return m_AtkDelayTime; }
		}

		public List<float> HeavyDelayTime
		{
			get{ return m_HeavyDelayTime;}
		}

		/// <summary>
		/// Gets the delay_ skill_ skill time.
		/// 技能100-》技能100
		/// </summary>
		/// <value>The delay_ skill_ skill time.</value>
		public float Delay_Skill_SkillTime
		{
			get { return m_Delay_Skill_SkillTime; }
		}

		/// <summary>
		/// Gets the delay_ skill_ normal time.
		/// 技能100-》普通
		/// </summary>
		/// <value>The delay_ skill_ normal time.</value>
		public float Delay_Skill_NormalTime
		{
			get { return m_Delay_Skill_NormalTime; }
		}

		/// <summary>
		/// Gets the delay_ normal_ normal time.
		/// 普通-》普通
		/// </summary>
		/// <value>The delay_ normal_ normal time.</value>
		public float Delay_Normal_NormalTime
		{
			get { return m_Delay_Normal_NormalTime; }
		}

		/// <summary>
		/// Columns are consumed strictly in sequence, so the field order here must match the CSV
		/// column order exactly; inserting a column shifts every later field.
		/// </summary>
		public override bool ParseCSV (string[] ItemData)
		{
			bool ret = true;
			CSVUtility u = new CSVUtility(ItemData);
			m_Id = u.GetInt;
			m_ModelName = u.GetString;
			m_AttackPreTime = u.GetFloat;
			m_AttackTime = u.GetFloat;
			m_HitTime = u.GetFloat;
			m_ConjureTime = u.GetFloat;
			m_DieTime = u.GetFloat;
			m_HeavyAttackPreTime = u.GetFloat;
			m_HeavyAttackTime = u.GetFloat;
			// The two delay lists each occupy one column and sit between the heavy attack time and
			// the three Delay_ timings.
			m_AtkDelayTime = u.GetFloatList;
			m_HeavyDelayTime = u.GetFloatList;
			// The three trailing delays are read after both lists, so a list column format change
			// also misaligns these.
			m_Delay_Skill_SkillTime = u.GetFloat;
			m_Delay_Skill_NormalTime = u.GetFloat;
			m_Delay_Normal_NormalTime = u.GetFloat;

			return ret;
		}
	}
}
