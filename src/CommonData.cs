/*
 * Holds shared enumerations, two serializable lightmap records and a family of timer callback
 * delegates for the Garvibex namespace. None of it runs logic, so what matters is the number
 * behind each name. Several enums are tied together by value. CollectType copies three members
 * straight from PanBlockType. Its hero entries equal 140000 plus the MatchType hero number, and
 * its skill entries step in strides of five. Some enums use large fixed ID ranges, while others
 * count implicitly from zero, so moving or inserting a member in those changes every later number.
 */
using SimpleJson;
using System;
using UnityEngine;

namespace Garvibex
{
    /// <summary>
    /// Members take implicit values from None = 0 to CollectCharCount = 6. Inserting or moving a
    /// member changes the meaning of any stored or compared int, so new kinds belong at the end.
    /// </summary>
    public enum CharQuestType
    {
        None,                  //无型
        CollectItem,           //收集道具
        CollectWeaponForChar,  //装备武器后收集对应的英雄
        CollectEquipForChar,   //装备装备品后收集对应英雄
        CollectSameGroupItem,  //收集同一FriendGroup的道具
        CollectChar,           //收集英雄
        CollectCharCount,      //收集一定数量英雄
    }

    /// <summary>
    /// Values are large ID numbers grouped by kind, so the enum cannot be treated as a dense
    /// 0-based range. Random = 0 is also what a zero-initialised CollectType field holds. Three
    /// members take their values from PanBlockType, so editing those PanBlockType numbers also
    /// changes CollectType.
    /// </summary>
    public enum CollectType
    {
        //无特殊收集
        Random = 0,

        //英雄
        Warrior = 140001,
        /// <summary>
        /// Hero entries run 140001–140005 in the order Warrior, Sniper, Wizard, Healer, Supporter,
        /// which is the same order as MatchType 1–5. So 140000 plus a MatchType hero value lands on
        /// the matching entry: Healer is 140000 + 4 = 140004. MatchType.Assassin = 6 has no entry
        /// here, because 140006 already begins the skill block.
        /// </summary>
        Sniper = 140002,
        Wizard = 140003,
        Healer = 140004,
        Supporter = 140005,

        //三消
        Skill_Warrior_MatchT = 140006,
        /// <summary>
        /// Each skill block holds five entries in hero order. An entry equals the hero value plus 5
        /// times the block number, counting T as block 1: Skill_Sniper_MatchT = 140002 + 5 =
        /// 140007.
        /// </summary>
        Skill_Sniper_MatchT = 140007,
        Skill_Wizard_MatchT = 140008,
        Skill_Healer_MatchT = 140009,
        Skill_Supporter_MatchT = 140010,
        //四消
        Skill_Warrior_MatchL = 140011,
        /// <summary>
        /// L is block 2, so it adds 10 to the hero value: Skill_Wizard_MatchL = 140003 + 10 =
        /// 140013.
        /// </summary>
        Skill_Sniper_MatchL = 140012,
        Skill_Wizard_MatchL = 140013,
        Skill_Healer_MatchL = 140014,
        Skill_Supporter_MatchL = 140015,
        //竖直L
        Skill_Warrior_MatchV = 140016,
        /// <summary>
        /// V is block 3, so it adds 15: Skill_Healer_MatchV = 140004 + 15 = 140019.
        /// </summary>
        Skill_Sniper_MatchV = 140017,
        Skill_Wizard_MMatchV = 140018,
        Skill_Healer_MatchV = 140019,
        Skill_Supporter_MatchV = 140020,
        //水平L
        Skill_Warrior_MatchH = 140021,
        /// <summary>
        /// H is block 4, so it adds 20: Skill_Supporter_MatchH = 140005 + 20 = 140025. That is the
        /// last skill value before the jump to MatchFive = 140049, and 140026–140048 name no
        /// member.
        /// </summary>
        Skill_Sniper_MatchH = 140022,
        Skill_Wizard_MatchH = 140023,
        Skill_Healer_MatchH = 140024,
        Skill_Supporter_MatchH = 140025,
        //五消
        MatchFive = 140049,

        //核心块
        IceBall = 140051,
        /// <summary>
        /// Core block IDs are sparse: 140050 and 140053–140055 have no name. Casting one of those
        /// numbers to CollectType still succeeds, but Enum.IsDefined reports it as undefined, so
        /// range checks cannot stand in for membership checks here.
        /// </summary>
        Stone = 140052,
        Seed = 140056,
        SeedEffect = 140057,
        Recover = 140058,
        Smoke = 140059,
        Energy = 140060,
        Barracks = 140061,
        Frisbee = 140062,
        Food = 140063,

        //普通块
        Normal = PanBlockType.Normal,
        /// <summary>
        /// Boss = 160002 lies inside the PanBlockType number span but names no PanBlockType member.
        /// A range test from PanBlockType.Normal up to PanBlockEnd would accept this number as
        /// well.
        /// </summary>
        Boss = 160002,
        EnemyDark = 170001,
        Jam = PanBlockType.Jamx1,
        Juice = PanBlockType.Juice,

        //特殊状态
        Ice = 700001,
        /// <summary>
        /// The status entries take 700001–700003 and sit far from every other group, so they cannot
        /// collide with block or skill IDs.
        /// </summary>
        Toxic = 700002,
        Chain = 700003,
        //熊
        Bear_TwoFour = 200000,
        /// <summary>
        /// Bear entries start at 200000 rather than at an xx0001 value as the other groups do, so
        /// 200000 is a real member and not an empty marker.
        /// </summary>
        Bear_FourTwo = 200001,
        Bear_OneTwo = 200002,
        Bear_TweOne = 200003,
    }

    /// <summary>
    /// None = -1 keeps the cannot-eliminate case off zero, so a zero-initialised field reads as
    /// Self. Normal is an alias of Self, since both are 0. ToString on 0 may return either name, so
    /// compare values, not names.
    /// </summary>
    public enum CoreEliminateType
    {
        None = -1,                      //无法消除
        Self = 0,                       //自身消除
        Normal = Self,
        Nearby = 1,                     //相邻消除
        Collect = 2,                    //收集消除
    }

    /// <summary>
    /// None gets 0 implicitly and the rest are set from 1 upward, so 0–10 run without a gap.
    /// </summary>
    public enum DailyTaskType
    {
        None,                   //无
        NormalLevel = 1,        //普通关卡
        HighLevel = 2,          //灾难关卡
        RequestEnergy = 3,      //索取体力
        GetMingFruit = 4,       //右手铃果
        BuyCashItem = 5,        //钻石商店买Item
        Sign = 6,               //签到
        CallDivCard = 7,        //每天占天
        CompleteDailyTask = 8,  //完成所有每日任务
        HeroLearn = 9,          //英雄学习
        PlayWantedLevel = 10,   //玩悬赏关卡
    }

