using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static bool isSoundOff = false;
    public static AudioSource bg;

    private void Awake()
    {
        // bg is static, so the first instance's child source is kept across scene loads, and a
        // later instance, such as the menu's on a return visit, is destroyed.
        if (!bg)
        {
            bg = transform.GetChild(0).GetComponent<AudioSource>();
        }
        else
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(this);
    }
    // Use this for initialization
    void Start()
    {
        Debug.Log("isplaying!:" + bg.isPlaying);
        // Starting only when stopped keeps the track from restarting on every scene.
        if (bg.isPlaying == false)
        {
            bg.Play();
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}
