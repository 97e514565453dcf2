/*
 * Rotates this object every frame from the cross-platform Vertical and Horizontal axes, then snaps
 * pitch and yaw back into about ten degrees either side of zero and always zeroes roll.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class CameraRotator : MonoBehaviour
{
    /// <summary>
    /// Degrees per second at full axis input, because each frame's step is axis times this value
    /// times frame time.
    /// </summary>
    public float rotateMultiplayer = 3f;
    // Update is called once per frame
    private void Update()
    {
        transform.localEulerAngles += new Vector3(CrossPlatformInputManager.GetAxis("Vertical") * rotateMultiplayer * -1 * Time.deltaTime, CrossPlatformInputManager.GetAxis("Horizontal") * rotateMultiplayer * Time.deltaTime, 0);

        // Euler angles read back in the 0 to 360 range, so a yaw of -5 reads as 355 and stays. A
        // yaw of 349 falls in this band and is set to -10.
        if ((transform.localEulerAngles.y < 350 && transform.localEulerAngles.y > 180))
        {
            transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, -10, 0);
        }
        else if ((transform.localEulerAngles.y > 10 && transform.localEulerAngles.y < 180))
        {
            transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, 10, 0);
        }

        if ((transform.localEulerAngles.x < 350 && transform.localEulerAngles.x > 180))
        {
            transform.localEulerAngles = new Vector3(-10, transform.localEulerAngles.y, 0);
        }
        else if ((transform.localEulerAngles.x > 10 && transform.localEulerAngles.x < 180))
        {
            transform.localEulerAngles = new Vector3(10, transform.localEulerAngles.y, 0);
        }
    }
}
