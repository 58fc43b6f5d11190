/*
 * Makes a name for the placed items by joining slices of each itemName and shows it in the Text,
 * which starts blank on Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BuiltText : MonoBehaviour {
    public Text text;

    private void Awake() {
        text.text = string.Empty;
    }

    /// <summary>
    /// The first item gives its first 60%, middle items the 60% starting at the 20% mark, and the
    /// last its tail from the 20% mark. A sole item, or a name of 3 letters or fewer, is used
    /// whole. E.g. a 10-letter first name gives 6 letters.
    /// </summary>
    public void UpdateName(List<Item> placedItems) {
        string t = string.Empty;

        int i = 0;
        foreach (var item in placedItems) {
            int L = item.itemName.Length;
            int startAt = (int)(L * 0.2f);
            int L2 = (int)(L * .6f);
            if (i == 0) {
                startAt = 0;
            }
            else if (i == placedItems.Count - 1) {
                L2 = L - startAt;
            }

            if (i == 0 && i == placedItems.Count - 1) {
                t += item.itemName;
            }
            else if (L <= 3) {
                t += item.itemName;
            }
            else {
                t += item.itemName.Substring(startAt, L2);
            }

            i++;
        }

        // Capitalises the first letter and lowercases the rest; the joined name needs at least one
        // character.
        t = t.Substring(0, 1).ToUpper() + t.Substring(1, t.Length - 1).ToLower();

        text.text = t;
    }
}
