/*
 * Starts the object 200 units down along its up axis, then loops forever: a 0.4 s pause, a 1.75 s
 * rise back to its spot, another pause, played forward then backward.
 */
using UnityEngine;

using DG.Tweening;

public class DudeAnim : MonoBehaviour {
    // Use this for initialization
    void Start () {
        Vector3 orig = transform.localPosition;

        transform.localPosition = orig - transform.up * 200;
        
        DOTween.Sequence()
            .AppendInterval(.4f)
            .Append(transform.DOLocalMove(orig, 1.75f).SetId(GetInstanceID()).SetEase(Ease.InOutBack))
            .AppendInterval(.4f).SetLoops(-1, LoopType.Yoyo);
	}
}
