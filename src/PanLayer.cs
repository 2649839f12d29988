/// <summary>
/// None is -1 so PanBlock starts at 0 and Extra ends at 4.
/// </summary>
public enum PanLayer
{
        /// <summary>
        /// 无层次
        /// </summary>
	None = -1,
        /// <summary>
        /// p_panelBlock组件
        /// </summary>
	PanBlock = 0,
	Block,
	Buff,
	Special,
	Extra,
}
