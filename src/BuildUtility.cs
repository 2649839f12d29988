namespace Garvibex
{
    /// <summary>
    /// The build's version numbers, and version comparison for asset updates.
    /// </summary>
    public static class BuildUtility
    {
        private const string MajorVersion = "1.0";
        private const string ResVersion = "0";
        private const string VersionCode = "1";

        public static string GetMajorVersion()
        {
            return MajorVersion;
        }

        public static string GetResVersion()
        {
            return ResVersion;
        }

        public static string GetVersionCode()
        {
            return VersionCode;
        }

        public static string GetGameVersion()
        {
            return MajorVersion + "." + ResVersion;
        }

        /// <summary>
        /// True when version a is newer than version b, comparing dot-separated parts in order
        /// (numerically where both parts are numbers); "1.10" is newer than "1.9".
        /// </summary>
        public static bool CompareVersion(string a, string b)
        {
            string[] pa = (a ?? string.Empty).Split('.');
            string[] pb = (b ?? string.Empty).Split('.');
            for (int i = 0; i < pa.Length || i < pb.Length; i++)
            {
                string sa = i < pa.Length ? pa[i] : "0";
                string sb = i < pb.Length ? pb[i] : "0";
                int na, nb;
                int cmp = int.TryParse(sa, out na) && int.TryParse(sb, out nb) ? na.CompareTo(nb) : string.CompareOrdinal(sa, sb);
                if (cmp != 0)
                {
                    return cmp > 0;
                }
            }
            return false;
        }
    }
}
