/*
 * After all Update calls each frame, turns this object to match _cameraToFace's forward and up
 * directions.
 */
using UnityEngine;

public class Billboard : MonoBehaviour {
    [SerializeField] private Camera _cameraToFace;

    private void LateUpdate()
    {
        transform.LookAt(transform.position + _cameraToFace.transform.rotation * Vector3.forward, _cameraToFace.transform.rotation * Vector3.up);
    }
}
