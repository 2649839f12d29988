/*
 * An empty subclass that lets Garvibex.CSVData be used under this namespace.
 */
namespace PelviRio
{
    public class CSVData : Garvibex.CSVData
    {
    }
}
