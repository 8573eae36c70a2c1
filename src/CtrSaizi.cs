/*
 * The two dice: Play rolls them (random faces every frame) for the given time and then shows d0
 * and d1. Without the animation the result shows at once.
 */
using UnityEngine;
using System.Collections;

public class CtrSaizi : MonoBehaviour
{
    //两颗骰子
    [SerializeField]
    private UISprite[] saizi;

    public void Play(byte d0, byte d1, float time, bool needAni)
    {
        StartCoroutine(Roll(d0, d1, needAni ? time : 0f));
    }

    IEnumerator Roll(byte d0, byte d1, float time)
    {
        float end = Time.time + time;
        while (Time.time < end)
        {
            saizi[0].spriteName = "saizi" + Random.Range(1, 7);
            saizi[1].spriteName = "saizi" + Random.Range(1, 7);
            yield return null;
        }
        saizi[0].spriteName = "saizi" + d0;
        saizi[1].spriteName = "saizi" + d1;
    }
}
