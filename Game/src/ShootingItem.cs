/*
 * An Item whose end action throws it 400 units along its own right axis.
 */
using UnityEngine;

public class ShootingItem : Item
{
	public override void EndAction()
	{
		Throw(transform.right);
	}
}
