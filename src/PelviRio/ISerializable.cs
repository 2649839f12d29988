namespace PelviRio
{
    /// <summary>
    /// A message, or a part of one, that reads and writes its fields through an archive.
    /// </summary>
    public interface ISerializable
    {
        void Serialize(IArchive ar);
    }
}
