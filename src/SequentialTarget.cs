/*
 * Makes a row of targets accept hits one at a time and in order, and finishes off the Status after
 * the last one is hit. Only the current target is enabled, shows its canvas and carries the two
 * handlers. A hit plays the animation at the current index, then moves the handlers and the canvas
 * on to the next target. _canvases must be at least as long as _targets.
 */
using UnityEngine;

public class SequentialTarget : MonoBehaviour
{
    [SerializeField] private Status _status = null;
    [SerializeField] private DinoController _dinoController = null;
    [SerializeField] private string[] _animations = null;
    [SerializeField] private SequentialHitter[] _targets = null;
    [SerializeField] private GameObject[] _canvases = null;
    private int _currentTargetIndex;

    void Awake()
    {
        _currentTargetIndex = 0;
        for (int i = 0; i < _targets.Length; i++)
        {
            if (i == 0)
            {
                _targets[i].enabled = true;
                // PlayAnimation must be added before ActivateNextTarget, because handlers run in
                // the order they were added, so the animation is chosen by the index before it is
                // advanced.
                _targets[i].OnHitSuccessful += PlayAnimation;
                _targets[i].OnHitSuccessful += ActivateNextTarget;
                _canvases[i].SetActive(true);
            }
            else
            {
                _targets[i].enabled = false;
                _canvases[i].SetActive(false);
            }
        }
    }

    private void PlayAnimation()
    {
        if (_dinoController == null)
        {
            return;
        }

        // With 3 targets and 2 animations, a hit on the third target plays nothing but still
        // advances.
        if (_currentTargetIndex >= _animations.Length)
        {
            return;
        }

        _dinoController.Play(_animations[_currentTargetIndex]);
    }

    private void ActivateNextTarget()
    {
        _targets[_currentTargetIndex].enabled = false;
        _targets[_currentTargetIndex].OnHitSuccessful -= PlayAnimation;
        _targets[_currentTargetIndex].OnHitSuccessful -= ActivateNextTarget;
        _canvases[_currentTargetIndex].SetActive(false);

        _currentTargetIndex++;
        if (_currentTargetIndex >= _targets.Length)
        {
            Kill();
            return;
        }

        _targets[_currentTargetIndex].enabled = true;
        _targets[_currentTargetIndex].OnHitSuccessful += PlayAnimation;
        _targets[_currentTargetIndex].OnHitSuccessful += ActivateNextTarget;
        _canvases[_currentTargetIndex].SetActive(true);
    }

    private void Kill()
    {
        // The remaining hp is passed as damage so the final hit finishes the target.
        _status.ApplyDamage(_status.hp, false);
    }
}
