/*
 * A mission's brief, description and specification in serialized private fields with read-only
 * getters; being [Serializable], it is stored inline in whatever holds it.
 */
using System;
using UnityEngine;

namespace CustomData {
    [Serializable]
    public class Mission {
        [SerializeField] private string                _brief;
        [SerializeField] private string                _description;
        [SerializeField] private MissionSpecification _specification;

        public string               Brief         { get { return _brief; } }
        public string               Description   { get { return _description; } }
        public MissionSpecification Specification { get { return _specification; } }
    }
}
