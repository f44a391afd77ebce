using Cysharp.Threading.Tasks;

/// <summary>
/// One tab of a TabMenu. TabMenu finds it with GetComponent on each tab object, initializes it once,
/// opens and closes it with the menu, shows only the selected tab (Active / InActive) and passes
/// input to that tab while it is valid.
/// </summary>
public interface ITabComponent
{
    /// <summary>一度だけの下準備</summary>
    void Initialize();

    /// <summary>入力を受け付けている状態か</summary>
    bool IsValid();

    /// <summary>入力の受付を開始する</summary>
    void Valid();

    /// <summary>入力処理(毎フレーム)</summary>
    void Execute();

    UniTask Open(bool is_wait_open);

    UniTask Close(bool is_wait_close);

    /// <summary>選択中のタブとして表示する</summary>
    void Active();

    /// <summary>選択されていないタブとして隠す</summary>
    void InActive();
}
