/*
 * Represents one map location. It shows the location's name and up to two quest markers, placed at
 * the child points P1 and P2. Awake looks up the Location by the LocationId field and sets
 * QuestChanged as the location's callback. Start registers the scroll with GlobalMapMainScript and
 * draws the first markers. The new-quest marker goes at P1 whenever any quests are available. The
 * ended-quest marker goes at P2 if that new marker exists, otherwise at P1. GetDangerText returns
 * a warning tied to the location.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ScrollScript : MonoBehaviour
{
    public LocationId LocationId;
    public Location Location { get; private set; }

    TextMeshProUGUI Text;
    Transform P1;
    GameObject NewQuestMarker;
    Transform P2;
    GameObject EndedQuestMarker;

    void Awake()
    {
        // LocationId must already be set, for example in the inspector, before Awake runs, because
        // it picks the Location.
        Location = Data.Locations[LocationId];

        Text = transform.Find("Canvas").transform.Find("Text").GetComponent<TextMeshProUGUI>();
        P1 = transform.Find("P1");
        P2 = transform.Find("P2");
        // This is an assignment, so it replaces any callback the location held before. The last
        // scroll to wake for a location is the one that gets notified.
        Location.QuestChanged = QuestChanged;
    }

    private void Start()
    {
        GlobalMapMainScript.Instance.RegisterScroll(this);
        Text.text = Location.Name;
        QuestChanged();
    }

    public void QuestChanged()
    {
        // The new-quest marker is made only when missing and is destroyed when no quests are
        // available. Repeated calls keep the same marker.
        if (Location.AvailableQuests.Count > 0)
        {
            if (NewQuestMarker == null)
            {
                var prefab = Resources.Load<GameObject>("Global/Prefabs/Quest");
                NewQuestMarker = Instantiate(prefab, P1);
                NewQuestMarker.transform.localPosition = Vector3.zero;
            }
        }
        else
        {
            if (NewQuestMarker != null)
            {
                Destroy(NewQuestMarker);
                NewQuestMarker = null;
            }
        }

        if (Location.EndedQuests.Count > 0)
        {

            // Example: 1 available and 1 ended gives a new marker at P1 and an ended marker at P2.
            // If available drops to 0, the ended marker under P2 is destroyed and rebuilt at P1.
            Transform p = null;
            if (Location.AvailableQuests.Count > 0)
            {
                p = P2;
                if (EndedQuestMarker != null && EndedQuestMarker.transform.parent == P1)
                {
                    Destroy(EndedQuestMarker);
                    EndedQuestMarker = null;
                }
            }
            else
            {
                p = P1;
                if (EndedQuestMarker != null && EndedQuestMarker.transform.parent == P2)
                {
                    Destroy(EndedQuestMarker);
                    EndedQuestMarker = null;
                }
            }

            if (EndedQuestMarker == null)
            {
                var prefab = Resources.Load<GameObject>("Global/Prefabs/QuestEnd");
                EndedQuestMarker = Instantiate(prefab, p);
                EndedQuestMarker.transform.localPosition = Vector3.zero;
            }
            else if (EndedQuestMarker.transform.parent != p)
            {
                EndedQuestMarker.transform.SetParent(p);
                EndedQuestMarker.transform.localPosition = Vector3.zero;
            }
        }
        else
        {
            // With no ended quests, the ended marker is removed, which leaves P2 empty.
            if (EndedQuestMarker != null)
            {
                Destroy(EndedQuestMarker);
                EndedQuestMarker = null;
            }
        }

        if (Location.AvailableQuests.Count == 0 && Location.EndedQuests.Count > 0 && EndedQuestMarker != null && EndedQuestMarker.transform.parent == P2)
        {
            EndedQuestMarker.transform.SetParent(P1);
            EndedQuestMarker.transform.localPosition = Vector3.zero;
        }

        if (Location.AvailableQuests.Count > 0 && Location.EndedQuests.Count == 0 && NewQuestMarker != null && NewQuestMarker.transform.parent != P1)
        {
            NewQuestMarker.transform.SetParent(P1);
            NewQuestMarker.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Only three locations have their own text, and two of them put Location.MinLevel into the
    /// message. Every other LocationId gets a fixed fallback string.
    /// </summary>
    public string GetDangerText()
    {
        switch (LocationId)
        {
            case LocationId.GrainField:
                return "Пока ещё рано выходить из города, надо посмотреть что есть внутри";
            case LocationId.Cemetery:
                return $"Стоило бы немного прокачаться (хотя бы до {Location.MinLevel} уровня) " + "что бы идти на кладбище. Говорят там бывает не спокойно";
            case LocationId.Ruins:
                return $"Раньше {Location.MinLevel} уровня точно не стоит соваться в руины";
        }
        return "Нет текста";
    }
}
