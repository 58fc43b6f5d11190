/*
 * Rotates an item around its position while the right mouse button drags it, through the
 * EventSystem drag callbacks. When the drag begins it stores the item's right axis and the
 * direction from the item to the cursor. On each drag event it turns that stored axis by the
 * rotation between the starting direction and the current one, so the item keeps its angle
 * relative to the cursor instead of snapping to it. Other mouse buttons are ignored at every
 * stage. The start and end actions let Item detach the piece and then re-snap it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class RotateWithMouse : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	/// <summary>
	/// Static and shared by all instances; it is null between drags.
	/// </summary>
	public static GameObject draggedGo;

	public System.Action startDragAction;
	public System.Action endDragAction;

	Quaternion startRot;
	Vector3 startRight;
		
	Vector3 startDragVector;
    
    public void OnBeginDrag (PointerEventData eventData)
    {
		if( eventData.button != PointerEventData.InputButton.Right )
		{
			return;
		}
		
		draggedGo = this.gameObject;
		
		startRot = draggedGo.transform.rotation;
		startRight = draggedGo.transform.right;
		
		// calcular angle (del degut raig) de la posició del mouse relativa a l'objecte
		startDragVector = GetDragVector(Input.mousePosition, transform.position);
        
		if (startDragAction != null)
			startDragAction();
    }

	
	Vector3 GetDragVector( Vector3 inputMouse, Vector3 inputPos )
	{
		// Both points are flattened to z 0 so the angle lies in the 2D plane. If the cursor sits
		// on the pivot, the result is a zero vector.
		var vNear = Camera.main.ScreenToWorldPoint( inputMouse );
		vNear.z = 0;
		var vO = inputPos;
		vO.z = 0;
		
		return ( vNear - vO ).normalized;
	}
	
    public void OnDrag (PointerEventData eventData)
    {
		if( eventData.button != PointerEventData.InputButton.Right )
		{
			return;
		}
		
		transform.right = (Input.mousePosition - transform.position).normalized;
		
		var diffR = GetDragVector( Input.mousePosition, transform.position );
		
		// calcular quaternion de l'angle des vectors d'inici i actual de drag
		var quat = Quaternion.FromToRotation(startDragVector,diffR);
		
		// The axis stored at the start is rotated, not the current one, so errors don't build up.
		// Circling the cursor a quarter turn around the item turns the item a quarter turn.
		transform.right = quat * startRight;
	}
    
    public void OnEndDrag (PointerEventData eventData)
    {
		if( eventData.button != PointerEventData.InputButton.Right )
		{
			return;
		}

		draggedGo = null;

		if (endDragAction != null)
			endDragAction();
    }
}
