/*
 * On Start, asks SceneChanger to load its scene additively, unless that scene is already open or a
 * scene operation is pending.
 */
using UnityEngine;

public class LoadFirstScene : MonoBehaviour
{
    void Start()
    {
        SceneChanger.LoadMe(this);
    }
}
