/*
 * Singleton that picks a random dialog line, with its sound, for a DialogType.
 */
using System;
using System.Collections.Generic;
using PelviRio;

namespace Garvibex
{
	public class DialogDataManager:GameDataBase<DialogData>
	{
		private static DialogDataManager m_Instance = new DialogDataManager ();

		private DialogDataManager ()
		{
		}

		public DialogValue RandomOne(DialogType type)
		{
			DialogValue ret = new DialogValue();
			// The enum value is the row id. An unknown type yields a default row with empty lists,
			// so both result strings stay empty.
			DialogData data = GetSafeData((int)type);

			List<string> dialogList = data.DialogString;

			int index = MathUtility.GetIntRandom(dialogList.Count,0);

			if(index < dialogList.Count)
			{
				ret.Dialog = dialogList[index];
				// Sound is set only when the sound list has an entry at the same index.
				if(index < data.DialogSound.Count)
				{
					ret.Sound = data.DialogSound[index];
				}
			}

			return ret;
		}
	
		public static DialogDataManager Instance
		{
			get{return DialogDataManager.m_Instance;}
		}
	}
}
