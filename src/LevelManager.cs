/*
 * Builds the level-select grid. Start makes sure the "Level" key exists, defaulting to 1, then
 * gives each child LevelItem its 1-based number, unlocking those up to the saved value.
 */
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        if (!PlayerPrefs.HasKey("Level"))
        {
            PlayerPrefs.SetInt("Level", 1);
        }

        LoadLevels();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void LoadLevels()
    {
        int levelUnlocked = PlayerPrefs.GetInt("Level", 1);
        for (int i = 0; i < transform.childCount; i++)
        {
            // Example: with Level 3 saved and 5 children, items 1 to 3 open and items 4 and 5 stay
            // locked.
            if ((i + 1) > levelUnlocked)
            {
                transform.GetChild(i).GetComponent<LevelItem>().Init((i + 1), false);
            }
            else
            {
                transform.GetChild(i).GetComponent<LevelItem>().Init((i + 1), true);
            }
        }
    }
}
