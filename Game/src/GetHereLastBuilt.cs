/*
 * On Start, moves BuiltObject, if the scene has one, under weaponPivot with zeroed local position
 * and rotation. It then starts every particle system in the scene.
 */
using UnityEngine;

public class GetHereLastBuilt : MonoBehaviour {
    public Transform weaponPivot;

    // Use this for initialization
    void Start () {
        var built = GameObject.Find("BuiltObject");
        if (built) {
            built.transform.SetParent(weaponPivot);
            built.transform.localPosition = Vector3.zero;
            built.transform.localEulerAngles = Vector3.zero;
        }

        var pars = GameObject.FindObjectsOfType<ParticleSystem>();
        foreach (var p in pars) {
            p.Play();
        }
    }
}
