/*
 * Animates shadows for registered SpriteShadow components: each frame it samples three curves at
 * an internal time, or falls back to fixed values, and pushes strength, offset and angle to every
 * registered shadow. Time starts at a random value so controllers differ in phase, and only
 * advances once a shadow has registered.
 */
using System.Collections.Generic;
using UnityEngine;


[DisallowMultipleComponent]
public class ShadowController : MonoBehaviour
{
    [Range(0.0f, 10.0f)]
    public float Speed = 1.0f;

    public AnimationCurve StrengthOverTime;
    public AnimationCurve OffsetOverTime;
    public AnimationCurve AngleOverTime;

    private List<SpriteShadow> _shadows;
    private float _time;
    private float _strength;
    private float _offset;
    private float _angle;

    private void Awake()
    {
        _time = Random.value;
    }

    void Update()
    {
        if(_shadows != null)
        {
            if(StrengthOverTime != null && OffsetOverTime != null && AngleOverTime != null)
            {
                _strength = StrengthOverTime.Evaluate(_time);
                _offset = OffsetOverTime.Evaluate(_time);
                // The angle curve is read as a fraction of a full turn, so 0.2 gives 72 degrees.
                _angle = AngleOverTime.Evaluate(_time) * 360.0f;
            }
            else
            {
                _strength = 0.2f;
                _offset = 0.2f;
                _angle = 72.0f;
            }

            _offset /= AssetBundlesManager.ScaleFactor;

            foreach (var shadow in _shadows)
            {
                shadow.UpdateShadow(_strength, _offset, _angle);
            }

            // The 0.003 factor slows the curve time: at Speed 1 and 60 fps it grows 0.00005 per
            // frame, 0.18 per minute.
            _time += Time.deltaTime * Speed * 0.003f;
        }
    }

    public void RegisterShadow(SpriteShadow shadow)
    {
        if(_shadows == null)
        {
            _shadows = new List<SpriteShadow>();
        }

        _shadows.Add(shadow);
    }

    public void UnregisterShadow(SpriteShadow shadow)
    {
        if(_shadows != null)
        {
            _shadows.Remove(shadow);
        }
    }

    // == Methods == //

    public float GetTime()
    {
        return _time;
    }

    public float GetStrength()
    {
        return _strength;
    }

    public float GetOffset()
    {
        return _offset;
    }

    public float GetAngle()
    {
        return _angle;
    }
}
