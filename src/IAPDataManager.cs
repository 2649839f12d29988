/*
 * Eagerly created single holder for IAPData rows.
 */
namespace Garvibex
{
    public class IAPDataManager : GameDataBase<IAPData>
    {
        private IAPDataManager() { }
        private static IAPDataManager m_Instance = new IAPDataManager();
        /// <summary>
        /// Maps a store product name back to its row by exact string equality. Returns the first
        /// match, or null when no row matches, including when productName is null.
        /// </summary>
        public IAPData GetIAPDataByProductName(string productName)
        {
            IAPData iapData = null;
            foreach (var item in m_DataList)
            {
                IAPData temp = (IAPData)item.Value;
                if (temp.ProductName == productName)
                {
                    iapData = temp;
                    break;
                }
            }
            return iapData;
        }
        public static IAPDataManager Instance
        {
            get
            {
                return m_Instance;
            }
        }
    }
}
