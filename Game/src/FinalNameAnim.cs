/*
 * Punches the name's scale by 1.2 times its current scale, centres the text, and slides it to x 0
 * over one second, keeping its height.
 */
using UnityEngine;

using DG.Tweening;
using UnityEngine.UI;

public class FinalNameAnim : MonoBehaviour {
    public void FinalAnimate() {
        var punch = transform.localScale * 1.2f;
        transform.DOPunchScale(punch, 1, 2, .5f);
        GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
        transform.DOMove(new Vector3(0, transform.position.y, 0), 1);
    }
}
