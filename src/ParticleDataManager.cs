namespace Garvibex
{
    /// <summary>
    /// Singleton table of particle prefabs, keyed by particle id.
    /// </summary>
    public class ParticleDataManager : GameDataBase<ParticleData>
    {
        private ParticleDataManager()
        {
        }

        private static ParticleDataManager m_Instance = new ParticleDataManager();

        public static ParticleDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}
