/*
 * Rocks the object between 20 degrees below and 20 degrees above its starting angle, pausing 0.4 s
 * at each end, forever.
 */
using DG.Tweening;
using UnityEngine;

public class LogoAnim : MonoBehaviour
{
	void Start()
	{
		var angle = transform.localEulerAngles + new Vector3(0, 0, 20);
		transform.localEulerAngles += new Vector3(0, 0, -20);
		DOTween.Sequence().AppendInterval(.4f).Append(transform.DORotate(angle, 1f).SetEase(Ease.InOutBack)).AppendInterval(.4f).SetLoops(-1, DG.Tweening.LoopType.Yoyo);
	}

}
