/*
 * Puts an operation header in front of the configured message and reveals the text in a Text over
 * _tweenDuration seconds, after _startDelay, then invokes _onFinished. This runs in Awake, so the
 * header depends on whether GameManager is already initialized at that moment.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

internal class TypewriterTween : MonoBehaviour
{
    [SerializeField] private float _tweenDuration;
    [SerializeField] private float _startDelay;
    [SerializeField, Multiline] private string _message;
    [SerializeField] private Text _text = null;
    [SerializeField] private UnityEvent _onFinished = null;

    private Tweener _tweener;

    void Awake()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager.Initialized)
        {
            _message = "> Operation " + gameManager.CurrentLevelData.Name + "\n" + _message;
        }
        else
        {
            _message = "> Test Operation\n" + _message;
        }

        // The linear ease keeps the reveal speed constant.
        _tweener = DOTween.To(() =>_text.text, text => _text.text = text, _message, _tweenDuration)
        .SetEase(Ease.Linear)
        .SetDelay(_startDelay)
        .OnComplete(() =>
        {
            _onFinished.Invoke();
        });
        _tweener.PlayForward();
    }
}