    /// <summary>
    /// Each code packs two digits. The tens digit picks the screen group: 1x–4x are the four store
    /// tabs, 5x is level-up and 6x is the tree. The ones digit picks the action, and in the store
    /// groups 1 is open, 2 is buy and 3 is first click. For example, Store_ItemBuy is group 3,
    /// action 2, which gives 32.
    /// </summary>
    public enum DialogType
    {
        None,                   //无标识的
        Store_CashOpen = 11,    //主商店面板打开
        Store_CashBuy = 12,     //主商店Cash商品购买,
        Store_CashClick = 13,   //主商店Cash商品第一次点击
        Store_GiftBoxOpen = 21, //主商店GiftBox面板打开
        Store_GiftBoxBuy = 22,  //主商店GiftBox商品购买
        Store_GiftBoxClick = 23,//主商店GiftBox商品第一次点击
        Store_ItemOpen = 31,    //主商店Item面板打开
        Store_ItemBuy = 32,     //主商店Item商品购买
        Store_ItemClick = 33,   //主商店Item商品第一次点击
        Store_CoinOpen = 41,    //主商店Coin面板打开
        Store_CoinBuy = 42,     //商店Coin商品购买
        Store_CoinClick = 43,   //主商店Coin商品第一次点击
        LvUp_Rest = 51,         //休息骰子框
        LvUp_Learn = 52,        //学习骰子框
        Tree_CanGetReward = 61, //神树 - 收获
        Tree_NoSeed = 62,       //神树 - 无种子
        Tree_HadSeedAndPlantPos = 63,    // 神树 - 有种子有浇水次数                  
        Tree_HadSeedNoPlantPos = 64,     // 神树 - 有种子无浇水次数  
        Tree_Normal = 65,       // 正常
    }

    /// <summary>
    /// Left to Down take 0–3 and DirectionCount is 4. A loop from 0 while i &lt; DirectionCount, or
    /// an array sized by it, covers exactly the four directions. NotDeside = -1 lies outside that
    /// range, so check for it before using a value as an index.
    /// </summary>
    public enum Direction
    {
        NotDeside = -1,
        Left = 0,
        Right,
        Up,
        Down,
        DirectionCount,         //方向数量
    };

    /// <summary>
    /// EquipEffectCount = 11 is one past the last real effect, DamageCirtEffect = 10. It is a
    /// bound, not an effect, so an array indexed by effect needs 11 slots, including the unused
    /// None = 0.
    /// </summary>
    public enum EquipEffectType
    {
        None = 0,
        AddNormalAtkValue = 1,     //增加普通攻击下的固定伤害
        AddSkillAtkValue = 2,      //增加技能攻击下的固定伤害
        AddScore = 3,              //增加通关分数
        AddNormalAtkPercent = 4,   //增加普通攻击下的伤害加成万分比
        AddSkillAtkPercent = 5,    //增加技能攻击下的伤害加成万分比
        AddBattleTime = 6,         //增加战斗时间的固定值
        AddBattleStep = 7,         //增加战斗步数的固定值
        DecBattleLimit = 8,        //战斗中开始的limit数量减少
        ExChangeWeaponSkill = 9,   //武器技能交换
        DamageCirtEffect = 10,     //暴击效果增伤
        EquipEffectCount = 11,     //装备效器数量
    }

    /// <summary>
    /// Values run 0–20 with no gaps, while None = -1 lies outside them. Default is an alias of Self
    /// (both are 0), so a zero default means Self, and Enum.GetValues lists 0 twice.
    /// </summary>
    public enum FindBlockMethods
    {
        None = -1,                //无
        Self = 0,                 //自身
        Default = Self,
        SquareSmall = 1,          //九宫格
        Column = 2,               //列
        Row = 3,                  //行
        X = 4,                    //X行列
        Cross = 5,                //十字行列
        SameColor = 6,            //指定颜色
        Nearby = 7,               //相邻
        RandomCount = 8,          //随机自定义数量
        RandomRC = 9,             //随机自定义数量的行列
        Triangle = 10,            //三角形（上，下，左，右）
        RowOneRandom = 11,        //随机行列
        III = 12,                 //III型
        FixTarge = 13,            //固定部件
        Center = 14,              //中心
        Envelop = 15,             //包围型
        LeftLean = 16,            //向左倾斜
        RightLean = 17,           //向右倾斜
        Mi = 18,                  //微字形
        SquareBig = 19,           //大九宫格
        AllBlocks = 20,           // 全屏
    }

    /// <summary>
    /// None = 0 is the zero default, so an unset purchase kind reads as None rather than as one of
    /// the three store kinds.
    /// </summary>
    public enum IAPType
    {
        None = 0,
        StoreCoin = 1,
        EnergyLvUp = 2,
        OneRMB = 3,
    }

    /// <summary>
    /// Members take implicit values 0–13, with Seed at 13. Inserting a member mid-list renumbers
    /// every member after it.
    /// </summary>
    public enum ItemType
    {
        None,
        Equipment,
        Weapon,
        Piece,
        Coin,
        Cash,
        Energy,
        Character,
        EnergyItem,
        BattleItem,
        DivinationCash,
        RandomItem,
        GiftBox,
        Seed,
    }

    /// <summary>
    /// Count = 5 covers the four screens plus None, so an array sized by Count has a slot for None
    /// at index 0.
    /// </summary>
    public enum Level
    {
        None,
        Main,       // 主界面     不缓存
        World,      // 世界地图   不缓存
        Battle,     // 战斗界面   不缓存
        Loading,    // 读取界面   不缓存

        Count,
    }

    /// <summary>
    /// Scenes take implicit values 1–12 after None = 0, so bowuguan is 12. Enum.Parse is
    /// case-sensitive by default, so the mixed capitals in these names must be matched exactly in
    /// any lookup by name.
    /// </summary>
    public enum LevelScene
    {
        None,
        Hongjiapingyuan,
        Hongjiasenlin,
        Hongjiataohualin,
        Hongjiacunzhuang,
        Xiazhichengpingyuan,
        Xiazhicheng,
        Nanfangcaoyuan,
        Nanfangsenlin,
        Fengyinzhongxin,
        xuexiaobaitian,
        xuexiaoyewan,
        bowuguan,
    }

    /// <summary>
    /// Implicit values run None = 0 to Wanted = 3.
    /// </summary>
    public enum LevelType
    {
        None,
        Normal,
        High,
        Wanted,
    }

