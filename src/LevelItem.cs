/*
 * Acts as one level-select button. Awake caches the label (child 0), the star row (child 1) and
 * the Button. Init sets the number and whether the button can be clicked, and colours the earned
 * stars. A click sets the next-scene ad flag and loads the scene with that build index.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelItem : MonoBehaviour
{
    private int _levelID;
    private Text _thisText;
    private Button _thisBtn;
    private GameObject _starParent;

    void Awake()
    {
        _starParent = transform.GetChild(1).gameObject;
        _thisText = transform.GetChild(0).GetComponent<Text>();
        _thisBtn = GetComponent<Button>();
        _thisBtn.onClick.AddListener(ThisBtnClick);
    }

    public void Init(int level, bool open)
    {
        _levelID = level;
        _thisText.text = _levelID.ToString();
        if (open)
        {
            _thisBtn.interactable = true;
        }
        else
        {
            _thisBtn.interactable = false;
        }
        // The star count is read from the PlayerPrefs key that is the level number as text, e.g.
        // "3". A missing key gives 0, so no star turns yellow.
        for (int i = 0; i < PlayerPrefs.GetInt(_levelID.ToString()); i++)
        {
            _starParent.transform.GetChild(i).gameObject.GetComponent<Image>().color = Color.yellow;
        }
	}

    void ThisBtnClick()
    {
        GameDateManager.instance.isShowNextAd = true;
        LoadLevel();
    }

    private void LoadLevel()
    {
        // The level number doubles as the build index, so level 1 loads scene 1.
        SceneManager.LoadScene(_levelID);//场景
    }
}
