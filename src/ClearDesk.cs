/*
 * Sweeps tiles off the table with four physics pushers. Clear sets a flag. FixedUpdate then drives
 * the pushers at their serialized speeds, stretching pushers 1 and 3 to span the gap between 0 and
 * 2. When the gap closes, all four return to their starting positions. Init does that reset at
 * once.
 */
using UnityEngine;

public class ClearDesk : MonoBehaviour
{
    #region method
    void Start()
    {
        tranPush = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            tranPush[i] = rigiPush[i].transform;
            iniPos[i] = tranPush[i].localPosition;
        }
    }
    void FixedUpdate()
    {
        if (isInClear)
        {
            // f is the z gap between pushers 2 and 0, less 1.01. A gap of 5 gives f = 3.99, which
            // scales the side pushers to 3.99 in z. Pushing stops once the gap is 3.01 or less.
            float f = tranPush[2].localPosition.z - tranPush[0].localPosition.z - 1.01f;
            if (f > 2f)
            {
                tranPush[1].localScale = new Vector3(1f, 0.5f, f);
                tranPush[3].localScale = new Vector3(1f, 0.5f, f);
                rigiPush[0].velocity = speed[0];
                rigiPush[1].velocity = speed[1];
                rigiPush[2].velocity = speed[2];
                rigiPush[3].velocity = speed[3];
            }
            else
            {
                // Positions come from iniPos, recorded in Start, so Start must run before a clear.
                for (int i = 0; i < 4; i++)
                {
                    tranPush[i].localPosition = iniPos[i];
                    rigiPush[i].velocity = Vector3.zero;
                }
                isInClear = false;
            }
        }
    }
    /// <summary>
    /// The motion happens in FixedUpdate.
    /// </summary>
    public void Clear()
    {
        isInClear = true;
    }

    public void Init()
    {
        for (int i = 0; i < 4; i++)
        {
            tranPush[i].localPosition = iniPos[i];
            rigiPush[i].velocity = Vector3.zero;
        }
        isInClear = false;
    }

    #endregion

    #region values
    [SerializeField]
    Rigidbody[] rigiPush;
    Transform[] tranPush;
    Vector3[] iniPos = new Vector3[4];
    [SerializeField]
    Vector3[] speed;
    bool isInClear = false;
    #endregion
}