    /// <summary>
    /// The members are lower-case, move = 1 and time = 2, so parsing them by name needs that exact
    /// spelling unless ignoreCase is passed.
    /// </summary>
    public enum LimitType
    {
        None,
        move,
        time,
    }

    /// <summary>
    /// None = -1 and KeepOld = 0, so a zero-initialised field means KeepOld, not None. Values 7–9
    /// are unused before SwitchMatch = 10, and Enum.IsDefined rejects them.
    /// </summary>
    public enum MatchType
    {
        None = -1,
        KeepOld = 0,
        Warrior = 1,
        Sniper = 2,
        Wizard = 3,
        Healer = 4,
        Supporter = 5,
        Assassin = 6,
        SwitchMatch = 10,      //开关消除特效
    }

    /// <summary>
    /// Implicit values run None = 0 to Upward = 3.
    /// </summary>
    public enum MovePattern
    {
        None,
        Nearby,    //相邻
        Random,    //随机
        Upward,    //向上方
    }

    /// <summary>
    /// Implicit values run None = 0 to ResetLevelNotice = 9, so reordering the list changes every
    /// stored notice kind.
    /// </summary>
    public enum NoticeType
    {
        None,
        SystemNotice,
        FriendsNotice,
        SendEnergyNotice,
        RequestEnergyNotice,
        RequestUnLockNotice,
        RespondUnLockNotice,
        AddFriendNotice,
        BonusNotice,
        ResetLevelNotice,
    }

    /// <summary>
    /// Board block IDs run 160001–160012, except for 160002, which names no member here.
    /// default(PanBlockType) is 0, which is not a member either, so an unset field holds no valid
    /// block type.
    /// </summary>
    public enum PanBlockType
    {
        Normal = 160001,
        Jamx1 = 160003,
        Empty = 160004,
        Jamx2 = 160005,
        Jamx3 = 160006,
        SpaceEmpty = 160007,
        Spacex1 = 160008,
        Spacex2 = 160009,
        Wall = 160010,
        Roll = 160011,
        Juice = 160012,
        /// <summary>
        /// These three aliases share their numbers with Normal, Empty and Wall. Enum.GetValues
        /// lists those numbers twice, and ToString on them may return either name, so compare
        /// values rather than names.
        /// </summary>
        Panblock_160001 = Normal,
        Panblock_160004 = Empty,
        Panblock_160010 = Wall,

        /// <summary>
        /// PanBlockEnd = 160013 is one past Juice = 160012. A test of Normal &lt;= id &lt;
        /// PanBlockEnd spans every block number, and a new block type added above 160012 needs this
        /// bound moved up.
        /// </summary>
        PanBlockEnd = 160013,
    }

    /// <summary>
    /// Ios = 0 is the zero default, so an unset platform field reads as Ios.
    /// </summary>
    public enum PlatFormType
    {
        Ios = 0,
        Android = 1,
    }

    public enum PreferType
    {
        None,
        Normal,
        Obstacle,
    }

    /// <summary>
    /// [System.Serializable] lets Unity save this struct's public fields inside a component or
    /// asset. Each record pairs a renderer with a lightmap index and a Vector4 of offset and scale.
    /// Being a struct, it is copied on assignment, so a copy taken out of a list or local must be
    /// stored back for a change to stick.
    /// </summary>
    [System.Serializable]
    public struct RendererInfo
    {
        public Renderer renderer;
        public int lightmapIndex;
        public Vector4 lightmapOffsetScale;
    }

    /// <summary>
    /// This has the same layout as RendererInfo but for a terrain, so it follows the same
    /// copy-on-assignment rule.
    /// </summary>
    [System.Serializable]
    public struct TerrainInfo
    {
        public Terrain terrain;
        public int lightmapIndex;
        public Vector4 lightmapOffsetScale;
    }

    /// <summary>
    /// Ask = 1 and Send = 2, so zero names no member. A default RequestAction therefore is not a
    /// valid action and has to be set before use.
    /// </summary>
    public enum RequestAction
    {
        Ask = 1,         //请求
        Send,            //发送
    }

    /// <summary>
    /// The only member is heart = 1, so default(RequestObject) = 0 names nothing.
    /// </summary>
    public enum RequestObject
    {
        heart = 1,           //体力
    }

    /// <summary>
    /// Implicit values are None = 0 and RandomAll = 1.
    /// </summary>
    public enum SkillChooseRule
    {
        None,
        RandomAll,          //随机全体
    }

    /// <summary>
    /// Implicit values run None = 0 to CharPos = 2.
    /// </summary>
    public enum SkillHitPos
    {
        None,                   //无
        HitPos,                 //击打点
        CharPos,                //英雄位置
    }

    /// <summary>
    /// Implicit values run None = 0 to Active = 4. Single and ALL differ in capitalisation style,
    /// so any name lookup must match them exactly.
    /// </summary>
    public enum SkillRangeType
    {
        None,
        Single,
        ALL,
        Self,                   //施技者自身
        Active,                 //行动棋（四条边的四方块）
    }

    /// <summary>
    /// Implicit values run None = 0 to SelfLift = 10, so adding a trigger anywhere but the end
    /// renumbers the later ones.
    /// </summary>
    public enum SkillTriggerType
    {
        None,                   //无,
        TurnStart,              //回合开始
        TurnEnd,                //回合结束
        NormalAtk,              //普通攻击
        BeHit,                  //受击
        BeforeHit,              //击打前
        Atk,                    //攻击
        Heal,                   //治疗
        BattleTime,             //战斗时间
        BattleTurn,             //战斗轮次
        SelfLift,               // 受击前,自身血量小于多少
    }

    /// <summary>
    /// SkillTypeCount = 14 is one past Shield = 13. It is a bound, not a skill type, so an array
    /// indexed by skill type needs 14 slots, including None.
    /// </summary>
    public enum SkillType
    {
        None,                   //无,
        Damage,                 //技能伤害技能
        Buff,                   //正负状态
        AddHp,                  //治疗
        Block,                  //阻挡
        TogetherAtk,            //合作攻击
        MultipleDamage,         //多段伤害
        Rebirth,                //重生
        DeBuffClear,            //负面效果清除
        DamageReduction,        // 伤害减免
        Crit,                   // 暴击
        ChangeGameThing,        // 改变游戏事物
        HolyDamage,             // 圣伤（无视伤害免疫率）
        Shield,                 // 护盾
        SkillTypeCount,         //技能类型数量
    }

