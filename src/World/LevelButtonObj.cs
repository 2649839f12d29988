using UnityEngine;

namespace Garvibex.World
{
    /// <summary>
    /// A level's 3D marker on a map land, where it sits on the ring and the UI button that stands
    /// for it.
    /// </summary>
    public class LevelButtonObj
    {
        public GameObject LevelButton3dObj;
        //标记在地块上的仰角
        public float Angle;
        public int LandIndex;
        //地图转到此角度时开始显示
        public float StartShowAngle;
        public LevelButton Script;
    }
}
