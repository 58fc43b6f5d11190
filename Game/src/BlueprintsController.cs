/*
 * Picks the items for a round and the pairings the player must build, then spawns a blueprint card
 * for some of those pairings. ChooseItems keeps only items allowed at the current difficulty, then
 * repeatedly draws a random set and grows a chain of connector matches out from the first item
 * until every drawn item is joined. A draw that fails any check is thrown away and redrawn. The
 * accepted matches go to SpawnBlueprints, which instantiates one card per two items. Awake sets
 * the static instance, through which other code reaches the controller.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One possible joint, as GetAllAvailableMatches builds it: item i1's male connector c1 plugged
/// into item i2's female connector c2.
/// </summary>
[System.Serializable]
public class Match {
    public Item i1;
    public Item i2;
    public Connector c1;
    public Connector c2;
}

public class BlueprintsController : MonoBehaviour {
    public static BlueprintsController instance;

    public List<Blueprint> blueprints;
    public Transform blueprintsPivot;
    public GameObject[] blueprintPrefabs;

    public Vector3 blueprintSpan = new Vector3(10, -50, 0);
    public Rect blueprintSpawnRect = new Rect(0,0, 300,300);

    public void Awake() {
        instance = this;

        blueprints = new List<Blueprint>();
    }

    /// <summary>
    /// Removes too-advanced items from the caller's own list, not a copy. After 500 failed draws it
    /// asks for the scene to reload and returns null.
    /// </summary>
    public List<Item> ChooseItems(List<Item> all_items) {
        int nItems = DifficultyController.instance.MaxItems;

        for (int i = all_items.Count - 1; i >= 0; i--) {
            // An item stays when minLevel is at most difficulty + 1; e.g. at difficulty 0, items
            // with minLevel 0 or 1 stay.
            if (all_items[i].minLevel > DifficultyController.CURRENT_DIFFICULTY + 1) {
                all_items.RemoveAt(i);
            }
        }
        // Asks for MaxItems items, but never more than remain after filtering.
        nItems = Mathf.Min(all_items.Count, nItems);

        int safetyLoop = 0;
        List<Item> chosenItems = new List<Item>();
        List<Match> chosenMatches = new List<Match>();
        while (true) {
            safetyLoop++;
            if (safetyLoop >= 500) {
                Debug.Log("SAFETY LOOP REACHED!");
                Application.LoadLevel(Application.loadedLevel);
                return null;
            }

            // A fresh copy on each attempt keeps the items drawn within one attempt distinct and
            // leaves the filtered list intact.
            List<Item> remaining_items = new List<Item>(all_items);

            // Pick N random items
            chosenItems.Clear();
            for (int i = 0; i < nItems; i++) {
                int iItem = Random.Range(0, remaining_items.Count);
                Item item = remaining_items[iItem];
                chosenItems.Add(item);
                remaining_items.RemoveAt(iItem);
            }

            // Check amount of male/female items
            int nAvailableMale = 0;
            int nAvailableFemale = 0;
            foreach (Item item in chosenItems) {
                nAvailableMale += item.maleConnectors.Length;
                nAvailableFemale += item.femaleConnectors.Length;
            }

            // To make our lives easier, we prefer equal amounts of male/female connectors!
            if (Mathf.Abs(nAvailableMale - nAvailableFemale) > 2) {
                // A set whose male and female totals differ by more than 2 is redrawn; e.g. 5 male
                // against 2 female is rejected, and 4 against 2 is kept.
                continue;
            }

            // Get possible matches between available items
            var available_matches = GetAllAvailableMatches(chosenItems);

            // No male connector on one drawn item fits a female on another, so nothing can be
            // built from this set.
            if (available_matches.Count == 0) {
                continue;
            }

            // Ok, now to pick some matches - needs to be clever
            var itemUsedDic = new Dictionary<Item, bool>();
            foreach (var item in chosenItems) {
                itemUsedDic[item] = false;
            }

            // The chain starts at the first drawn item. Each later match must touch an item
            // already in it, so the chosen matches form one connected structure.
            var addedItems = new List<Item>();
            addedItems.Add(chosenItems[0]);

            chosenMatches.Clear();

            // safetyLoop2 caps the matches picked in one attempt at 100. nextItemSafety allows 10
            // failed searches for a match that touches the chain.
            int safetyLoop2 = 100;
            int nextItemSafety = 0;
            while (true) {
                Match match = null;

                int safetyLoop3 = 0;
                // Candidates are drawn without replacement from a copy, and a search gives up
                // after 100 misses or when the copy runs out.
                var available_matches_list = new List<Match>(available_matches);
                bool matchFound = true;
                while (true) {
                    match = available_matches_list[Random.Range(0, available_matches_list.Count)];
                    available_matches_list.Remove(match);

                    if (addedItems.Contains(match.i1) || addedItems.Contains(match.i2)) {
                        break;
                    }
                    if (available_matches_list.Count == 0) {
                        matchFound = false;
                        break;
                    }
                    safetyLoop3++;
                    if (safetyLoop3 >= 100) {
                        matchFound = false;
                        break;
                    }
                }
                // A failed search starts again from a fresh copy of the remaining matches; after
                // 10 failures the chain is left as it is.
                if (!matchFound) {
                    nextItemSafety++;
                    if (nextItemSafety >= 10) {
                        break;
                    }
                    continue;
                }

                available_matches.Remove(match);
                chosenMatches.Add(match);

                // Mark item as used
                itemUsedDic[match.i1] = itemUsedDic[match.i2] = true;
                if (!addedItems.Contains(match.i1)) {
                    addedItems.Add(match.i1);
                }
                if (!addedItems.Contains(match.i2)) {
                    addedItems.Add(match.i2);
                }

                // Remove all matches that use the same items/connectors as we have used here
                for (int i = available_matches.Count - 1; i >= 0; i--) {
                    // Prunes every remaining match that reuses this male connector or this female
                    // connector, or that joins the same two items in either order. Each connector
                    // and each item pair therefore appears in at most one chosen match.
                    if (
                        available_matches[i].c1 == match.c1 ||
                        available_matches[i].c2 == match.c2 ||
                        (
                            (available_matches[i].i1 == match.i1 && available_matches[i].i2 == match.i2) ||
                            (available_matches[i].i1 == match.i2 && available_matches[i].i2 == match.i1)
                        )
                    ) {
                        available_matches.RemoveAt(i);
                    }
                }

                if (available_matches.Count == 0) {
                    break;
                }

                safetyLoop2--;
                if (safetyLoop2 == 0) {
                    Debug.Log("LOOP!");
                    break;
                }
            }

            // All items must be used in all matches!
            bool allItemsUsed = true;
            // An item left out of every chosen match fails the attempt, and the whole set is
            // redrawn.
            foreach (Item item in chosenItems) {
                if (!itemUsedDic[item]) {
                    allItemsUsed = false;
                    break;
                }
            }
            if (!allItemsUsed) {
                continue;
            }

            break;
        }

        // Half the items, rounded down; e.g. 5 items give 2 cards. Each chosen match covers two
        // items and all items are covered, so chosenMatches holds at least this many.
        int nBlueprints = chosenItems.Count / 2;

        SpawnBlueprints(nBlueprints, chosenItems, chosenMatches);

        return chosenItems;
    }

    /// <summary>
    /// In-place Fisher-Yates shuffle: walking n down from the end, it swaps element n with a random
    /// index from 0 to n, so every order is equally likely.
    /// </summary>
    public void Shuffle(List<Item> list) {
        System.Random rng = new System.Random();

        int n = list.Count;
        while (n > 1) {
            n--;
            int k = rng.Next(n + 1);
            Item value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    public void Start() {
    }

    public void SpawnBlueprints(int nBlueprints, List<Item> availableItems, List<Match> chosenMatches) {
        // Draws nBlueprints distinct matches at random from a copy, leaving chosenMatches
        // unchanged.
        var pickedMatches = new List<Match>(chosenMatches);

        // Pick some to spawn
        var spawnMatches = new List<Match>();
        for (int i = 0; i < nBlueprints; i++) {
            int iToSpawn = Random.Range(0, pickedMatches.Count);
            Match match = pickedMatches[iToSpawn];
            spawnMatches.Add(match);
            pickedMatches.RemoveAt(iToSpawn);
        }

        foreach (var match in spawnMatches) {
            SpawnBlueprint(match);
        }
    }

    /// <summary>
    /// Lists every directed pairing of distinct items as each male connector on item1 with each
    /// female connector on item2. E.g. A with one male and B with two female give two A-to-B
    /// matches, plus any B-to-A ones from B's males.
    /// </summary>
    private List<Match> GetAllAvailableMatches(List<Item> availableItems) {
        List<Match> allMatches = new List<Match>();

        foreach (Item item1 in availableItems) {
            foreach (Item item2 in availableItems) {
                if (item1 == item2) {
                    continue;
                }

                // Check each pair of items for available connector matches
                foreach (ConnectorMale m in item1.maleConnectors) {
                    foreach (ConnectorFemale f in item2.femaleConnectors) {
                        var match = new Match();

                        match.i1 = item1;
                        match.i2 = item2;
                        match.c1 = m;
                        match.c2 = f;

                        allMatches.Add(match);
                    }
                }
            }
        }

        return allMatches;
    }

    /// <summary>
    /// Takes a random prefab and parents it under blueprintsPivot, keeping its local values so the
    /// position below is pivot-relative. Places it at a random point in blueprintSpawnRect with z
    /// 0, tilts it up to 45 degrees either way, then gives it the match and records it.
    /// </summary>
    public void SpawnBlueprint(Match m) {
        var go = Instantiate(blueprintPrefabs[Random.Range(0, blueprintPrefabs.Length)]);
        go.SetActive(true);
        go.transform.SetParent(blueprintsPivot, false);
        go.transform.localPosition = new Vector3(
            blueprintSpawnRect.xMin + blueprintSpawnRect.width * Random.value,
            blueprintSpawnRect.yMin + blueprintSpawnRect.height * Random.value
        );
        go.transform.Rotate(0, 0, Random.Range(-45f, 45f));

        var blueprint = go.GetComponent<Blueprint>();
        blueprint.SetMatch(m);
        blueprints.Add(blueprint);
    }
}