    /// <summary>
    /// Implicit values run None = 0 to Score = 3.
    /// </summary>
    public enum SkillType11Arg1
    {
        None,
        LimitTime,
        LimitMove,
        Score,
    }

    /// <summary>
    /// The two members take None = 0 and NormalAtk = 1.
    /// </summary>
    public enum SkillType5Arg2
    {
        None,
        NormalAtk,
    }

    /// <summary>
    /// The two members take None = 0 and LowHp = 1.
    /// </summary>
    public enum SkillType9Arg2
    {
        None,
        LowHp,
    }

    /// <summary>
    /// Channel IDs sit in separate ranges. The SDK kinds take 1–6. Then come 10001–10009 plus
    /// 19999, 11001–11041, 12002–12028 with no 12001, and 20001–20042. The last range has gaps at
    /// 20012, 20023, 20024 and 20027, plus one entry at 211001. Above that are 300001–300026 and
    /// 320001–320238.
    /// </summary>
    public enum SocialType
    {
        None = 0,
        MTSDK = 1,
        YESDK = 2,
        MSDK_QQ = 3,
        MSDK_WECHAT = 4,
        YISDK = 5,
        YISDKOFFLINE = 6,
        //，1-7万
        CH_CMMM = 10001,
        CH_CMGB = 10002,
        CH_CTAI = 10003,
        CH_CUWO = 10004,
        CH_SANWANGHEYI_1 = 10005,
        CH_SANWANGHEYI_2 = 10006,
        CH_SIWANGHEYI = 10007,
        CH_SANWANGHEYI_JIDI_360 = 10008,
        CH_SANWANGHEYI_MM_360 = 10009,
        CH_TEST = 19999,

        //ch
        CH_OFFICAL = 11001,
        CH_CMGB_UC = 11002,
        CH_CMGB_360 = 11003,
        CH_CMGB_mi = 11004,
        CH_CMGB_lenovo = 11005,
        CH_CMGB_lenovogame = 11006,
        CH_CMGB_wdj = 11007,
        CH_CMGB_coolpad = 11008,
        CH_CMGB_vivo = 11009,
        CH_CMGB_gionee = 11010,
        CH_CMGB_oppo = 11011,
        CH_CMGB_huawei = 11012,
        CH_CMGB_YYBAO = 11013,
        CH_CMGB_tencent = 11014,
        CH_CMGB_YYBAO1 = 11015,
        CH_CMGB_YYBAO2 = 11016,
        CH_CMGB_duoku = 11017,
        CH_CMGB_91 = 11018,
        CH_CMGB_zhushou = 11019,
        CH_CMGB_tieba = 11020,
        CH_CMGB_tencentsp = 11021,
        CH_CMGB_YYBAO3 = 11022,
        CH_CMGB_4399 = 11023,
        CH_CMGB_KUGOU = 11024,
        CH_CMGB_LTBL = 11025,
        CH_CMGB_TYD = 11026,
        CH_CMGB_MZ = 11027,
        CH_CMGB_TCL = 11028,
        CH_CMGB_LETV = 11029,
        CH_CMGB_DANGLE = 11030,
        CH_CMGB_MUMAYI = 11031,
        CH_CMGB_FORGAME = 11032,
        CH_CMGB_ANZHI = 11033,
        CH_CMGB_MUZHIWAN = 11034,
        CH_CMGB_PPTV = 11035,
        CH_CMGB_WIFIKEY = 11036,
        CH_CMGB_TC9 = 11037,
        CH_CMGB_T10 = 11038,
        CH_CMGB_T11 = 11039,
        CH_CMGB_T12 = 11040,
        CH_CMGB_T13 = 11041,
        //ch-cmmm
        CH_CMMM_UC = 12002,
        CH_CMMM_360 = 12003,
        CH_CMMM_mi = 12004,
        CH_CMMM_lenovo = 12005,
        CH_CMMM_lenovogame = 12006,
        CH_CMMM_wdj = 12007,
        CH_CMMM_coolpad = 12008,
        CH_CMMM_vivo = 12009,
        CH_CMMM_gionee = 12010,
        CH_CMMM_oppo = 12011,
        CH_CMMM_huawei = 12012,
        CH_CMMM_YYBAO = 12013,
        CH_CMMM_tencent = 12014,
        CH_CMMM_YYBAO1 = 12015,
        CH_CMMM_YYBAO2 = 12016,
        CH_CMMM_duoku = 12017,
        CH_CMMM_91 = 12018,
        CH_CMMM_zhushou = 12019,
        CH_CMMM_tieba = 12020,
        CH_CMMM_tencentsp = 12021,
        CH_CMMM_YYBAO3 = 12022,
        CH_CMMM_4399 = 12023,
        CH_CMMM_KUGOU = 12024,
        CH_CMMM_LTBL = 12025,
        CH_CMMM_TYD = 12026,
        CH_CMMM_MZ = 12027,
        CH_CMMM_TCL = 12028,

