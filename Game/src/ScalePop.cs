using UnityEngine;

using DG.Tweening;

public class ScalePop : MonoBehaviour {
    // Sits disabled on the weapon; EndWeapon enables it, and it starts then.
    void Start () {
        transform.DOPunchScale(transform.localScale * .5f, .5f, 2, .5f);
    }
}
