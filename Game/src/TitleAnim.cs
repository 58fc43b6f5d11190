/*
 * Swings the object forever between 10 degrees below and 10 degrees above its starting angle, with
 * back-easing.
 */
using DG.Tweening;
using UnityEngine;

public class TitleAnim : MonoBehaviour
{
	void Start()
	{
		var angle = transform.localEulerAngles + new Vector3(0, 0, 10);
		transform.localEulerAngles = angle - new Vector3(0,0,20);
		transform.DORotate(angle, 0.75f).SetId(GetInstanceID()).SetLoops(-1, DG.Tweening.LoopType.Yoyo).SetEase(Ease.InOutBack);
	}

}