        /// <summary>
        /// This group runs from 20001 to 20042, with gaps at 20012, 20023, 20024 and 20027.
        /// </summary>
        CH_QIHOO = 20001,
        CH_BAIDU = 20002,
        CH_UC = 20003,
        CH_ANZHI = 20004,
        CH_OPPO = 20005,
        CH_WANDOUJIA = 20006,
        CH_DANGLE = 20007,
        CH_Xiaomi = 20008,
        CH_HUAWEI = 20009,
        CH_GULU = 20010,
        /// <summary>
        /// This entry is written among the 200xx members, but its value is 211001. Enum values come
        /// only from their initialisers, not from where a member appears, so its number does not
        /// fall inside the 200xx span.
        /// </summary>
        CH_MT_SDK_01 = 211001,//美图
        CH_LENOVO = 20011,
        CH_AND_NET = 20013,
        CH_MEIZU = 20014,
        CH_VIVO = 20015,
        CH_SOUGOU = 20016,
        CH_COOLPAD = 20017,
        CH_JINLI = 20018,
        CH_BILIBILI = 20019,
        CH_MUMAYI = 20020,
        CH_LETV = 20021,
        CH_SQWAN = 20022,
        CH_KAOPU = 20025,
        CH_BUKA = 20026,
        CH_4399 = 20028,
        CH_TIANYIDA = 20029,
        CH_GUOPAN = 20030,
        CH_YIWAN = 20031,
        CH_AIYOUXI = 20032,
        CH_PENGYOUWAN = 20033,
        CH_MANHUADAO = 20034,
        CH_LINYOU = 20035,
        CH_MUZHIWAN = 20036,
        CH_YYBAO = 20037,
        CH_MJZY = 20038,
        CH_HZSY = 20039,
        CH_8868 = 20040,
        CH_AOFDM = 20041,
        CH_GULU_V2 = 20042,
        //CPS市场ID
        CPS_300001 = 300001,//91熊猫看书
        CPS_300002 = 300002,//海豚浏览器
        CPS_300003 = 300003,//神马浏览器
        CPS_300004 = 300004,//谷歌浏览器
        CPS_300005 = 300005,//QQ浏览器
        CPS_300006 = 300006,//UC浏览器
        CPS_300007 = 300007,//大蚂蚁
        CPS_300008 = 300008,//34手机网
        CPS_300009 = 300009,//安卓小鱼
        CPS_300010 = 300010,//腾讯doc
        CPS_300011 = 300011,//PPTV聚力
        CPS_300012 = 300012,//360搜索
        CPS_300013 = 300013,//360浏览器
        CPS_300014 = 300014,//百度贴吧
        CPS_300015 = 300015,//小米浏览器
        CPS_300016 = 300016,//科塔
        CPS_300017 = 300017,
        CPS_300018 = 300018,//Firefox
        CPS_300019 = 300019,//LuaShouji
        CPS_300020 = 300020,
        CPS_300021 = 300021,//搜狗浏览器
        CPS_300022 = 300022,//西柚浏览器
        CPS_300023 = 300023,//XiaomiUc
        CPS_300024 = 300024,//3L,
        CPS_300025 = 300025,//lenovovivogame,
        CPS_300026 = 300026,//91zhushou_package_name
        //YISDK市场ID
        YISDK_UC = 320001,//UC
        YISDK_MPK = 320002,//mpk
        YISDK_DUOKU = 320003,//多酷
        YISDK_MUMAYI1= 320004,//木蚂蚁1
        YISDK_DANGLE = 320005,//当乐
        YISDK_YYBAO = 320006,//应用宝
        YISDK_AIYOUXI = 320007,//爱游戏
        YISDK_WOSHANGDIAN = 320008,//沃商店
        YISDK_WDJ = 320009,//豌豆荚
        YISDK_360 = 320010,//360
        YISDK_JINLI = 320011,//金立
        YISDK_YIDONGYXJD = 320012,//移动游戏基地
        YISDK_HUAWEI = 320013,//华为微游戏
        YISDK_YAYAWAN = 320014,//鸭鸭玩
        YISDK_XIAOMI = 320015,//小米
        YISDK_ANZHI = 320016,//安智
        YISDK_4399 = 320017,//4399
        YISDK_JIFENG = 320018,//机锋
        YISDK_NDUO = 320019,//N多
        YISDK_OPPO = 320020,//OPPO
        YISDK_LIANXIANG = 320021,//联想
        YISDK_MUMAYI2 = 320022,//木蚂2
        YISDK_TANGGUOYX = 320023,//糖果游戏
        YISDK_37WAN = 320024,//37玩
        YISDK_FENGHUANG = 320025,//凤凰
        YISDK_HTCJULE = 320026,//htc乐市场
        YISDK_BAIDUKFY = 320027,//百度开发者
        YISDK_HAIMA = 320028,//海马游戏
        YISDK_MEIZU = 320029,//魅族
        YISDK_ITOOLS = 320030,//itools
        YISDK_CHAIMI = 320031,//Chai米玩
        YISDK_XIONGMAOWAN = 320032,//熊猫玩
        YISDK_HAOJIYOU = 320033,//好机友
        YISDK_RUANBAO = 320034,//软保
        YISDK_MAOPAO = 320035,//泡泡玩
        YISDK_QIXIAZI = 320036,//奇侠子
        YISDK_YAOWANGDQ = 320037,//妖王打气
        YISDK_YOUKUWANGYOU = 320038,//优酷游戏
        YISDK_BAIDUYIDONG = 320039,//百度移动
        YISDK_YINGYONGHUI = 320040,//应用汇
        YISDK_YOUYOUCUN = 320041,//悠悠村
        YISDK_KUPAICKYF = 320042,//酷牌开发者平台
        YISDK_KUPAI = 320043,//酷牌
        YISDK_TENGFENGYIBAI = 320044,//腾峰969
        YISDK_LUAN = 320045,//Luan
        YISDK_YAYASHOUYOU = 320046,//鸭鸭手游
        YISDK_ANFENGWANG = 320047,//安丰网
        YISDK_PKPK = 320048,//PkPk
        YISDK_07073 = 320049,//07073
        YISDK_DOUDOU = 320050,//豆豆
        YISDK_YIDONGMM = 320051,//移动MM
        YISDK_PPS = 320052,//PPS
        YISDK_QIANCHI = 320053,//千尺
        YISDK_SHOUMENG = 320054,//售梦
        YISDK_WEIYOUHUI = 320055,//唯游汇
        YISDK_PAOJIAOWANG = 320056,//泡椒网
        YISDK_8849YXD = 320057,//8849游戏店
        YISDK_VIVO = 320058,//Vivo
        YISDK_OUPENG = 320059,//欧蓬游戏
        YISDK_ZHONGQINGBAO = 320060,//中青宝
        YISDK_LESHI = 320061,//乐视
        YISDK_TAITONG = 320062,//台通
        YISDK_WONIUYDSD = 320063,//Wo牛移动商店
        YISDK_YOUDONG = 320064,//友动Lua
        YISDK_8868JHW = 320065,//8868BaoBao
        YISDK_KUGOU = 320066,//酷狗
        YISDK_ZHANGYUE = 320067,//掌阅
        YISDK_YOUXIN = 320068,//游心Lua
        YISDK_ZHUOYISHICHANG = 320069,//卓易Market
        YISDK_YOUDIAN = 320070,//有点Lua
        YISDK_KUWO= 320071,//酷我
        YISDK_I9133 = 320072,//i9133
        YISDK_44755 = 320073,//44755
        YISDK_HUANLIU = 320074,//环流
        YISDK_YIGUO = 320075,//Yiguo
        YISDK_65 = 320076,//65
        YISDK_RUIYUE = 320077,//瑞月
        YISDK_TIANHAI = 320078,//天海
        YISDK_HAIER = 320079,//海尔
        YISDK_WEIYOU = 320080,//微游
        YISDK_LIANXU = 320081,//联讯
        YISDK_XINSHANG = 320082,//新三
        YISDK_LEDOU = 320083,//乐逗Lua
        YISDK_CAOHUA = 320084,//草花
        YISDK_WOWANYOUMI = 320085,//我玩游米
        YISDK_CHACHAZHUSHOU = 320086,//叉叉助手
        YISDK_KUDONGXXX = 320087,//酷动XXX
        YISDK_YUWANHUDONG = 320088,//御玩互动
        YISDK_BAOFENGYOUXI = 320089,//暴风游戏
        YISDK_LEYOU = 320090,//Le游
        YISDK_49YOU = 320091,//49游
        YISDK_LEFEIFAN = 320092,//Le飞翻
        YISDK_LEWAN = 320093,//le玩
        YISDK_YYYOUXIJI = 320094,//YY游戏集
        YISDK_MUZHIYOUWAN = 320095,//Lua市场
        YISDK_SHOUYOUTIANXIA = 320096,//手游天下
        YISDK_168YXSDK = 320097,//168游戏商店
        YISDK_PPTV = 320098,//Lua
        YISDK_SANXING = 320099,//叁星
        YISDK_PIPAWANG = 320100,//Lua
        YISDK_RENRENWANG = 320101,//人人网
        YISDK_XUNLEI = 320102,//Lua
        YISDK_TENGXUNYOUXIBI = 320103,//腾讯游戏币
        YISDK_SOUGOU = 320104,//Lua
        YISDK_JIUBANG = 320105,//90Lua
        YISDK_AIYOUJIUYOU = 320106,//爱游久游
        YISDK_MOPING = 320107,//魔屏
        YISDK_LESHISHOUYOU = 320108,//乐视手游
        YISDK_SHUNWANG = 320109,//顺网
        YISDK_JIUYOU = 320110,//久游
        YISDK_AIBEI = 320111,//爱贝
        YISDK_YRTS = 320112,//如梦初醒
        YISDK_KAISIMAOPAO = 320113,//开 心 冒 泡
        YISDK_JIUCHENG = 320114,//玖城
        YISDK_XIAOCONG = 320115,//小葱Lua
        YISDK_LIEBAO = 320116,//猎豹
        YISDK_HAOWANDIAN = 320117,//好玩店
        YISDK_17WO = 320118,//开趴浪Lua
        YISDK_MUZHIWAN = 320119,//木蚂蚁
        YISDK_7K7K = 320120,//玉蜂
        YISDK_XYSHOUYOU = 320121,//55手游
        YISDK_MOMO = 320122,//萌萌
        YISDK_YDYXJDQDB = 320123,//移动游戏基地
        YISDK_ZHANGYU = 320124,//掌娱
        YISDK_91 = 320125,//91
        YISDK_AISHANGYOUXIJIUDU = 320126,//爱尚游戏玖度
        YISDK_HUANGYOU = 320127,//荒游
        YISDK_KAOPUZHUSHOU = 320128,//靠谱助手
        YISDK_TONGBULV = 320129,//同步络
        YISDK_SHENGCAIZHIFU = 320130,//盛彩智付
        YISDK_HAIYOU = 320131,//嗨游
        YISDK_XINLANGYOUXI = 320132,//新浪游戏
        YISDK_LEHAIHAI = 320133,//乐嗨嗨
        YISDK_SHOUYOUKAFEI = 320134,//手游卡非
        YISDK_AIPAI = 320135,//爱拍
        YISDK_DOUMIYOUXI = 320136,//都米游戏
        YISDK_JINRITOUTIAO = 320137,//今日头条
        YISDK_YIWAN = 320138,//一玩
        YISDK_DOUYU = 320139,//斗鱼
        YISDK_6816SHOUYOU = 320140,//68上游
        YISDK_93PK = 320141,//93pk
        YISDK_CHONGCHONGYX = 320142,//虫虫游戏
        YISDK_HUASHUO = 320143,//哗说
        YISDK_RENXINYOU = 320144,//人心有
        YISDK_YAOWAN = 320145,//要玩
        YISDK_SHANGDUYOUXI = 320146,//尚读游戏
        YISDK_91WAN = 320147,//91wan
        YISDK_YIYOUCHUNQIU = 320148,//翼游春秋
        YISDK_WOSDLIANYUNBAN = 320149,//联运版
        YISDK_YOUWNA = 320150,//YIAP
        YISDK_SOUHU = 320151,//搜狐
        YISDK_11DUIZHAN = 320152,//11对战
        YISDK_YXTANZI = 320153,//游戏探子
        YISDK_FULIBAO = 320154,//福利宝
        YISDK_YOUYOU = 320155,//YOUYOU
        YISDK_RENRENYOUXI = 320156,//人人游戏
        YISDK_YOULEYUAN = 320157,//游乐园
        YISDK_ANQU = 320158,//安趣
        YISDK_YUMIZHIFU = 320159,//玉米支付
        YISDK_MANGGUOWAN = 320160,//芒果玩
        YISDK_CHANGBA = 320161,//唱吧
        YISDK_SHANGFU = 320162,//商付
        YISDK_52YOUXI = 320163,//52游戏
        YISDK_LAIYIFEN = 320164,//来一份
        YISDK_7723 = 320165,//七二三
        YISDK_JUWANWANGYI = 320166,//玖玩网页
        YISDK_KOUDAIBASHI = 320167,//口袋霸Lua
        YISDK_SONGGUO = 320168,//松果
        YISDK_YOUHU = 320169,//优互
        YISDK_ZHAOLEZHUSHOU = 320170,//找乐助手
        YISDK_TTYUYIN = 320171,//TT语音
        YISDK_51WAN = 320172,//51WAN
        YISDK_QIQILE = 320173,//奇乐
        YISDK_XINSUCHUANMEI = 320174,//新速传媒
        YISDK_KUAIWAN = 320175,//快玩
        YISDK_YOUBEI = 320176,//游贝
        YISDK_LINGYOU = 320177,//灵游
        YISDK_QIANBAO = 320178,//千堡
        YISDK_HULI = 320179,//呼哩
        YISDK_3899WAN = 320180,//3899玩
        YISDK_87873 = 320181,//八七八七3
        YISDK_7659 = 320182,//7659
        YISDK_3721 = 320183,//3721
        YISDK_LEGOU = 320184,//L贰够
        YISDK_7881 = 320185,//7881
        YISDK_PENGYOUWAN = 320186,//朋友玩
        YISDK_UUMENG = 320187,//悠悠盟
        YISDK_ATET = 320188,//艾特
        YISDK_LITIAN = 320189,//李天
        YISDK_DONGXINGKEJI = 320190,//东兴科技
        YISDK_TONGYOUYOU = 320191,//同游游
        YISDK_3456WAN = 320192,//3456wan
        YISDK_YUWAN = 320193,//渔玩
        YISDK_AYOUXI = 320194,//a游戏
        YISDK_YESHENMONIQI = 320195,//椰acer模拟器
        YISDK_BADAM = 320196,//百达姆
        YISDK_LIULIANKEJI = 320197,//六联科技
        YISDK_NEIHANDUANZI = 320198,//内涵p
        YISDK_TONGBUTUI = 320199,//同步推
        YISDK_KUDU = 320200,//酷读
        YISDK_LESHITIYU = 320201,//乐视体育
        YISDK_QIANBAOYOUXI = 320202,//乾堡游戏
        YISDK_OULE = 320203,//欧乐
        YISDK_MENGWAN = 320204,//盟完
        YISDK_YUNXIAOTANG = 320205,//云晓堂
        YISDK_5QJUFENG = 320206,//5Q聚锋
        YISDK_SHENGXUNYOUXI = 320207,//盛讯游戏
        YISDK_PUTAOYOUXI = 320208,//葡萄游戏
        YISDK_QUANMINGYOUXI = 320209,//全民游戏
        YISDK_DIYIYINGYONG = 320210,//第一应用
        YISDK_XIAOAOYOUXI = 320211,//啸奥游戏
        YISDK_ZHITONGCHE = 320212,//直通车
        YISDK_YUNDING = 320213,//云顶
        YISDK_QIYOU = 320214,//奕游
        YISDK_QIPAHEZI = 320215,//棋牌合资
        YISDK_XIAOCONGWL = 320216,//小葱网络
        YISDK_PAPAYIDONGZHIFU = 320217,//啪啪移动支付
        YISDK_ZHIBO8 = 320218,//直播8
        YISDK_YAYASHOUYOUXB = 320219,//鸭鸭手游小包
        YISDK_HAOBANGWL = 320220,//好帮网络
        YISDK_17173 = 320221,//17173
        YISDK_JIUMENG = 320222,//9梦网络科技
        YISDK_XIAOYIKJ = 320223,//小艺科技
        YISDK_BTWAN = 320224,//BT玩
        YISDK_HAONIUYX = 320225,//好牛游戏
        YISDK_DUODUOZHIFU1 = 320226,//多多支付
        YISDK_YOUXIA = 320227,//游侠
        YISDK_SHUOWAN = 320228,//说玩
        YISDK_MOGE = 320229,//蘑菇
        YISDK_51IYX = 320230,//51I游戏
        YISDK_XIAOYAO = 320231,//萧遥
        YISDK_LUOKAUNG = 320232,//落空
        YISDK_DUODUOZHIFU2 = 320233,//多多支付
        YISDK_ZHENGYOU = 320234,//拯友
        YISDK_OFFLINE_360 = 320235,//OfflineIOS360
        YISDK_OFFLINE_360Pro = 320236,//OfflineIOS360Pro
        YISDK_OFFLINE_KUPAI = 320237,//OfflineIOSKupai
        YISDK_OFFLINE_AIYOUXI = 320238,//OfflineIOSAiyouxi
    }

