/*
 * A persistent UI root. In Awake it registers itself as Self, survives scene loads and adds
 * SoundHelper and ResHelper. Start connects MessageLogic, and each Update pumps it. Frames are
 * child objects named after their class; GetFrm finds them or creates them on demand. Tips are
 * shown and then hidden by a coroutine after the given number of seconds. LeaveGame loads the Hall
 * scene.
 */
using UnityEngine;
using System.Collections;

public class UIManage : MonoBehaviour
{
    private static UIManage self = null;
    /// <summary>
    /// Self stays null until Awake has run.
    /// </summary>
    public static UIManage Self
    {
        get { return self; }
    }

    void Awake()
    {
        self = this;
        DontDestroyOnLoad(gameObject);
        gameObject.AddComponent<SoundHelper>();
        gameObject.AddComponent<ResHelper>();
    }

    void Start()
    {
        MessageLogic.Connect();
    }

    void Update()
    {
        MessageLogic.Pump();
    }

    /// <summary>
    /// The frame of that type under this object (a child named after the type, made hidden when missing).
    /// </summary>
    public T GetFrm<T>() where T : UIFrmBase
    {
        Transform trans = transform.FindChild(typeof(T).Name);
        if (trans == null)
        {
            GameObject obj = new GameObject(typeof(T).Name);
            obj.transform.parent = transform;
            obj.SetActive(false);
            return obj.AddComponent<T>();
        }
        return trans.GetComponent<T>();
    }

    public void ShowAllSuccesTips(string val, int seconds)
    {
        GetFrm<UIFrmTips>().Show(val);
        StartCoroutine(laterHideTips(seconds));
    }

    IEnumerator laterHideTips(int seconds)
    {
        yield return new WaitForSeconds(seconds);
        GetFrm<UIFrmTips>().Hide();
    }

    /// <summary>
    /// 离开游戏，回到大厅
    /// </summary>
    public void LeaveGame()
    {
        Application.LoadLevel("Hall");
    }
}
