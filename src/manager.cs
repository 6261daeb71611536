/*
 * Holds the match's shared state as a singleton: object pools, the bomb, wall and danger-cell
 * lists, and the roster of living heroes. On Awake it loads prefabs, creates four heroes, makes
 * one random hero the player and the rest AI, builds the UI and starts an airplane drop every 30
 * seconds. Update counts down the danger timers, and gameover settles the result when one hero
 * remains. The input classes after it all drive manager.instance.playermain, so they rely on
 * setplayer having chosen it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 整场战斗的逻辑，角色管理，代码控制之类的，
/// </summary>
public class manager : MonoBehaviour
{
    /// <summary>
    /// Assigned before set() runs, so the heroes created there can already reach it from their
    /// Awake.
    /// </summary>
    public static manager instance;
    public RewardAd Ads;
    //预设
    public GameObject BombPrefab;
    public GameObject fire;
    public GameObject electric;
    public GameObject IcePrefab;
    public GameObject IceEffectPrefab;
    public GameObject wall;
    GameObject airplane;

    public List<Vector3> wallpos = new List<Vector3>();
    public List<Vector3> BombCells = new List<Vector3>();//已经放了炸弹的位置
    public List<Bomb> BombList = new List<Bomb>();//炸弹集合
    /// <summary>
    /// Parallel to timer: entry i of each list belongs to the same group of blast cells, so every
    /// add or removal must touch both lists at the same index, as Hero.setbompos and
    /// Bomb.setbomblast do.
    /// </summary>
    public List<List<Vector3>> dangerpos = new List<List<Vector3>>();//危险的坐标
    public List<float> timer = new List<float>();//以上危险的计时器
    //人物
    public List<Hero> main = new List<Hero>();
    public List<Vector3> ItemCells = new List<Vector3>();
    //缓存池
    public Dictionary<string, List<GameObject>> PoolByName = new Dictionary<string, List<GameObject>>();

    //控制的角色
    public Hero playermain;

    GameObject ui;
    //注册到缓存池
    //给到一个对象，和出生的坐标
    //生成对象
    //将对象记录在记录表中
    public GameObject Spawn(GameObject go, Vector3 pos)
    {
        string na = go.name;
        GameObject newgo;
        // Reuses the first idle object of that name, moving it before SetActive so its OnEnable
        // already sees the new position.
        if (PoolByName.ContainsKey(na) && PoolByName[na].Count > 0)
        {
            newgo = PoolByName[na][0];
            PoolByName[na].RemoveAt(0);
            newgo.transform.position = pos;
            newgo.SetActive(true);
        }
        else
        {
            // The prefab is moved before Instantiate so the clone already sits at pos when its
            // OnEnable runs, which Bomb relies on to register its cell.
            go.transform.position = pos;
            newgo = Instantiate(go);
            newgo.name = na;
        }
        return newgo;
    }
    public void store(GameObject go)
    {
        string na = go.name;
        if (!PoolByName.ContainsKey(na))
        {
            PoolByName[na] = new List<GameObject>();
        }
        PoolByName[na].Add(go);
        go.SetActive(false);
    }
    public void store(GameObject go, float timer)
    {
        // The coroutine runs on manager, so the delay keeps going even if go itself is deactivated
        // first.
        StartCoroutine(store1(go, timer));
    }
    IEnumerator store1(GameObject go, float timer)
    {
        yield return new WaitForSeconds(timer);
        store(go);
    }

    private void Awake()
    {
        instance = this;
        BombPrefab = Resources.Load(@"lizi/bom") as GameObject;
        fire = Resources.Load(@"lizi/fire") as GameObject;
        electric = Resources.Load(@"lizi/electric") as GameObject;
        wall = Resources.Load(@"wall") as GameObject;
        airplane = Resources.Load("airplane") as GameObject;

        set();

        // A start time of 0 makes the first drop happen at once, then every 30 seconds.
        InvokeRepeating("setairdrop", 0, 30);
    }
    /// <summary>
    /// 设置角色和角色控制
    /// </summary>
    void set()
    {
        // Each setnpc adds a Hero whose Awake joins main at once, so main holds these four in this
        // order before setplayer; setplayer runs before setui so playermain is set when the UI is
        // built.
        setnpc("萌娃");
        setnpc("小茜");
        setnpc("小美");
        setnpc("叶叶");
        setplayer();
        setui();
    }
    /// <summary>
    /// 加载角色添加ai脚本
    /// </summary>
    /// <param name="na">角色名称</param>
    void setnpc(string na)
    {
        GameObject go = Resources.Load(@"hero/alive/" + na) as GameObject;
        GameObject hero = Instantiate(go);
        hero.name = na;
        hero.AddComponent<Hero>();
    }
    /// <summary>
    /// 在唯一随机角色上挂载玩家脚本，且给后添加Hero脚本的角色添加ai脚本
    /// </summary>
    void setplayer()
    {
        // Integer Random.Range excludes the maximum, so exactly one index in 0..Count-1 gets the
        // player component and every other hero gets AiController.
        int random = UnityEngine.Random.Range(0, main.Count);
        for (int i = 0; i < main.Count; i++)
        {
            if (random == i)
            {
                main[i].gameObject.AddComponent<player>();
            }
            else
            {
                main[i].gameObject.AddComponent<AiController>();
            }
        }
    }
    /// <summary>
    /// 当依然有角色存活的情况下才有可能生成飞机
    /// </summary>
    void setairdrop()
    {
        // Drops stop once the roster is empty; otherwise four airplanes appear five units above
        // the centre each time.
        if (main.Count < 1)
        {
            return;
        }
        for (int i = 0; i < 4; i++)
        {
            Spawn(airplane, Vector3.up * 5);
        }
    }
    /// <summary>
    /// 实例化在线需求的角色ui
    /// </summary>
    void setui()
    {
        GameObject go = Resources.Load(@"ui/ui") as GameObject;
        ui = Instantiate(go);
        // The UI prefab must contain these two named buttons; the first returns to the start scene
        // and the second asks for a rewarded ad.
        ui.transform.Find("结束").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(jieshu);
        ui.transform.Find("复活").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(bfgg);
    }
    void Start()
    {
        // Looked up in Start; Hero.dead reads it later when the player's hero dies.
        Ads = GameObject.Find("gg").GetComponent<RewardAd>();
    }
    void Update()
    {
        dgjishi();

    }
    /// <summary>
    /// 危险坐标的重置计时
    /// </summary>
    void dgjishi()
    {
        // Only counts down, so values may drop below zero; expired groups leave the lists in
        // Bomb.setbomblast, not here.
        for (int i = 0; i < timer.Count; i++)
        {
            timer[i] -= Time.deltaTime;
        }
    }

    /// <summary>
    /// 检查时候产生胜负结果
    /// </summary>
    public void gameover()
    {
        // Called from Hero.dead after the dying hero has left main, so a count of one means that
        // hero is the winner; with no heroes left nothing happens.
        if (main.Count == 1)
        {
            // rotate does nothing while ActionLock is positive, so the lock is cleared to turn the
            // winner toward the camera (facing 2, -z) and then raised again to freeze it.
            main[0].ActionLock = 0;
            main[0].rotate(2);
            main[0].ActionLock += 1;
            main[0].animator.Play("win");
            StartCoroutine(ShowPanel("结束"));
            // The sound and result panel follow the player's hero, whether or not it is the
            // winner.
            if (main[0] == playermain)
            {
                playermain.PlaySound("winner");
                StartCoroutine(ShowPanel("胜利"));
            }
            else
            {
                playermain.PlaySound("defeat");
                StartCoroutine(ShowPanel("失败"));
            }
            // Removing the winner empties the roster, which also stops the airplane drops.
            main.RemoveAt(0);


        }
    }
    public IEnumerator ShowPanel(string na)
    {
        // Waits two seconds before showing the named child of the UI, leaving time for the death
        // or win animation.
        yield return new WaitForSeconds(2);
        ui.transform.Find(na).gameObject.SetActive(true);
    }
    /// <summary>
    /// 回到开始界面
    /// </summary>
    void jieshu()
    {
        SceneManager.LoadScene("start");
    }
    /// <summary>
    /// 广告复活函数
    /// </summary>
    void bfgg()
    {
        Ads.ShowRewardPrompt();
    }
    /// <summary>
    /// 角色地方战斗中的灵魂，\
    /// 以此比例根据角色情况获得一定血量
    /// </summary>
    /// <param name="sm"></param>
    public void Revive(int sm)
    {
        // A non-positive life count is ignored and the panels stay up.
        if (sm <= 0)
        {
            return;
        }
        playermain.Revive(sm);
        ui.transform.Find("结束").gameObject.SetActive(false);
        ui.transform.Find("复活").gameObject.SetActive(false);
    }
}

/// <summary>
/// ui按键设置
/// </summary>
public class mybutton : MonoBehaviour, UnityEngine.EventSystems.IPointerClickHandler
{
    Hero main;
    int cx;
    UnityEngine.Events.UnityAction action;
    UnityEngine.UI.Image zhezhao;
    UnityEngine.UI.Text gs;
    /// <summary>
    /// The parent's name, 0 to 3, chooses the skill: 0 bombs, 1 far bombs, 2 electric wall, 3 ice.
    /// Button 2 gets no count text because its skill uses no far bombs.
    /// </summary>
    private void Awake()
    {
        main = manager.instance.playermain;
        if (transform.parent.name == "0")
        {
            cx = 0;
            action = main.setbom;
            gs = transform.Find("gs").GetComponent<UnityEngine.UI.Text>();
        }
        else if (transform.parent.name == "1")
        {
            cx = 1;
            action = main.setfire;
            gs = transform.Find("gs").GetComponent<UnityEngine.UI.Text>();
        }
        else if (transform.parent.name == "2")
        {
            cx = 2;
            action = main.setelectric;
        }
        else
        {
            cx = 3;
            action = main.setice;
            gs = transform.Find("gs").GetComponent<UnityEngine.UI.Text>();
        }
        zhezhao = transform.Find("skillzhezhao").GetComponent<UnityEngine.UI.Image>();
    }
    void Start()
    {

    }

    void Update()
    {
        setskillcd();

    }
    /// <summary>
    /// 设置技能按钮的使用ui
    /// </summary>
    void setskillcd()
    {
        // The bomb button has no cooldown; its mask simply shows while no bombs are left.
        if (cx == 0)
        {
            gs.text = main.bomcount.ToString();
            if (main.bomcount > 0)
            {
                if (zhezhao.gameObject.activeSelf)
                {
                    zhezhao.gameObject.SetActive(false);
                }
            }
            else
            {
                if (!zhezhao.gameObject.activeSelf)
                {
                    zhezhao.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            if (cx == 1 || cx == 3)
            {
                gs.text = main.farbomcount.ToString();
                // A far-bomb skill with none left shows a full mask and skips the cooldown
                // display.
                if (main.farbomcount <= 0)
                {
                    zhezhao.fillAmount = 1;
                    return;
                }
            }
            // Buttons 1 to 3 map to cooldown entries 0 to 2; with 7.5 seconds left the mask fill
            // is 0.75.
            if (main.SkillCooldowns[cx - 1] > 0)
            {
                zhezhao.fillAmount = (main.SkillCooldowns[cx - 1] / 10);
            }
            else
            {
                zhezhao.fillAmount = 0;
            }         
        }
    }
    public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
        action.Invoke();
    }
}
/// <summary>
/// 方向按键
/// </summary>
public class DirectionButton : MonoBehaviour, UnityEngine.EventSystems.IPointerEnterHandler, UnityEngine.EventSystems.IPointerExitHandler
{
    Hero main;
    int fx;
    bool zx;
    GameObject[] an = new GameObject[4];
    private void Awake()
    {
        main = manager.instance.playermain;
        // The object's name gives the facing, and its siblings must be named 0 to 3.
        fx = (int)float.Parse(name);
        for (int i = 0; i < 4; i++)
        {
            an[i] = transform.parent.Find(i.ToString()).gameObject;
        }
    }
    private void Update()
    {
        if (zx)
        {
            main.Step();
        }
    }
    /// <summary>
    /// Pointing at a button hides the other three, turns the hero and keeps it stepping each frame
    /// until the pointer leaves, which shows them again and stops the walk.
    /// </summary>
    public void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
    {
        for (int i = 0; i < 4; i++)
        {
            if (fx == i)
            {
                continue;
            }
            an[i].SetActive(false);
        }
        main.rotate(fx);
        zx = true;
    }
    public void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
    {
        for (int i = 0; i < 4; i++)
        {
            if (fx == i)
            {
                continue;
            }
            an[i].SetActive(true);
        }
        main.StopMoving();
        zx = false;
    }
}
/// <summary>
/// 自创ui遥感
/// </summary>
public class myjoystick : UnityEngine.UI.ScrollRect
{
    public Hero main;

    private void Awake()
    {
        main = manager.instance.playermain;
    }
    public override void OnDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnDrag(eventData);
        Vector2 pos = content.anchoredPosition;
        Vector2 bjpos = pos;
        // The dominant drag axis picks the facing and snaps the knob 50 units out: +x right (1),
        // -x left (3), +y forward (0), -y back (2). Equal magnitudes, such as a knob still at 0,0,
        // keep the position and turn nothing.
        if (Math.Abs(bjpos.x) > Math.Abs(bjpos.y))
        {
            if (bjpos.x > 0)
            {
                pos = new Vector2(50, 0);
                main.rotate(1);
            }
            else
            {
                pos = new Vector2(-50, 0);
                main.rotate(3);
            }
        }
        else if (Math.Abs(bjpos.y) > Math.Abs(bjpos.x))
        {
            if (bjpos.y > 0)
            {
                pos = new Vector2(0, 50);
                main.rotate(0);
            }
            else
            {
                pos = new Vector2(0, -50);
                main.rotate(2);
            }
        }

        SetContentAnchoredPosition(pos);
    }
    //当鼠标放开时，停止移动
    public override void OnEndDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
        main.StopMoving();
        SetContentAnchoredPosition(Vector2.zero);
    }
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Walks every frame the knob is off centre; OnEndDrag recentres it to stop.
        if (content.anchoredPosition != Vector2.zero)
        {
            main.Step();
        }

    }
}
/// <summary>
/// 玩家角色：镜头跟随
/// </summary>
public class player : MonoBehaviour
{
    public Hero main;
    private void Awake()
    {
        main = transform.GetComponent<Hero>();
        // Set as soon as manager adds this component; the AudioListener makes this hero's position
        // the listening point.
        manager.instance.playermain = main;

        gameObject.AddComponent<AudioListener>();
    }
    void Start()
    {

    }
    // Update is called once per frame
    void Update()
    {
        control();
    }
    void control()
    {

    }
    /// <summary>
    /// 镜头移动
    /// </summary>
    void LateUpdate()
    {
        // The camera is pitched 45° down and placed 10 units back along that tilt plus 2 up:
        // rot*(0,0,-10) is about (0, 7.07, -7.07), so it sits about 9.07 above and 7.07 behind the
        // hero on z.
        Quaternion rot = Quaternion.Euler(45, 0, 0);
        Camera.main.transform.rotation = rot;
        Camera.main.transform.position = rot * new Vector3(0, 0, -10) + transform.position + Vector3.up * 2;
    }
}
