/*
 * Holds the singleton table of block effect rows, which BlockBuffData looks up by its effect id.
 */
using PelviRio;

namespace Garvibex
{
    public class BlockEffectDataManager : GameDataBase<BlockEffectData>
    {
        private BlockEffectDataManager()
        {
        }

        private static BlockEffectDataManager m_Instance = new BlockEffectDataManager();

        public static BlockEffectDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}
