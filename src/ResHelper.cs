/*
 * A singleton, set in Awake, that loads from Resources by folder and name: effects and cars come
 * back as new instances of their prefabs, head images as the loaded texture, and a missing prefab
 * as null.
 */
using UnityEngine;

public class ResHelper : MonoBehaviour
{
    private static ResHelper self = null;
    public static ResHelper Self
    {
        get { return self; }
    }

    void Awake()
    {
        self = this;
    }

    /// <summary>
    /// 特效 Resources/Effect/name
    /// </summary>
    public GameObject GetEffect(EffectNameIndex idx)
    {
        // Uses the enum name, so Peng loads Effect/Peng.
        return LoadObj("Effect/" + idx.ToString());
    }

    /// <summary>
    /// 头像 Resources/Head/name
    /// </summary>
    public Texture GetHeadImg(string name)
    {
        return Resources.Load<Texture>("Head/" + name);
    }

    /// <summary>
    /// 座驾 Resources/Car/id
    /// </summary>
    public GameObject GetCarObj(int id)
    {
        return LoadObj("Car/" + id.ToString());
    }

    GameObject LoadObj(string path)
    {
        GameObject pref = Resources.Load<GameObject>(path);
        if (pref == null)
        {
            return null;
        }
        return Instantiate(pref) as GameObject;
    }
}
