/*
 * Animates a loading row of children. Start spaces them evenly, centred on the parent. Update then
 * hops one child at a time: it raises the child by _upDistance over _duration, lowers it over the
 * next _duration, then moves to the next child, wrapping back to the first.
 */
using UnityEngine;

public class Loadding : MonoBehaviour
{
    private float _minDistance = 48.9f;
    public float _upDistance = 20f;
    public float _duration = 0.3f;

    private float _timer;
    private int _index;

    private Transform[] _childRects;
    private Vector3[] _childRestPos;

    // Use this for initialization
    void Start()
    {
        _childRects = new RectTransform[transform.childCount];
        _childRestPos = new Vector3[transform.childCount];
        for (int i = 0; i < transform.childCount; i++)
        {
            _childRects[i] = transform.GetChild(i);

            // An odd count centres the middle child; for example, 5 children at 48.9 spacing sit
            // at −97.8, −48.9, 0, 48.9 and 97.8.
            if (transform.childCount % 2 == 1)
            {
                _childRestPos[i] = (Vector3.right * (-(transform.childCount / 2 - i) * _minDistance));
            }
            else
            {
                // An even count shifts by half a gap so the middle pair straddles zero; 4 children
                // sit at −73.35, −24.45, 24.45 and 73.35.
                _childRestPos[i] = (Vector3.right * (-((transform.childCount / 2 - i) * _minDistance) + 0.5f * _minDistance));
            }
            _childRects[i].localPosition = _childRestPos[i];
        }
    }

    // Update is called once per frame
    void Update()
    {
        _timer += Time.deltaTime;
        if (_timer >= _duration * 2)
        {
            // The last falling frame can stop short of rest, so the child is snapped back exactly
            // before the next one starts.
            _childRects[_index].localPosition = _childRestPos[_index];
            _index++;

            if (_index > transform.childCount - 1)
            {
                _index = 0;
            }

            _timer = 0;
        }
        else if (_timer >= _duration)
        {
            // In the second half, t runs from 0 to 1 as the child falls from the raised point back
            // to rest.
            _childRects[_index].localPosition = Vector3.Lerp(_childRestPos[_index] + Vector3.up * _upDistance, _childRestPos[_index], (_timer - _duration) / _duration);
        }
        else
        {
            _childRects[_index].localPosition = Vector3.Lerp(_childRestPos[_index], _childRestPos[_index] + Vector3.up * _upDistance, _timer / _duration);
        }

    }
}
