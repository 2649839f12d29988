/*
 * Classifies block ids by range tests against base constants and converts between colours
 * (MatchType) and coloured ids. Every coloured kind uses InColorRange: an id belongs to base b
 * when it lies in b+1..b+6, and ColorOf recovers the colour by subtracting the first base whose
 * range holds it. Converters add the MatchType value to a base and return 0 or BlockType.None for
 * types outside Warrior..Assassin. The geometry constants set the cell size and an origin that
 * centres a 9 by 9 grid on zero.
 */
using System.Collections.Generic;
using UnityEngine;
using Garvibex.Core;

namespace Garvibex
{
    /// <summary>
    /// Board constants and the id plan that classifies every block id. Colours are MatchType 1..6;
    /// a coloured kind k has ids base_k + colour:
    /// 140001-140006 normal, 140007-140012 T, 140013-140018 L, 140019-140024 V (vertical four),
    /// 140025-140030 H (horizontal four), 140031-140036 add-move, 140037-140042 add-time,
    /// 140043-140048 bomb, 140049 five, 140050 bat, 140051-140053 stones, 140055 injection,
    /// 140056 energy, 140057-140059 cookies, 140060-140062 collect blocks, 140063 bone,
    /// 140064-140065 moles, 140066-140071 gift, 140072-140077 shield, 140092 random crystal,
    /// 140102-140107 crystal. Pan tiles 160001-160012, special blocks 200000-200003, belts 230xxx,
    /// transporters 240001-240018, buffs 700001 and up. The tables in Assets/Resources follow it.
    /// </summary>
    public static class CoreDefine
    {
        /// <summary>
        /// Visible grid size in cells; IsWeekBattle treats any larger PanSize as a scrolling board.
        /// </summary>
        public const int PANWIDTH = 9;
        public const int PANHEIGHT = 9;
        /// <summary>
        /// Cell edge in local units; PuzzleSpecialBlock adds it to the span between covered cell
        /// centres to size its view.
        /// </summary>
        public const int BLOCKLENTH = 71;
        /// <summary>
        /// Corner at -9*71*0.5 = -319.5 on each axis, so the 639-unit board is centred on the
        /// origin.
        /// </summary>
        public static readonly Vector2 ORIGINPOINT = new Vector2(-PANWIDTH * BLOCKLENTH * 0.5f, -PANHEIGHT * BLOCKLENTH * 0.5f);

        /// <summary>
        /// Four orthogonal unit offsets, one per side, with no diagonals.
        /// </summary>
        public static readonly IEnumerable<Coordinate> DIRCOORDINATE = new Coordinate[]
        {
            new Coordinate(-1, 0), new Coordinate(1, 0), new Coordinate(0, 1), new Coordinate(0, -1),
        };

        /// <summary>
        /// Footprint per special block kind: the 2,4 and 4,2 entries are each other's transpose, as
        /// are 1,2 and 2,1.
        /// </summary>
        public static readonly Dictionary<BlockSpecialType, BlockSize> SpecialBlockSizes = new Dictionary<BlockSpecialType, BlockSize>()
        {
            { BlockSpecialType.Bear_TwoFour, new BlockSize(2, 4) },
            { BlockSpecialType.Bear_FourTwo, new BlockSize(4, 2) },
            { BlockSpecialType.Bear_OneTwo, new BlockSize(1, 2) },
            { BlockSpecialType.Bear_TweOne, new BlockSize(2, 1) },
        };

        /// <summary>
        /// Colours per coloured kind; each coloured base reserves base+1..base+6.
        /// </summary>
        const int COLORCOUNT = 6;
        /// <summary>
        /// Each base is the id just below its kind's first colour, so base plus colour is the id: T
        /// is 140006 and a colour-3 T block is 140009.
        /// </summary>
        const int NORMAL = 140000;
        const int T = 140006;
        const int L = 140012;
        const int V = 140018;
        const int H = 140024;
        const int ADDMOVE = 140030;
        const int ADDTIME = 140036;
        const int BOMB = 140042;
        /// <summary>
        /// FIVE, BAT, INJECTION, ENERGY and BONE are exact ids, not bases; the five has no colour.
        /// </summary>
        const int FIVE = 140049;
        const int BAT = 140050;
        const int INJECTION = 140055;
        const int ENERGY = 140056;
        const int BONE = 140063;
        /// <summary>
        /// GIFT is 140065, the second mole id; since InColorRange excludes the base itself, gift
        /// ids 140066..140071 never overlap the moles.
        /// </summary>
        const int GIFT = 140065;
        const int SHIELD = 140071;
        const int RANDOMCRYSTAL = 140092;
        /// <summary>
        /// CRYSTAL base 140101 gives crystal ids 140102..140107; RANDOMCRYSTAL is one colourless
        /// id.
        /// </summary>
        const int CRYSTAL = 140101;

