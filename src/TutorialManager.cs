/*
 * Scene singleton, set in Awake, that hides the tutorial objects at start until ActivateTutorials
 * shows them.
 */
using UnityEngine;
public class TutorialManager : MonoBehaviour
{
    [HideInInspector] public static TutorialManager current;
    public GameObject TutorialObjects;

    void Awake()
    {
        current = this;
        TutorialObjects.SetActive(false);
    }

    public void ActivateTutorials()
    {
        if (TutorialObjects != null)
        {
            TutorialObjects.SetActive(true);
        }
    }
}
