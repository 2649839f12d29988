/*
 * One character table row: stats, skill id lists, model and profile names, default gear ids, two
 * descriptions and three sound lists. The Get...Sound methods pick one clip name from a list at
 * random, and BlockType looks up the default weapon through ItemDataManager.
 */
using System.Collections.Generic;

namespace Garvibex
{
	public class CharacterData:CSVData
	{
		string m_Name;
		int m_Hp;
		int m_Attack;
		int m_NormalSkill;
		/// <summary>
		/// Lists start empty, so a default-constructed instance, such as one GetSafeData returns
		/// for a missing id, has non-null lists; ParseCSV replaces them.
		/// </summary>
		List<int> m_PassiveSkill = new List<int>();
		List<int> m_ActiveSkill = new List<int>();
		int m_ModelId;
		string m_profileName;
		bool m_IsHero;
		int m_DefaultWeapon;
		int m_DefaultEquip;
		string m_CharDes;
		string m_CharAtkDes;

		List<string> m_OnBattleSound = new List<string>();
		List<string> m_IdleSound = new List<string>();
		List<string> m_AttackSound = new List<string>();


		public string Name { 
			get { 
				return m_Name;
			}
		}

		public int Hp
		{
			get { return m_Hp;}
		}

		public int Attack
		{
			get{ return m_Attack;
			}
		}

		public int NormalSkill {
			get { 
				return m_NormalSkill;
			}
		}

		public List<int> PassiveSkill {
			get {
				return m_PassiveSkill;
			}
		}

		public List<int> ActiveSkill
		{
			get { return m_ActiveSkill; }
		}

		public int ModelId {
			get {
				return m_ModelId;

			}
		}

		public string ProfileName {
			get { return m_profileName; }
		}

		public bool IsHero {
			get { return m_IsHero;}
		}

		public int DefaultWeapon{
			get { return m_DefaultWeapon;}
		}

		public int DefaultEquip{
			get{ return m_DefaultEquip;}
		}

		public string CharDes {
			get {
				return m_CharDes;
			}
		}

		public string CharAtkDes{
			get { return m_CharAtkDes;}
		}

	

		public List<string> OnBattleSound {
			get {
				return m_OnBattleSound;
			}
		}

		public List<string> IdleSound{
			get {
				return m_IdleSound;
			}
		}

		public List<string> AttackSound{
			get{ 
				return m_AttackSound;
			}
		}


		/// <summary>
		/// Columns in order: id, name, hp, attack, normal skill, passive and active skill lists,
		/// model id, profile name, hero flag, default weapon and equip, the two descriptions, then
		/// the battle, idle and attack sound lists.
		/// </summary>
		public override bool ParseCSV (string[] ItemData)
        {
            bool ret = true;
            CSVUtility u = new CSVUtility(ItemData);
            m_Id = u.GetInt;
            m_Name = u.GetString;
            m_Hp = u.GetInt;
            m_Attack = u.GetInt;
            m_NormalSkill = u.GetInt;
			m_PassiveSkill = u.GetIntList;
			m_ActiveSkill = u.GetIntList;
            m_ModelId = u.GetInt;
			m_profileName = u.GetString;
			m_IsHero = u.GetBool;
			m_DefaultWeapon = u.GetInt;
			m_DefaultEquip = u.GetInt;
			m_CharDes = u.GetString;
			m_CharAtkDes = u.GetString;
			m_OnBattleSound = u.GetStringList;
			m_IdleSound = u.GetStringList;
			m_AttackSound = u.GetStringList;
            return ret;
        }

		/// <summary>
		/// An empty list gives string.Empty, and a single entry is returned without a random draw.
		/// Otherwise a random index is drawn, and the bound check leaves string.Empty if the index
		/// falls outside the list.
		/// </summary>
		public string GetOnBattleSound()
		{
			string ret = string.Empty;

			if(m_OnBattleSound.Count == 1)
			{
				ret = m_OnBattleSound[0];
			}else if(m_OnBattleSound.Count > 1)
			{
				int index = MathUtility.GetIntRandom(m_OnBattleSound.Count,0);
				if(index < m_OnBattleSound.Count)
				{
					ret = m_OnBattleSound[index];
				}
			}

			return ret;
		}

		/// <summary>
		/// Uses the same selection rule as GetOnBattleSound, applied to the idle sounds.
		/// </summary>
		public string GetIdleSound()
		{
			string ret = string.Empty;
			
			if(m_IdleSound.Count == 1)
			{
				ret = m_IdleSound[0];
			}else if(m_IdleSound.Count > 1)
			{
				int index = MathUtility.GetIntRandom(m_IdleSound.Count,0);
				if(index < m_IdleSound.Count)
				{
					ret = m_IdleSound[index];
				}
			}
			
			return ret;
		}

		/// <summary>
		/// Uses the same selection rule as GetOnBattleSound, applied to the attack sounds.
		/// </summary>
		public string GetAttackSound()
		{
			string ret = string.Empty;
			
			if(m_AttackSound.Count == 1)
			{
				ret = m_AttackSound[0];
			}else if(m_AttackSound.Count > 1)
			{
				int index = MathUtility.GetIntRandom(m_AttackSound.Count,0);
				if(index < m_AttackSound.Count)
				{
					ret = m_AttackSound[index];
				}
			}
			
			return ret;
		}

		/// <summary>
		/// 角色防御类型
		/// </summary>
		public BlockType BlockType {
			get {
				// When m_DefaultWeapon is not loaded, GetSafeData returns a fresh default ItemData
				// rather than null, so the result then depends on what GetWeaponEffect gives for
				// that default.
				ItemData item = ItemDataManager.Instance.GetSafeData(m_DefaultWeapon);
				return item.GetWeaponEffect().BlockType;
			}
		}
    }


}
