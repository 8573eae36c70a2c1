/*
 * Shows short-lived visual effects from a pool. Awake registers the first instance as Self and
 * creates an empty list for each effect index from 0 to 8. GetEffect reuses an inactive pooled
 * object or asks ResHelper for a new one. laterHide switches operation and timed effects off
 * rather than destroying them, so they return to the pool. The current-discard highlight is kept
 * in dachuEffect and toggled by ShowCurrDachu and HideCurrDachu.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class EffectHelper : MonoBehaviour
{
    private static EffectHelper self = null;
    public static EffectHelper Self
    {
        get { return self; }
    }

    [SerializeField]
    private Transform[] KeyPoint;

    private GameObject dachuEffect = null;

    private Dictionary<EffectNameIndex, List<GameObject>> dicAlleff = new Dictionary<EffectNameIndex, List<GameObject>>();

    void Awake()
    {
        if (self == null)
        {
            self = this;
        }

        // Only these nine keys exist, so GetEffect with any other index throws
        // KeyNotFoundException from the dictionary lookup.
        for (int i = 0; i < 9; ++i)
        {
            dicAlleff.Add((EffectNameIndex)i, new List<GameObject>());
        }
    }

    public void ShowOperEffect(byte playerIndex, PaiOper oper)
    {
        EffectNameIndex name = EffectNameIndex.None;
        // The three chi cases, peng, the five gang-type cases, buhua and hu each pick an effect.
        // Every other operation leaves name at None, and nothing is shown.
        switch (oper)
        {
            case PaiOper.OPER_CHI_L:
            case PaiOper.OPER_CHI_M:
            case PaiOper.OPER_CHI_R:
                name = EffectNameIndex.Chi;
                break;
            case PaiOper.OPER_PENG:
                name = EffectNameIndex.Peng;
                break;
            case PaiOper.OPER_MGANG:
            case PaiOper.OPER_BGANG:
            case PaiOper.OPER_AGANG:
            case PaiOper.OPER_PIZI:
            case PaiOper.OPER_LAIZIG:
                name = EffectNameIndex.Gang;
                break;
            case PaiOper.OPER_BUHUA:
                name = EffectNameIndex.Hua;
                break;
            case PaiOper.OPER_TING:
                break;
            case PaiOper.OPER_JIABEI:
                break;
            case PaiOper.OPER_HU:
                name = EffectNameIndex.Hu;
                break;
            case PaiOper.OPER_ZHAHU:
                break;
            case PaiOper.OPER_HAIDILAO:
                break;
            case PaiOper.OPER_NULL:
                break;
            default:
                break;
        }

        if (name != EffectNameIndex.None)
        {
            GameObject obj = GetEffect(name);
            if (obj != null)
            {
                obj.SetActive(true);
                Transform trans = obj.transform;
                trans.parent = KeyPoint[playerIndex];
                trans.localPosition = Vector3.zero;
                trans.localRotation = Quaternion.identity;

                StartCoroutine(laterHide(obj, 1.5f));
            }
        }
    }

    IEnumerator laterHide(GameObject obj, float time)
    {
        yield return new WaitForSeconds(time);
        obj.SetActive(false);
    }

    private GameObject GetEffect(EffectNameIndex idx)
    {
        GameObject obj = null;
        foreach (GameObject tempobj in dicAlleff[idx])
        {
            // The loop does not stop early, so the last inactive object in the list is the one
            // reused. An effect that is still active is never handed out twice.
            if (!tempobj.activeSelf)
            {
                obj = tempobj;
            }
        }

        if (obj == null)
        {
            obj = ResHelper.Self.GetEffect(idx);
            if (obj != null)
            {
                dicAlleff[idx].Add(obj);
            }
        }

        return obj;
    }

    public void ShowCurrDachu(Transform trans)
    {
        // The highlight is fetched once and then reused. Because it is parented to the discarded
        // tile, it follows that tile.
        if (dachuEffect == null)
            dachuEffect = GetEffect(EffectNameIndex.CurrPai);
        dachuEffect.SetActive(true);
        Transform effTrans = dachuEffect.transform;
        effTrans.parent = trans;
        effTrans.localPosition = Vector3.zero;
        effTrans.localScale = new Vector3(1, 1, 1);
        effTrans.localRotation = Quaternion.identity;
    }

    public void HideCurrDachu()
    {
        if (dachuEffect != null)
            dachuEffect.SetActive(false);
    }
	
    public void ShowEffect(EffectNameIndex eff, Transform trans, float time)
    {
        // A time of zero or less shows nothing. Otherwise the effect is placed at trans's world
        // position without being parented to it.
        if (time > 0)
        {
            GameObject obj = GetEffect(eff);
            if (obj != null)
            {
                Transform effTrans = obj.transform;
                effTrans.position = trans.position;
                obj.SetActive(true);

                StartCoroutine(laterHide(obj, time));
            }
        }
    }
}
