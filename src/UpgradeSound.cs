/*
 * Plays background music and sound effects from the AudioSource components on this object, picked
 * by eType index and gated by WBData.Sound settings, through a static instance set in Start.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class UpgradeSound : MonoBehaviour
{
    public bool PlayBGM;

    /// <summary>
    /// Each value indexes _arrAudio, so the AudioSources must sit on the object in this order.
    /// </summary>
    public enum eType { bgm, button, upgrading, gold, bag, glyphSuccess, glyphFail, upgradeEquip }

    AudioSource[] _arrAudio;
    static UpgradeSound thisSound;

    void Start()
    {
        _arrAudio = GetComponents<AudioSource>();
        thisSound = this;
        BgmPlay();
    }

    public static void BgmPlay()
    {
        if (thisSound)
        {
            // PlayBGM forces music even when the Bgm setting is off.
            if (thisSound.PlayBGM || WBData.Sound[(int)eSetting.Bgm])
            {
                thisSound._arrAudio[(int)eType.bgm].Play();
            }
        }
    }
    public static void BgmStop()
    {
        if (thisSound)
        {
            thisSound._arrAudio[(int)eType.bgm].Stop();
        }
    }

    public static void Play(eType type)
    {
        if (thisSound && WBData.Sound[(int)eSetting.Effect])
        {
            thisSound._arrAudio[(int)type].Play();
        }
    }
    public static void PlayWhenNone(eType type)
    {
        // Does nothing while that source is still playing, so repeated calls don't restart it.
        if (thisSound && !thisSound._arrAudio[(int)type].isPlaying && WBData.Sound[(int)eSetting.Effect])
        {
            thisSound._arrAudio[(int)type].Play();
        }
    }
}
