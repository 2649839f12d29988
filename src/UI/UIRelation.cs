/*
 * Plain holders used by GameUIManager: a hidden panel paired with its opener, and one queued
 * reward popup.
 */
using UnityEngine;
using DG.Tweening;
using PelviRio;
using UnityEngine.UI;
namespace Garvibex.UI
{
    public class UIRelation
    {
        public UIPanelType CloseUI;
        public UIPanelType OpenUI;
    }

    public class GetRewardItem
    {
        public UserItemData data;
        public UserItemData pieceData;
        public bool isDoubleDrop = false;
    }
}
