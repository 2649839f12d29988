/*
 * Parses a piece item's effect string of the form compound|count|cash into the item it compounds
 * into, the number of pieces needed and a cash cost. A string without exactly three parts leaves
 * all three values at 0. A non-numeric part is logged, and fields parsed before it keep their
 * values; for example, "7|x|5" keeps CompoundItemId 7 with the others at 0.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;

namespace Garvibex
{
    public class PieceData
    {
        private int m_CompoundItemId;
        private int m_NeedCount;
        private int m_NeedCash;
        public PieceData()
        {

        }
        public PieceData(string Str)
        {
            try
            {
                string[] fstr = Str.Split('|');
                if (fstr.Length == 3)
                {
                    m_CompoundItemId = int.Parse(fstr[0]);
                    m_NeedCount = int.Parse(fstr[1]);
                    m_NeedCash = int.Parse(fstr[2]);
                }
            }
            catch (Exception e)
            {
                PelviRio.GameDebug.Log("Get PieceData Error!" + e.Message);
            }
        }

        public int CompoundItemId
        {
            get { return m_CompoundItemId; }
        }
        public int NeedCount
        {
            get { return m_NeedCount; }
        }
        public int NeedCash
        {
            get { return m_NeedCash; }
        }
    }
}
