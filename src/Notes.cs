/*
 * Moves its object each frame along the negative of its own up axis, at NoteSpeed units per
 * second.
 */
using UnityEngine;

public class Notes : MonoBehaviour
{
    public int NoteSpeed = 5;

    void Update()
    {
        transform.position -= transform.up * Time.deltaTime * NoteSpeed;
    }
}
