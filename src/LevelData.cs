/*
 * A level's scene name and mission, held as serialized asset data, plus two flags that are not
 * serialized: StartLevel marks it being played, CompleteLevel marks it completed and no longer
 * played, and ExitLevel only clears playing.
 */
using UnityEngine;

public class LevelData : ScriptableObject {
    [SerializeField] private string             _name;
    [SerializeField] private CustomData.Mission _mission;

    private bool _isBeingPlayed;
    private bool _isCompleted;

    public string             Name          { get { return _name; } }
    public CustomData.Mission Mission       { get { return _mission; } }
    public bool               IsBeingPlayed { get { return _isBeingPlayed; } }
    public bool               IsCompleted   { get { return _isCompleted; } }

    public void StartLevel()
    {
        _isBeingPlayed = true;
    }

    public void CompleteLevel()
    {
        _isCompleted   = true;
        _isBeingPlayed = false;
    }

    public void ExitLevel()
    {
        _isBeingPlayed = false;
    }
}
