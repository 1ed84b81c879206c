/*
 * Pulses a Light between its minimum and maximum intensity and spot angle on the physics tick.
 * Each FixedUpdate advances a step counter and sets the light from it. After _maxSteps steps the
 * direction flips, so one full pulse takes twice _maxSteps ticks.
 */
using UnityEngine;

public class LightHeartbeat : MonoBehaviour
{
    private int _step;
    private bool _glowing;
    
    public int _minSpotAngle = 80;
    public float _minIntensity = 20;
    public int _maxSpotAngle = 160;
    public float _maxIntensity = 42;
    
    private int _maxSteps = 100;
    
    // Start is called before the first frame update
    void Start()
    {
        _glowing = true;
        _step = 0;
        Light light = GetComponent<Light>();
        light.intensity = _minIntensity;
        light.spotAngle = _minSpotAngle;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

     void FixedUpdate(){ 
        _step ++;
        
        // Linear ramp by step: with the defaults, step 50 gives (42 - 20) / 100 * 50 = 11 added to
        // or taken from the intensity.
        float intensity = (_maxIntensity - _minIntensity) / _maxSteps * _step;
        // The float cast prevents integer division, which would give (160 - 80) / 100 = 0.
        float spotAngle = (float)(_maxSpotAngle - _minSpotAngle) / _maxSteps * _step;

        float lightIntensity = 0f;
        int lightSpotAngle = 0;
        if (_glowing){
            lightIntensity = _minIntensity + intensity;
            lightSpotAngle = _minSpotAngle + (int)spotAngle;
        }
        else{
            lightIntensity = _maxIntensity - intensity;
            lightSpotAngle = _maxSpotAngle - (int)spotAngle;
        }

        // The final step is applied before the reset, so the extreme value is reached before the
        // direction reverses.
        if(_step >= _maxSteps){
            _step = 0;
            _glowing = !_glowing;
        }
        
        Light light = GetComponent<Light>();
        light.intensity = lightIntensity;
        light.spotAngle = lightSpotAngle;
    }
}
