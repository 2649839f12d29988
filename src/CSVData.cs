/*
 * Base for table rows: subclasses fill m_Id and their fields in ParseCSV, while the base version
 * returns false.
 */
namespace Garvibex
{
public class CSVData
{
    protected int m_Id;

    public int Id { get { return m_Id; } }


    public virtual bool ParseCSV(string[] ItemData)
    {
        return false;
    }
}
}
