/*
 * Each frame in which a target is assigned, this object is parented to the target, the main camera
 * gets the configured orthographic size and is moved to the local origin. The settings are
 * reapplied every frame rather than only once.
 */
using UnityEngine;

[DisallowMultipleComponent]
[RequireComponent(typeof(Camera))]
public class CameraFollowing : MonoBehaviour
{
	#region Public members

	public Transform ObjectToFollow;

	public float OrthoSize = 4; // 4 fits all resolutions except 4:3

    #endregion

	#region Event Handlers

	void Update()
	{
	    if (ObjectToFollow != null)
	    {
	        transform.SetParent(ObjectToFollow);
	        Camera.main.orthographicSize = OrthoSize;
	        Camera.main.transform.localPosition = Vector3.zero;
	    }
    }

	#endregion
}
