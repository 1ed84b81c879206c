using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartGame : MonoBehaviour
{
    private bool startLaunched = false;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // The flag starts the coroutine once rather than on every frame.
        if (!startLaunched) {
            StartCoroutine(StartGameAfterVideo());
            startLaunched = true;
        }
    }

    IEnumerator StartGameAfterVideo(){
        // Waits the video length rounded down plus one second, so the intro finishes before the
        // first room loads.
        yield return new WaitForSeconds((int)GetComponent<UnityEngine.Video.VideoPlayer>().length + 1);
        SceneManager.LoadScene("Room_01");
    }
}