        #region id ranges

        /// <summary>
        /// Strict lower bound excludes the base: for NORMAL, 140000 is out and 140001..140006 are
        /// in.
        /// </summary>
        static bool InColorRange(int id, int baseId)
        {
            return id > baseId && id <= baseId + COLORCOUNT;
        }

        public static bool IsBlock(int id)
        {
            // Any id strictly between 140000 and 150000, whether or not a kind below names it.
            return id > 140000 && id < 150000;
        }

        public static bool IsNormal(int id)
        {
            return InColorRange(id, NORMAL);
        }

        /// <summary>
        /// The BlockType overloads cast to the underlying int and reuse the int test.
        /// </summary>
        public static bool IsNormal(BlockType type)
        {
            return IsNormal((int)type);
        }

        public static bool IsT(int id)
        {
            return InColorRange(id, T);
        }

        public static bool IsT(BlockType type)
        {
            return IsT((int)type);
        }

        public static bool IsL(int id)
        {
            return InColorRange(id, L);
        }

        public static bool IsL(BlockType type)
        {
            return IsL((int)type);
        }

        /// <summary>
        /// V and H fours both count, forming the one contiguous run 140019..140030.
        /// </summary>
        public static bool IsFour(int id)
        {
            return InColorRange(id, V) || InColorRange(id, H);
        }

        public static bool IsFour(BlockType type)
        {
            return IsFour((int)type);
        }

        public static bool IsFive(int id)
        {
            return id == FIVE;
        }

        public static bool IsFive(BlockType type)
        {
            return IsFive((int)type);
        }

        /// <summary>
        /// T, L and the two fours; these are the kinds SkillToNormal can map back to a normal
        /// block.
        /// </summary>
        public static bool IsSkillAndNotFive(int id)
        {
            return IsT(id) || IsL(id) || IsFour(id);
        }

        public static bool IsSkill(int id)
        {
            return IsSkillAndNotFive(id) || IsFive(id);
        }

        public static bool IsSkill(BlockType type)
        {
            return IsSkill((int)type);
        }

        public static bool IsAddMove(int id)
        {
            return InColorRange(id, ADDMOVE);
        }

        public static bool IsAddTime(int id)
        {
            return InColorRange(id, ADDTIME);
        }

        public static bool IsAdd(int id)
        {
            return IsAddMove(id) || IsAddTime(id);
        }

        public static bool IsBomb(int id)
        {
            return InColorRange(id, BOMB);
        }

        public static bool IsBat(int id)
        {
            return id == BAT;
        }

        public static bool IsInjection(int id)
        {
            return id == INJECTION;
        }

        public static bool IsEnergy(int id)
        {
            return id == ENERGY;
        }

        /// <summary>
        /// Cookies and collect blocks are inclusive ranges written out directly, not base plus
        /// colour.
        /// </summary>
        public static bool IsCookie(int id)
        {
            return id >= 140057 && id <= 140059;
        }

        public static bool IsCollectBlock(int id)
        {
            return id >= 140060 && id <= 140062;
        }

        public static bool IsBone(int id)
        {
            return id == BONE;
        }

        public static bool IsMole(int id)
        {
            return id == 140064 || id == 140065;
        }

        public static bool IsGift(int id)
        {
            return InColorRange(id, GIFT);
        }

        public static bool IsShield(int id)
        {
            return InColorRange(id, SHIELD);
        }

        /// <summary>
        /// True for the colourless random crystal and for the six coloured crystals 140102..140107.
        /// </summary>
        public static bool IsCrystal(int id)
        {
            return id == RANDOMCRYSTAL || InColorRange(id, CRYSTAL);
        }

        /// <summary>
        /// Stones, and every buff (ice, toxic, chain) on a block.
        /// </summary>
        public static bool IsObstacle(int id)
        {
            // Stones 140051..140053 inclusive, or any id in the buff range 700001..799999.
            return (id >= 140051 && id <= 140053) || IsBuff(id);
        }

        /// <summary>
        /// Blocks that carry a colour and line up with blocks of that colour.
        /// </summary>
        public static bool IsMatchable(int id)
        {
            // The five is left out through IsSkillAndNotFive, while IsCrystal lets in the
            // colourless random crystal 140092, whose ColorOf is 0.
            return IsNormal(id) || IsSkillAndNotFive(id) || IsAdd(id) || IsBomb(id) || IsGift(id) || IsShield(id) || IsCrystal(id);
        }

        public static bool IsMatchable(MatchType type)
        {
            // Matchable colours are the contiguous enum span Warrior..Assassin; the converters
            // below return their None or 0 results outside it.
            return type >= MatchType.Warrior && type <= MatchType.Assassin;
        }

