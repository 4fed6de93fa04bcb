using UnityEngine;

public class LogoUICtrl : MonoBehaviour
{
    public string _sceneName;
    public string _nameID;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Logo()
    {
        // The logo link is skipped while isGD is set. More always navigates.
        if (!TORBELIO.Instance.isGD)
            TORBELIO.navigate(_sceneName, "game-logo", _nameID);
    }

    public void More()
    {
        TORBELIO.navigate(_sceneName, "game-moregames", _nameID);
    }
}