    /// <summary>
    /// IDs run one by one from 181001 to 181112 with no gaps. None = 0 sits apart from them, so a
    /// zero default names no text entry.
    /// </summary>
    public enum StringType
    {
        None = 0,
        ResetGame = 181001,  //重置游戏。
        EnergyNotEnough = 181002,  //体力不足。
        HighLevelTimeNotEnough = 181003,  //灾难关卡挑战次数。
        CashNotEnough = 181004,  //钻石不足。
        CoinNotEnough = 181005,  //灵石不足。
        DivCashNotEnough = 181006,  //占卜钻石不足。
        HadLevelMax = 181007,  //已到达最大等级。
        LevelNotReach = 181008,  //英雄等级未到达。
        LevelSceneNotReach = 181009, // 关卡关数未到达无法解锁
        HadEnd = 181010,  //已完结。
        UnOpen = 181011,  //未开启。
        SendEnergy = 181012,  //赠送。
        HadSend = 181013,  //已赠送。
        EnterRandomBoss = 181014, // 进入随机挑战
        Get = 181015,  //领取。
        Close = 181016,  //关闭。
        HadGet = 181017,  //已领取。
        ExitGameTip = 181018, //是否离开游戏，返回游戏世界？
        HighLevelExitInLevelPanelTip = 181019, //是否离开游戏，返回灾难关卡介绍面板？
        UnLockFuncCloseTip = 181020, //功能尚未解锁\n解锁条件：通过\n@指定关卡
        HeroLvUpNeedLevelTip = 181021, //英雄等级已经达到@LV。\n通过@关可继续提升英雄等级。
        SkipTutorialTip = 181022, //是否跳过强制对战部分，直接进入游戏世界？
        NeedPassLevel = 181023,  //通关@可解锁悬赏。
        FriendMax = 181024, //好友已达上限。
        UnknowUDID = 181025, //唯一识别码获取错误。
        NeedNetWork = 181026, //无网络，请检查网络状态。
        SameBlockType = 181027, //和自身同种。
        AddSelfTip = 181028, //无法添加自己为好友。
        AddFriendTip = 181029, //添加了您为好友，快去挑战通关情况吧。
        RequestHadSend = 181030,  //已经发送过请求。
        NoRecommendFriend = 181031, // 没有较多可指定好友
        Share_AddFriendAPPURL = 181032, //app地址:
        Share_WebChatShareUDID = 181033, //唯一识别码:
        BattleIsFull = 181034, //已经达到出战上限:6
        GetDivCash = 181035, //占卜成功，恭喜获得@颗钻石
        AddMove_AddMoveTip = 181036, //每次增加50步10灵石\n(灵石不足则无法购买步数)
        AddMove_AddTimeTip = 181037, //每次增加30秒10灵石\n(灵石不足则无法购买时间)
        AddMove_BetTip = 181038, //确定购买本次增加的步数和时间吗？
        NotHadUDID = 181039, //该设备尚未获取唯一识别码，请在[设置]->[唯一识别码]内获取。
        EnergyRelayTip = 181040, //真心已经到达上限没必要继续浪费灵石了，确认购买?
        SignButton = 181041, //签到@领取
        NoCanExchangePiece = 181042, //[ffff00ff][this is a overwrite文字][-][e600e6]无可兑换碎片
        CheckTokenError = 181043, //验证原始token失败.
        SyncUserDataToSocialID = 181044, //将用户的数据同步到账号ID上
        SyncUserDataDeviceDif = 181045, //当前设备ID与账号ID绑定的设备ID不同
        Upload = 181046, //上传
        Download = 181047, //下载
        Success = 181048, //成功
        NetLinkFail = 181049, //网络链接错误
        SocialLogin = 181050, //登录
        InLogining = 181051, //正在登录中,请稍候.
        NoFriend = 181052,  // 没有可指定的好友
        InitLoginSDKFail = 181053,  //sdk初始化失败
        SystemAdmin = 181054,  //系统管理员
        ResetLevelNoticeContent = 181055,  //概率重置为
        ResetLevelNoticeTip = 181056,  //当前概率重置为
        CanLvUpNotification = 181057, //神树等级进度已到达标准，可升级一行
        CanSignNotication = 181058,  // 有签到未签
        BattleSystem_OnBattle = 181059,  //上阵
        BattleSystem_OffBattle = 181060,  //下阵
        HadSendAddFriendRequest = 181061,  //已经发送请求，等待处理
        LvUp_GetLvUpReward = 181062,  //升级奖励
        LvUp_GetLearnReward = 181063,  //学习奖励
        WorldTree_QuickComplete = 181064,  //您要花费灵石@个来快速升级树吗
        WorldTree_UnLockPosTip = 181065,  //解锁后可以栽种神树啦
        Active_ReChargeNoticeContent = 181066,  //玩家充值满1元。
        LvUp_GetLearnRewardTip = 181067,  //已达到该英雄技能等级最大值或超过主角等级
        User_OnlyHeroGoBattleTip = 181068,  //该英雄已经出战了
        CodeReward_ErrorCode = 181069,  //错误的兑换码
        CodeReward_HadGetSameGroupCode = 181070,  //已经领过该组兑换码的奖励了
        WorldTreeNotification = 181071,  //世界树浇水次数已满，明天再来吧
        HighLevel_NoBuyTime = 181072,  //灾难关卡挑战次数已经达到2次，请点击右上角购买挑战次数
        HighLevel_NeedSweepItem = 181073,  //需要#号扫帚道具开启
        Common_Goto = 181074,  //开启游戏
        ExChange_ExchangeButtonNoPiece = 181075,  //[ffff00ff][this is a overwrite文字][-][e600e6]无可兑换碎片
        CodeReward_HadGetCode = 181076,  //已经领过该兑换码的奖励了
        Shared_Fail_NoWebChat = 181077,  //分享成果失败，你还没有安装微信客户端或版本太低哦~
        Shared_Fail = 181078,  //分享失败，可能是数据异常或没网络，请检查后重试
        Shared_Success = 181079,  //分享成功，快告诉好友自己取得成果吧！

