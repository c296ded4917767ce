/*
 * Shows one stage object at a time, starting with the first and advancing one stage per NextStage
 * call.
 */
using UnityEngine;

public class StageManager : MonoBehaviour
{
    public GameObject[] stages;
    private int currentStage = 0;

    private void Awake()
    {
        foreach (GameObject stage in stages)
        {
            stage.SetActive(false);
        }
        stages[currentStage].SetActive(true);
    }

    public void NextStage()
    {
        // There must be a stage after the current one; the index never wraps around.
        currentStage++;
        foreach (GameObject stage in stages)
            stage.SetActive(false);
        stages[currentStage].SetActive(true);
    }
}