        /// <summary>
        /// A gift's payload that is not a block is a prop item, which flies to its button.
        /// </summary>
        public static bool IsPropers(int collectId)
        {
            // Positive ids outside 140001..149999 count as props; 0 and negatives are neither
            // block nor prop.
            return collectId > 0 && !IsBlock(collectId);
        }

        public static bool IsPanBlock(int id)
        {
            // Half-open: PanBlockEnd itself is not a pan block.
            return id >= (int)PanBlockType.Normal && id < (int)PanBlockType.PanBlockEnd;
        }

        public static bool IsJam(int id)
        {
            return id == (int)PanBlockType.Jamx1 || id == (int)PanBlockType.Jamx2 || id == (int)PanBlockType.Jamx3;
        }

        public static bool IsJuice(int id)
        {
            return id == (int)PanBlockType.Juice;
        }

        public static bool IsPanRoll(int id)
        {
            return id == (int)PanBlockType.Roll;
        }

        public static bool IsSpecial(int id)
        {
            // Inclusive span from Bear_TwoFour to Bear_TweOne, so it holds only while those enum
            // members stay contiguous.
            return id >= (int)BlockSpecialType.Bear_TwoFour && id <= (int)BlockSpecialType.Bear_TweOne;
        }

        public static bool IsBelt(int id)
        {
            return id > 230000 && id < 240000;
        }

        public static bool IsBuff(int id)
        {
            return id > 700000 && id < 800000;
        }

        public static bool IsTransporter(TransporterType type)
        {
            // Strictly between None and Count, so both bounds are excluded.
            return type > TransporterType.None && type < TransporterType.Count;
        }

        public static bool IsTransporterIn(TransporterType type)
        {
            // Parity of the offset from None decides direction: None+1 is In, None+2 is Out, and
            // so on alternately.
            return IsTransporter(type) && ((int)type - (int)TransporterType.None) % 2 == 1;
        }

        public static bool IsTransporterOut(TransporterType type)
        {
            return IsTransporter(type) && ((int)type - (int)TransporterType.None) % 2 == 0;
        }

        /// <summary>
        /// A week battle plays on a board larger than the screen's grid, which scrolls.
        /// </summary>
        public static bool IsWeekBattle(int levelPanId)
        {
            // A missing entry, or a PanSize with fewer than two values, gives false.
            LevelPanData data = LevelPanDataManager.Instance.GetData(levelPanId);
            // PanSize[0] is compared with the width and PanSize[1] with the height; exceeding
            // either is enough, so 10 by 9 scrolls.
            return data != null && data.PanSize.Count >= 2 && (data.PanSize[0] > PANWIDTH || data.PanSize[1] > PANHEIGHT);
        }

        /// <summary>
        /// A counted id matches a collect goal when it is the goal's id; the hero goals count
        /// every block of that colour.
        /// </summary>
        public static bool IsTargetMatch(int id, int collectType)
        {
            // An exact id match counts for any kind.
            if (id == collectType)
            {
                return true;
            }
            // With a normal goal id, any coloured matchable id of the same colour counts: goal
            // 140003 (colour 3) matches T block 140009, since 140009 - 140006 = 3; the random
            // crystal's colour 0 never matches.
            if (IsMatchable(id) && IsNormal(collectType))
            {
                return ColorOf(id) == collectType - NORMAL;
            }
            return false;
        }

        #endregion

        #region find methods

        public static bool IsLineMethod(FindBlockMethods method)
        {
            // Methods treated as lines, including X, Mi and the two leans; the square kinds are
            // tested by IsSquareMethod instead.
            return method == FindBlockMethods.Row || method == FindBlockMethods.Column || method == FindBlockMethods.Cross
                || method == FindBlockMethods.X || method == FindBlockMethods.Mi
                || method == FindBlockMethods.LeftLean || method == FindBlockMethods.RightLean;
        }

        public static bool IsSquareMethod(FindBlockMethods method)
        {
            return method == FindBlockMethods.SquareSmall || method == FindBlockMethods.SquareBig;
        }

        #endregion

        #region converters

        /// <summary>
        /// The colour (1..6) of a coloured id, read from the id plan; 0 for ids without one.
        /// </summary>
        static int ColorOf(int id)
        {
            // The ranges do not overlap, so the first hit is the only one; five, bat, random
            // crystal and other single ids fall through to 0.
            int[] bases = { NORMAL, T, L, V, H, ADDMOVE, ADDTIME, BOMB, GIFT, SHIELD, CRYSTAL };
            for (int i = 0; i < bases.Length; i++)
            {
                if (InColorRange(id, bases[i]))
                {
                    // The offset from the base is the colour: 140027 - H 140024 = 3.
                    return id - bases[i];
                }
            }
            return 0;
        }

        public static int MatchTypeToBlockType(MatchType type)
        {
            // Colour 2 gives 140002; a non-matchable type gives 0 rather than a block id.
            return IsMatchable(type) ? NORMAL + (int)type : 0;
        }

