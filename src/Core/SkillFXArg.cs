/*
 * Carries a skill effect's find method, centre coordinate, collected children and match type.
 */
using System.Collections.Generic;

namespace Garvibex.Core
{
	public class SkillFXArg
	{
		public FindBlockMethods Method;
		public Coordinate Center;
		public List<ICollectable> Children;
		public MatchType MatchType;

		public SkillFXArg()
		{
		}
	}
}
