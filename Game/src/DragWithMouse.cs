/*
 * Lets a left-button drag move the object in the x-y plane. The offset between object and cursor
 * at the start is kept, so the object doesn't jump to the pointer, and positions are clamped to a
 * fixed rectangle. Optional callbacks fire at the start and end of the drag. draggedGo holds the
 * object being dragged, or null when none is.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DragWithMouse : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {
	public static GameObject draggedGo = null;
	private Vector3 startLocalPos;

    /// <summary>
    /// Clamp bounds: x from -300 to 300, y from -250 to 250.
    /// </summary>
    private Rect restrictionArea = new Rect(-300, -250, 600, 500);

    public System.Action endDragAction = null;
    public System.Action startDragAction = null;

    public void OnBeginDrag(PointerEventData eventData) {
		if (eventData.button != PointerEventData.InputButton.Left) {
			return;
		}

		// must move along this z
        draggedGo = gameObject;
        // Stores the offset from the cursor's world point to the object, with z dropped.
        startLocalPos = draggedGo.transform.position - Camera.main.ScreenToWorldPoint(Input.mousePosition);
        startLocalPos.z = 0;

        // Animate Start
        if (startDragAction != null) {
            startDragAction();
        }
	}

    public void OnDrag(PointerEventData eventData) {
		if (eventData.button != PointerEventData.InputButton.Left) {
			return;
		}

        var mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        mousePos.z = 0;

        var pos = mousePos + startLocalPos;

        pos.z = 0;

        // E.g. a target x of 350 is clamped to 300.
        if (pos.x < restrictionArea.xMin) {
            pos.x = restrictionArea.xMin;
        }
        if (pos.x > restrictionArea.xMax) {
            pos.x = restrictionArea.xMax;
        }
        if (pos.y < restrictionArea.yMin) {
            pos.y = restrictionArea.yMin;
        }
        if (pos.y > restrictionArea.yMax) {
            pos.y = restrictionArea.yMax;
        }

		transform.position = pos;
    }

    public void OnEndDrag(PointerEventData eventData) {
		if (eventData.button != PointerEventData.InputButton.Left) {
			return;
		}

		draggedGo = null;

        // Animate End
        if (endDragAction != null) {
            endDragAction();
        }
    }
}