        CompoundPiece_Success = 181080,  //恭喜获得
        CompoundPiece_PieceNotEnough = 181081,  //碎片不够无法合成，试试其他组的碎片吧
        CompoundPiece_CharAskString = 181082,  //已经达到出战上限:6
        CompoundPiece_ItemAskString = 181083,  //$背包已经达到上限。
        UseItem_RandomBoxAskString = 181084,  //是否打开宝箱
        HighLevel_RandomRewardText = 181085,  //这里可能会随机获得相应星橙和星金的改良武器碎片
        Level0_RewardName = 181086,  //主角经验
        GameNotice_NoNoticeTip = 181087,  //暂无游戏公告
        Share_AddFriendTitle = 181088,  //我的幸运联系人
        OneRMBBuy_HadBuy = 181089,  //已经购买该商品
        HeroInfo_NoAddBlockTip = 181090,  //该英雄无此类型的方块附加属性
        AndroidReturn_ExitWorld = 181091,  // 退出主界面
        CallPreView_Title_Default = 181092, //开启碎片
        CallPreView_Title_Complete = 181093, //已领取碎片
        WebChat_AddFriendSuccess = 181094, //祝游戏愉快！(已为您自动添加好友$)
        Wanted_NormalReward = 181095, //获得额外奖励
        Wanted_FirstReward = 181096, //获得首次奖励
        Wanted_ResetTip = 181097, //重置游戏将丢失当前挑战记录，是否确定重置?
        Wanted_ExitTip = 181098, //退出游戏将丢失当前挑战记录，是否确定退出?
        BuyItem_BuySuccess = 181099, //成功购买
        Setting_CusSerTip = 181100, //是否即将打开客服终端 通过邮箱咨询或反馈？
        MSDK_ChangePortraitTip = 181101,  //当[-][-]QQ更换头像时，刷新游戏头像 
        MSDK_ChangeNameTip = 181102,  //当[-][-]QQ更新昵称时，刷新游戏昵称
        AddFriend_SelectAllText = 181103,  //全选
        AddFriend_UnSelectAllText = 181104,  //取消全选
        Rank_NoNetWork = 181105, //网络不给力...点击刷新
        BattleItem_Unable = 181106, //当日挑战次数达到上限
        BattleItem_UseLimit = 181107, //当前关卡无法使用该道具
        ConBox_NormalOkText = 181108, //确定重置
        ConBox_NormalCancelText = 181109, //关闭
        ConBox_ExitGameOkText = 181110, //继续游戏
        ConBox_ExitGameCancelText = 181111, //返回世界
        ConBox_ExitGameTip = 181112, //按返回键将退出本次游戏，是否继续？
    }

