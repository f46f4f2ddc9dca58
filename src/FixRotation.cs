/*
 * Sets the object's rotation to identity once, when it starts.
 */
using UnityEngine;

public class FixRotation : MonoBehaviour
{
    void Start()
    {
        transform.rotation = Quaternion.identity;
    }
}
