/*
 * Opens the deck edit screen only after the deck edit master data setup has finished.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine;

public class DeckEdit_Menu : MenuBase
{
    public override async UniTask Open(bool is_wait_open = true)
    {
        await SingletonMonobehaviour<MasterDataManager>.instance.SetupMasterDataDeckEdit();

        await base.Open(is_wait_open);
    }
}
