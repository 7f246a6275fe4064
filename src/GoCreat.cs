/*
 * Inspector toggle that creates one empty GameObject on the next Update, then clears itself.
 */
using UnityEngine;

public class GoCreat : MonoBehaviour
{

    [SerializeField]
    bool creat;
    void Update()
    {
        if (creat)
        {
            creat=false;
            new GameObject();
        }
    }
}
