using System.Collections.Generic;

namespace PelviRio
{
    /// <summary>
    /// Moves fields between a message object and its JSON form: ArchiveO writes them out, ArchiveI
    /// reads them back. The same Serialize method serves both directions.
    /// </summary>
    public interface IArchive
    {
        bool IsSending();
        bool IsReceiving();
        void DoSomething(string key, ref string v);
        void DoSomething(string key, ref int v);
        void DoSomething(string key, ref long v);
        void DoSomething(string key, List<string> v);
        void DoSomething(string key, List<int> v);
        void DoSomething<T>(string key, List<T> v) where T : ISerializable, new();
        void DoSomething(ISerializable obj);
    }
}
