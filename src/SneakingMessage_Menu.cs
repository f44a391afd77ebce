/*
 * Shows a stack of short messages using a fixed pool of text rows created in Initialize.
 * SetMessage takes a row from _textObjPool, places it after the rows in _useTextObjs, fades it in
 * and schedules its timed removal. HeadMessageClear fades out the oldest row, returns it to the
 * pool and shifts the remaining rows one slot toward _initialPos. When every slot is in use, the
 * oldest row is cleared first. Open starts with an empty in-use queue and pooled rows at zero
 * alpha, and Terminate clears all remaining rows quickly before deactivating the pool.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;
using DG.Tweening;
using System.Threading;
using UnityEngine.Playables;
using TMPro;

public class SneakingMessage_Menu : MenuBase
{
    /// <summary>
    /// Bundles one pooled message row: its fade group, text, position, pending-clear token and
    /// running tweens.
    /// </summary>
    [System.Serializable]
    public class MessageTextObj
    {
        public CanvasGroup _textCanvasGroup;
        public TextMeshProUGUI _text;
        public RectTransform _textRect;
        public float _clear_count;
        /// <summary>
        /// Canceled and replaced each time the row is cleared, which stops that row's pending timed
        /// clear.
        /// </summary>
        public CancellationTokenSource token;
        public Tween moveTween;
        public Tween fadeTween;

        public MessageTextObj(GameObject textObj)
        {
            _textCanvasGroup = textObj.GetComponent<CanvasGroup>();
            _text = textObj.transform.GetChild(0).GetComponent<TextMeshProUGUI>();
            _textRect = textObj.GetComponent<RectTransform>();
            _clear_count = 0f;
            token = new CancellationTokenSource();
        }
    }

    private Queue<MessageTextObj> _textObjPool = new Queue<MessageTextObj>();
    private Queue<MessageTextObj> _useTextObjs = new Queue<MessageTextObj>();
    [SerializeField] GameObject _messageTextPrefab;
    [SerializeField] Transform _messageTextParent;
    [SerializeField] Vector2 _initialPos;
    [SerializeField] float _message_distance;
    [SerializeField] int _max_text_count;
    /// <summary>
    /// Base duration in seconds. Every fade divides it by the speed argument, so speed 2 gives 0.05
    /// s; moves use it unscaled.
    /// </summary>
    private float _fade_in_text_time = 0.1f;

    public override void Initialize()
    {

        // The pool size equals the slot count, so at most _max_text_count rows can be in use at
        // once.
        for (int i = 0; i < _max_text_count; i++)
        {
            var gameObj = Instantiate(_messageTextPrefab, _messageTextParent);
            var textObj = new MessageTextObj(gameObj);

            _textObjPool.Enqueue(textObj);
        }
        base.Initialize();
    }

    public override UniTask Open(bool is_wait_open = true)
    {
        foreach (var textObj in _textObjPool)
        {
            textObj._textCanvasGroup.gameObject.SetActive(true);
            textObj._textCanvasGroup.alpha = 0;
        }

        _useTextObjs = new Queue<MessageTextObj>();

        return base.Open(is_wait_open);
    }

    public async override UniTask Terminate()
    {
        int use_text_obj_count = _useTextObjs.Count;

        // Uses speed 1000, so each fade-out lasts 0.0001 s. The count is read first because each
        // clear shrinks _useTextObjs.
        for (int i = 0; i < use_text_obj_count; i++)
        {
            await HeadMessageClear(1000f);
        }

        foreach (var textObj in _textObjPool)
        {
            textObj._textCanvasGroup.gameObject.SetActive(false);
        }

        await base.Terminate();
    }

    public async UniTask HeadMessageClear(float speed)
    {
        // Requires at least one row in use, since Dequeue throws on an empty queue.
        var headTextObj = _useTextObjs.Dequeue();

        // Kill(true) completes any running fade or move immediately, so the fade-out starts from
        // the tween's final state.
        headTextObj.fadeTween.Kill(true);
        headTextObj.fadeTween = UITween.DoFade(headTextObj._textCanvasGroup, 0, _fade_in_text_time / speed, Ease.Flash);
        headTextObj._text.text = "";
        headTextObj._clear_count = 0f;
        headTextObj.moveTween.Kill(true);

        // Canceling stops this row's pending timed clear. One frame is yielded before disposing,
        // and a fresh source lets the row be reused later.
        headTextObj.token.Cancel();

        await UniTask.Yield();

        headTextObj.token.Dispose();

        headTextObj.token = new CancellationTokenSource();

        _textObjPool.Enqueue(headTextObj);

        int count = 0;
        // Remaining rows are renumbered from 0. The row at count n moves to _initialPos plus (0,
        // -n * _message_distance); with a distance of 40, the second row moves to a y offset of
        // -40.
        foreach (var textObj in _useTextObjs)
        {
            textObj.moveTween.Kill(true);
            textObj.moveTween = UITween.DoMove(textObj._textRect, new Vector2(0f, -_message_distance) * count + _initialPos, _fade_in_text_time, Ease.Flash);
            count++;
        }
    }

    public async UniTask SetMessage(string message, float speed)
    {
        MessageTextObj textObj = null;
        // All three branches wait one frame at a time until the pool has a free row, then take it.
        if (_useTextObjs.Count == 0)
        {
            do
            {
                await UniTask.Yield();
            }
            while (_textObjPool.Count == 0);

            textObj = _textObjPool.Dequeue();

            _useTextObjs.Enqueue(textObj);

            textObj._text.text = message;

            textObj._textRect.anchoredPosition = _initialPos;
        }
        else if (_useTextObjs.Count == _max_text_count)
        {
            // With every slot in use, the oldest row is cleared first. This returns it to the pool
            // and shifts the others, so the new row takes the last slot.
            await HeadMessageClear(speed);

            do
            {
                await UniTask.Yield();
            }
            while (_textObjPool.Count == 0);

            textObj = _textObjPool.Dequeue();
            _useTextObjs.Enqueue(textObj);

            textObj._text.text = message;

            // The slot is derived from the queue size after enqueuing. For example, with 3 rows in
            // use and a distance of 40, the new row sits 80 below _initialPos.
            textObj._textRect.anchoredPosition = _initialPos + new Vector2(0f, -(_useTextObjs.Count - 1) * _message_distance);
        }
        else
        {
            do
            {
                await UniTask.Yield();
            }
            while (_textObjPool.Count == 0);

            textObj = _textObjPool.Dequeue();
            _useTextObjs.Enqueue(textObj);

            textObj._text.text = message;

            textObj._textRect.anchoredPosition = _initialPos + new Vector2(0f, -(_useTextObjs.Count - 1) * _message_distance);
        }

        textObj.fadeTween.Kill(true);
        textObj.fadeTween = UITween.DoFade(textObj._textCanvasGroup, 1, _fade_in_text_time / speed, Ease.Flash);

        await WaitClearMessage(textObj, speed);
    }

    private async UniTask WaitClearMessage(MessageTextObj messageTextObj, float speed)
    {
        // Starts a 3500 ms delay tied to this row's token, then clears the head row. SetMessage
        // returns once this is scheduled, not after the clear.
        var baseDelay = UniTask.Delay(3000 + 500, cancellationToken: messageTextObj.token.Token).ContinueWith(async () =>
        {
            await HeadMessageClear(speed);
        });
    }

    public void ClearMessage()
    {
        // Only blanks the rows. They stay in _useTextObjs, and their timed clears still run.
        foreach(var textObj in _useTextObjs)
        {
            textObj._textCanvasGroup.alpha = 0;
            textObj._text.text = "";
        }
    }
}
