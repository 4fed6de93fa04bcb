using UnityEngine;
using UnityEngine.UI;
public class TextSet : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        var text = transform.GetComponent<Text>();
        // Hides the parent once the text fades below 40% alpha.
        if (text.color.a < 0.4f)
        {
            transform.parent.gameObject.SetActive(false);
        }
    }
}
