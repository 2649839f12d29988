/*
 * Generic table store: LoadDataFromAsset splits a text asset into lines and comma fields, lets a
 * new T parse each line, and keeps rows by Id in m_DataList. The lookups and the singleton
 * managers read that dictionary. Rows stay until ResetData, and loading again adds or overwrites
 * rather than clearing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PelviRio;

namespace Garvibex
{
    public class GameDataBase<T> : IDataResolver
        where T : CSVData, new()
    {
        //载入的列表
        public Dictionary<int, CSVData> m_DataList = new Dictionary<int, CSVData>();


        //从asset中进行读取数据
        public bool LoadDataFromAsset(TextAsset asset)
        {
            bool ret = true;
            try
            {
                string textStr = asset.text;
                // Splitting on both characters turns each CRLF into an empty entry, which the
                // check below skips; a line of only spaces is not skipped.
                string[] lines = textStr.Split(new char[] { '\n', '\r' });
                //跳过第一行，说明文字
                for (int i = 1; i < lines.Length; i++)
                {
                    if (string.IsNullOrEmpty(lines[i])) continue;

                    // A plain comma split with no quoting, so a comma inside text becomes an extra
                    // field.
                    string[] chars = lines[i].Split(new char[]{ ',' });
                    T data = new T();

                    if (data.ParseCSV(chars))
                    {
                        // A repeated Id overwrites the earlier row. A failed parse stores nothing
                        // and makes the result false, but the loop continues.
                        m_DataList[data.Id] = data;
                    }
                    else
                    {
                        ret = false;
                    }
                }
            }
            catch (Exception e)
            {
                // Rows parsed before the exception stay stored, and the remaining lines are not
                // read.
                ret = false;
                GameDebug.LogError("load CSV error:" + e.Message);
            }

            return ret;
        }


        //重置数据
        public void ResetData()
        {
            m_DataList.Clear();
        }


        /// <summary>
        ///通过key获得值
        /// <param name='id'>后端给的数据key值 </param>
        /// </summary>
        public T GetData(int id)
        {
            // Stays null when the id is absent or the stored row is not a T.
            T ret = null;
            if (m_DataList.ContainsKey(id))
            {
                ret = m_DataList[id] as T;
            }
            return ret;
        }

        /// <summary>
        ///通过key安全的获得值
        /// <param name='id'> 后端给的数据key值 </param>
        /// </summary>
        public T GetSafeData(int id)
        {
            // On a miss, returns a new default T with Id 0 that is not stored, so callers can
            // chain property reads.
            T ret = new T();
            if (m_DataList.ContainsKey(id))
            {
                ret = m_DataList[id] as T;
            }
            return ret;
        }

        public List<T> GetAllData()
        {
            List<T> ret = new List<T>();
            // The order follows dictionary enumeration, not sorted id order.
            foreach(KeyValuePair<int,CSVData> val in m_DataList)
            {
                ret.Add((T)val.Value);
            }
            return ret;
        }

    }

}
