using UnityEngine;

public class LightBulbController : MonoBehaviour
{
    public GameObject _orquestator;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Any collider tagged "Plug" entering this trigger marks the level completed on the
    /// orchestrator.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other) {
        if (other.gameObject.tag == "Plug") {
            _orquestator.GetComponent<Orquestator>().compleated = true;
        }
    }
}
