/*
 * Tracks whether a pin has fallen by how far it has moved from its starting spot, and puts it back
 * on reset.
 */
using UnityEngine;

public class PinController : MonoBehaviour
{
    public int PinID = 0;

    [HideInInspector]
    public bool isDown;

    /// <summary>
    /// Set in Start, so resetPin must not run before Start.
    /// </summary>
    Rigidbody PinRigidbody;
    Quaternion initialRotation;
    Vector3 initialPosition;

    // Use this for initialization
    void Start()
    {
        // store the pin's starting position and rotation
        initialPosition = transform.position;

        initialRotation = transform.rotation;

        // get the rigidbody component
        PinRigidbody = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        // Once the pin moves more than 0.05 units, isDown stays true until resetPin clears it.
        if ((transform.position - initialPosition).magnitude > 0.05f && isDown == false)
        {
            isDown = true;
        }
    }

    // reset the pin's position and rotation
    public void resetPin()
    {
        // reset the position and rotation
        PinRigidbody.isKinematic = true;
        // The body stays kinematic only while its transform is written directly.
        transform.position = initialPosition;
        transform.rotation = initialRotation;
        PinRigidbody.isKinematic = false;
        isDown = false;
    }
}
