/*
 * One tile. Its face is a UISprite named by what shows: "back" when face down, else the value with
 * the hand ("h") or table ("d") prefix and a "_jin" or "_gang" mark from SetLaizi. Visible is the
 * object's active flag; To2D also shows the tile (my tiles are dealt and drawn by To2D alone).
 * PlayAni plays the clip of that name on the tile's Animation, if it has one. LocalPos is the home slot under the row's anchor: MoveTo(Vector3..),
 * MoveBack(Vector3..) and SetLocalPos change it, MoveTo(from, target) only takes the tile away to
 * the target's place so that MoveBack brings it home. NGUI's OnClick and OnHover reach eventPai
 * while events are enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public delegate void MjClick(Majiang val, int way);

public enum MjColor
{
    select,
    unclick,
    active
}

public enum MjAni
{
    mjNextAni,
    mjTurnOverAni,
    mjStandBigAni,
    mjStandAni,
    mjStandAni1,
    mjMoveBeg,
    mjMoveEnd,
    mjDaopai
}

public class Majiang : MonoBehaviour
{
    #region 事件
    //0 点击, 1 鼠标进入, 2 鼠标离开
    public event MjClick eventPai;

    void OnClick()
    {
        if (eventsEnable && eventPai != null)
            eventPai(this, 0);
    }

    void OnHover(bool isOver)
    {
        if (eventsEnable && eventPai != null)
            eventPai(this, isOver ? 1 : 2);
    }
    #endregion

    #region 属性
    public byte Owner;

    public byte PaiVal
    {
        get { return paiVal; }
        set
        {
            // A new value drops the jin/gang mark until SetLaizi marks it again.
            paiVal = value;
            isJin = false;
            isGang = false;
            ShowFace();
        }
    }

    //花色, 同 MJHelper.getPaiHuase
    public byte Huase
    {
        get
        {
            if (paiVal < 8) return 1;
            if (paiVal < 19) return 2;
            if (paiVal < 30) return 3;
            if (paiVal < 41) return 4;
            return 0;
        }
    }

    public bool Visible
    {
        get { return gameObject.activeSelf; }
        set { gameObject.SetActive(value); }
    }

    //盖着的牌
    public bool TurnRound
    {
        get { return turnRound; }
        set
        {
            turnRound = value;
            ShowFace();
        }
    }

    //手里立着的牌: 自己的牌立起来时就显示出来 (发牌, 摸牌, 重连都只设 To2D)
    public bool To2D
    {
        set
        {
            is2D = value;
            if (value)
                Visible = true;
            ShowFace();
        }
    }

    //桌上躺着的牌
    public bool To3D
    {
        set
        {
            is2D = !value;
            ShowFace();
        }
    }

    //选中的牌抬起来
    public bool ISelected
    {
        set
        {
            StopTween();
            transform.localPosition = value ? localPos + PaiArr.yoffset * 0.5f : localPos;
        }
    }

    public bool EventsEnable
    {
        set { eventsEnable = value; }
    }

    public Vector3 LocalPos
    {
        get { return localPos; }
        set { SetLocalPos(value); }
    }
    #endregion

    #region 方法
    public void SetParent(Transform parent)
    {
        transform.parent = parent;
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;
    }

    public void SetLocalPos(Vector3 pos)
    {
        localPos = pos;
        StopTween();
        transform.localPosition = pos;
    }

    public void SetLaizi(List<byte> laizi, List<byte> gang)
    {
        isJin = laizi != null && laizi.Contains(paiVal);
        isGang = !isJin && gang != null && gang.Contains(paiVal);
        ShowFace();
    }

    public void PlayAni(MjAni ani, bool rewind)
    {
        if (animation != null)
            animation.Play(ani.ToString());
    }

    //from 为空时从当前位置飞到 target 的位置(大小也取 target 的), 家的位置不变
    public void MoveTo(Transform from, Transform target, float time = -1f)
    {
        Move(LocalOf(target), target.localScale, time);
    }

    public void MoveTo(Vector3 pos, Vector3 scale, float time)
    {
        localPos = pos;
        Move(pos, scale, time);
    }

    public void MoveTo(Vector3 pos, float time)
    {
        localPos = pos;
        Move(pos, transform.localScale, time);
    }

    public void MoveBack(float time)
    {
        Move(localPos, Vector3.one, time);
    }

    public void MoveBack(Vector3 pos, float time)
    {
        localPos = pos;
        Move(pos, Vector3.one, time);
    }

    //PaiArr 的颜色
    public void ShowColor(Color col)
    {
        Face.color = col;
    }

    //time <= 0 立即到位
    void Move(Vector3 pos, Vector3 scale, float time)
    {
        if (time <= 0f)
        {
            StopTween();
            transform.localPosition = pos;
            transform.localScale = scale;
        }
        else
        {
            TweenPosition.Begin(gameObject, time, pos);
            TweenScale.Begin(gameObject, time, scale);
        }
    }

    void StopTween()
    {
        TweenPosition twPos = GetComponent<TweenPosition>();
        if (twPos != null)
            twPos.enabled = false;
        TweenScale twScale = GetComponent<TweenScale>();
        if (twScale != null)
            twScale.enabled = false;
    }

    //把 target 的世界坐标换成本牌父节点下的坐标
    Vector3 LocalOf(Transform target)
    {
        Vector3 old = transform.localPosition;
        transform.position = target.position;
        Vector3 pos = transform.localPosition;
        transform.localPosition = old;
        return pos;
    }

    void ShowFace()
    {
        if (turnRound)
            Face.spriteName = "back";
        else
            Face.spriteName = (is2D ? "h" : "d") + paiVal + (isJin ? "_jin" : isGang ? "_gang" : "");
    }

    UISprite Face
    {
        get
        {
            if (face == null)
                face = GetComponent<UISprite>();
            if (face == null)
                face = gameObject.AddComponent<UISprite>();
            return face;
        }
    }
    #endregion

    #region 变量
    byte paiVal;
    bool turnRound;
    bool is2D;
    bool isJin;
    bool isGang;
    bool eventsEnable;
    Vector3 localPos;
    UISprite face;
    #endregion
}
