global using PelviRio;
using System;
using System.Collections.Generic;
using System.Globalization;
using Garvibex;

namespace PelviRio
{
    /// <summary>
    /// Reads the columns of one CSV row left to right: every getter consumes one column.
    /// Inside a column, '|' separates list elements and '"' separates the fields of one element.
    /// An empty or missing column gives 0, false, "" or an empty list.
    /// </summary>
    public class CSVUtility
    {
        public const char ListSeparator = '|';
        public const char FieldSeparator = '"';

        private string[] m_Columns;
        private int m_Index = 0;

        public CSVUtility(string[] columns)
        {
            m_Columns = columns ?? new string[0];
        }

        private string Next()
        {
            string ret = string.Empty;
            if (m_Index < m_Columns.Length && m_Columns[m_Index] != null)
            {
                ret = m_Columns[m_Index].Trim();
            }
            m_Index++;
            return ret;
        }

        private static string[] Split(string str, char separator)
        {
            if (string.IsNullOrEmpty(str))
            {
                return new string[0];
            }
            return str.Split(separator);
        }

        private static int ToInt(string str)
        {
            return string.IsNullOrEmpty(str) ? 0 : int.Parse(str, CultureInfo.InvariantCulture);
        }

        private static float ToFloat(string str)
        {
            return string.IsNullOrEmpty(str) ? 0f : float.Parse(str, CultureInfo.InvariantCulture);
        }

        public int GetInt { get { return ToInt(Next()); } }

        public float GetFloat { get { return ToFloat(Next()); } }

        public string GetString { get { return Next(); } }

        public bool GetBool
        {
            get
            {
                string str = Next();
                if (string.IsNullOrEmpty(str) || str == "0")
                {
                    return false;
                }
                return str == "1" || bool.Parse(str);
            }
        }

        public List<int> GetIntList
        {
            get
            {
                List<int> ret = new List<int>();
                foreach (string s in Split(Next(), ListSeparator))
                {
                    ret.Add(ToInt(s));
                }
                return ret;
            }
        }

        public List<float> GetFloatList
        {
            get
            {
                List<float> ret = new List<float>();
                foreach (string s in Split(Next(), ListSeparator))
                {
                    ret.Add(ToFloat(s));
                }
                return ret;
            }
        }

        public List<string> GetStringList
        {
            get { return new List<string>(Split(Next(), ListSeparator)); }
        }

        /// <summary>
        /// Rows separated by '|', values in a row by '"'. For example 1"2"3|4"5"6.
        /// </summary>
        public List<List<int>> GetIntDyadicList
        {
            get
            {
                List<List<int>> ret = new List<List<int>>();
                foreach (string row in Split(Next(), ListSeparator))
                {
                    List<int> list = new List<int>();
                    foreach (string s in Split(row, FieldSeparator))
                    {
                        list.Add(ToInt(s));
                    }
                    ret.Add(list);
                }
                return ret;
            }
        }

        /// <summary>
        /// Entries separated by '|', key and value by '"'. For example 140001"30|140002"70.
        /// </summary>
        public Dictionary<int, int> GetIIDic
        {
            get
            {
                Dictionary<int, int> ret = new Dictionary<int, int>();
                foreach (string entry in Split(Next(), ListSeparator))
                {
                    string[] kv = Split(entry, FieldSeparator);
                    ret[ToInt(kv[0])] = kv.Length > 1 ? ToInt(kv[1]) : 0;
                }
                return ret;
            }
        }

        /// <summary>
        /// Entries separated by '|', each key"value1"value2...
        /// </summary>
        public Dictionary<int, List<int>> GetILDic
        {
            get
            {
                Dictionary<int, List<int>> ret = new Dictionary<int, List<int>>();
                foreach (string entry in Split(Next(), ListSeparator))
                {
                    string[] kv = Split(entry, FieldSeparator);
                    List<int> list = new List<int>();
                    for (int i = 1; i < kv.Length; i++)
                    {
                        list.Add(ToInt(kv[i]));
                    }
                    ret[ToInt(kv[0])] = list;
                }
                return ret;
            }
        }

        /// <summary>
        /// Coordinates separated by '|', each x"y.
        /// </summary>
        public List<Coordinate> GetCoordList
        {
            get
            {
                List<Coordinate> ret = new List<Coordinate>();
                foreach (string entry in Split(Next(), ListSeparator))
                {
                    string[] xy = Split(entry, FieldSeparator);
                    ret.Add(new Coordinate(ToInt(xy[0]), xy.Length > 1 ? ToInt(xy[1]) : 0));
                }
                return ret;
            }
        }

        /// <summary>
        /// A JSON object; a comma cannot stand in a CSV column, so ';' is read as ','.
        /// An empty column gives null.
        /// </summary>
        public SimpleJson.JsonObject GetJson
        {
            get
            {
                string str = Next();
                if (string.IsNullOrEmpty(str))
                {
                    return null;
                }
                return (SimpleJson.JsonObject)SimpleJson.SimpleJson.DeserializeObject(str.Replace(';', ','));
            }
        }

        /// <summary>
        /// An empty column gives default(DateTime); otherwise the column must match the format.
        /// </summary>
        public DateTime GetDateTime(string format)
        {
            string str = Next();
            if (string.IsNullOrEmpty(str))
            {
                return default(DateTime);
            }
            return DateTime.ParseExact(str, format, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// One sub-row in one column, its fields separated by '"'.
        /// </summary>
        public T GetT<T>() where T : Garvibex.CSVData, new()
        {
            T ret = new T();
            string str = Next();
            if (!string.IsNullOrEmpty(str))
            {
                ret.ParseCSV(str.Split(FieldSeparator));
            }
            return ret;
        }

        /// <summary>
        /// Sub-rows separated by '|', the fields of each by '"'. For example 10001"5|10002"1.
        /// </summary>
        public List<T> GetListT<T>() where T : Garvibex.CSVData, new()
        {
            List<T> ret = new List<T>();
            foreach (string entry in Split(Next(), ListSeparator))
            {
                T data = new T();
                if (data.ParseCSV(entry.Split(FieldSeparator)))
                {
                    ret.Add(data);
                }
            }
            return ret;
        }
    }
}
