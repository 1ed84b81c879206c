/*
 * Drives a level where a plug is dragged toward a bulb. Update turns a mouse press near the plug
 * into a following flag. FixedUpdate then moves the plug's Rigidbody2D toward the cursor and adds
 * the path it travels to the cord used, shown as the remaining metres and as the cord sound's
 * pitch. Until completion, each physics tick also pulses the plug's light, faster near the bulb
 * and dimmer as cord is used. When playing stops, because compleated was set or the cord ran out,
 * FixedUpdate runs the ending and credits or shows the failure text and reloads the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Orquestator : MonoBehaviour
{
    public float _minSpeed = 1;

    public float _maxSpeed = 5;

    public float _maxDistanceSpeed = 10;

    public float _minDistanceSpeed = 0.6f;

    /// <summary>
    /// World-unit radius around the plug within which a press starts dragging.
    /// </summary>
    public float _clickOffset = 10.02f;

    public float _initialPitch = 1;

    public float _maxPitch = 1.2f;

    public float _maxLength = 20;

    /// <summary>
    /// World units of travel per metre of cord: with the defaults, dragging 50 units uses 10 of the
    /// 20 m.
    /// </summary>
    public float _distanceLengthRatio = 5;
    
    public bool creditsLaunch = false;

    public bool retryLaunched = false;

    public float _maxSeparationAnimation = 30;
    
    /// <summary>
    /// The light scale runs from _maxIntensityPS with the full cord down to _minIntensityPS when
    /// the cord is used up.
    /// </summary>
    public float _maxIntensityPS = 1;
    
    public float _minIntensityPS = 0.1f;

    public int _minSpotAngleLimit = 110;
    
    public float _minIntensityLimit = 2.5f;

    public int _maxSpotAngleLimit = 150;
    
    public float _maxIntensityLimit = 4.15f;

    public GameObject _plug;

    public GameObject _bulb;

    public GameObject _failure;

    public GameObject _camera;

    public Text _length;

    /// <summary>
    /// Public, so the bulb's trigger can set it when the plug reaches the bulb. Update reads it to
    /// stop play.
    /// </summary>
    public bool compleated;

    public bool zoomed;

    public bool offedfinished;

    private Vector2 _currentPlugPosition;

    private bool following;

    private bool playing;

    private float distance;

    private float separation;
    
    /// <summary>
    /// Recomputed from the limits and the cord used on every tick before completion.
    /// </summary>
    public int _minSpotAngle;
    
    public float _minIntensity;

    public int _maxSpotAngle;
    
    public float _maxIntensity;

    private float targetOrtho;

    private int _step;

    private bool _glowing;

    private int _maxStepsLimit = 100;
    
    private int _maxSteps = 100;
    
    private int _minSteps = 30;

    private AudioSource _cordSound;

    // Start is called before the first frame update
    void Start()
    {
        _currentPlugPosition = _plug.transform.position;

        _length.text = string.Format("{0} m", _maxLength.ToString("0.0"));

        playing = true;
        following = false;

        distance = 0;
        separation = Vector2.Distance(_plug.transform.position, _bulb.transform.position);

        compleated = false;

        zoomed = false;
        
        offedfinished = false;

        _cordSound = GetComponent<AudioSource>();
        _cordSound.pitch = _initialPitch;

        _maxSteps = _maxStepsLimit;
        _glowing = true;
        _step = 0;
        // The light starts with the inspector values of these public fields. The limit values
        // assigned next only take effect from the first FixedUpdate.
        Light light = _plug.transform.Find("light").gameObject.GetComponent<Light>();
        light.intensity = _minIntensity;
        light.spotAngle = _minSpotAngle;
        _minSpotAngle = _minSpotAngleLimit;
        _minIntensity = _minIntensityLimit;
        _maxSpotAngle = _maxSpotAngleLimit;
        _maxIntensity = _maxIntensityLimit;

        targetOrtho = Camera.main.orthographicSize;
    }

    // Update is called once per frame
    void Update()
    {
        if (compleated) {
            playing = false;
        }

        if(playing){
            // Dragging starts only on a press near the plug. A release anywhere ends it.
            if(Input.GetMouseButtonDown(0) && (Camera.main.ScreenToWorldPoint(Input.mousePosition) - _plug.transform.position).magnitude <= _clickOffset) {
                following = true;
            }

            if(Input.GetMouseButtonUp(0)){
                following = false;
            }
        } else {
            following = false;
        }

    }

    void FixedUpdate()
    {
        if(!playing){
            if(compleated){
                // offedfinished makes the sprite and light swap and the ending track run on the
                // first tick only, while the zoom below continues each tick.
                if (!offedfinished) {
                    _plug.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;

                    GameObject plug = _plug.transform.Find("plug").gameObject;
                    plug.GetComponent<SpriteRenderer>().enabled = false;

                    GameObject plugLight = _plug.transform.Find("light").gameObject;
                    plugLight.GetComponent<Light>().enabled = false;

                    GameObject bulb = _bulb.transform.Find("bulb").gameObject;
                    bulb.GetComponent<SpriteRenderer>().enabled = false;
                    GameObject bulbEmbeded = _bulb.transform.Find("bulbEmbeded").gameObject;
                    bulbEmbeded.GetComponent<SpriteRenderer>().enabled = true;
                    GameObject bulbLight = _bulb.transform.Find("light").gameObject;
                    bulbLight.GetComponent<Light>().enabled = true;

                    GameObject endingTrack = transform.Find("Ending").gameObject;
                    endingTrack.GetComponent<AudioSource>().Play();

                    offedfinished = true;
                }

                if(!zoomed){
                    targetOrtho = Camera.main.orthographicSize;
                    // The target grows by one each tick, so the camera keeps zooming out until
                    // the clamp at 17.
                    targetOrtho += 1;
                    targetOrtho = Mathf.Clamp(targetOrtho, 1, 17);
                    // In FixedUpdate, Time.deltaTime is the fixed step, so the zoom moves at 3
                    // units per second and the pan at 6.
                    Camera.main.orthographicSize = Mathf.MoveTowards(Camera.main.orthographicSize, targetOrtho, 3 * Time.deltaTime);
                    _camera.transform.position = Vector3.MoveTowards(_camera.transform.position, new Vector3(23,14,-10), 6 * Time.deltaTime);
                }

                // creditsLaunch and retryLaunched keep the coroutines from being started again on
                // every tick after play ends.
                if(!creditsLaunch){
                    StartCoroutine(CreditsWait());
                    creditsLaunch = true;
                }
            }
            else{
                _failure.GetComponent<Text>().enabled = true;
                if (!retryLaunched) {
                    StartCoroutine(Reload());
                    retryLaunched = true;
                }
            }

            // The cord sound is silenced in both the success and the failure states.
            _cordSound.enabled = false;
        }

        if(following){
            float xDistance = (Camera.main.ScreenToWorldPoint(Input.mousePosition) - _plug.transform.position).x;
            float yDistance = (Camera.main.ScreenToWorldPoint(Input.mousePosition) - _plug.transform.position).y;
            float xSpeed = 0;
            // Speed is proportional to the offset on each axis. With the defaults, an offset of 4
            // gives 2, an offset of 1 gives 0.5, which is raised to the minimum of 1, and offsets
            // within 0.6 give 0.
            if(Mathf.Abs(xDistance) > _minDistanceSpeed){
                xSpeed = xDistance * _maxSpeed / _maxDistanceSpeed;
                if(Mathf.Abs(xSpeed) < _minSpeed)
                    xSpeed = xSpeed < 0 ? -_minSpeed : _minSpeed;
            }
            
            float ySpeed = 0;
            if(Mathf.Abs(yDistance) > _minDistanceSpeed){
                ySpeed = yDistance * _maxSpeed / _maxDistanceSpeed;
                if(Mathf.Abs(ySpeed) < _minSpeed)
                    ySpeed = ySpeed < 0 ? -_minSpeed : _minSpeed;
            }

            _plug.GetComponent<Rigidbody2D>().velocity = new Vector2(xSpeed,ySpeed);
            // Adds the path length travelled since the last tick, so back-and-forth movement also
            // uses cord.
            distance += Vector2.Distance(_plug.transform.position, _currentPlugPosition);
            _currentPlugPosition = _plug.transform.position;

            float length = (_maxLength - distance / _distanceLengthRatio);
            if (length < 0) length = 0;

            // An exhausted cord stops play; without compleated, FixedUpdate then takes the failure
            // branch.
            if (length == 0) playing = false;

            // The angle goes from 180° with the full cord to 90° when it is empty. sin³ rises from
            // 0 to 1 over that range, so with half the cord left the angle is 135°, sin³ is about
            // 0.354 and the pitch is 1 + 0.354 * 0.2, about 1.07.
            float angle = 90 + (length / _maxLength ) * 90;
            float targetPitch = _initialPitch + (float)System.Math.Pow(System.Math.Sin(angle * (System.Math.PI / 180)),3) * (_maxPitch - _initialPitch);
            _cordSound.pitch = targetPitch;

            _length.text = string.Format("{0} m", (_maxLength - distance / _distanceLengthRatio).ToString("0.0"));
        }
        else{
            // Without this the plug would keep its last velocity after release.
            _plug.GetComponent<Rigidbody2D>().velocity = new Vector2(0,0);
        }

        if(!compleated){
            _step ++;

            separation = Vector2.Distance(_plug.transform.position, _bulb.transform.position);
            if (separation > _maxSeparationAnimation) separation = _maxSeparationAnimation;

            // The pulse length scales with separation: 30 steps at the bulb, 100 at 30 units or
            // more away, and 65 at 15 units.
            _maxSteps = _minSteps + (int)((_maxStepsLimit - _minSteps) * (separation / _maxSeparationAnimation));
            
            // The scale is 1 - 0.9 * the fraction of cord used, so with half the cord used the
            // maximum intensity becomes 4.15 * 0.55, about 2.28.
            _maxIntensity = _maxIntensityLimit * (_maxIntensityPS - (_maxIntensityPS - _minIntensityPS) * (distance / _distanceLengthRatio / _maxLength));
            _minIntensity = _minIntensityLimit * (_maxIntensityPS - (_maxIntensityPS - _minIntensityPS) * (distance / _distanceLengthRatio / _maxLength));
            _maxSpotAngle = (int)(_maxSpotAngleLimit * (_maxIntensityPS - (_maxIntensityPS - _minIntensityPS) * (distance / _distanceLengthRatio / _maxLength)));
            _minSpotAngle = (int)(_minSpotAngleLimit * (_maxIntensityPS - (_maxIntensityPS - _minIntensityPS) * (distance / _distanceLengthRatio / _maxLength)));
            
            float intensity = (_maxIntensity - _minIntensity) / _maxSteps * _step;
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

            // _maxSteps changes every tick, so a shrinking value can end a half-pulse early; the
            // >= check catches a step that is already past it.
            if(_step >= _maxSteps){
                _step = 0;
                _glowing = !_glowing;
            }
            
            Light light = _plug.transform.Find("light").gameObject.GetComponent<Light>();
            light.intensity = lightIntensity;
            light.spotAngle = lightSpotAngle;
        }
    }

    /// <summary>
    /// Shows both credit canvases five seconds after completion.
    /// </summary>
    IEnumerator CreditsWait(){
        yield return new WaitForSeconds(5);

        GameObject credits = transform.Find("Credits").gameObject;
        GameObject creditsImg = credits.transform.Find("canvasImageCredits").gameObject;
        creditsImg.GetComponent<Canvas>().enabled = true;
        GameObject creditsText = credits.transform.Find("canvasTextCredits").gameObject;
        creditsText.GetComponent<Canvas>().enabled = true;
    }

    /// <summary>
    /// Reloading the active scene by name restarts the level with all its state reset after the
    /// failure message has been shown for five seconds.
    /// </summary>
    IEnumerator Reload(){
        yield return new WaitForSeconds(5);

        UnityEngine.SceneManagement.Scene scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
        UnityEngine.SceneManagement.SceneManager.LoadScene(scene.name);
    }
}
