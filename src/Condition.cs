/*
 * Activate raises OnActivated, doing nothing when no handler is subscribed.
 */
using System;
using UnityEngine;

public class Condition : MonoBehaviour {
    public event Action OnActivated;

    public void Activate()
    {
        if (OnActivated != null) {
            OnActivated();
        }
    }
}
