/*
 * Shows one required pairing of two items as a card. SetMatch stores the Match and puts each
 * item's blueprint sprite into its image at native size. On Start the card flies in from above
 * with a random sideways offset and spin, easing back to its placed pose after a half-second
 * delay. The check methods compare another Match against the stored one.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class Blueprint : MonoBehaviour {
    public Image imageItem1;
    public Image imageItem2;

    public Item item1;
    public Item item2;

    public Match match;

    public void Start() {
        float delay = 0.5f;

        AnimateEntrance(delay);
    }

    private void AnimateEntrance(float delay) {
        var newPos = transform.position;
        // 2 * (-.5f + Random.value) spans -1 to 1, so the sideways offset is up to 100 units
        // either way; e.g. Random.value 0.75 gives +50.
        transform.position = newPos + Vector3.up * 300 + Vector3.right * 100 * (2 * (-.5f + UnityEngine.Random.value));

        transform.DOMove(newPos, .5f)
            .SetId(100)
            .SetEase(Ease.OutCubic)
            .SetId(GetInstanceID())
            .SetDelay(delay);

        var newRotation = transform.localEulerAngles;
        // Starts the card turned by a random 500 to 2500 degrees about z; the tween below brings
        // it back to the saved angles.
        transform.localEulerAngles = newRotation + Vector3.forward * (500 + 2000 * UnityEngine.Random.value);

        transform.DORotate(newRotation, .5f)
            .SetId(100)
            .SetEase(Ease.OutCubic)
            .SetId(GetInstanceID())
            .SetDelay(delay);
    }

    public void SetItem1(Item i) {
        item1 = i;
        imageItem1.sprite = i.blueprintSprite;
        imageItem1.SetNativeSize();
    }
    public void SetItem2(Item i) {
        item2 = i;
        imageItem2.sprite = i.blueprintSprite;
        imageItem2.SetNativeSize();
    }

    public bool HasItem(Item i) {
        return item1 == i || item2 == i;
    }

    /// <summary>
    /// Both Check methods read match, so this must run before either is called.
    /// </summary>
    public void SetMatch(Match m) {
        match = m;

        SetItem1(m.i1);
        SetItem2(m.i2);
    }

    public bool CheckMatchingConnectors(Match m) {
        Debug.Log("Matching " + item1.name + "-" + item2.name + "? " + m.c1.name + " to " + match.c1.name + " AND " + m.c2.name + " TO " + match.c2.name);

        // Connectors must match slot for slot: m.c1 against the stored c1 and m.c2 against the
        // stored c2.
        return m.c1 == match.c1 && m.c2 == match.c2;
    }

    public bool CheckMatchingItems(Match m) {
        // Items may come in either order, so a Match with i1 and i2 swapped still counts.
        return (m.i1 == match.i1 && m.i2 == match.i2) || (m.i1 == match.i2 && m.i2 == match.i1);
    }
}
