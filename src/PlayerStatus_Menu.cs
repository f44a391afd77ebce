/*
 * Drives the status panel: HP and ZP gauges, card counts and a row of cost icons. Open reads the
 * PlayerCore values and pushes them through the Set methods. Cost icons are shown or hidden by
 * alpha. BlinkCost makes the icons a pending action would spend pulse, and tints them when the
 * cost is short. SetCostValue cancels and reruns that blink, so the highlight follows the current
 * cost.
 */
using UnityEngine;
using UnityEngine.UI;
using Cysharp.Threading.Tasks;
using TMPro;
using DG.Tweening;

public class PlayerStatus_Menu : MenuBase
{
    [SerializeField] private GaugeComponent _hpGauge;
    [SerializeField] private TextMeshProUGUI _currentHPText;
    [SerializeField] private TextMeshProUGUI _maxHPText;
    /// <summary>
    /// Cost of the pending action, remembered by BlinkCost. SetCostValue blinks again with it until
    /// Terminate resets it to 0.
    /// </summary>
    private int _consume_cost_count;
    /// <summary>
    /// The cost last shown. BlinkCost reads it to choose which icons to pulse.
    /// </summary>
    private int _cost_count = 10;
    [SerializeField] private CanvasGroup[] _costCanvasGroups;
    private Image[] _costImages;
    [Tooltip("コスト不足時のコスト点滅色")]
    [SerializeField] private Color _shortageCostColor;
    [SerializeField] private GaugeComponent _zpGauge;
    [SerializeField] private TextMeshProUGUI _handCardAmountText;
    [SerializeField] private TextMeshProUGUI _deckCardAmountText;

    public override void Initialize()
    {
        int _costCanvasGroupsCount = _costCanvasGroups.Length;
        _costImages = new Image[_costCanvasGroupsCount];

        for (int i = 0; i < _costCanvasGroupsCount; i++)
        {
            _costImages[i] = _costCanvasGroups[i].GetComponent<Image>();
        }

        base.Initialize();
    }

    public UniTask Open(PlayerCore playerCore)
    {

        int _hpValue = playerCore._status.hp;
        int _maxHPValue = playerCore._status._max_hp;

        int _zpValue = playerCore._zpStatus._zp;

        int _costValue = playerCore.cost;

        shortage_cost_count = 0;

        SetHPValue(_hpValue, _maxHPValue);
        SetMaxHPValue(_maxHPValue);
        SetZPGaugeValue(_zpValue);
        SetCostValue(_costValue);

        return base.Open(true);
    }

    public void SetHPValue(int current_hp, int max_hp)
    {
        // The gauge takes the fill ratio, so 30 of 120 HP gives 0.25. max_hp must not be zero.
        _hpGauge.SetGauge((float)current_hp / (float)max_hp);
        _currentHPText.text = current_hp.ToString();
    }

    public void SetMaxHPValue(int max_hp)
    {
        _maxHPText.text = max_hp.ToString();
    }


    public void SetZPGaugeValue(float zp)
    {
        // ZP is scaled by the current difficulty's maximum gauge value.
        _zpGauge.SetGauge(zp / SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._progressData._difficultyData._max_zp_gauge);
    }

    public void SetCostValue(int cost)
    {
        _cost_count = cost;

        // The running blink is killed before the alphas are written; otherwise its tween would
        // keep changing the alphas just set. For example, cost 3 with ten icons shows icons 0–2
        // and hides 3–9.
        CancelBlinkCost();

        for (int i = 0; i < _costCanvasGroups.Length; i++)
        {
            if (i < cost)
            {
                _costCanvasGroups[i].alpha = 1;
            }
            else
            {
                _costCanvasGroups[i].alpha = 0;
            }
        }

        if (_consume_cost_count <= 0)
        {
            return;
        }

        BlinkCost(_consume_cost_count);

    }

    private int shortage_cost_count;

    /// <summary>
    /// Pulses the icons that consume_cost would spend, counted down from the highest shown icon:
    /// cost 5 and consume 2 pulse icons 3 and 4. With cost 2 and consume 5, the start index of -3
    /// clamps to 0, both shown icons pulse, and both are tinted. The sequence is kept so
    /// CancelBlinkCost can stop it.
    /// </summary>
    public void BlinkCost(int consume_cost)
    {
        _consume_cost_count = consume_cost;


        if (_cost_count < consume_cost)
        {
            for (int i = 0; i < _cost_count; i++)
            {
                _costImages[i].color = _shortageCostColor;
            }

            // Records how many icons were tinted, so CancelBlinkCost restores only those.
            shortage_cost_count = _cost_count;

        }

        int _blink_item_index = _cost_count - consume_cost;

        _blink_item_index = _blink_item_index < 0 ? 0 : _blink_item_index;

        System.Collections.Generic.List<CanvasGroup> blink_list = new System.Collections.Generic.List<CanvasGroup>();

        for (int i = _blink_item_index; i < _cost_count; i++)
        {
            blink_list.Add(_costCanvasGroups[i]);
        }

        _blinkCostSequence = UITween.BulkBlink(blink_list, 0, 1.0f, -1, Ease.InOutSine);

    }

    /// <summary>
    /// Turns tinted icons back to white and stops the pulse. Kill(false) leaves the alphas where
    /// the tween stopped, and _consume_cost_count is kept.
    /// </summary>
    public void CancelBlinkCost()
    {


        if (shortage_cost_count > 0)
        {
            for (int i = 0; i < shortage_cost_count; i++)
            {
                _costImages[i].color = Color.white;
            }

            shortage_cost_count = 0;

        }

        if (_blinkCostSequence != null && _blinkCostSequence.IsActive())
        {
            _blinkCostSequence.Kill(false);
        }
    }

    private Sequence _blinkCostSequence;

    public void SetHandCardAmountText(int hand_card_amount)
    {
        _handCardAmountText.text = hand_card_amount.ToString();
    }

    public void SetDeckCardAmountText(int deck_card_amount)
    {
        _deckCardAmountText.text = deck_card_amount.ToString();
    }

    public override async UniTask Terminate()
    {
        _consume_cost_count = 0;
        shortage_cost_count = 0;

        // Expects at least ten cost icons. Each of the first ten is reset to white, however many
        // were tinted.
        for (int i = 0; i < 10; i++)
        {
            _costImages[i].color = Color.white;
        }

        if (_blinkCostSequence != null && _blinkCostSequence.IsActive())
        {
            _blinkCostSequence.Kill(false);
        }

        await base.Terminate();
    }
}
