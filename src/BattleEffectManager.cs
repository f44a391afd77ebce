/*
 * Caches effect prefabs by asset id and plays them as instances under a shared parent.
 * PlayBattleEffect loads a missing prefab on first use. Play then instantiates it, adjusts its
 * scale and particle speed, and tracks the instance in _playBattleEffect, so WaitFinishEffect can
 * wait for the tracked effects to end.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using UnityEngine;

public class BattleEffectManager : SingletonMonobehaviour<BattleEffectManager>
{
    [SerializeField] private Transform _parentTr = null;

    private Dictionary<int, GameObject> _battleEffects = new Dictionary<int, GameObject>();
    /// <summary>バトルエフェクト</summary>
    public Dictionary<int, GameObject> battleEffects
    {
        get { return _battleEffects; }
    }

    private List<GameObject> _playBattleEffect = new List<GameObject>();


    /// <summary>BattleEffectPrefabを配列に格納する</summary>
    public void SetBattleEffect(GameObject effectPrefab)
    {
        int asset_id = Utility.GetAssetID(effectPrefab.name);

        // TryAdd keeps the first prefab registered for an id and ignores later ones with the same
        // id.
        _battleEffects.TryAdd(asset_id, effectPrefab);
    }

    public void RemoveBattleEffect(GameObject battleEffect)
    {
        _playBattleEffect.Remove(battleEffect);
    }



    /// <summary>Effectを再生する</summary>
    public void PlayBattleEffect(int battle_effect_id, Vector2 pos, bool is_player, float speed, bool is_await = true)
    {

        // The loaded asset is cached, so later plays of the same id skip loading.
        if (!_battleEffects.ContainsKey(battle_effect_id))
        {
            var asset = PrefabLoader.LoadGameObjectAsset(battle_effect_id, PrefabLoader.eGameObjectAssetType.EFFECT);
            _battleEffects.Add(battle_effect_id, asset);
        }
        GameObject effectPrefab = _battleEffects[battle_effect_id];

        Play(effectPrefab,pos,is_player,speed, is_await);
    }

    // エフェクトが再生されている間待つ
    public async UniTask WaitFinishEffect()
    {

        await Utility.WaitGeneralProcess
            (
                () => { return _playBattleEffect.Count == 0; },
                () =>
                {
                    for (int i = 0; i < _playBattleEffect.Count; i++)
                    {
                        if (_playBattleEffect[i] != null) Destroy(_playBattleEffect[i]);
                    }
                    
                    _playBattleEffect.Clear();
                }
            );
    }

    /// <summary>
    /// Only waits one frame; it changes no effect speed.
    /// </summary>
    public async void SpeedUpPlayingEffect()
    {
        await UniTask.Yield();
    }

    /// <summary>
    /// Declared async void, so callers cannot await it; the is_await wait runs in the background.
    /// </summary>
    private async void Play(GameObject effectPrefab, Vector2 pos, bool is_player,float speed, bool is_await)
    {
        GameObject obj = Instantiate(effectPrefab, _parentTr);
        obj.transform.position = pos;

        // プレイヤーの場合は影が上に来るので、Scale修正
        if (is_player)
        {
            obj.transform.localScale = Vector3.one * 1.3f;
        }
        
        ParticleSystem[] particles = obj.GetComponentsInChildren<ParticleSystem>(true);
        foreach(var particle in particles)
        {
            var main = particle.main;
            // Multiplies each particle system's current simulation speed; for example, 1.0 with
            // speed 2 becomes 2.0.
            main.simulationSpeed *= speed;
        }


        _playBattleEffect.Add(obj);
        
        // 終了を待つ
        if (is_await)
        {
            // The first delegate reports when the effect object has been destroyed; the second
            // restores the player scale and destroys it.
            await Utility.WaitGeneralProcess
            (
                () => { return obj == null; },
                () => {
                    // プレイヤーの場合は影が上に来るので元に戻す
                    if (obj != null && is_player)
                    {
                        obj.transform.localScale = Vector3.one;
                    }
                    Destroy(obj); }
            );
        }

        // When is_await is false, the instance leaves tracking right after being added, so
        // WaitFinishEffect does not wait for it and nothing here destroys it.
        SingletonMonobehaviour<BattleEffectManager>.instance.RemoveBattleEffect(obj);


    }

    public void Terminated()
    {
        // Clears only the prefab cache; running instances stay tracked.
        _battleEffects.Clear();
    }

    public void DebugLoadPrefab(int battle_effect_id)
    {

        // Always reloads, overwriting any cached prefab for the id.
        var asset = PrefabLoader.LoadGameObjectAsset(battle_effect_id, PrefabLoader.eGameObjectAssetType.EFFECT);
        if (_battleEffects.ContainsKey(battle_effect_id))
        {
            _battleEffects[battle_effect_id] = asset;
        }
        else
        {
            _battleEffects.Add(battle_effect_id, asset);
        }
     
    }

}
