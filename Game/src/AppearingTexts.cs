using UnityEngine;

using DG.Tweening;

public class AppearingTexts : MonoBehaviour {
    // Use this for initialization
    void Start () {
        Vector3 orig = transform.position;
        transform.position = orig + Vector3.up * 100;

        transform.DOMove(orig, 1).SetId(100);
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
