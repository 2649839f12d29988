/*
 * Panel type with no members of its own beyond UIPanelBase.
 */
using UnityEngine;
using UnityEngine.UI;
using PelviRio;
using DG.Tweening;

namespace Garvibex.UI
{
    public class WantedInfoPanel : UIPanelBase
    {
	}
}
