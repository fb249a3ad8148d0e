/*
 * Opens and closes a settings panel whose layout depends on whether GameManager's state is Gaming:
 * in game it pauses time and shows a stage label, otherwise it shows the title layout. Each
 * opening calls Init, which syncs the effect and BGM button sprites and the graphics check mark
 * with SoundManager and ValueManager. The toggle handlers flip the sound flags through EffectSet
 * and BGMSet, which update both the title and in-game buttons.
 */
using UnityEngine;
using UnityEngine.UI;
public class SettingPanel : MonoBehaviour
{
    public StageEndPanel myStageEndPanel;

    public Sprite EffectOnImage;
    public Sprite EffectOffImage;
    public Sprite BGMOnImage;
    public Sprite BGMOffImage;
    public Image TitleBGMButton, TitleEffectButton;
    public Image InGameBGMButton, InGameEffectButton;

    public GameObject TitleSettingPanel, InGameSettingPanel;

    public RectTransform GraphicPanel;
    public Text StageText;

    public GameObject[] CheckButtons;

    // Start is called before the first frame update
    void Start()
    {
        Init();
    }

    #region PanelOnOff
    public void SettingPanelOn()
    {
        // Already open, so return before Init, the pause and the click sound run a second time.
        if (gameObject.activeSelf) return;

        if (Singleton<GameManager>.GetInstance.gameState == GameState.Gaming)   // Ingame
        {
            // Freezes gameplay while the panel is up; SettingPanelOff sets timeScale back to 1.
            Time.timeScale = 0f;
            InGameSettingPanel.SetActive(true);
            TitleSettingPanel.SetActive(false);
            GraphicPanel.anchoredPosition = new Vector3(0, 605, 0);

            // Tutorial stages show NowStageNumber with a tutorial prefix, while regular stages
            // show RealStageValue.
            if (Singleton<GameManager>.GetInstance.isTutorialScene == true)
            {
                StageText.text = "教程 阶段 " + Singleton<GameManager>.GetInstance.NowStageNumber;
            }
            else
            {
                StageText.text = "阶段 " + Singleton<GameManager>.GetInstance.RealStageValue;
            }
        }
        else
        {
            InGameSettingPanel.SetActive(false);
            TitleSettingPanel.SetActive(true);
            GraphicPanel.anchoredPosition = new Vector3(0, -330, 0);
        }

        Init();
        gameObject.SetActive(true);

        Singleton<SoundManager>.GetInstance.btnSound.Play();
    }
    public void SettingPanelOff()
    {
        gameObject.SetActive(false);
        Time.timeScale = 1f;    // 에러 방지 코드
    }
    public void SettingPanelOnOff()
    {
        // Lets a single button both open and close the panel based on whether it is currently
        // active.
        if (gameObject.activeSelf)
            SettingPanelOff();
        else
            SettingPanelOn();
    }
    #endregion

    #region Option Setting
    public void Init()
    {
        // Reads the current flags so the button sprites match the sound state, even if it changed
        // while the panel was closed.
        EffectSet(Singleton<SoundManager>.GetInstance.isEffectOn);
        BGMSet(Singleton<SoundManager>.GetInstance.isBgmOn);
        
        SetCheckButton(Singleton<ValueManager>.GetInstance.GrapicValue.GetValue());
    }

    public void Btn_BGMReact()
    {
        BGMSet(!Singleton<SoundManager>.GetInstance.isBgmOn);
        Singleton<SoundManager>.GetInstance.btnSound.Play();
    }
    public void Btn_EffectReact()
    {
        EffectSet(!Singleton<SoundManager>.GetInstance.isEffectOn);
        Singleton<SoundManager>.GetInstance.btnSound.Play();
    }
    public void Btn_ComeBackHome() // For inGame
    {
        StartCoroutine(Singleton<GameManager>.GetInstance.DestroyAll());

        Time.timeScale = 1f;
        // With the state set to NotGaming, the next SettingPanelOn picks the title layout.
        Singleton<GameManager>.GetInstance.gameState = GameState.NotGaming; // Gameend
        Singleton<FiledObjectManager>.GetInstance.PlayerDestroyableUnitsInfo.IdleAll(); // Unit Init
        Singleton<FiledObjectManager>.GetInstance.EnemyDestroyableUnitsInfo.IdleAll(); // Unit Init
        Singleton<FiledObjectManager>.GetInstance.enemyNexusHpBar.SetHpBarDisable();
        Singleton<FiledObjectManager>.GetInstance.playerNexusHpBar.SetHpBarDisable();


        Singleton<GameManager>.GetInstance.StopRateErase();

        myStageEndPanel.Btn_ComeBackHome();
        SettingPanelOff();

        Singleton<SoundManager>.GetInstance.btnSound.Play();
    }


    public void EffectSet(bool isOn)
    {
        // SoundManager gets the flag first; both button sets then change so either layout shows
        // the same state.
        Singleton<SoundManager>.GetInstance.EffectOnSet(isOn);
        if (isOn)
        {
            TitleEffectButton.sprite = EffectOnImage;
            InGameEffectButton.sprite = EffectOnImage;
        }
        else
        {
            TitleEffectButton.sprite = EffectOffImage;
            InGameEffectButton.sprite = EffectOffImage;
        }
    }
    public void BGMSet(bool isOn)
    {
        // Same pattern as EffectSet: SoundManager gets the flag, then both the title and in-game
        // BGM buttons change.
        Singleton<SoundManager>.GetInstance.BgmOnSet(isOn);
        if (isOn)
        {
            TitleBGMButton.sprite = BGMOnImage;
            InGameBGMButton.sprite = BGMOnImage;

        }
        else
        {
            TitleBGMButton.sprite = BGMOffImage;
            InGameBGMButton.sprite = BGMOffImage;

        }
    }
    public void SettingGraphic(int i)
    {
        SetCheckButton(i);
        // Storing the choice in ValueManager lets Init restore the same check mark the next time
        // the panel opens.
        Singleton<ValueManager>.GetInstance.SetGrapicValue(i);
    }

    private void SetCheckButton(int index)
    {
        // Hides every check mark and then shows only the chosen one; for example, index 2 leaves
        // just CheckButtons[2] active. The index must be within the array's bounds.
        for (int i = 0; i < CheckButtons.Length; i++)
        {
            CheckButtons[i].SetActive(false);
        }

        CheckButtons[index].SetActive(true);

    }
    #endregion
}
