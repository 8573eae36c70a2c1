/*
 * Shows frames per second as a label, recomputed as frames divided by elapsed time once more than
 * 0.5 s accumulates. For example, 30 frames in 0.52 s shows 57.69.
 */
using UnityEngine;

public class VelnetraShowFps : MonoBehaviour
{

    float passTime = 0.0f;
    string currFps = string.Empty;
    int count;
    float AllTime = 0.5f;
    Rect curRect = new Rect(10,350,100,50);
    void OnGUI()
    {
        GUI.Label(curRect, currFps);
    }


    void Update()
    {
        passTime += Time.deltaTime;
        count++;
        if (passTime > AllTime)
        {
            currFps = (count / passTime).ToString("f2");
            passTime = 0;
            count = 0;
        }
	}
}
