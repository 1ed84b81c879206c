/*
 * Each late update, keeps the camera at its starting offset from the plug until the level is
 * completed.
 */
using UnityEngine;

public class CamaraFollow : MonoBehaviour
{
    public GameObject _orquestator;
    public GameObject _plug;
    
    private Vector3 offset;

    // Start is called before the first frame update
    void Start()
    {
        // Captured once, so the scene's initial framing is kept.
        offset = transform.position - _plug.transform.position;
    }

    void LateUpdate()
    {
        if(!_orquestator.GetComponent<Orquestator>().compleated) transform.position = _plug.transform.position + offset;
    }
}
