/*
 * Level start panel that shows the current level's number, type, cost, enemy and up to four battle
 * characters, and launches the battle. InitPanel reads GameManager's current level and does
 * nothing without one. It also registers itself with the DragPanel, whose drags slide the panel
 * between two heights once the open animation has finished. Normal levels spend energy and play an
 * energy fly animation before loading the battle, while elite levels load it at once. Leaving for
 * the battle system or equipment panels passes OpenLevelPanel as the return callback.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;
using Garvibex.UI;
using DG.Tweening;
using PelviRio;
using Garvibex;

public class UILevelPanel : UIPanelBase,IDragPanel
{
    public Image m_PanelBg;
    /// <summary>
    /// Drag is honored only between the end of the open animation and an exit; every close path
    /// clears it.
    /// </summary>
    private bool m_CanDarg = false;

    public Text m_currentLevel;
    public Text m_EnergyCost;
    public GameObject m_NormalStart;
    public GameObject m_HighStart;
    public Text m_LevelType;

    public RankPanel m_RankPanel;

    public Image m_EnemyAvatar;
    public Text m_LevelDes;

    public Transform m_LevelPanelUI;
    public DragPanel m_DragPanel;

    public Transform m_StartButtonEnergyImage;

    public Transform[] m_EnergyFlyPos;
    public Image m_EnergyImage;
    public float m_EnergyFlyTime = 0.5f;

    //人物部分
    public List<CharShowItem> m_CharShowList = new List<CharShowItem>();
    public List<GameObject> m_EquipButton = new List<GameObject>();
    /// <summary>
    /// Fixed four slots. Init fills them in order and sets unused slots to null, and m_CharShowList
    /// and m_EquipButton are indexed by the same slot.
    /// </summary>
    private GameCharacterData[] m_OnBattleChar = new GameCharacterData[4];

    private LevelData m_CurrentLevelData;

    public void InitPanel()
    {
        m_CurrentLevelData = GameManager.Instance.CurrentLevelData;
        if (m_CurrentLevelData != null)
        {
            m_RankPanel.InitPanel(GameManager.Instance.CurrentLevel);
            Init();
            m_EnergyImage.enabled = false;
            RefreshCharShow();

            m_DragPanel.Init(this);

            ShowPanelDirect(UIPanelType.LevelPanel, false);
        }
    }

    protected override void DoSomethingAfterOpenAnim()
    {
        m_CanDarg = true;
        GameUIManager.Instance.LockScreen(false, true);
    }

    public void Init()
    {
        List<GameCharacterData> allOnBattleData = UserDataManager.Instance.UserCharacterData.GetAllOnBattleCharacter(true);
        for (int i = 0; i < m_OnBattleChar.Length; i++)
        {
            // Battle characters beyond the fourth are dropped.
            if (i < allOnBattleData.Count)
            {
                m_OnBattleChar[i] = allOnBattleData[i];
            }
            else
            {
                m_OnBattleChar[i] = null;
            }
        }

        m_currentLevel.text = GameUtility.GetLevelByLevelId(m_CurrentLevelData.Id).ToString();
        // Elite levels show no energy cost; the cost label is only updated for normal levels.
        if (m_CurrentLevelData.LevelType == LevelType.High)
        {
            m_NormalStart.SetActive(false);
            m_HighStart.SetActive(true);
            m_LevelType.text = "精英";
        }
        else
        {
            m_NormalStart.SetActive(true);
            m_HighStart.SetActive(false);
            m_EnergyCost.text = m_CurrentLevelData.LevelCost.ToString();
            m_LevelType.text = "普通";
        }
    }

    private void RefreshCharShow()
    {
        // Old character data is cleared before slots are refilled or hidden.
        ClearCharShow();

        for (int i = 0; i < m_OnBattleChar.Length; i++)
        {
            if (m_OnBattleChar[i] != null)
            {
                m_CharShowList[i].gameObject.SetActive(true);
                m_CharShowList[i].InitItem(new CharShowItemData(m_OnBattleChar[i]));
                m_EquipButton[i].SetActive(true);
                GameUtility.AddNewMask(m_EquipButton[i], GameUIManager.Instance.IsCharHadNewEquip((int)m_OnBattleChar[i].DataId));
            }
            else
            {
                m_CharShowList[i].gameObject.SetActive(false);
                m_EquipButton[i].SetActive(false);
            }
        }

        m_EnemyAvatar.sprite = SpriteUtility.GetSprite(m_CurrentLevelData.LevelIcon);
        m_LevelDes.text = m_CurrentLevelData.LevelDes;
    }

    private void ClearCharShow()
    {

        for (int i = 0; i < m_CharShowList.Count; i++)
        {
            m_CharShowList[i].ClearData();
        }
    }

    public void OnLevelButtonDown()
    {
        // A team with only the hero on battle is refused before any cost check.
        if (UserDataManager.Instance.UserCharacterData.IsOnlyHeroOnBattle())
        {
            GameUIManager.Instance.ShowMessage(StringType.User_OnlyHeroGoBattleTip);
            return;
        }

        if (m_CurrentLevelData.LevelType == LevelType.High)
        {
            GameAnalysisManager.Instance.SendLevelStartEvent();
            GameAnalysisManager.Instance.SendFirstStartLevel();
            // Elite levels spend no energy and load the battle without the fly animation.
            LevelManager.Instance.LoadLevel(Level.Battle);
        }
        else
        {
            if (UserDataManager.Instance.UserCurrencyData.Energy >= m_CurrentLevelData.LevelCost)
            {
                // An enabled energy image means a fly animation is already running, so repeated
                // presses cannot spend energy twice.
                if (!m_EnergyImage.enabled)
                {
                    EnergyFly();
                    // Energy is deducted immediately, before the animation and level load finish.
                    UserDataManager.Instance.AddEnergy(-m_CurrentLevelData.LevelCost,true,true);
                    AudioManager.Instance.Play(AudioType.Audio_LevelStart);

                    GameAnalysisManager.Instance.SendLevelStartEvent();
                    GameAnalysisManager.Instance.SendFirstStartLevel();
                }

            }
            else
            {
                // Without enough energy, the energy panel opens with OnBuyEnergyCallBack as its
                // callback, which re-checks energy and starts the fly.
                GameUIManager.Instance.OnOpenEnergyPanel(OnBuyEnergyCallBack);
            }
        }
    }

    private void OnBuyEnergyCallBack()
    {
        if (UserDataManager.Instance.UserCurrencyData.Energy >= m_CurrentLevelData.LevelCost)
        {
            if (!m_EnergyImage.enabled)
            {
                EnergyFly();
                UserDataManager.Instance.AddEnergy(-m_CurrentLevelData.LevelCost,true,true);
                AudioManager.Instance.Play(AudioType.Audio_LevelStart);
            }

        }
    }

    public void OnBackButtonDown()
    {
        AudioManager.Instance.PlayButtonClick();
        if (m_CurrentLevelData.LevelType == LevelType.High)
        {
            // Elite levels ask for confirmation before leaving; the confirm box is closed and the
            // panel exits only on OK.
            GameUIManager.Instance.OpenConBox(GameUtility.GetString(StringType.HighLevelExitInLevelPanelTip), ExitPanelOkClick);
        }
        else
        {
            ExitPanel();
        }
    }

    private void ExitPanelOkClick()
    {
        GameUIManager.Instance.CloseConBox();
        ExitPanel();
    }

    public void ExitPanel()
    {
        m_CanDarg = false;
        ClosePanelDirect(true);
    }

    protected override void DoSomethingAfterCloseAnim()
    {
        // Character slots are cleared only after the close animation ends.
        ClearCharShow();
    }

    public void OnBattleButtonClick()
    {
        AudioManager.Instance.PlayButtonClick();
        
        m_CanDarg = false;
        ClosePanelDirect(false);
        
        // OpenLevelPanel is passed as the callback so this panel can be reopened from the battle
        // system panel.
        GameUIManager.Instance.OpenBattleSystemPanel(GameUIManager.Instance.OpenLevelPanel);
    }

    public void OnEquipMentButtonClick(int index)
    {
        // Empty slots ignore the click.
        if (m_OnBattleChar[index] != null)
        {
            AudioManager.Instance.PlayButtonClick();
            m_CanDarg = false;
            ClosePanelDirect(false);
            GameUIManager.Instance.OpenEquipPanel(this.m_OnBattleChar[index],GameUIManager.Instance.OpenLevelPanel);
        }
    }

    private void EnergyFly()
    {
        // The screen stays locked from the start of the fly until the timer in FlyEnd unlocks it
        // just before loading the battle.
        GameUIManager.Instance.LockScreen(true, true);

        m_EnergyImage.enabled = true;
        
        TweenUtility.DoEaseMove(m_EnergyImage.transform, m_EnergyFlyPos, m_EnergyFlyTime, FlyEnd);
    }

    private void FlyEnd()
    {
        ParticleFactory.CreatParticle(40031, m_StartButtonEnergyImage);

        // Waits 0.6 seconds after spawning the particle before unlocking and loading the battle.
        UnityTimer.Instance.StartTimer(0.6f, () =>
        {
            GameUIManager.Instance.LockScreen(false, true);
            LevelManager.Instance.LoadLevel(Level.Battle);

        });
    }

    public void OnDrag(Vector2 delta)
    {
        if (m_CanDarg)
        {
            // A move is applied only if the new y stays strictly between 0 and 324; at y 300, a
            // delta of 30 gives 330 and the panel does not move, so it can stop short of the
            // limit.
            float newpos = m_LevelPanelUI.localPosition.y + delta.y;
            if (newpos < 324 && newpos > 0)
                m_LevelPanelUI.localPosition = m_LevelPanelUI.localPosition + new Vector3(0, delta.y, 0);
        }
    }

    public void OnDragEnd(Vector2 delta)
    {
        if (m_CanDarg)
        {
            // The last frame's delta picks the snap: upward goes to 324, zero or downward goes to
            // 0, tweened over 0.2 seconds.
            if (delta.y > 0)
            {  
                m_LevelPanelUI.DOLocalMoveY(324, 0.2f);
            }
            else if(delta.y<=0)
            {
                m_LevelPanelUI.DOLocalMoveY(0, 0.2f);
            }
        }
    }
}
