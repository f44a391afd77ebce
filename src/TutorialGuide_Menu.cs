/*
 * Shows a pulsing highlight over the tutorial's target area. SetTutorialState supplies the
 * position and size that Valid applies. Valid starts a looping scale and fade pulse, and Invalid
 * stops it and hides the guide. Terminate runs Invalid before disposing presenters.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine;

public class TutorialGuide_Menu : MenuBase, ITutorialMenu
{
    private TutorialProgressState _tutorialProgressState;

    [SerializeField]
    private CanvasGroup _guideImageCanvas;

    [SerializeField]
    private RectTransform _guideRectTransform;

    private Tween _pulseTween;

    public void SetTutorialState(TutorialProgressState tutorialProgressState)
    {
        _tutorialProgressState = tutorialProgressState;
    }

    public override void Valid()
    {
        // ガイドを所定の位置、大きさに変形する。
        _guideRectTransform.anchoredPosition = _tutorialProgressState._guidePos;
        // Both reads need a non-null state from SetTutorialState.
        _guideRectTransform.sizeDelta = _tutorialProgressState._guideSize;

        // Repositioning happens even when the guide is already active, but the pulse is only
        // restarted from an inactive state.
        if(_is_active == true)
        {
            return;
        }

        // ガイドの初期化
        _guideImageCanvas.alpha = 1f;
        _guideRectTransform.localScale = Vector3.one;
        // ガイドのアニメーション処理を動かす。
        _pulseTween?.Kill();
        // Each loop grows to 1.2 at full opacity over 0.6 s, then shrinks back to 1 while fading
        // to 0.4; SetLink kills it when the guide object is destroyed.
        _pulseTween = DOTween.Sequence()
                            .Append(_guideRectTransform.DOScale(1.2f, 0.6f).SetEase(Ease.OutQuad))
                            .Join(_guideImageCanvas.DOFade(1f, 0.6f))
                            .Append(_guideRectTransform.DOScale(1f, 0.6f).SetEase(Ease.InQuad))
                            .Join(_guideImageCanvas.DOFade(0.4f, 0.6f))
                            .SetLoops(-1)
                            .SetLink(_guideRectTransform.gameObject);

        base.Valid();
    }

    public override void Invalid()
    {
        if(_is_active == false)
        {
            return;
        }

        // ガイドのアニメーション処理を止める
        _pulseTween?.Kill();
        _pulseTween = null;

        _guideImageCanvas.alpha = 0f;
        _guideRectTransform.localScale = Vector3.one;

        base.Invalid();
    }

    public override async UniTask Terminate()
    {
        this.Invalid();

        await base.Terminate();
    }

    public void ClearTutorialState()
    {
        _tutorialProgressState = null;
    }
}
