/*
 * Plain data holder with four public string fields, no logic, each null until assigned.
 */
using UnityEngine;

namespace Garvibex {
	public class Appquest{

		public string QuestId;
		public string Message;
		public string FromId;
		public string FromName;

	}
}
