/*
 * Spins its object 10 degrees about local X each frame while the game runs and stop is false.
 */
using UnityEngine;

public class RotateWeel : MonoBehaviour
{
    public bool stop;

    void Start()
    {        
    }

    void Update()
    {
        if (GameController.startGame && stop == false)
        {
            transform.Rotate(10f, 0f, 0f);
        }
    }
}
