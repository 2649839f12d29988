/*
 * Builds extra copies of the board's checkerboard background, pan blocks and block images, and
 * parents them under movable transforms. It also tweens those transforms together to scroll the
 * board. Init must run after MoveOthers, MovePan and MoveBlock are assigned. It records their
 * starting positions for ResetScrollPan, allocates the three image arrays from PanSize, and lets
 * InitPanBorder set the column and row range before the three fill methods read it. Every fill
 * method stores images at indices relative to startW and startH.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

namespace Garvibex.Core
{
    [System.Serializable]
    public class MoveVariables
    {
        public bool IsWeekBattle;//是否开启了战力
        public Transform MoveOthers;//other move
        public Transform MovePan;//bg move
        public Transform MoveBlock;//block move
        /// <summary>
        /// Units per second used to turn a distance into a tween duration: time = distance /
        /// PanMoveSpeed, so 300 units at the default 150 take 2 seconds.
        /// </summary>
        public float PanMoveSpeed = 150f;

        /// <summary>
        /// These arrays are indexed [x, y] relative to startW and startH. Cells skipped by a fill
        /// method's type filter stay null.
        /// </summary>
        public Image[,] ExtraBlockImgArray;
        public Image[,] ExtraBlockBGArray;
        public Image[,] ExtraPanBlockArray;

        /// <summary>
        /// Captured in Init; ResetScrollPan tweens each transform back to its own value.
        /// </summary>
        Vector3 oldMoveOtherPos = Vector3.zero;//other move
        Vector3 oldMovePanPos = Vector3.zero;//bg move
        Vector3 oldMoveBlockPos = Vector3.zero;//block move

        PuzzlePanScene panScene;
        LevelPanData panData;
        List<int> panSize;

        /// <summary>
        /// startW and startH are the first copied column and row; maxW and maxH are exclusive upper
        /// bounds. InitPanBorder sets all four.
        /// </summary>
        int startW = 0, startH = 0, maxW = 0, maxH = 0;//只能是最新的，一切的基准都是按照其位置进行的

        public void Init(LevelPanData data, PuzzlePanScene pan)
        {
            panData = data;
            panScene = pan;
            panSize = data.PanSize;
            IsWeekBattle = true;
            //记住初始的坐标位置
            oldMoveOtherPos = MoveOthers.localPosition;
            oldMovePanPos = MovePan.localPosition;
            oldMoveBlockPos = MoveBlock.localPosition;
            //创建临时的面板来动
            ExtraBlockImgArray = new Image[panSize[0], panSize[1]];
            ExtraBlockBGArray = new Image[panSize[0], panSize[1]];
            // Each Init creates a new tile images array sized for the current board.
            ExtraPanBlockArray = new Image[panSize[0], panSize[1]];
            // InitPanBorder must run first, because InitPanBG, InitPanBlock and InitWrappers all
            // loop over the range it sets.
            InitPanBorder();
            InitPanBG();
            InitPanBlock();
            InitWrappers();
        }

        private void InitPanBorder()
        {
            startW = 0;
            startH = 0;
            maxW = panSize[0];//这个应该是最大的有效值，包括了-1
            maxH = panSize[1];//这个应该是最大的有效值，包括了-1

            // Only one axis can be offset. A board wider than PANWIDTH copies columns PANWIDTH to
            // panSize[0]-1 and every row. Height is checked only when the width fits.
            if (panSize[0] > CoreDefine.PANWIDTH)
            {
                startW = CoreDefine.PANWIDTH;
            }
            else if (panSize[1] > CoreDefine.PANHEIGHT)
            {
                startH = CoreDefine.PANHEIGHT;
            }
        }

        /// <summary>
        /// 创建额外的背景
        /// </summary>
        private void InitPanBG()
        {
            Image img = null;
            int x = 0;
            int y = 0;
            for (int i = startW; i < maxW; i++)
            {
                x = i - startW;
                for (int j = startH; j < maxH; j++)
                {
                    y = j - startH;
                    // The colour is picked from absolute coordinates, so the copy keeps the main
                    // board's pattern; for cell (3,4) the sum 7 is odd, giving PanBlock_BG_1.
                    bool bisdd = (i + j) % 2 == 0;
                    string sp = bisdd ? "PanBlock_BG_0" : "PanBlock_BG_1";

                    // The placement uses absolute i and j scaled by BLOCKLENTH under MovePan,
                    // while the array slot uses relative x and y.
                    int xw = i * CoreDefine.BLOCKLENTH;
                    int yh = j * CoreDefine.BLOCKLENTH;
                    string name = "Pre_" + sp;
                    GameObject go = AssetManager.Instance.LoadInstance(name, MovePan, new Vector3(xw, yh), Vector3.zero, Vector3.one);
                    img = go.GetComponent<Image>();
                    ExtraBlockBGArray[x, y] = img;
                }
            }
        }

        private void InitPanBlock()
        {
            Image img = null;
            int value = 0;
            int x = 0;
            int y = 0;
            for (int i = startW; i < maxW; i++)
            {
                x = i - startW;
                for (int j = startH; j < maxH; j++)
                {
                    y = j - startH;
                    Coordinate temp = new Coordinate(i, j);
                    value = panData.PanConfig[i][j];
                    Vector3 localPos = CoreUtility.CoordinateToPosition(temp);
                    // Cells holding any of the three listed pan block types get no image, and
                    // their entries stay null. The others are parented under the scene's
                    // PanBlockRoot, not a moving transform. They take their sprite from the
                    // PanBlockDataManager entry for the cell value.
                    if (value != (int)PanBlockType.Panblock_160004 && value != (int)PanBlockType.Panblock_160001
                        && value != (int)PanBlockType.Panblock_160010)
                    {
                        GameObject go = AssetManager.Instance.LoadInstance("BlockBG", panScene.PanBlockRoot.transform,
                            localPos, Vector3.zero, Vector3.one);
                        img = go.GetComponent<Image>();
                        ExtraPanBlockArray[x, y] = img;
                        string sp = PanBlockDataManager.Instance.GetData(value).Name;
                        img.sprite = SpriteUtility.GetSprite(sp);
                    }
                }
            }
        }

        /// <summary>
        /// 创建额外的棋子
        /// </summary>
        private void InitWrappers()
        {
            Image img = null;
            int value = 0;
            int x = 0;
            int y = 0;
            for (int i = startW; i < maxW; i++)
            {
                x = i - startW;
                for (int j = startH; j < maxH; j++)
                {
                    y = j - startH;
                    Coordinate temp = new Coordinate(i, j);
                    value = panData.PanConfig[i][j];
                    // This filter excludes only two types, so Panblock_160001 cells still get an
                    // image. The sprite comes from the BlockConfig id rather than the PanConfig
                    // value.
                    if (value != (int)PanBlockType.Panblock_160004 && value != (int)PanBlockType.Panblock_160010)
                    {
                        Vector3 localPos = CoreUtility.CoordinateToPosition(temp);
                        GameObject go = AssetManager.Instance.LoadInstance("BlockBG", MoveBlock, localPos,
                            Vector3.zero, Vector3.one);
                        img = go.GetComponent<Image>();
                        ExtraBlockImgArray[x, y] = img;
                        int blockId = panData.BlockConfig[i][j];
                        string sp = BlockInstanceDataManager.Instance.GetData(blockId).Name;
                        img.sprite = SpriteUtility.GetSprite(sp);
                    }
                }
            }
        }

        // 滚动到新的面板位置
        private void ResetScrollPan()
        {
            // The duration comes from MoveOthers' distance alone, and all three transforms share
            // it so they arrive together.
            float dis = Vector3.Distance(MoveOthers.localPosition, oldMoveOtherPos);
            float time = Mathf.Abs(dis / PanMoveSpeed);

            MoveOthers.DOLocalMove(oldMoveOtherPos, time);
            MovePan.DOLocalMove(oldMovePanPos, time);
            MoveBlock.DOLocalMove(oldMoveBlockPos, time);
        }

        private void MoveScrollPanY(int offsetY, bool immediately)
        {
            int absOffset = offsetY * CoreDefine.BLOCKLENTH;
            // The offset in cells is scaled by BLOCKLENTH, and Abs keeps the duration positive for
            // negative offsets; immediately gives zero. Each target is read from the current
            // position at call time, so a call during a running tween adds to wherever the
            // transform has reached.
            float time = immediately ? 0 : Mathf.Abs(absOffset / PanMoveSpeed);
            MoveOthers.DOLocalMoveY(MoveOthers.localPosition.y + absOffset, time);
            MovePan.DOLocalMoveY(MovePan.localPosition.y + absOffset, time);
            MoveBlock.DOLocalMoveY(MoveBlock.localPosition.y + absOffset, time);
        }

        private void MoveScrollPanX(int offsetX, bool immediately)
        {
            int absOffset = offsetX * CoreDefine.BLOCKLENTH;
            // The same scaling and timing as MoveScrollPanY, applied to the x axis.
            float time = immediately ? 0 : Mathf.Abs(absOffset / PanMoveSpeed);
            MoveOthers.DOLocalMoveX(MoveOthers.localPosition.x + absOffset, time);
            MovePan.DOLocalMoveX(MovePan.localPosition.x + absOffset, time);
            MoveBlock.DOLocalMoveX(MoveBlock.localPosition.x + absOffset, time);
        }
    }
}
