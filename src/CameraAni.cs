/*
 * Drives the table camera between a staging pose, a resting pose and close-ups on single tiles,
 * using NGUI position and rotation tweens. Start records the resting pose and, until Begin is
 * called, parks the camera at the staging pose. isAniState marks when tweens own the transform.
 * While it is set, Update leaves the accelerometer-driven InputAccVal alone. Only LaiziEnd clears
 * it, through a one-second coroutine. Shake gives a short bounce back to the resting pose when a
 * player wins.
 */
using UnityEngine;
using System.Collections;

public class CameraAni : MonoBehaviour
{
    #region method

    /// <summary>
    /// 获取Camera的Transform
    /// 初始化Camera的位置为摆牌阶段位置(0,9.5,-15),旋转(30,0，0)
    /// </summary>
	void Start()
    {
        objSelf = gameObject;
        tranSelf = transform;
        beginPos = tranSelf.position;
        beginQuat = tranSelf.rotation;
        // At a normalScreenHeight of 600 the resting position is replaced by a fixed one, while
        // the rotation read from the scene is kept.
        if (UIFrmBase.normalScreenHeight == 600)
        {
            beginPos = new Vector3(0f, 13f, -11.4f);
        }
        // isAniState is set here so the accelerometer stays off until Begin runs LaiziEnd and its
        // coroutine clears the flag.
        if (!haveInit)      //当游戏还没有开始时，初始化Camera的位置为摆牌阶段位置
        {
            tranSelf.localPosition = new Vector3(0f, 9.5f, -15f);
            tranSelf.localRotation = Quaternion.Euler(30f, 0f, 0f);
            isAniState = true;
        }
    }

    /// <summary>
    /// Opens the acc camera.
    /// 打开或关闭加速度控制
    /// </summary>
    /// <param name="val">true：打开加速度控制；false：关闭</param>
    public void Open_Acc_Camera(bool val)
    {
        // When turning on, the component is enabled before EndPos runs; when turning off, EndPos
        // runs while it is still enabled.
        if (val)
        {
            accLookat.enabled = val;
            accLookat.EndPos();
        }
        else
        {
            accLookat.EndPos();
            accLookat.enabled = val;
        }
    }

    /// <summary>
    /// Begin this instance.
    /// 点击Begin按钮，将Camera移动到正常位置
    /// </summary>
    public void Begin()
    {
        // Only the first call moves the camera; later calls do nothing.
        if (!haveInit)
        {
            haveInit = true;
            LaiziEnd(1.0f);
        }
    }

    /// <summary>
    /// 动画结束后且开启加速度控制时，更新Camera的位置
    /// </summary>
    void Update()
    {
        // While a tween is running, the accelerometer does not write the camera position.
        if (!isAniState && accLookat.enabled)
        {
            accLookat.UpdatePos();
        }
    }

    /// <summary>
    /// 镜头向牌移动与旋转
    /// </summary>
    /// <param name="pai">目标牌</param>
    /// <param name="time">移动或旋转的时间</param>
    public void LaiziBegin(Transform pai, float time)
    {
        isAniState = true;
        // The camera stops 7 units from the tile, on the line toward the resting position. With
        // the tile at the origin and beginPos at (0,0,-10), the target is (0,0,-7).
        Vector3 targetPos = pai.position + (beginPos - pai.position).normalized * 7f;
        // The view direction is taken from the resting position, not from where the camera is now.
        Quaternion quat = Quaternion.LookRotation(pai.position - beginPos, Vector3.up);
        TweenPosition twPos = TweenPosition.Begin(objSelf, time, targetPos);
        twPos.method = UITweener.Method.EaseInOut;
        TweenRotation twRot = TweenRotation.Begin(objSelf, time, quat);
        twRot.method = UITweener.Method.EaseInOut;

        SoundHelper.Self.PlaySound("camera");
    }

