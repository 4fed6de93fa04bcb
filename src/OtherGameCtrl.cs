/*
 * Shows one cross-promoted game's thumbnail. OnEnable hides the image and clears _isSet; Update
 * then waits until TORBELIO.Instance exists and reports _isFinish, starts LoadImage once and shows
 * the image. LoadImage picks an index through GetRandomIndex and downloads the thumbnail only when
 * that item has no cached sprite. MoreGameClick later navigates to the same pick through rIdx.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// Cross-promotion thumbnail showing a random game from TORBELIO.forgames once that list is ready.
/// </summary>
public class OtherGameCtrl : MonoBehaviour
{
    public string _sceneName = "GameScene";
    private bool _isSet = false;
    private Image _thisImg;
    private int _gameIndex = 0;
    private string _otherGameID;
    /// <summary>
    /// Static, so every instance draws from one pool. With 3 games, picks might run 1, 2, 0; the
    /// list clears after the third, so no game repeats until all have been shown.
    /// </summary>
    private static List<int> usedIndexes = new List<int>();
    private int rIdx;

    public int GetRandomIndex()
    {
        if (TORBELIO.forgames.Count == 0)
        {
            return 0;
        }
        int index;
        // This always ends, because usedIndexes is cleared as soon as it holds every index, so a
        // free one remains.
        do
        {
            Debug.Log("while___________________________________");
            index = Random.Range(0, TORBELIO.forgames.Count);
        } while (usedIndexes.Contains(index));
        usedIndexes.Add(index);
        if (usedIndexes.Count == TORBELIO.forgames.Count)
        {
            usedIndexes.Clear();
        }
        return index;
    }
    // Use this for initialization
    void Start()
    {

    }

    private void OnEnable()
    {
        _thisImg = GetComponent<Image>();
        _thisImg.enabled = false;
        // Clearing _isSet here gives a fresh pick each time the object is enabled.
        _isSet = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (TORBELIO.Instance == null)
        {
            return;
        }

        if (_isSet)
        {
            return;
        }

        if (TORBELIO.Instance._isFinish)
        {
            StartCoroutine(LoadImage(_thisImg));
            // Enabled at once, before the download finishes, so the Image keeps its previous
            // sprite until the coroutine assigns a new one.
            _thisImg.enabled = true;
            _isSet = true;
        }
    }

    public IEnumerator LoadImage(Image image)
    {
        rIdx = GetRandomIndex();
        // Only the item at rIdx is handled; with an empty list the loop body never runs.
        for (int i = 0; i < TORBELIO.forgames.Count; i++)
        {
            if (i == rIdx)
            {
                if (TORBELIO.forgames[i].sprite == null)//首次获取-exist
                {
                    using UnityWebRequest www = UnityWebRequest.Get(TORBELIO.forgames[i].thumb);
                    www.SetRequestHeader("Content-Type", "application/x-www-form-urlencoded; charset=UTF-8");
                    yield return www.SendWebRequest();

                    if (www.isHttpError || www.isNetworkError)
                    {
                        Debug.Log(www.error);
                        // On failure nothing is cached, so a later pick of this game tries the
                        // download again.
                        break;
                    }
                    int width = 180;
                    int height = 135;
                    byte[] results = www.downloadHandler.data;
                    // LoadImage resizes the texture to the decoded image, so 180×135 is only a
                    // starting size, and the sprite rect uses the real dimensions.
                    Texture2D t2d = new Texture2D(width, height);
                    t2d.LoadImage(results);
                    // Cached on the shared list item, so other instances and later enables reuse
                    // it without a new request.
                    TORBELIO.forgames[i].sprite = Sprite.Create(t2d, new Rect(0, 0, t2d.width, t2d.height), new Vector2(0.5f, 0.5f));
                    Debug.Log("results:" + results);
                    image.sprite = TORBELIO.forgames[i].sprite;
                    break;
                }
                else
                {
                    Debug.Log("0000");
                    image.sprite = TORBELIO.forgames[rIdx].sprite;
                    break;
                }
            }
        }
    }

    public void MoreGameClick()
    {
        // Opens the game picked by the last LoadImage, if the list has any.
        if (TORBELIO.forgames.Count == 0)
        {
            return;
        }
        TORBELIO.navigate(_sceneName, "game-moregames", TORBELIO.forgames[rIdx].id);
    }
}
