// Stands in for WeChat's share to the moments feed: the picture is copied into a folder under persistentDataPath, and the answer comes a frame later.
using System;
using System.IO;
using UnityEngine;

public class WeChatShare : MonoBehaviour
{
    private Action<bool> m_Answer;
    private bool m_Success;

    public static void ShareImageToMoments(string path, Action<bool> answer)
    {
        bool success = File.Exists(path);
        if (success)
        {
            string feed = Path.Combine(Application.persistentDataPath, "WeChatMoments");
            Directory.CreateDirectory(feed);
            File.Copy(path, Path.Combine(feed, Directory.GetFiles(feed).Length + 1 + Path.GetExtension(path)));
        }
        WeChatShare share = new GameObject("WeChatShare").AddComponent<WeChatShare>();
        share.m_Answer = answer;
        share.m_Success = success;
    }

    void Update()
    {
        Destroy(gameObject);
        m_Answer(m_Success);
    }
}
