namespace Garvibex
{
    /// <summary>
    /// One particle row: the prefab name behind a particle id.
    /// </summary>
    public class ParticleData : CSVData
    {
        private string m_ParticleName = string.Empty;

        public string ParticleName { get { return m_ParticleName; } }

        public override bool ParseCSV(string[] ItemData)
        {
            bool ret = true;
            CSVUtility csv = new CSVUtility(ItemData);
            m_Id = csv.GetInt;
            m_ParticleName = csv.GetString;
            return ret;
        }
    }
}
