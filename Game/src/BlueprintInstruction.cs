/*
 * Plays a blueprint card's fly-in with no delay: on Start the object jumps up 300 units, up to 100
 * sideways and 500 to 2500 degrees around z, then eases back to its placed pose over half a
 * second.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class BlueprintInstruction : MonoBehaviour {
    // Use this for initialization
    void Start () {
        float delay = 0;

        AnimateEntrance(delay);
    }

    private void AnimateEntrance(float delay) {
        var newPos = transform.position;
        transform.position = newPos + Vector3.up * 300 + Vector3.right * 100 * (2 * (-.5f + UnityEngine.Random.value));

        transform.DOMove(newPos, .5f)
            .SetId(100)
            .SetEase(Ease.OutCubic)
            .SetId(GetInstanceID())
            .SetDelay(delay);

        var newRotation = transform.localEulerAngles;
        transform.localEulerAngles = newRotation + Vector3.forward * (500 + 2000 * UnityEngine.Random.value);

        transform.DORotate(newRotation, .5f)
            .SetId(100)
            .SetEase(Ease.OutCubic)
            .SetId(GetInstanceID())
            .SetDelay(delay);
    }
}
