using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Garvibex
{
    /// <summary>
    /// What is known of a friend: portrait index, name and the social portrait if one was fetched.
    /// </summary>
    public class FriendInfo
    {
        public ObscuredString UDID = string.Empty;
        public ObscuredInt IconIndex = 0;
        public string Name = string.Empty;
        public Sprite SocialPortrait;
    }
}
