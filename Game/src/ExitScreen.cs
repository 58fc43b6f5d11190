/*
 * Slides a door screen. On Awake it starts at the origin and moves up to 600 to uncover the scene.
 * AnimateExit clears and stops every particle system, then drops the screen back to the origin.
 */
using UnityEngine;
using DG.Tweening;

public class ExitScreen : MonoBehaviour {
    // Use this for initialization
    void Awake() {
        transform.position = Vector3.zero; // starts down below
        AnimateEntrance();
    }

    public void AnimateEntrance() {
        SfxController.instance.PlaySfx("door");
        transform.DOMove(Vector3.up * 600, .75f).SetEase(Ease.InBounce);
    }

    public void AnimateExit() {
        SfxController.instance.PlaySfx("door");
        var pars = GameObject.FindObjectsOfType<ParticleSystem>();
        foreach (var p in pars) {
            p.Clear();
            p.Stop();
        }

        transform.DOMove(Vector3.zero, .75f).SetEase(Ease.OutBounce);
    }
}
