/*
 * Represents one attachment point on an item, pointing along its transform's right axis;
 * subclasses tag it male or female. Connect links two free connectors both ways when they face
 * roughly opposite directions and sit close in the x-y plane. Disconnect undoes the link on both
 * ends and has ItemsController drop matches that used each connector.
 */
using UnityEngine;
using UnityEngine.UI;

public class Connector : MonoBehaviour {
    /// <summary>
    /// Facing test: the dot product of the two directions must be -0.55 or lower, so they must
    /// point within about 57 degrees of straight at each other.
    /// </summary>
    public static float CONNECTION_DOT_TOLERANCE = 0.55f;
    public static float DISTANCE_TOLERANCE = 40;

    public static bool SHOW_IMAGE = false;

    public Image image;

    public bool connected;

    private Connector connectedTo;

	public void Awake() {
		connected = false;

		if (!SHOW_IMAGE) {
			image.enabled = false;
		}
	}

    public virtual ConnectorType Type {
        get {
            return ConnectorType.NONE;
        }
    }

    public Vector3 Direction {
        get {
            return transform.right;
        }
    }

    public override string ToString() {
        return Direction + " - " + Type;
    }

    /// <summary>
    /// connected is cleared before the partner's Disconnect runs, so the partner's call back into
    /// this one returns at once instead of recursing. Both ends play the sound and report their own
    /// connector.
    /// </summary>
    public void Disconnect() {
        if (!connected) {
            return;
        }

        SfxController.instance.PlaySfx("out");

        connected = false;
        connectedTo.Disconnect();
        connectedTo = null;

        ItemsController.instance.RemoveMatchesForConnector(this);
    }

    public static bool Connect(Connector c1, Connector c2) {
        if (c1.connected || c2.connected) {
            return false;
        }

        // Squared distances avoid a square root: 40 units becomes 1600.
        float distTolerance = DISTANCE_TOLERANCE * DISTANCE_TOLERANCE;
        var dot = Vector3.Dot(c1.Direction, c2.Direction);

        var pos1 = c1.transform.position;
        pos1.z = 0;

        var pos2 = c2.transform.position;
        pos2.z = 0;

        float dist2 = (pos1 - pos2).sqrMagnitude;

        if (dot <= -CONNECTION_DOT_TOLERANCE && dist2 <= distTolerance) {
            c1.connected = true;
            c1.connectedTo = c2;
            c2.connected = true;
            c2.connectedTo = c1;

            return true;
        }

        return false;
    }
}

public class ConnectorMale : Connector {
    public override ConnectorType Type {
        get {
            return ConnectorType.MALE;
        }
    }
}

public class ConnectorFemale : Connector {
    public override ConnectorType Type {
        get {
            return ConnectorType.FEMALE;
        }
    }
}
