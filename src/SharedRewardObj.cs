/*
 * Shows a reward count with a plus sign, so 3 displays as +3.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SharedRewardObj : MonoBehaviour {
    public Text m_value;

    public void Init(int count)
    {
        m_value.text = "+" + count.ToString();
    }
}
