using System.Collections.Generic;

namespace Garvibex.Core
{
    /// <summary>
    /// Summary of one finished cascade: removed counts per block type.
    /// </summary>
    public class CoreEliminateInfoCommand : CoreCommand
    {
        public List<BlockEliminateInfo> info = new List<BlockEliminateInfo>();

        public CoreEliminateInfoCommand()
        {
            Type = CoreCommandType.EliminateInfo;
        }
    }
}
