using SimpleJson;
using System;
using UnityEngine;

namespace Garvibex
{
    /// <summary>
    /// 资源数据包解决方案的接口
    /// </summary>
    public interface IDataResolver
    {
        /// <summary>
        /// 从text数据加载好数据包
        /// </summary>
        bool LoadDataFromAsset(TextAsset asset);

        /// <summary>
        /// 重置数据
        /// </summary>
        void ResetData();
    }

    /// <summary>
    /// 用户数据块接口
    /// </summary>
    public interface IUserData
    {
        /// <summary>
        /// Progress is a percentage from 0 to 100.
        /// </summary>
        int Progress { get; }                           //进度比,0~100之间
        void WriteToFile(JsonObject data);              //写入存档
        /// <summary>
        /// Returns whether the block was read from the save data.
        /// </summary>
        bool ReadFromFile(JsonObject data);             //从存档中读取
        /// <summary>
        /// Clears the data in memory without writing to the save.
        /// </summary>
        void ClearData();                               //直接清理数据
    }
}
