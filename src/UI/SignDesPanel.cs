/*
 * Declares a panel type with no behaviour beyond its UIPanelBase base.
 */
using UnityEngine;

namespace Garvibex.UI
{
public class SignDesPanel : UIPanelBase
{
}
}
