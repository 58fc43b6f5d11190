/*
 * Handles the start click once: resets the score and difficulty statics, closes the exit screen,
 * and loads Instructions half a second later while the door animates.
 */
using UnityEngine;
using DG.Tweening;

public class GoToGame : MonoBehaviour {
    private bool alreadyClicked;

	public void Click() {
        if (alreadyClicked) {
            return;
        }

        alreadyClicked = true;

        ScoreChecker.ResetStatic();
        DifficultyController.ResetStatic();

        GameObject.FindObjectOfType<ExitScreen>().AnimateExit();
        Invoke("GoToGameInvoke", .5f);
    }

    public void GoToGameInvoke() {
        Application.LoadLevel("Instructions");
    }
}
