using UnityEngine;

/// <summary>
/// The game's level flow: loads the levels' scenes in order and the level select after the last.
/// </summary>
public class GameManager : MonoBehaviour {
    [SerializeField] private LevelData[] _levels;
    [SerializeField] private string      _levelSelectSceneName;
    [SerializeField] private GameObject  _loadingScreen;

    private int _currentLevelIndex = -1;

    public bool      Initialized      { get { return _currentLevelIndex >= 0; } }
    public LevelData CurrentLevelData { get { return Initialized ? _levels[_currentLevelIndex] : null; } }
    public bool      IsLastLevel      { get { return _currentLevelIndex == _levels.Length - 1; } }

    /// <summary>
    /// Makes the level the current one and loads its scene, named by the level's Name.
    /// </summary>
    public void LoadLevel(int index)
    {
        _currentLevelIndex = index;
        Application.LoadLevel(_levels[index].Name);
    }

    public void LoadNextLevel()
    {
        if (IsLastLevel) {
            LoadLevelSelect(false);
            return;
        }
        LoadLevel(_currentLevelIndex + 1);
    }

    public void ReloadLevel()
    {
        LoadLevel(_currentLevelIndex);
    }

    /// <summary>
    /// The loading screen shows before the load, unless withoutLoading, and hides once the new
    /// scene has loaded.
    /// </summary>
    public void LoadLevelSelect(bool withoutLoading)
    {
        if (!withoutLoading && _loadingScreen != null) {
            _loadingScreen.SetActive(true);
        }
        Application.LoadLevel(_levelSelectSceneName);
    }

    private void OnLevelWasLoaded(int level)
    {
        if (_loadingScreen != null) {
            _loadingScreen.SetActive(false);
        }
    }
}
