/*
 * Holds one parsed skill action row as read-only values: an id, five particle ids and a bullet
 * name.
 */
namespace Garvibex
{
    /// <summary>
    /// One skill action row: the particle ids (ParticleData) and the bullet prefab a skill shows.
    /// </summary>
    public class SkillActionData : CSVData
    {
        private int m_PreParticle;
        private int m_AtkParticle;
        /// <summary>
        /// Stays empty until ParseCSV sets it, so Bullet never returns null.
        /// </summary>
        private string m_Bullet = string.Empty;
        private int m_BulletParticle;
        private int m_AoeParticle;
        private int m_HiterParticle;

        public int PreParticle { get { return m_PreParticle; } }
        public int AtkParticle { get { return m_AtkParticle; } }
        public string Bullet { get { return m_Bullet; } }
        public int BulletParticle { get { return m_BulletParticle; } }
        public int AoeParticle { get { return m_AoeParticle; } }
        public int HiterParticle { get { return m_HiterParticle; } }

        /// <summary>
        /// The reads follow the column order: id, pre, attack, bullet, bullet particle, area and
        /// hit particles; a column out of place shifts every later field.
        /// </summary>
        public override bool ParseCSV(string[] ItemData)
        {
            bool ret = true;
            CSVUtility csv = new CSVUtility(ItemData);
            m_Id = csv.GetInt;
            m_PreParticle = csv.GetInt;
            m_AtkParticle = csv.GetInt;
            m_Bullet = csv.GetString;
            m_BulletParticle = csv.GetInt;
            m_AoeParticle = csv.GetInt;
            m_HiterParticle = csv.GetInt;
            return ret;
        }
    }
}
