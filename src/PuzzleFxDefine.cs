/*
 * Holds effect timing values and effect data ids; PuzzleFXManager reads FIVETIME and the switch
 * ids.
 */
using UnityEngine;

namespace Garvibex
{
    public class PuzzleFxDefine
    {
        public static float SQUARETIME = 0.05f;//方形爆炸间隔时间
        public static float LINETIME = 0.02f;//直线爆炸间隔时间
        public static float FIVETIME = 1.2f;//5消特效总时间

        public enum PuzzleFxId
        {
            SwitchFail = 75,
            CrystalSwitch = 76,
            ForceSwitch = 79
        }
    }
}
