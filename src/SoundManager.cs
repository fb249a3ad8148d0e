/*
 * Holds the game's audio sources and two saved switches, one for background music and one for
 * effect sounds. Awake restores each switch from ObscuredPrefs and defaults to on when nothing is
 * saved. Each setter stores the flag, saves it at once and sets mute on the matching sources. A
 * Play call on a switched-off source is therefore silent.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class SoundManager : Singleton<SoundManager>
{
    public AudioSource bgmSound;

    public AudioSource coinSound;
    public AudioSource unitDieSound;
    public AudioSource nexusDestroySound;
    public AudioSource blueBoxBoomSound;
    public AudioSource redCanonFireSound;
    public AudioSource greenTreeAttackSound;
    public AudioSource bluenitHitSound;
    public AudioSource redUnitHitSound;
    public AudioSource greenUnitBoomSound;
    public AudioSource yellowUnitHitSound;
    public AudioSource blueMagicStunSound;
    public AudioSource greenMagicSound;
    public AudioSource redmagicExplosionSound;
    public AudioSource YellowMagicStunSound;
    public AudioSource yellowTowerGenSound;
    public AudioSource upgradeSound;
    public AudioSource btnSound;
    public AudioSource setCardSound;
    public AudioSource endingWinSOund;
    public AudioSource endingLoseSound;
    public AudioSource fireworkSound;
    public AudioSource jamSound;

    public bool isEffectOn;
    public bool isBgmOn;

    private string effectSaverName = "EffectOn";
    private string bgmSaverName = "BgmOn";

    private void Awake()
    {
        // Going through the setters also writes the loaded values back.
        EffectOnSet(ObscuredPrefs.GetBool(effectSaverName, true));
        BgmOnSet(ObscuredPrefs.GetBool(bgmSaverName, true));
    }

    public void EffectOnSet(bool isOn)
    {
        isEffectOn = isOn;
        ObscuredPrefs.SetBool(effectSaverName, isOn);
        // This array decides which sources follow the effect switch. A new effect source must be
        // added here, and every listed field must be assigned, since the loop sets mute on each
        // entry.
        AudioSource[] effectSounds =
        {
            coinSound, unitDieSound, nexusDestroySound, blueBoxBoomSound, redCanonFireSound,
            greenTreeAttackSound, bluenitHitSound, redUnitHitSound, greenUnitBoomSound,
            yellowUnitHitSound, blueMagicStunSound, greenMagicSound, redmagicExplosionSound,
            YellowMagicStunSound, yellowTowerGenSound, upgradeSound, btnSound, setCardSound,
            endingWinSOund, endingLoseSound, fireworkSound, jamSound,
        };
        for (int i = 0; i < effectSounds.Length; i++)
        {
            effectSounds[i].mute = !isOn;
        }
    }

    public void BgmOnSet(bool isOn)
    {
        isBgmOn = isOn;
        ObscuredPrefs.SetBool(bgmSaverName, isOn);
        bgmSound.mute = !isOn;
    }
}