    /// <summary>
    /// 使用Tween将Camera移动到正常位置
    /// </summary>
    /// <param name="time">移动或旋转的时间</param>
    public void LaiziEnd(float time)
    {
        // Returns to the pose captured in Start.
        TweenPosition twPos = TweenPosition.Begin(objSelf, time, beginPos);
        twPos.method = UITweener.Method.EaseInOut;
        TweenRotation twRot = TweenRotation.Begin(objSelf, time, beginQuat);
        twRot.method = UITweener.Method.EaseInOut;

        SoundHelper.Self.PlaySound("camera");
        // isAniState clears one second after the call, whatever time was passed.
        StartCoroutine(laterAnistate());
    }

    public void LaiziEnd2(float time)
    {
        // Unlike LaiziEnd, this leaves isAniState as it is.
        TweenPosition twPos = TweenPosition.Begin(objSelf, time, new Vector3(0f, 9f, -11f));
        twPos.method = UITweener.Method.EaseInOut;
        TweenRotation twRot = TweenRotation.Begin(objSelf, time, Quaternion.Euler(40f, 0f, 0f));
        twRot.method = UITweener.Method.EaseInOut;

        SoundHelper.Self.PlaySound("camera");
    }

    /// <summary>
    /// Laters the anistate.
    /// </summary>
    /// <returns>The anistate.</returns>
    IEnumerator laterAnistate()
    {
        yield return new WaitForSeconds(1f);
        isAniState = false;
    }

    /// <summary>
    /// 根据玩家操作，摄像机振动幅度
    /// </summary>
    /// <param name="oper">玩家操作</param>
    public void Shake(PaiOper oper)
    {
        // Only OPER_HU sets a positive amplitude; every other operation keeps -1 and gives no
        // shake.
        float f = -1f;
        switch (oper)
        {
            case PaiOper.OPER_CHI_L:
            case PaiOper.OPER_CHI_M:
            case PaiOper.OPER_CHI_R:
                break;
            case PaiOper.OPER_PENG:
                break;
            case PaiOper.OPER_MGANG:
            case PaiOper.OPER_BGANG:
            case PaiOper.OPER_AGANG:
            case PaiOper.OPER_PIZI:
            case PaiOper.OPER_LAIZIG:
                break;
            case PaiOper.OPER_HU:
                f = 0.8f;
                break;
        }
        if (f > 0f)
        {
            // The camera jumps 0.8 units along the normalized (0, 11.2, -9.9) direction from
            // beginPos, then bounces back to beginPos over 0.2 s.
            Vector3 targetPos = new Vector3(0f, 11.2f, -9.9f);
            targetPos.Normalize();
            targetPos = beginPos + targetPos * f;
            objSelf.transform.localPosition = targetPos;
            TweenPosition twPos = TweenPosition.Begin(objSelf, 0.2f, beginPos);
            twPos.method = UITweener.Method.BounceIn;
        }
    }
    #endregion

    #region values

    /// <summary>
    /// 当前游戏对象（Camera）
    /// </summary>
    GameObject objSelf;
    /// <summary>
    /// 开始时Camera的位置
    /// </summary>
    Vector3 beginPos;
    /// <summary>
    /// 最后Camera的位置
    /// </summary>
    Vector3 endPos;
    /// <summary>
    /// 开始时刻Camera的朝向（开始式刻的旋转）
    /// </summary>
    Quaternion beginQuat;
    /// <summary>
    /// 最后时刻Camera的朝向
    /// </summary>
    Quaternion endQuat;
    /// <summary>
    /// 点击Begin后设置为true
    /// </summary>
    bool haveInit;
    /// <summary>
    /// Camera的Transform
    /// </summary>
    Transform tranSelf;
    /// <summary>
    /// 加速度控制Camera的在不同加速度环境下的位置和角度
    /// </summary>
    [SerializeField]
    InputAccVal accLookat;
    /// <summary>
    /// 标记Camera是否处于动画状态
    /// </summary>
    bool isAniState = true;
    #endregion
}
