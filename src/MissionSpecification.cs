/*
 * An asset of mission rules: whether time is limited and to how many seconds, and whether bullets
 * are limited and to how many, set only through serialized private fields and read through
 * getters.
 */
using UnityEngine;

namespace CustomData {
    public class MissionSpecification : ScriptableObject {
        [SerializeField] private bool  _isTimed;
        [SerializeField] private float _timeLimit;
        [SerializeField] private bool  _areBulletsLimited;
        [SerializeField] private int   _numberOfBulletsAvailable;

        public bool  IsTimed                  { get { return _isTimed; } }
        /// <summary>
        /// In seconds.
        /// </summary>
        public float TimeLimit                { get { return _timeLimit; } }
        public bool  AreBulletsLimited        { get { return _areBulletsLimited; } }
        public int   NumberOfBulletsAvailable { get { return _numberOfBulletsAvailable; } }
    }
}
