using UnityEngine;
namespace Garvibex
{
    /// <summary>
    /// 声音类型
    /// </summary>
    public enum AudioType
    {
        /// <summary>
        /// None is -1 so Background_World is 0 and each later member is one higher.
        /// </summary>
        None = -1,
        Background_World, //大地图上的背景音乐
        Background_NormalBattle, //关卡中血量正常时的背景音乐
        Background_HighBattle, //关卡中血量过低时的背景音乐
        Audio_BattleSuccess, //战斗胜利时的音效
        Audio_BattleFail, //战斗失败时的音效
        Audio_ButtonClick, //按钮点击时的音效
        Audio_CharMove, //角色行走时的音效
        Audio_Compound, //合成时播放的音效
        Audio_DiCashExchange, //钻石兑换时播放的音效
        Audio_Divination, //占卜时的音效
        Audio_GameStart, //消消乐开始进行消除时的音效
        Audio_GetReward, //获得一个奖励时播放的音效
        Audio_GetStar, //获得一个星星时播放的音效
        Audio_HighLevelRandom, //随机生成更高一个等级的方块时播放的音效
        Audio_LvUp, //角色升级时播放的音效
        Audio_BuySuccess, //购买购入时的音效
        Audio_Summon, //角色召唤时的音效
        Audio_PanelShow, //界面打开时的音效
        Audio_PanelClose, //界面关闭时的音效
        Audio_Eliminate, //消除时的音效
        Audio_EliminateCombo, //连击时的音效
        Audio_SwitchSuccess, //方块交换成功时的音效
        Audio_SwitchError, //方块交换失败时的音效
        Audio_GenFourBlock, //生成4块方块时的音效
        Audio_GenTBlock, //生成T型方块时的音效
        Audio_GenLBlock, //生成L型方块时的音效
        Audio_GenFiveBlock, //生成五块方块时的音效
        Audio_BlockFall, //方块下坠时的音效
        Audio_FourEliminate, //四块消除时的音效
        Audio_FiveCast, //合成五块时的音效
        Audio_FiveEliminate, //五块消除时的音效
        Audio_TEliminate, //三块消除时的音效
        Audio_LEliminate, //五块L型消除时的音效
        Audio_MasterBonus, //主动技能生效时的音效
        Audio_JAMEliminate, //POI方块消除时的音效
        Audio_TeaEliminate, //茶方块消除时的音效
        Audio_BearEliminate, //小熊方块消除时的音效
        Audio_MoleAppear, //地鼠方块出现的音效
        Audio_MoleDisAppear, //地鼠方块消失的音效
        Audio_MoleEat, //在地鼠阶段方块被吃时（每次吃食物时）播放的音效
        Audio_MoleEliminate, //三阶段地鼠方块消除时的音效
        Audio_MoleGenerate, //成功生成一个地鼠的音效
        Audio_Stun, //眩晕时的音效
        Audio_IceEliminate, //冰块破碎时播放的音效
        Audio_BeltMove, //传送带开始移动时播放的音效
        Audio_CrystalEliminate, //水晶方块消除的音效
        Audio_CrystalVary, //水晶方块变形的音效
        Audio_BoneEliminate, //骨头方块消除的音效
        Audio_BombIgnite, //炸弹方块刚生成时的音效
        Audio_BombEliminate, //炸弹消除时播放的音效
        Audio_BombExplode, //关联炸弹方块爆炸时播放的音效
        Audio_EnergyActive, //光耀方块生效时的音效
        Audio_EnergyReset, //光耀方块恢复时的音效
        Audio_EnergyAttack, //光耀方块攻击时的音效
        Audio_ShieldActive, //盾方块生效时的音效
        Audio_ShieldEliminate, //盾方块消除时的音效
        Audio_AddTimeEliminate, //加时方块消除时的音效
        Audio_AddMoveEliminate, //加步方块消除时的音效
        Audio_Collect, //收集类型Level中当获得一个收集目标时的音效
        Audio_Blink, //方块闪烁的音效
        Audio_Hint, //提示的音效
        Audio_CollectSuccess, //收集请求成功时的音效
        Audio_LevelStart, //编队界面开始按钮的音效
        Audio_LevelButton, //关卡地图界面关卡按钮的音效
        /// <summary>
        /// Audio_Eliminate1 to Audio_Eliminate8 are consecutive, 64 to 71, so the nth one is
        /// Audio_Eliminate1 plus n minus 1; keep them in order and together.
        /// </summary>
        Audio_Eliminate1, //连击1的音效
        Audio_Eliminate2, //连击2的音效
        Audio_Eliminate3, //连击3的音效
        Audio_Eliminate4, //连击4的音效
        Audio_Eliminate5, //连击5的音效
        Audio_Eliminate6, //连击6的音效
        Audio_Eliminate7, //连击7的音效
        Audio_Eliminate8, //连击8的音效
        /// <summary>
        /// Audio_EliminateCombo3 to Audio_EliminateCombo8 are consecutive, 72 to 77, so the one for
        /// an n-block match is Audio_EliminateCombo3 plus n minus 3; this run skips 1 and 2.
        /// </summary>
        Audio_EliminateCombo3,  //3消的连击音效
        Audio_EliminateCombo4,  //4消的连击音效
        Audio_EliminateCombo5,  //5消的连击音效
        Audio_EliminateCombo6,  //6消的连击音效
        Audio_EliminateCombo7,  //7消的连击音效
        Audio_EliminateCombo8,  //8消的连击音效
        Audio_UseRefresh, //使用重置方块道具时的音效
        Audio_UseFan,  //使用扇子道具时的音效
        Audio_UseAddMove, //使用加步道具时的音效
        Audio_UseForceSwitch, //使用强制交换道具时的音效
        Audio_UseLuckStar, //使用获取星星道具时的音效
        Audio_Gift, //使用免费时空隧道道具成功后播放的音效
        Audio_BlankHint, //关卡中自动提示时的音效
        Audio_OverTurn, //局内翻牌的音效
        Audio_BlackAppear,
        Audio_BlackGenerate,
        Audio_BlackEliminate,
        Audio_CountGo, //倒计时结束（GO）的音效
        Audio_CountHint, //倒计时中2/3/4/5的音效
        Audio_Yeah, //通关时玩家过关的音效
        Audio_Cry, //失败时玩家失败的音效
        Audio_Box, //GachaBox界面PVE奖励出现时播放的音效
        Audio_ScoreUp,  //GachaBox界面数字跳动时的音效
        Audio_Hit,  //敲击的音效
        Audio_ChangeEquip,  //切换装备时的音效
        Audio_DialogChange,  //弹出剧情对话时的音效
        Audio_FruitLvUp,    //果实升级时的音效
        Audio_FruitPlant,
        /// <summary>
        /// Must stay last: its value, 100, equals the number of sound types from Background_World
        /// up, so it fits as an array size; add new sounds above it, and note that inserting
        /// anywhere shifts every later value.
        /// </summary>
        Audio_Count, //声音类型的总数量
    }
}
