/*
 * Shows one enemy-down indicator per kill, in array order, setting the Headshot flag before
 * triggering Show.
 */
using UnityEngine;

public class EnemyGUI : MonoBehaviour {
    [SerializeField] private Animator[] _enemyDownAnimators;

    private uint _currentIndex;

    public void HandleOnEnemyKilled(bool headshot)
    {
        // Kills beyond the number of indicators are ignored, and a null slot also stops the index
        // from advancing.
        if (_currentIndex >= _enemyDownAnimators.Length) {
            return;
        }

        if (_enemyDownAnimators[_currentIndex] == null) {
            return;
        }
        var downGUI = _enemyDownAnimators[_currentIndex];
        downGUI.SetBool("Headshot", headshot);
        downGUI.SetTrigger("Show");
        _currentIndex++;
    }
}
