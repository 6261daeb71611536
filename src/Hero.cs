/*
 * Runs one character on a grid of unit cells whose centres sit at half-integer coordinates inside
 * ±10, sharing its state with the others through manager.instance. It joins the hero roster on
 * Awake and walks only into cells that are absent from the bomb and wall lists. Each bomb it
 * places adds its blast cells to the danger groups and timers that Bomb later consumes. Skills are
 * gated by Health, by SkillCooldowns entries that Update counts down, and by bomb counters that
 * exploding bombs give back; a hit costs the plane or a life, the last life leads to dead(), and
 * Revive brings the hero back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// 主控角色脚本
/// </summary>
public class Hero : MonoBehaviour
{
    public Vector3 pos;//角色目前的坐标
    int blend;//移动动画状态
    public int Facing;//角色面向的方向

    public Animator animator;
    AudioSource audiosource;
    //技能
    public int bomcount;  
    public int farbomcount;    
    public int bomlong;
    /// <summary>
    /// Index 0 gates setfire, 1 setelectric and 2 setice; each use sets its entry to 10 seconds,
    /// jishi counts it down, and the skill fires again once the entry is at or below zero.
    /// </summary>
    public float[] SkillCooldowns=new float[3];

    /// <summary>
    /// A counter rather than a flag: rotate and Step do nothing while it is above zero, setsoul
    /// raises and lowers it around the death sequence, and manager.gameover sets it for the winner.
    /// </summary>
    public int ActionLock;//控制角色主体无法移动

    public bool IsInvincible;//角色受伤无敌
    UnityEngine.UI.Slider blood;//角色血条
    Transform bloodweizhi;
    GameObject ice1;//玩伴受伤粒子效果
    GameObject wdgq;
    GameObject corp;
    /// <summary>
    /// Denominator of the health bar, so Health 3 shows as 3/4 = 0.75; Revive changes Health but
    /// never this value.
    /// </summary>
    int sm=4;//生命总数
    public int Health=4;//当前生命
    public GameObject plane;//飞机对象
    public float juspeed = 4;//行走速度
    public float speed = 4;

    void Awake()
    {
        // Awake runs as soon as manager adds this component, so the hero is already on the roster
        // when manager.setplayer walks it.
        manager.instance.main.Add(this);

        animator = transform.GetComponent<Animator>();
        audiosource = transform.GetComponent<AudioSource>();

        plane = transform.Find("plane").gameObject;
        wdgq = lizixg("wdqg", Vector3.up);

    }
    /// <summary>
    /// 设置特效
    /// </summary>
    /// <param name="na">特效预设名称</param>
    /// <param name="pos">特效创建位置偏移</param>
    /// <returns>特效对象</returns>
    GameObject lizixg(string na,Vector3 pos)
    {
        GameObject go = Resources.Load(@"lizi/"+na) as GameObject;

        GameObject lizi = Instantiate(go);
        lizi.transform.SetParent(transform);
        lizi.transform.localPosition = pos;
        lizi.SetActive(false);
        return lizi;
    }

    void Start()
    {
        // pos, the per-name counts and the bar must exist before the first LateUpdate, which reads
        // blood.
        setsx();
        bloodxiangguang();
    }

    /// <summary>
    /// 根据角色名称设置，必须名称不同
    /// </summary>
    void setsx()
    {
        pos = setpos(transform.position);
        // A name that matches none of the four branches leaves all three counts at zero, so that
        // hero cannot place bombs and any blast it made would cover only its own cell.
        if (name == "萌娃")
        {
            farbomcount = 3;            
            bomcount = 4;
            bomlong = 3;
        }
        else if (name == "小茜")
        {
            farbomcount = 3;            
            bomcount = 3;
            bomlong = 4;
        }
        else if (name == "小美")
        {
            farbomcount = 2;            
            bomcount = 4;
            bomlong = 4;
        }
        else if (name == "叶叶")
        {
            farbomcount = 2;            
            bomcount = 5;
            bomlong = 3;
        }
    }
    /// <summary>
    /// 根据自己，设置血条
    /// </summary>
    void bloodxiangguang()
    {
        // Needs a child named bloodweizhi on the hero and a child named sm holding the Slider
        // inside the ui/blood prefab.
        bloodweizhi = transform.Find("bloodweizhi");
        GameObject go = Resources.Load(@"ui/blood") as GameObject;
        GameObject xiangguang = Instantiate(go);
        xiangguang.name = go.name;
        xiangguang.transform.SetParent(bloodweizhi);
        xiangguang.transform.localPosition = Vector3.zero;
        blood = xiangguang.transform.Find("sm").GetComponent<UnityEngine.UI.Slider>();
    }
    /// <summary>
    /// 设置血条模仿3D
    /// </summary>
    void bloodguanliang()
    {
        if (Health <= 0)
        {
            return;
        }
        blood.transform.rotation = Camera.main.transform.rotation;
        // Scale grows with camera distance so the bar keeps about the same size on screen: at 15
        // units it is 0.02, at 7.5 units 0.01.
        float a = 0.02f*Vector3.Distance(transform.position, Camera.main.transform.position) / 15;
        blood.transform.localScale = new Vector3(a, a, a);
        blood.value = (float)Health / sm;
    }

    // Update is called once per frame
    void Update()
    {
        setblend();//设置运动状态
        jishi();//计时技能技能
    }
    /// <summary>
    /// 设置运动ui
    /// </summary>
    void setblend()
    {
        animator.SetFloat("Blend", blend, 0.01f, Time.deltaTime);
    }
    /// <summary>
    /// 获取所有技能计时
    /// </summary>
    void jishi()
    {
        for (int i = 0; i < SkillCooldowns.Length; i++)
        {
            jishi(ref SkillCooldowns[i]);
        }
    }
    /// <summary>
    /// 技能计时实现
    /// </summary>
    /// <param name="timer">某个技能cd</param>
    public void jishi(ref float timer)
    {
        // Counts down only while positive, so a value may end slightly below zero; every caller
        // treats anything at or below zero as ready.
        if (timer > 0)
        {
            timer -= Time.deltaTime;
        }
    }
    /// <summary>
    /// 设置角色朝向
    /// </summary>
    /// <param name="a">飞机朝向0前1右2后3左</param>
    public void rotate(int a)
    {
        if (ActionLock > 0)
        {
            return;
        }
        Facing = a;
        // Facing 0..3 maps to yaw 0, 90, 180, 270, the same order setfx uses: +z, +x, -z, -x.
        transform.rotation = Quaternion.Euler(0, 90 * a, 0);
    }
    /// <summary>
    /// 设置角色移动
    /// </summary>
    public void Step()
    {
        if (ActionLock > 0)
        {
            return;
        }
        // The walking blend is not set while riding the plane.
        if (blend == 0 && !plane.activeSelf)
        {
            blend = 1;
        }
        pos = setpos(transform.position);
        Vector3 movepos = transform.position + transform.forward * Time.deltaTime * speed;
        Vector3 bjpos = setpos(movepos);
        // The move is allowed if it stays inside the current cell, so a hero standing on the bomb
        // it just placed can still walk off it, or if the next cell holds no bomb and no wall; the
        // raw position must also stay within ±9.6 on both axes.
        if (bjpos == pos || (!manager.instance.BombCells.Contains(bjpos) && !manager.instance.wallpos.Contains(bjpos)))
        {
            if (movepos.x <= 9.6 && movepos.x >= -9.6)
            {
                if (movepos.z <= 9.6 && movepos.z >= -9.6)
                {
                    transform.position = movepos;
                    pos = bjpos;
                }
            }                
        }
    }

    /// <summary>
    /// 设置角色站立
    /// </summary>
    public void StopMoving()
    {
        if (blend == 1)
        {
            blend = 0;
        }

    }
    /// <summary>
    /// Snaps a position to its cell centre by truncating toward zero and then moving half a cell
    /// away from zero: x 2.7 gives 2.5, x -2.7 gives -2.5, and x 0 gives -0.5 because only positive
    /// values take the + branch. Height is set to 0 so cells compare equal in the shared lists.
    /// </summary>
    public Vector3 setpos(Vector3 pos)
    {
        float px = (int)pos.x;
        float pz = (int)pos.z;
        if (pos.x > 0)
        {
            px += 0.5f;
        }
        else
        {
            px -= 0.5f;
        }        
        if (pos.z > 0)
        {
            pz += 0.5f;
        }
        else
        {
            pz -= 0.5f;
        }

        return new Vector3(px, 0, pz);
    }
    /// <summary>
    /// 根据朝向数值返回3d轴
    /// </summary>
    /// <param name="fx"></param>
    /// <returns></returns>
    public Vector3 setfx(int fx)
    {
        // After ccfx any value other than 0, 1 or 2 is 3 and maps to left.
        fx = ccfx(fx);
        Vector3 forward;
        if (fx == 0)
        {
            forward = Vector3.forward;
        }
        else if (fx == 1)
        {
            forward = Vector3.right;
        }
        else if (fx == 2)
        {
            forward = Vector3.back;
        }
        else
        {
            forward = Vector3.left;
        }

        return forward;
    }
    /// <summary>
    /// 确保朝向坐标在0-3
    /// </summary>
    /// <param name="fx">随便的朝向值</param>
    /// <returns></returns>
    int ccfx(int fx)
    {
        // Wraps by steps of four: -1 becomes 3 and 5 becomes 1.
        if (fx < 0)
        {
            fx = ccfx(fx + 4);
        }
        else if (fx > 3)
        {
            fx = ccfx(fx - 4);
        }
        return fx;
    }


    /// <summary>
    /// 设置放置炸弹
    /// </summary>
    public void setbom()
    {
        if (Health <= 0)
        {
            return;
        }
        // Each placed bomb takes one from bomcount and Bomb gives it back when that bomb explodes;
        // a cell already holding a bomb is refused.
        if (bomcount > 0)
        {
            if (!manager.instance.BombCells.Contains(pos))
            {
                PlaySound("bom");
                bomcount--;
                SpawnBomb(pos, false);
            }

        }

    }
    /// <summary>
    /// 实例化一个炸弹对象到场景
    /// </summary>
    /// <param name="pos">角色坐标</param>
    /// <param name="far">是否是飞机投放的炸弹</param>
    public void SpawnBomb(Vector3 pos,bool far)
    {
        // Raised half a cell, which Bomb's OnEnable subtracts again to recover the cell. The
        // fields below are filled after Spawn, which works because Bomb reads them only after its
        // three-second wait.
        GameObject go = manager.instance.Spawn(manager.instance.BombPrefab, pos + Vector3.up * 0.5f);
        Bomb bom = go.GetComponent<Bomb>();
        bom.main = this;
        bom.IsFar = far;
        bom.BlastLengths = setbompos(ref manager.instance.dangerpos, ref manager.instance.timer, pos);
    }

    /// <summary>
    /// 设置炸弹爆炸范围
    /// </summary>
    /// <param name="dangerpos">危险的坐标</param>
    /// <param name="timer">危险坐标的重置时间</param>
    /// <param name="pos">爆炸坐标</param>
    /// <returns></returns>
    public int[] setbompos(ref List<List<Vector3>> dangerpos, ref List<float> timer, Vector3 pos)
    {
        // Each direction starts at bomlong and fxbompos shortens the entry where the board edge
        // cuts the blast. The order 0 forward, 1 right, 2 back, 3 left matches the flame rotations
        // in Bomb.bomblast, which uses these lengths for how long each flame stays.
        int[] bl = new int[] { bomlong, bomlong, bomlong, bomlong };
        List<Vector3> Bp = new List<Vector3>();

        Bp.Add(pos);
        Bp.AddRange(fxbompos(0, Vector3.forward, ref bl, pos));
        Bp.AddRange(fxbompos(1, Vector3.right, ref bl, pos));
        Bp.AddRange(fxbompos(2, Vector3.back, ref bl, pos));
        Bp.AddRange(fxbompos(3, Vector3.left, ref bl, pos));

        bool t = false;

        int x = 0;
        // The first group that already contains this bomb's cell absorbs the new blast cells, so
        // this bomb goes off together with it. Every later group sharing a bomb cell with the new
        // blast is then folded into that group and removed along with its timer, keeping dangerpos
        // and timer index-aligned.
        for (int i = 0; i < dangerpos.Count; i++)
        {
            if (dangerpos[i].Contains(pos) || t)
            {
                if (!t)
                {
                    t = true;
                    x = i;
                   dangerpos[i].AddRange(Bp);
                }
                else
                {

                    for (int k = 0; k < manager.instance.BombCells.Count; k++)
                    {

                        if (Bp.Contains(manager.instance.BombCells[k]) && dangerpos[i].Contains(manager.instance.BombCells[k]))
                        {


                            dangerpos[x].AddRange(dangerpos[i]);
                            dangerpos.RemoveAt(i);
                            timer.RemoveAt(i);
                            i--;
                            break;
                        }
                    }
                }

            }
        }
        // A bomb outside every group starts its own group with a three-second timer, matching the
        // Bomb fuse.
        if (!t)
        {
            dangerpos.Add(Bp);
            timer.Add(3);
        }

        return bl;
    }
    /// <summary>
    /// 炸弹爆炸范围计算
    /// </summary>
    /// <param name="a">朝向</param>
    /// <param name="fx">朝向强化</param>
    /// <param name="bl">炸弹爆炸范围</param>
    /// <param name="pos">爆炸坐标</param>
    /// <returns></returns>
    List<Vector3> fxbompos(int a, Vector3 fx, ref int[] bl, Vector3 pos)
    {
        List<Vector3> Bp = new List<Vector3>();
        // Walks up to bomlong cells out; the first cell with |x| or |z| above 10 stops the walk
        // and records how many cells fitted. Example: bomlong 3 going right from x 9.5 hits 10.5
        // at once, so that length becomes 0. Walls do not stop the blast here.
        for (int i = 1; i < bomlong + 1; i++)
        {
            Vector3 Pos = pos+ fx*i;
                       
            if (Math.Abs(Pos.x) > 10 || Math.Abs(Pos.z) > 10)
            {             
                bl[a] = i - 1;
                break;
            }
            Bp.Add(Pos);
        }
        return Bp;
    }


    /// <summary>
    /// 设置朝向飞弹
    /// </summary>
    public void setfire()
    {
        if (Health <= 0)
        {
            return;
        }
        // Needs the first cooldown ready and at least one far bomb; the ten-second cooldown starts
        // even if the coroutine ends up placing fewer bombs.
        if (SkillCooldowns[0]<=0&&farbomcount > 0)
        {
            SkillCooldowns[0] = 10;
            StartCoroutine(fenpi());
        }
    }
    IEnumerator fenpi()
    {        
        // The effect faces the hero for 0.25 s. Facing and cell are copied first so that turning
        // or moving during the wait does not shift the targets.
        GameObject go = manager.instance.Spawn(manager.instance.fire, pos + Vector3.up * 0.5f);
        go.transform.rotation = this.transform.rotation;
        int bjfx = Facing;
        Vector3 fupos = pos;
        yield return new WaitForSeconds(0.25f);
        
        manager.instance.store(go);
        // Targets start five cells ahead and advance one cell per 0.05 s for five cells; from z
        // 0.5 facing 0 they are z 5.5 to 9.5. Occupied cells are skipped without using a bomb, and
        // the run stops when far bombs run out.
        fupos += setfx(bjfx) * 5;
        for (int i = 0; i < 5; i++)
        {
            if (farbomcount <= 0)
            {
                break;
            }
            if (!manager.instance.BombCells.Contains(fupos))
            {
                farbomcount--;
                SpawnBomb(fupos, true);
            }
            yield return new WaitForSeconds(0.05f);
            fupos += setfx(bjfx);
        }
        
    }
    /// <summary>
    /// 设置朝向闪电
    /// </summary>
    public void setelectric()
    {
        if(Health <= 0)
        {
            return;
        }
        // Unlike the other two skills this one needs no far bombs, only its own cooldown.
        if (SkillCooldowns[1] <= 0)
        {
            PlaySound("skill");
            SkillCooldowns[1] = 10;
            GameObject go = manager.instance.Spawn(manager.instance.electric,pos+Vector3.up*0.5f);
            go.transform.rotation = transform.rotation;
            manager.instance.store(go, 0.25f);
            
            StartCoroutine(setwall());
        }      
    }
    IEnumerator setwall()
    {

        // Computed before the wait, because StartCoroutine runs up to the first yield at once, so
        // the centre is five cells ahead of where the hero stood when casting.
        Vector3 Psrt = pos + setfx(Facing) * 5;
        yield return new WaitForSeconds(0.25f);
        Vector3 bjpos = Psrt;
        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                // Rows 0 and 4 keep all five cells and rows 1 to 3 keep only columns 0 and 4,
                // giving the 16-cell border of a 5×5 square. Rows run along world z and columns
                // along world x whatever the facing.
                switch (i)
                {
                    case 0:                       
                        break;
                    case 4:                      
                        break;
                    default:
                        if (j == 0 || j == 4)
                        {                       
                        }
                        else
                        {
                            continue;
                        }
                        break;
                }
                bjpos = Psrt + Vector3.forward * (i - 2) + Vector3.right * (j - 2);               
                if (manager.instance.BombCells.Contains(bjpos)||manager.instance.wallpos.Contains(bjpos))
                {
                    continue;
                } 
                GameObject go = manager.instance.Spawn(manager.instance.wall, bjpos);

                manager.instance.wallpos.Add(bjpos);

                // The wall blocks Step through wallpos and goes back to the pool after one second,
                // when removeob1 also frees its cell.
                removeob(bjpos);
                manager.instance.store(go, 1);
            }
        }
    }
    /// <summary>
    /// 玩家通过坐标集合，移除1秒之前的坐标（为了移动的时候，ai可以绕开）
    /// </summary>
    /// <param name="pos"></param>
    void removeob(Vector3 pos)
    {
        StartCoroutine(removeob1(pos));
    }
    IEnumerator removeob1(Vector3 pos)
    {
        yield return new WaitForSeconds(1);
        manager.instance.wallpos.Remove(pos);
    }
    /// <summary>
    /// 设置冰系玩法
    /// </summary>
    public void setice()
    {
        if (Health <= 0)
        {
            return;
        }
       
        if (SkillCooldowns[2] <= 0&&farbomcount>0)
        {
            SkillCooldowns[2] = 10;
            StartCoroutine(fenpi1());
        }
    }
    IEnumerator fenpi1()
    {
        
        GameObject go = manager.instance.Spawn(manager.instance.fire, pos + Vector3.up * 0.5f);
        go.transform.rotation = this.transform.rotation;
        int bjfx = Facing;
        // The centre is five cells ahead; each round places bombs at distance i to its left and
        // right, 0.05 s apart.
        Vector3 bjpos = pos + setfx(bjfx) * 5;
        yield return new WaitForSeconds(0.25f);
        
        manager.instance.store(go);
        for (int i = 0; i < 3; i++)
        {
            if (farbomcount <= 0)
            {
                break;
            }
            // Facing minus one and plus one give the two sides; facing 0 gives 3 (-x) and 1 (+x).
            // At i = 0 both sides are the centre, which Bomb has already put in BombCells, so the
            // second check skips it: at most five bombs in a row across the facing.
            Vector3 fupos = bjpos + setfx(bjfx - 1) * i;
            if (!manager.instance.BombCells.Contains(fupos))
            {
                farbomcount -= 1;
                SpawnBomb(fupos, true);
            }
            
            fupos = bjpos + setfx(bjfx + 1) * i;
            if (!manager.instance.BombCells.Contains(fupos) && farbomcount > 0)
            {
                farbomcount -= 1;
                SpawnBomb(fupos, true);
            }
            yield return new WaitForSeconds(0.05f);
        }
       
    }

    private void LateUpdate()
    {
        bloodguanliang();
    }
    /// <summary>
    /// 设置角色速度
    /// </summary>
    public void setspeed()
    {
        // Riding the plane fixes speed at 8; otherwise the walking speed juspeed is used.
        if (plane.activeSelf)
        {
            speed = 8;
        }
        else
        {
            speed = juspeed;
        }
    }
    /// <summary>
    /// 收到伤害判断
    /// </summary>
    public void damager()
    {
        StartCoroutine(damager1());
    }

    IEnumerator damager1()
    {
        PlaySound("hit");
        if (plane.activeSelf)
        {
            // While riding the plane, a hit only removes the plane and lowers the hero back down,
            // costing no health and giving no invincibility.
            plane.SetActive(false);
            transform.position -= Vector3.up * 0.2f;
            setspeed();
        }
        else
        {
            // dead() is called the moment Health reaches exactly 0, and the invincibility below
            // still runs afterwards.
            Health--;
            if (Health == 0)
            {
                dead();
            }
            IsInvincible = true;//玩家为1秒的无敌粒子时间

            wdgq.SetActive(true);
            yield return new WaitForSeconds(1);
            wdgq.SetActive(false);
            IsInvincible = false;
        }
    }
    /// <summary>
    /// 玩家死亡，控制玩家离开战斗场
    /// </summary>
    void dead()
    {
        // Leaving the roster first lets manager.gameover count the heroes still alive and settle
        // on the last one.
        manager.instance.main.Remove(this);
        manager.instance.gameover();
        blood.gameObject.SetActive(false);
        PlaySound("dead");
        animator.Play("dead");
        if (manager.instance.playermain == this)
        {
            
            // The revive panel is offered only when the Ads entry for the first placement id is
            // true; the end panel is shown either way, both after manager's two-second delay.
            if (manager.instance.Ads.placements[manager.instance.Ads.placementIdList[0]])
            {
                StartCoroutine(manager.instance.ShowPanel("复活"));
            }
            StartCoroutine(manager.instance.ShowPanel("结束"));
            StartCoroutine(setsoul());
        }
        else
        {
            // Integer Random.Range excludes the upper bound, so a dead computer-controlled hero is
            // pooled after 5 to 599 seconds.
            int random = UnityEngine.Random.Range(5, 600);
            manager.instance.store(gameObject, random);
        }
    }
    /// <summary>
    /// 等待死亡关键帧执行结束，然后发射灵魂粒子！
    /// </summary>
    /// <returns></returns>
    IEnumerator setsoul()
    {
        // Blocks turning and walking for three seconds: two for the death animation, then one
        // after the corpse appears. Afterwards the translucent hero can move again, but every
        // skill still returns while Health is at or below zero.
        ActionLock++;
        yield return new WaitForSeconds(2);
        // Needs a prefab at hero/dead/ under this hero's name; its instance stays in corp until
        // Revive pools it.
        GameObject go = Resources.Load(@"hero/dead/" + name) as GameObject;

        corp = manager.instance.Spawn(go, this.transform.position);
        corp.transform.rotation = this.transform.rotation;
        setyinshen(0.25f);
        StopMoving();
        animator.Play("alive");
        yield return new WaitForSeconds(1);
        ActionLock--;
    }
    /// <summary>
    /// 设置角色透明度
    /// </summary>
    /// <param name="al"></param>
    void setyinshen(float al)
    {
        // Sets every material under the child body to white with the given alpha, replacing any
        // earlier colour; 0.25 marks the ghost and 1 restores it.
        foreach (Transform item in transform.Find("body").GetComponentsInChildren<Transform>())
        {

            Renderer renderers = item.GetComponent<Renderer>();
            if (renderers && renderers.materials.Length > 0)
            {
                foreach (var mat in renderers.materials)
                {
                    mat.color = new Color(1, 1, 1, al);
                }
            }
        }
    }
    /// <summary>
    /// 角色在战场中的灵魂，决定下次角色生命数量
    /// </summary>
    /// <param name="sm"></param>
    public void Revive(int sm)
    {
        // Rejoining the roster makes bombs and gameover see the hero again. The parameter, not the
        // field sm, sets Health, so the bar shows Health over the field's value.
        manager.instance.store(corp);
        manager.instance.main.Add(this);
        blood.gameObject.SetActive(true);
        Health = sm;
        setyinshen(1);
    }
    /// <summary>
    /// 设置音效
    /// </summary>
    /// <param name="na"></param>
    public void PlaySound(string na)
    {
        // Loads the clip by name and plays it on the hero's single source, so a new sound cuts off
        // the one already playing.
        audiosource.clip = Resources.Load(@"yinxiao/" + na) as AudioClip;
        audiosource.Play();
    }
}
/// <summary>
/// ai 躲避搜索中一个格子的记录：步数、可走方向、爆炸倒计时
/// </summary>
public class plpos
{
    public int steps;
    public List<int>[] allfx;
    public float timer;
}
