/*
 * Keeps the level in a static counter that survives scene reloads and derives the item count from
 * it. Each advance reloads the current scene, or at MAX_LEVEL keeps BuiltObject alive and loads
 * End.
 */
using UnityEngine;

public class DifficultyController : MonoBehaviour {
    public static int CURRENT_DIFFICULTY;
    public int MAX_LEVEL = 6;
    public int START_ITEMS = 2;

    public static DifficultyController instance = null;

    public static void ResetStatic() {
        CURRENT_DIFFICULTY = 0;
    }

    public int MaxItems {
        get {
            // E.g. with START_ITEMS 2, difficulty 0 asks for 2 items and difficulty 3 for 5.
            return CURRENT_DIFFICULTY + START_ITEMS;
        }
    }

    private void Awake() {
        instance = this;
    }

    public void AdvanceToNextlevel() {
        CURRENT_DIFFICULTY++;

        if (CURRENT_DIFFICULTY == MAX_LEVEL) {
            var built = GameObject.Find("BuiltObject");
            built.transform.SetParent(null);
            GameObject.DontDestroyOnLoad(built);
            Application.LoadLevel("End");
        }
        else {
            Application.LoadLevel(Application.loadedLevel);
        }
    }
}