    /// <summary>
    /// Transporters come in In/Out pairs. In_n = 240001 + 2n and Out_n = 240002 + 2n, so In_3 is
    /// 240001 + 6 = 240007 and Out_8 is 240002 + 16 = 240018. Count = 240019 is one past the last
    /// Out. default(TransporterType) is 0, which is not None (240000), so unset fields need an
    /// explicit value.
    /// </summary>
    public enum TransporterType
    {
        None = 240000,

        In_0 = 240001,
        Out_0 = 240002,

        In_1 = 240003,
        Out_1 = 240004,

        In_2 = 240005,
        Out_2 = 240006,

        In_3 = 240007,
        Out_3 = 240008,

        In_4 = 240009,
        Out_4 = 240010,

        In_5 = 240011,
        Out_5 = 240012,

        In_6 = 240013,
        Out_6 = 240014,

        In_7 = 240015,
        Out_7 = 240016,

        In_8 = 240017,
        Out_8 = 240018,

        Count = 240019,
    }

    /// <summary>
    /// These five delegates share one name but differ in their number of type parameters, so C#
    /// treats them as distinct types. Any void method or lambda with a matching parameter list can
    /// be assigned, and a callback field left null must be checked before it is invoked.
    /// </summary>
    public delegate void TimerCallback();
    public delegate void TimerCallback<T>(T arg);
    public delegate void TimerCallback<T1, T2>(T1 arg1, T2 arg2);
    public delegate void TimerCallback<T1, T2, T3>(T1 arg1, T2 arg2, T3 arg3);
    public delegate void TimerCallback<T1, T2, T3, T4>(T1 arg1, T2 arg2, T3 arg3, T4 arg4);
}
