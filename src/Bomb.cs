using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 炸弹
/// </summary>
public class Bomb : MonoBehaviour
{
    public bool IsFar;
    public int[] BlastLengths;

    public Hero main;

    Vector3 pos;
    //在屏幕铺面并加入管理器
    void OnEnable()
    {
        // Every enable, including reuse from the pool, registers the bomb again and starts a new
        // three-second fuse.
        StartCoroutine(des());
    }
    IEnumerator des()
    {
        // Bombs spawn half a unit above their cell, so this recovers the grid cell key that
        // Hero.pos and the danger lists use.
        pos = transform.position-Vector3.up*0.5f;//将炸弹的位置的集合
        manager.instance.BombCells.Add(pos);
        manager.instance.BombList.Add(this);

        yield return new WaitForSeconds(3);
        // The bomb is returned to the pool before it blasts, so a chained bomb that is already
        // inactive is not found again by the scan.
        manager.instance.store(gameObject);
        bomblast();//延迟3秒这个炸弹会爆炸                
        setbomblast();//设置爆炸牵连        
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    /// <summary>
    /// 还原增加个数的数值（轰炸机和普通炸弹岁增加的数值）\
    /// 用一个永久存储0.05秒来播放超过一秒的放炸
    /// </summary>
    void bomblast()
    {
        //增加个数
        if (!IsFar)
        {
            main.bomcount++;
        }
        else
        {
            main.farbomcount++;
        }

        //炸弹爆炸
        manager.instance.BombCells.Remove(pos);
        manager.instance.BombList.Remove(this);
        // The four flames are rotated 0, 90, 180 and 270 degrees, which matches the forward,
        // right, back and left order of BlastLengths. Each flame is pooled after its length times
        // 0.05 s, so a length of 3 lasts 0.15 s.
        for (int i = 0; i < 4; i++)
        {
            GameObject go = manager.instance.Spawn(manager.instance.fire, pos+Vector3.up*0.5f);
            go.transform.rotation = Quaternion.Euler(0,90*i, 0);
            manager.instance.store(go, BlastLengths[i]*0.05f);
        }
    }
    /// <summary>
    /// 设置炸弹的爆炸范围\
    /// 同时加一个设置炸弹连锁爆炸
    /// </summary>
    void setbomblast()
    {
        // This takes the oldest danger group, not the group that holds this bomb. The two are only
        // the same when groups are queued in fuse order.
        List<Vector3> ls = new List<Vector3>(manager.instance.dangerpos[0]);
        manager.instance.dangerpos.RemoveAt(0);
        manager.instance.timer.RemoveAt(0);

        // Each chained bomblast removes an entry from BombCells, so i steps back one to avoid
        // skipping the next entry.
        for (int i = 0; i < manager.instance.BombCells.Count; i++)
        {
            if (ls.Contains(manager.instance.BombCells[i]))
            {
                manager.instance.store(manager.instance.BombList[i].gameObject);
                manager.instance.BombList[i].bomblast();
                i--;
            }          
        }

        // A hero that dies leaves main at once, so the heroes are taken from a copy.
        List<Hero> heroes = new List<Hero>(manager.instance.main);
        for (int i = 0; i < heroes.Count; i++)
        {
            // Invincible heroes are skipped, which gives the one-second window after a hit
            // in which they take no more damage.
            if (ls.Contains(heroes[i].pos) && !heroes[i].IsInvincible)
            {

                heroes[i].damager();

            }
        }
    }
}
