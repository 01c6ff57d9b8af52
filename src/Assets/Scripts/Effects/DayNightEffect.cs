using UnityEngine;

[DisallowMultipleComponent]
public class DayNightEffect : MonoBehaviour {
    private bool _isGoingForward;
    private float _currentShaderHour;

    public Material DayNightMaterial;
    [Range(1, 20)]
    public float NbSecondsForOneHour = 10.0f;

    public float CurrentShaderHour {
        get {
            return _currentShaderHour;
        }
    }

    void OnEnable()
    {
        // Retrieve the last played values (if any)
        _currentShaderHour = UserDataManager.DayNightCurrentHour;
        _isGoingForward = UserDataManager.DayNightIsGoingForward;

        // Set initial values in the shader
        DayNightMaterial.SetFloat("_PercentNight", 0);
    }

    void OnDisable()
    {
        // Store current values for next time
        UserDataManager.DayNightCurrentHour = _currentShaderHour;
        UserDataManager.DayNightIsGoingForward = _isGoingForward;

        // Reset original shader values
		DayNightMaterial.SetFloat("_PercentNight", 0);
    }

	void Update ()
    {
        // Calculate next value
        var tempValue = Time.deltaTime / NbSecondsForOneHour;
        if(_isGoingForward) {
			_currentShaderHour += tempValue;
        } else {
			_currentShaderHour -= tempValue;
        }

        // Update shader with current values
		var percentNight = _currentShaderHour / 24.0f;
		DayNightMaterial.SetFloat("_PercentNight", percentNight);

        // Invert furute values when we reach day or night limits
        if (_currentShaderHour >= 24 || _currentShaderHour <= 0) {
            // Clamping before flipping keeps the next frame inside 0..24, dropping any overshoot
            // from a long frame.
            _currentShaderHour = Mathf.Clamp(_currentShaderHour, 0, 24);
            _isGoingForward = !_isGoingForward;
        }
    }
}
