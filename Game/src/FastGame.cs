/*
 * Debug speed keys: 1, 2 and 3 set the time scale to 1, 4 and 16, changing the speed of everything
 * that runs on scaled time.
 */
using UnityEngine;

public class FastGame : MonoBehaviour {
    // Update is called once per frame
    private void Update() {
        if (Input.GetKeyDown("1")) {
            Time.timeScale = 1;
        }
        if (Input.GetKeyDown("2")) {
            Time.timeScale = 4;
        }
        if (Input.GetKeyDown("3")) {
            Time.timeScale = 16;
        }
    }
}
