/*
 * Loads the Game scene on the first click and ignores later clicks.
 */
using UnityEngine;
using DG.Tweening;

public class GoToGameFromInstructions : MonoBehaviour {
    private bool alreadyClicked;

	public void Click() {
        if (alreadyClicked) {
            return;
        }

        alreadyClicked = true;

        Application.LoadLevel("Game");
    }
}
