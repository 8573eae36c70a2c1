/*
 * A singleton that adds its own AudioSource in Awake and plays clips from Resources/Sound by name
 * with PlayOneShot, so a new sound does not cut off one still playing. PlayOper turns a tile
 * operation into a clip name and plays it.
 */
using UnityEngine;

public class SoundHelper : MonoBehaviour
{
    private static SoundHelper self = null;
    public static SoundHelper Self
    {
        get { return self; }
    }

    private AudioSource audioSrc;

    void Awake()
    {
        self = this;
        audioSrc = gameObject.AddComponent<AudioSource>();
    }

    /// <summary>
    /// 播放声音 Resources/Sound/name
    /// </summary>
    public void PlaySound(string name)
    {
        AudioClip clip = Resources.Load<AudioClip>("Sound/" + name);
        // A missing clip plays nothing and raises no error.
        if (clip != null)
        {
            audioSrc.PlayOneShot(clip);
        }
    }

    /// <summary>
    /// 操作的声音，出牌时是牌的声音
    /// </summary>
    public void PlayOper(byte playerIndex, PaiOper oper, byte pai)
    {
        string name = null;
        switch (oper)
        {
            case PaiOper.OPER_CHUPAI:
                // A discard plays the tile's own clip, so tile 11 plays pai11.
                name = "pai" + pai.ToString();
                break;
            case PaiOper.OPER_CHI_L:
            case PaiOper.OPER_CHI_M:
            case PaiOper.OPER_CHI_R:
                name = "chi";
                break;
            case PaiOper.OPER_PENG:
                name = "peng";
                break;
            case PaiOper.OPER_MGANG:
            case PaiOper.OPER_BGANG:
            case PaiOper.OPER_AGANG:
            case PaiOper.OPER_PIZI:
            // Every gang variant, including PIZI and LAIZIG, shares one sound.
            case PaiOper.OPER_LAIZIG:
                name = "gang";
                break;
            case PaiOper.OPER_BUHUA:
                name = "buhua";
                break;
            case PaiOper.OPER_TING:
                name = "ting";
                break;
            case PaiOper.OPER_HU:
            case PaiOper.OPER_ZHAHU:
                name = "hu";
                break;
        }
        // Operations with no case, such as OPER_GUO or OPER_JIABEI, leave name null and play
        // nothing.
        if (name != null)
        {
            PlaySound(name);
        }
    }
}
