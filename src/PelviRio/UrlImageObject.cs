namespace PelviRio
{
    /// <summary>
    /// A downloaded image waiting to be handed to its callback on the main thread.
    /// </summary>
    public class UrlImageObject
    {
        public string Url;
        public byte[] Result;
        public Callback<byte[], string> Callback;

        public void DoCallback()
        {
            if (Callback != null)
            {
                Callback(Result, Url);
            }
        }
    }
}
