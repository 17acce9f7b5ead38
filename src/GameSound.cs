/*
 * Gives the scene one shared sound player: Start collects every AudioSource on this object,
 * registers the instance in a static field, picks the first map's music and starts it. Each static
 * method then indexes that array by eType, so component order must match the enum order. Effect
 * playback is gated by the Effect sound setting, and music by the Bgm setting or the PlayBGM flag.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]    
public class GameSound : MonoBehaviour 
{
    public enum eType
    {
        bgm = 0,
        ridicule,
        freezing,
        potion,
        itemGoldSmall,
        itemGoldLarge,
        itemGetNormal,
        itemGetRare,
        itemDrop,
        arrow,
        enemyExplosion,
        firebolt,        
        abilSelect,
        btnBase,
        enemyThin,
        enemyThick,
        enemySwing,
        enemySoul,
        gameBeep,
        fireWork,
        explosionSmall,
        explosionHuge,
        smog,
        resultExp,
        resultSuccess,
        resultFail,
        heroArrive,
        heroLeave,
        fxDrink,
        fxLevelup,
        explosionGlass,
		reward,
    };

    public bool PlayBGM;
    /// <summary>
    /// Index 0 is the music source; the enum has 32 values, so 32 AudioSources are needed or a
    /// later index throws.
    /// </summary>
    AudioSource[] _arrAudio;
    /// <summary>
    /// Stays null until Start runs, so static calls made before then throw.
    /// </summary>
    static GameSound thisSound;

    void Start() 
    {
        _arrAudio = GetComponents<AudioSource>();
        thisSound = this;

        // On any other map the music source keeps the clip already assigned to it.
        if(Character.Map == 0)  //clear 된 처음맵
        {
            if (Character.GameMode == Character.eGameMode.dungeon)
            {
                _arrAudio[(int)eType.bgm].clip = (AudioClip)Resources.Load("_bgm/boss_la_manna");
                _arrAudio[(int)eType.bgm].volume = 1.0f;
            }
            else
            {
                _arrAudio[(int)eType.bgm].clip = (AudioClip)Resources.Load("_bgm/grass_chaosHunter");
                _arrAudio[(int)eType.bgm].volume = 0.5f;
            }            
        }        

        BgmPlay();
    }

    /// <summary>
    /// PlayBGM forces music on even when the Bgm setting is off.
    /// </summary>
    public static void BgmPlay() { if (thisSound.PlayBGM || WBData.Sound[(int)eSetting.Bgm]) thisSound._arrAudio[(int)eType.bgm].Play(); }
    /// <summary>
    /// AudioSource.Play restarts a clip that is already sounding.
    /// </summary>
    public static void Play(eType type) { if (WBData.Sound[(int)eSetting.Effect]) thisSound._arrAudio[(int)type].Play(); }
    /// <summary>
    /// Skips the call while the clip is still sounding, so rapid hits don't restart it.
    /// </summary>
    public static void PlayWhenNone(eType type) { if (!thisSound._arrAudio[(int)type].isPlaying && WBData.Sound[(int)eSetting.Effect]) thisSound._arrAudio[(int)type].Play(); }
    public static void PlayWhenNone(Character.eEnemy enemy)
    {
        switch (enemy)
        {
            case Character.eEnemy.skelGrunt:
            case Character.eEnemy.mummy:
            case Character.eEnemy.gargoyle:
            case Character.eEnemy.zombieGrunt:
            case Character.eEnemy.imp: PlayWhenNone(eType.enemyThin); break;

            case Character.eEnemy.golem:
            case Character.eEnemy.zombieWarrior:
            case Character.eEnemy.zombieKing:
            case Character.eEnemy.giant: PlayWhenNone(eType.enemyThick); break;

            case Character.eEnemy.skelWarrior:
            case Character.eEnemy.skelKing:
            case Character.eEnemy.zombieMurderer:            
            case Character.eEnemy.pumpkin:            
            case Character.eEnemy.demonGrunt:
            case Character.eEnemy.b1Skeleton: PlayWhenNone(eType.enemySwing); break;
            // Enemies not listed make no sound.
            default: break;
        }
    }
    /// <summary>
    /// Stop ignores the sound settings.
    /// </summary>
    public static void Stop(eType type) { thisSound._arrAudio[(int)type].Stop(); }
}
