/*
 * Handles the finish button once: plays a click, shows the score and animates the weapon. After 2
 * s it closes the exit screen, and 0.75 s later it advances the difficulty.
 */
using UnityEngine;

public class EndConstructionGUI : MonoBehaviour {
    public UnityEngine.UI.Text scoreText;

    private bool alreadyClicked;

	public void Click() {
        if (alreadyClicked) {
            return;
        }

        SfxController.instance.PlaySfx("click_end");
        alreadyClicked = true;

        scoreText.text = "SCORE: " + ScoreChecker.instance.CheckScore();

        FindObjectOfType<EndWeapon>().Animate();
        // Invoke finds methods by their string name, so renaming either target breaks the chain.
        Invoke("AdvanceToNextLevel", 2);
    }

    private void AdvanceToNextLevel() {
        FindObjectOfType<ExitScreen>().AnimateExit();
        Invoke("AdvanceReally", .75f);
    }

    private void AdvanceReally() {
        DifficultyController.instance.AdvanceToNextlevel();
    }
}
