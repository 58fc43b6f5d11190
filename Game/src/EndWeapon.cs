/*
 * Starts the weapon's finish: enables its ScalePop, hides HandleImage, and runs the final name
 * animation and every child Item's end animation.
 */
using UnityEngine;

using DG.Tweening;

public class EndWeapon : MonoBehaviour {
    public void Animate() {
        GetComponent<ScalePop>().enabled = true;

        GameObject.Find("HandleImage").SetActive(false);
        FindObjectOfType<FinalNameAnim>().FinalAnimate();
        
        foreach (var item in transform.GetComponentsInChildren<Item>()) {
            item.EndAnimation();
        }
    }
}
