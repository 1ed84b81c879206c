/*
 * Moves this object's Rigidbody2D toward the mouse cursor while the left button is held after a
 * press near it. Update turns the button transitions into the following flag. FixedUpdate sets a
 * velocity proportional to the cursor offset on each axis, or zero when not following, and adds up
 * the distance travelled.
 */
using UnityEngine;

public class PlugController : MonoBehaviour
{
    public float _minSpeed = 1;

    public float _maxSpeed = 5;

    public float _maxDistanceSpeed = 10;

    public float _minDistanceSpeed = 0.6f;

    /// <summary>
    /// World-unit radius around the object within which a press starts following.
    /// </summary>
    public float offset = 10.02f;
    
    private Vector2 _current;

    private bool following;

    private float distance;

    // Start is called before the first frame update
    void Start()
    {
        _current = transform.position;
        following = false;
        distance = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetMouseButtonDown(0) && (Camera.main.ScreenToWorldPoint(Input.mousePosition) - transform.position).magnitude <= offset){
            following = true;
        }

        if(Input.GetMouseButtonUp(0)){
            following = false;
        }
    }

    void FixedUpdate()
    {
        if(following){
            float xDistance = (Camera.main.ScreenToWorldPoint(Input.mousePosition) - transform.position).x;
            float yDistance = (Camera.main.ScreenToWorldPoint(Input.mousePosition) - transform.position).y;
            float xSpeed = 0;
            // With the defaults, an offset of 6 gives a speed of 3, an offset of 1 gives 0.5,
            // which is raised to 1, and offsets within 0.6 give 0.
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

            GetComponent<Rigidbody2D>().velocity = new Vector2(xSpeed,ySpeed);
            // Adds the path length since the previous tick, not the straight-line displacement
            // from the start.
            distance += Vector2.Distance(transform.position, _current);
            _current = transform.position;
        }
        else{
            GetComponent<Rigidbody2D>().velocity = new Vector2(0,0);
        }
    }
}
