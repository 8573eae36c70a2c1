/*
 * Tilts the camera by the accelerometer: UpdatePos turns the camera by the tilt the acceleration
 * asks for, in place of the tilt it added last time, so tweens that move the camera meanwhile are
 * kept. EndPos takes the added tilt off again.
 */
using UnityEngine;

public class InputAccVal : MonoBehaviour
{
    //最大倾斜角度
    const float cnMaxAngle = 5f;

    //上次加上的倾斜
    Quaternion tilt = Quaternion.identity;

    public void UpdatePos()
    {
        Vector3 acc = Input.acceleration;
        Quaternion now = Quaternion.Euler(acc.y * cnMaxAngle, -acc.x * cnMaxAngle, 0f);
        transform.localRotation = transform.localRotation * Quaternion.Inverse(tilt) * now;
        tilt = now;
    }

    public void EndPos()
    {
        transform.localRotation = transform.localRotation * Quaternion.Inverse(tilt);
        tilt = Quaternion.identity;
    }
}