        public static int MatchTypeToTType(MatchType type)
        {
            return IsMatchable(type) ? T + (int)type : 0;
        }

        /// <summary>
        /// The BlockType-returning converters signal a non-matchable type with BlockType.None
        /// instead of 0.
        /// </summary>
        public static BlockType MatchTypeToShield(MatchType type)
        {
            return IsMatchable(type) ? (BlockType)(SHIELD + (int)type) : BlockType.None;
        }

        public static BlockType MatchTypeToAddMove(MatchType type)
        {
            return IsMatchable(type) ? (BlockType)(ADDMOVE + (int)type) : BlockType.None;
        }

        public static BlockType MatchTypeToAddTime(MatchType type)
        {
            return IsMatchable(type) ? (BlockType)(ADDTIME + (int)type) : BlockType.None;
        }

        public static BlockType MatchTypeToBomb(MatchType type)
        {
            return IsMatchable(type) ? (BlockType)(BOMB + (int)type) : BlockType.None;
        }

        public static BlockType MatchTypeToGift(MatchType type)
        {
            return IsMatchable(type) ? (BlockType)(GIFT + (int)type) : BlockType.None;
        }

        public static MatchType ShieldTypeToMatchType(BlockType type)
        {
            // Inverse of MatchTypeToShield: shield 140075 gives 140075 - 140071 = 4; a non-shield
            // id gives MatchType.None.
            return IsShield((int)type) ? (MatchType)((int)type - SHIELD) : MatchType.None;
        }

        /// <summary>
        /// Same result as MatchTypeToBlockType: the normal block id of the colour.
        /// </summary>
        public static int GetIdFromType(MatchType type)
        {
            return MatchTypeToBlockType(type);
        }

        public static BlockType SkillToNormal(int id)
        {
            // Only T, L and four blocks map back; the five and other kinds give BlockType.None.
            return IsSkillAndNotFive(id) ? (BlockType)(NORMAL + ColorOf(id)) : BlockType.None;
        }

        /// <summary>
        /// The T, L, V and H blocks of a normal block's colour.
        /// </summary>
        public static List<BlockType> NormalToSkill(int id)
        {
            List<BlockType> list = new List<BlockType>();
            // Any coloured id works, not only normal ones, since ColorOf reads every coloured
            // range; colourless ids give an empty list, which PerformLuckStar checks for.
            int color = ColorOf(id);
            if (color > 0)
            {
                // Order is T, L, V, H; PerformLuckStar picks one of the four at random.
                list.Add((BlockType)(T + color));
                list.Add((BlockType)(L + color));
                list.Add((BlockType)(V + color));
                list.Add((BlockType)(H + color));
            }
            return list;
        }

        /// <summary>
        /// The special block of that colour that explodes with the given shape (T: Cross,
        /// L: SquareSmall, V: Column, H: Row).
        /// </summary>
        public static BlockType NormalToSkill(MatchType type, FindBlockMethods method)
        {
            if (!IsMatchable(type))
            {
                return BlockType.None;
            }
            switch (method)
            {
                case FindBlockMethods.Cross:
                    return (BlockType)(T + (int)type);
                case FindBlockMethods.SquareSmall:
                    return (BlockType)(L + (int)type);
                case FindBlockMethods.Column:
                    return (BlockType)(V + (int)type);
                case FindBlockMethods.Row:
                    return (BlockType)(H + (int)type);
            }
            // Any other method leaves the plain normal block of the colour.
            return (BlockType)(NORMAL + (int)type);
        }

        /// <summary>
        /// The two four-match blocks (V and H) of a block's colour.
        /// </summary>
        public static List<BlockType> NormalToFour(int id)
        {
            List<BlockType> list = new List<BlockType>();
            int color = ColorOf(id);
            if (color > 0)
            {
                list.Add((BlockType)(V + color));
                list.Add((BlockType)(H + color));
            }
            return list;
        }

        /// <summary>
        /// The special block a match of that shape and colour leaves behind; 0 for a plain match.
        /// </summary>
        public static int GetBlockSkillID(MatchType type, MatchMethod method)
        {
            // Checked before the colour test, so a five match gives 140049 even for a
            // non-matchable type.
            if (method == MatchMethod.MatchFive)
            {
                return FIVE;
            }
            if (!IsMatchable(type))
            {
                return 0;
            }
            switch (method)
            {
                case MatchMethod.MatchT:
                    return T + (int)type;
                case MatchMethod.MatchL:
                    return L + (int)type;
                case MatchMethod.MatchFourV:
                    return V + (int)type;
                case MatchMethod.MatchFourH:
                    return H + (int)type;
            }
            // Apart from MatchFive, methods other than T, L and the two fours return 0, as do
            // non-matchable types.
            return 0;
        }

        #endregion
    }
}
