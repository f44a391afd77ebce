using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;

/// <summary>
/// Plays the BGM and the sound effects. Clips are loaded through PrefabLoader.LoadAudioClipAssetAsync
/// by their enum value, which is the asset id ("Assets/DL/Sound/BGM/000", "Assets/DL/Sound/SE/506"),
/// and kept once loaded. One AudioSource plays the BGM, one the game SEs and one the system SEs
/// (menu cursor sounds), each with its own volume from the system window.
/// </summary>
public class SoundManager : SingletonMonobehaviour<SoundManager>
{
    /// <summary>
    /// Sound effects. The value is the SE asset id: master data (_skill_se_id, talk event params) and
    /// code (heal 506 with effect 6, 507 with effect 7) cast ids to this enum, so the values count on
    /// from 502 in the listed order, which puts HEAL at 506 and WARP at 507.
    /// </summary>
    public enum eSEType
    {
        CANCEL_01 = 502,
        SELECT_01,
        DECISION_01,
        DAMAGE,
        HEAL,
        WARP,
        SELECT_PAPER,
        MOVE,
        GISIGISI,
        GACHA,
        KACHA,
        KATAKATA,
        UNDRESSING,
        GACHAGACHA,
        SLIME,
        KASAKASA,
        LASER_SHOT_CHARGE,
        LASER_SHOT,
        BIRIBIRI,
        LASER_CHARGE,
        LASER,
        LASER_HIT,
        VIVE_LOW,
        VIVE,
        PISTON,
        MIST
    }

    /// <summary> BGM. The value is the BGM asset id; talk data casts ids to it. </summary>
    public enum eBGMType
    {
        TOWN_BGM_00 = 0,
        TOWN_BGM_01,
        STAGE_0,
        STAGE_1,
        STAGE_2,
        STAGE_3,
        STAGE_4,
        STAGE_5,
        STAGE_6,
        BATTLE_BGM_0,
        BATTLE_BGM_1,
        BOSS_BGM_0,
        BOSS_BGM_1,
        BOSS_BGM_2,
        BOSS_BGM_3
    }

    /// <summary> Volume settings run 0..100 in the system window; an AudioSource takes 0..1. </summary>
    private const float VOLUME_SCALE = 100f;

    private AudioSource _bgmSource;
    private AudioSource _seSource;
    private AudioSource _systemSeSource;

    private Dictionary<eBGMType, AudioClip> _bgmClips = new Dictionary<eBGMType, AudioClip>();
    private Dictionary<eSEType, AudioClip> _seClips = new Dictionary<eSEType, AudioClip>();

    /// <summary>
    /// The BGM asked for last (null once stopped); a clip that finishes loading after another was asked
    /// for is not played.
    /// </summary>
    private eBGMType? _currentBGMType = null;

    private AudioSource bgmSource
    {
        get
        {
            if (_bgmSource == null)
            {
                _bgmSource = this.gameObject.AddComponent<AudioSource>();
                _bgmSource.loop = true;
            }
            return _bgmSource;
        }
    }

    private AudioSource seSource
    {
        get
        {
            if (_seSource == null) _seSource = this.gameObject.AddComponent<AudioSource>();
            return _seSource;
        }
    }

    private AudioSource systemSeSource
    {
        get
        {
            if (_systemSeSource == null) _systemSeSource = this.gameObject.AddComponent<AudioSource>();
            return _systemSeSource;
        }
    }

    /// <summary>
    /// Plays a sound effect once. A clip not loaded yet is loaded first and played when it arrives.
    /// </summary>
    public void PlaySE(eSEType seType)
    {
        AudioSource source = IsSystemSE(seType) ? systemSeSource : seSource;

        if (_seClips.TryGetValue(seType, out AudioClip clip) && clip != null)
        {
            source.PlayOneShot(clip);
            return;
        }

        LoadAndPlaySE(seType, source);
    }

    /// <summary>
    /// Plays a BGM in a loop. The one already playing goes on without restarting; a clip not loaded yet
    /// (LoadBGM preloads) is loaded first.
    /// </summary>
    public void PlayBGM(eBGMType bgmType)
    {
        if (_currentBGMType == bgmType && bgmSource.isPlaying) return;

        _currentBGMType = bgmType;

        if (_bgmClips.TryGetValue(bgmType, out AudioClip clip) && clip != null)
        {
            StartBGM(clip);
            return;
        }

        LoadAndPlayBGM(bgmType);
    }

    public void StopBGM()
    {
        _currentBGMType = null;
        bgmSource.Stop();
    }

    /// <summary> Loads a BGM clip ahead of PlayBGM (a stage loads its three at the start). </summary>
    public async UniTask LoadBGM(eBGMType bgmType)
    {
        await LoadBGMClip(bgmType);
    }

    /// <summary>
    /// Sets the volume (0..100) of BGM, SE or SYSTEM_SE; the other setting types have no sound.
    /// </summary>
    public void ChangeVolume(SystemWindow_Menu.eSystemButtonType buttonType, int volume)
    {
        float value = Mathf.Clamp01(volume / VOLUME_SCALE);

        switch (buttonType)
        {
            case SystemWindow_Menu.eSystemButtonType.BGM:
                bgmSource.volume = value;
                break;
            case SystemWindow_Menu.eSystemButtonType.SE:
                seSource.volume = value;
                break;
            case SystemWindow_Menu.eSystemButtonType.SYSTEM_SE:
                systemSeSource.volume = value;
                break;
        }
    }

    /// <summary> The menu cursor sounds play at the system SE volume; every other SE at the SE volume. </summary>
    private bool IsSystemSE(eSEType seType)
    {
        return seType == eSEType.CANCEL_01 || seType == eSEType.SELECT_01 || seType == eSEType.DECISION_01;
    }

    private void StartBGM(AudioClip clip)
    {
        bgmSource.Stop();
        bgmSource.clip = clip;
        bgmSource.loop = true;
        bgmSource.Play();
    }

    private async UniTask<AudioClip> LoadBGMClip(eBGMType bgmType)
    {
        // A clip whose handle was released (PrefabLoader.ClearCash) reads as null and is loaded again.
        if (_bgmClips.TryGetValue(bgmType, out AudioClip cached) && cached != null) return cached;

        AudioClip clip = await PrefabLoader.LoadAudioClipAssetAsync((int)bgmType, true);
        _bgmClips[bgmType] = clip;
        return clip;
    }

    /// <summary> Runs without the caller waiting (PlayBGM returns at once). </summary>
    private async void LoadAndPlayBGM(eBGMType bgmType)
    {
        AudioClip clip = await LoadBGMClip(bgmType);

        // Another BGM was asked for, or the BGM was stopped, while this one loaded.
        if (_currentBGMType != bgmType) return;

        StartBGM(clip);
    }

    /// <summary> Runs without the caller waiting (PlaySE returns at once). </summary>
    private async void LoadAndPlaySE(eSEType seType, AudioSource source)
    {
        AudioClip clip = await PrefabLoader.LoadAudioClipAssetAsync((int)seType, false);
        _seClips[seType] = clip;

        source.PlayOneShot(clip);
    }
}
