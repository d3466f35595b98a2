/*
 * Adds an empty component; its constructor, Start and Update do nothing.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
    public SoundController()
    {
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
