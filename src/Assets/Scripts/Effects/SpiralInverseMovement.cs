/*
 * Moves this object along a spiral about its parent's origin and spins it about its own z axis.
 * The turning direction is chosen at random once in Awake.
 */
using UnityEngine;

[DisallowMultipleComponent]
[AddComponentMenu("⧫ Valrotra Lab ⧫/Spiral Inverse Movement")]
public class SpiralInverseMovement : MonoBehaviour {
    private float _angle = 0;
    private float _distance = 0;
    private int _clockwiseFactor = 0;

    public float MoveSpeed = 0.5f;
    public float RotationSpeed = 2;
    public float LocalRotationSpeed = 2;
    
    void Awake ()
    {
        _clockwiseFactor = (Random.value > 0.5f ? 1 : -1);
    }
    
    void Update ()
    {
        if(gameObject.activeInHierarchy) {
            _angle += Time.deltaTime * RotationSpeed * _clockwiseFactor;
            // _distance starts at 0 and only decreases, so the radius grows and the point sits
            // opposite the current angle; after 2 s at 0.5 it is -1.
            _distance -= Time.deltaTime * MoveSpeed;
            var xPosition = _distance * Mathf.Cos(Mathf.Deg2Rad * _angle);
            var yPosition = _distance * Mathf.Sin(Mathf.Deg2Rad * _angle);
        
            transform.localPosition = new Vector3(xPosition, yPosition, 0);
            transform.Rotate(0, 0, Time.deltaTime * LocalRotationSpeed);
        }
    }
}
