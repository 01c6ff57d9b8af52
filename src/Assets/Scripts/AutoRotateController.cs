/*
 * Spins or rocks this object about its local Z axis with looping DOTween tweens that Start sets up
 * once. The speed is picked at random between MinSpeed and MaxSpeed. Without oscillation the
 * object turns nearly a full circle on each loop; with it, the object swings back and forth
 * between two angles.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class AutoRotateController : MonoBehaviour
{
    public bool IsOscillating;
    public Ease Easing = Ease.Linear;

    [Range(-200, 200)]
    public float MinSpeed = -100;

    [Range(-200, 200)]
    public float MaxSpeed = 100;

    [ConditionalHide("IsOscillating", HideInInspector = true)]
    public float OscillationAngle = 10;

    private float _speed;
    
    void Start()
    {
        _speed = UnityEngine.Random.Range(MinSpeed, MaxSpeed);
        // Speeds between -1 and 1 become 1, so 1/_speed stays finite; for example -0.4 becomes 1,
        // which also makes the direction positive.
        if (_speed > -1 && _speed < 1)
            _speed = 1;
        // Seconds per loop: a speed of 50 gives 0.02 s.
        float duration = Math.Abs(1 / _speed);
        Vector3 currentRot = transform.localRotation.eulerAngles;

        if (!IsOscillating)
        {
            // Incremental loops add the same 359.9 degree step on every cycle, so the rotation
            // keeps going.
            Vector3 targetRot = currentRot + new Vector3(0, 0, Math.Sign(_speed) * 359.9f);
            transform.DOLocalRotate(targetRot, duration).SetEase(Easing).SetLoops(-1, LoopType.Incremental);
        }
        else
        {
            // A speed of 50 gives 2 s per half swing.
            duration *= 100;
            Vector3 targetRot = currentRot + new Vector3(0, 0, OscillationAngle);
            Vector3 minorRot = currentRot - new Vector3(0, 0, OscillationAngle);

            Sequence mySequence = DOTween.Sequence();
            // Snaps to the lower angle first, so the swing starts from one end.
            transform.localRotation = Quaternion.Euler(minorRot.x, minorRot.y, minorRot.z);
            mySequence.Append(transform.DOLocalRotate(targetRot, duration).SetEase(Easing));
            mySequence.Append(transform.DOLocalRotate(minorRot, duration).SetEase(Easing));
            mySequence.SetLoops(-1, LoopType.Restart);
        }
    }
}
