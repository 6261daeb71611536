/*
 * Drives a computer-controlled Hero on a grid each frame, using shared state in manager.instance:
 * danger zones with their timers, bomb, wall and item cells, and the heroes. When its sf timer
 * runs out or the cell ahead is unsafe, it picks a direction in priority order. It first heads
 * toward the nearest item, then to a safe neighbour facing a target hero, then along the shortest
 * escape from a danger zone found by setdgfx. Otherwise it keeps stepping and tries bombs and
 * skills through setskill. Directions are codes 0 to 3, turned into offsets by main.setfx, and 4
 * means none.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AiController : MonoBehaviour
{
    /// <summary>
    /// Hero on the same GameObject, fetched in Awake; every other method dereferences it.
    /// </summary>
    private Hero main;
    /// <summary>
    /// Decision timer handed to main.jishi by reference. aictl sets it to 1/speed when items exist,
    /// else 0.5, and decides again once it is at or below zero.
    /// </summary>
    private float sf;
    /// <summary>
    /// Nearest item cell and the offset to it, then the chosen target hero's cell and the offset to
    /// it; each keeps its old value when no candidate is found.
    /// </summary>
    public Vector3 wuzipos,itemDirection,targetpos,targetmainfx;
    /// <summary>
    /// Count of recent turns: each turn adds one and a coroutine removes it 4/speed seconds later.
    /// Turning is allowed only while it is at most 2, so it never exceeds 3.
    /// </summary>
    private int fxbx;

    void Awake()
    {
        main = GetComponent<Hero>();
    }

    void Start()
    {
        
    }
    void Update()
    {
        aictl();
    }

    void setfxbx()
    {
        StartCoroutine(setfxbx1());
    }

    IEnumerator setfxbx1()
    {
        fxbx++;
        yield return new WaitForSeconds(4/main.speed);
        fxbx--;
    }

    void aictl()
    {
        // Dead or action-locked heroes make no decision, and the sf timer is not advanced either.
        if(main.Health <= 0 || main.ActionLock > 0) return;
        zxjs();
        // A new choice is made when the sf timer has run out or the cell ahead lies in a danger
        // zone. Otherwise the hero keeps going.
        if(sf <= 0 || setfx(main.pos,main.Facing,manager.instance.dangerpos)[1] == 4)
        {
            // movefx[0] holds passable directions and movefx[1] the passable ones whose cell is
            // outside every danger zone.
            List<int>[] movefx = setallfx(main.pos,manager.instance.dangerpos);
            if(movefx[0].Count <= 0)
            {
                main.StopMoving();
                return;
            }
            if(manager.instance.ItemCells.Count > 0)
            {
                //  如果有0.25 sf 效果就會死掉，如果不寫的話會跑到wz然後轉來轉去
                sf = 1/main.speed;
                setwuzifx();
                if(!manager.instance.BombCells.Contains(wuzipos))
                {
                    Vector3 pos;
                    int min = 4;
                    // Time left before each neighbour cell is hit, taken from the first danger
                    // list containing it, or 3 when it is in none.
                    Dictionary<Vector3,float> watefloat = new Dictionary<Vector3,float>();
                    for(int i = 0;i < movefx[0].Count;i++)
                    {
                        pos = main.pos + main.setfx(movefx[0][i]);
                        watefloat[pos] = 3;
                        for(int j = 0;j < manager.instance.dangerpos.Count;j++)
                        {
                            if(manager.instance.dangerpos[j].Contains(pos))
                            {
                                watefloat[pos] = manager.instance.timer[j];
                                break;
                            }
                        }
                        // Skips cells the hero cannot cross in time: at speed 2 a cell with 0.9 s
                        // left gives 1.8, under 2, so it is skipped.
                        if(watefloat[pos] * main.speed < 2) continue;
                        if(min == 4) min = movefx[0][i];
                        else
                        {
                            // Once the kept direction is within 90 degrees of the item, scanning
                            // stops; otherwise a direction with a smaller angle to the item
                            // replaces it.
                            if(Vector3.Angle(itemDirection,main.setfx(min)) < 90) break;
                            if(Vector3.Angle(itemDirection,main.setfx(min)) > Vector3.Angle(itemDirection,main.setfx(movefx[0][i])))
                            {
                                min = movefx[0][i];
                            }
                        }
                    }
                    // No direction passed the time check, so this falls back to the neighbour with
                    // the most time left, which must exceed the time left on the hero's own cell.
                    if(min == 4)
                    {
                        float floatcx = 3;
                        for(int i = 0;i < manager.instance.dangerpos.Count;i++)
                        {
                            if(manager.instance.dangerpos[i].Contains(main.pos))
                            {
                                floatcx = manager.instance.timer[i];
                                break;
                            }
                        }
                        for(int i = 0;i < movefx[0].Count;i++)
                        {
                            pos = main.pos + main.setfx(movefx[0][i]);
                            if(floatcx < watefloat[pos])
                            {
                                floatcx = watefloat[pos];
                                min = movefx[0][i];
                            }
                        }
                        if(min == 4)
                        {
                            main.StopMoving();
                            return;
                        }
                    }
                    // Turns only while at most two recent turns are counted; the step is taken
                    // either way, in the old facing if turning is refused.
                    if(fxbx <= 2)
                    {
                        if(min != main.Facing) setfxbx();
                        main.rotate(min);
                    }
                    main.Step();
                    return;
                }
            }
            // Reached when there is no item or the nearest one sits on a bomb cell.
            sf = 0.5f;
            if(movefx[1].Count > 0)
            {
                int maxfx = movefx[1][0];
                if(movefx[1].Count > 1)
                {
                    settargetmainfx();
                    //  找離自己最近的
                    for(int i = 1;i < movefx[1].Count;i++)
                    {
                        // Among safe directions, keeps the one with the smallest angle to the
                        // target offset; the earlier direction wins ties.
                        if(Vector3.Angle(targetmainfx,main.setfx(maxfx)) > Vector3.Angle(targetmainfx,main.setfx(movefx[1][i])))
                        {
                            maxfx = movefx[1][i];
                        }
                    }
                }
                if(fxbx <= 2)
                {
                    if(maxfx != main.Facing) setfxbx();
                    main.rotate(maxfx);
                }
                main.Step();
                return;
            }
            // 5 marks that the hero's own cell is in no danger zone.
            float floatcx1 = 5;
            for(int i = 0;i < manager.instance.dangerpos.Count;i++)
            {
                if(manager.instance.dangerpos[i].Contains(main.pos))
                {
                    floatcx1 = manager.instance.timer[i];
                    break;
                }
            }
            if(floatcx1 == 5)
            {
                //  他自己不会動
                main.StopMoving();
                return;
            }
            else
            {
                int max = 500;
                int maxfx1 = 4;
                Dictionary<Vector3,plpos> planepos = new Dictionary<Vector3, plpos>();
                for(int i = 0;i < movefx[0].Count;i++)
                {
                    // Fewest steps from this neighbour to a cell with a safe exit, or 1000 when
                    // none is found. planepos is shared across neighbours, so a cell already
                    // reached at an equal or lower count is not expanded again.
                    int cf = setdgfx(planepos,main.pos + main.setfx(movefx[0][i]),1,manager.instance.dangerpos,manager.instance.timer);
                    if(max > cf)
                    {
                        max = cf;
                        maxfx1 = movefx[0][i];
                    }
                    else if(max == cf)
                    {
                        // Ties go to the direction closer to the offset from the grid position to
                        // the transform's current position.
                        Vector3 topos = transform.position - main.pos;
                        if(Vector3.Angle(topos,main.setfx(maxfx1)) > Vector3.Angle(topos,main.setfx(movefx[0][i])))
                        {
                            max = cf;
                            maxfx1 = movefx[0][i];
                        }
                    }
                }
                // No neighbour leads to an escape, so this picks the neighbour with more time left
                // than the own cell. Each neighbour has a planepos entry because setdgfx creates
                // one on its first visit.
                if(maxfx1 == 4)
                {
                    for(int i = 0;i < movefx[0].Count;i++)
                    {
                        Vector3 pos = main.pos + main.setfx(movefx[0][i]);
                        if(floatcx1 < planepos[pos].timer)
                        {
                            floatcx1 = planepos[pos].timer;
                            maxfx1 = movefx[0][i];
                        }
                    }
                    if(maxfx1 == 4)
                    {
                        main.StopMoving();
                        return;
                    }
                }
                if(fxbx <= 2)
                {
                    if(maxfx1 != main.Facing) setfxbx();
                    main.rotate(maxfx1);
                }
                main.Step();
                return;
            }
        }else
        {
            // Keeps moving in the current facing; bombs and skills are tried only on frames that
            // make no new choice.
            main.Step();
            setskill();
        }
    }

    //  冷却过场
    void zxjs()
    {
        // sf is passed by reference so main.jishi can change it in place.
        main.jishi(ref sf);
    }

    /// <summary>
    /// Picks the nearest ItemCells entry by x+z distance. If none is closer than 50,
    /// wuzipos and itemDirection keep their previous values.
    /// </summary>
    void setwuzifx()
    {
        Vector3 v;
        float min = 50;
        for(int i = 0;i < manager.instance.ItemCells.Count;i++)
        {
            v = manager.instance.ItemCells[i] - main.pos;
            // For example, an item offset of (3,0,-4) gives 7.
            float f = Mathf.Abs(v.x) + Mathf.Abs(v.z);
            if(min > f)
            {
                min = f;
                wuzipos = manager.instance.ItemCells[i];
                itemDirection = v;
            }
        }
    }

    void settargetmainfx()
    {
        // Random.Range(0,4) yields 0-3, so an alive player is targeted 3 times in 4. Otherwise the
        // nearest other hero under distance 50 is targeted.
        if(manager.instance.playermain.Health > 0 && Random.Range(0,4)>0)
        {
            targetpos = manager.instance.playermain.pos;
            targetmainfx = targetpos - main.pos;
        }else
        {
            Vector3 v;
            float min = 50;
            for(int i = 0;i < manager.instance.main.Count;i++){
                // Skips itself by reference. If no other hero is under 50, targetpos and
                // targetmainfx keep their previous values.
                if(manager.instance.main[i] == main) continue;
                v = manager.instance.main[i].pos - main.pos;
                float f = Mathf.Abs(v.x) + Mathf.Abs(v.z);
                if(min > f)
                {
                    min = f;
                    targetpos = manager.instance.main[i].pos;
                    targetmainfx = v;
                }
            }
        }
    }

    /// <summary>
    /// Checks the cell one step from pos in direction a. The result is [a,a] for a safe cell and
    /// [a,4] for a passable cell inside a danger zone. It is [4,4] when the cell lies beyond 10 on
    /// either axis or holds a bomb or wall.
    /// </summary>
    int [] setfx(Vector3 pos,int a,List<List<Vector3>> dangerpos)
    {
        Vector3 p = pos + main.setfx(a);
        //  移动方向
        int [] i = new int [2]{a,a};
        if(Mathf.Abs(p.x) > 10 || Mathf.Abs(p.z) > 10 || manager.instance.BombCells.Contains(p) || manager.instance.wallpos.Contains(p))
        {
            i[0] = 4;
            i[1] = 4;
            return i;
        }
        for(int j = 0;j < dangerpos.Count;j++)
        {
            if(dangerpos[j].Contains(p)){
                i[1] = 4;
                return i;
            }
        }
        return i;
    }
    List<int>[] setallfx(Vector3 pos,List<List<Vector3>> dangerpos)
    {
        // Index 0 collects each passable direction of the four and index 1 only those also outside
        // danger, both in code order 0 to 3.
        List<int>[] movefx = new List<int>[2];
        movefx[0] = new List<int>();
        movefx[1] = new List<int>();

        for(int j = 0;j < 4;j++)
        {
            int[] i = setfx(pos,j,dangerpos);
            if(i[0] != 4)
            {
                movefx[0].Add(i[0]);
                if(i[1] != 4) movefx[1].Add(i[1]);
            }
        }
        return movefx;
    }

    /// <summary>
    /// Depth-first search memoised in planepos: each cell stores its directions, its danger time (3
    /// if none) and the lowest step count it was reached at. A revisit at the same or a higher
    /// count returns 1000. A cell with a safe neighbour returns its own count cx; otherwise it
    /// returns the minimum over passable neighbours searched at cx+1.
    /// </summary>
    int setdgfx(Dictionary<Vector3,plpos> planepos,Vector3 pos,int cx,List<List<Vector3>> dangerpos,List<float> timer)
    {
        int maxcx = 1000;
        if(!planepos.ContainsKey(pos))
        {
            planepos[pos] = new plpos();
            planepos[pos].allfx = setallfx(pos,dangerpos);
            planepos[pos].timer = 3;
            for(int i = 0;i < dangerpos.Count;i++)
            {
                if(dangerpos[i].Contains(pos))
                {
                    planepos[pos].timer = timer[i];
                    break;
                }
            }
        }else if(planepos[pos].steps <= cx) return maxcx;
        planepos[pos].steps = cx;
        float totalcx = planepos[pos].timer;
        // Prune when the blast arrives before the hero can. For example, speed 2 with 1.5 s left
        // allows up to 3 steps.
        if(main.speed * totalcx < cx) return maxcx;
        List<int>[] movefx = planepos[pos].allfx;
        if(movefx[1].Count > 0) return cx;
        cx++;
        for(int i = 0;i < movefx[0].Count;i++)
        {
            int p = setdgfx(planepos,pos + main.setfx(movefx[0][i]),cx,dangerpos,timer);
            if(maxcx > p) maxcx = p;
        }
        return maxcx;
    }

    /// <summary>
    /// Tries a bomb first, then the skills, choosing the target again for each.
    /// </summary>
    void setskill()
    {
        if(main.bomcount > 0)
        {
            settargetmainfx();
            // A bomb is placed only if the target is within bomlong on both axes and the hero is
            // not standing on a bomb.
            if(Mathf.Abs(targetmainfx.x) < main.bomlong && Mathf.Abs(targetmainfx.z) < main.bomlong && !manager.instance.BombCells.Contains(main.pos))
            {
                // setfuture gives an escape direction from the new bomb's blast, or 4 when none
                // exists; only then is the bomb placed and the hero turned toward that escape.
                int bomfx = setfuture();
                if(bomfx < 4)
                {
                    main.setbom();
                    main.rotate(bomfx);
                }
            }
        }
        // When any of the three cooldowns is at or below zero, all three skill calls are made if
        // the target's cell lies in the square from skillpos.
        if(main.SkillCooldowns[0] <= 0 || main.SkillCooldowns[1] <= 0 || main.SkillCooldowns[2] <= 0)
        {
            settargetmainfx();
            if(skillpos().Contains(targetpos))
            {
                main.setelectric();
                main.setfire();
                main.setice();
            }
        }
    }

    int setfuture()
    {
        // Copies the danger lists and timers so main.setbompos can add the planned bomb at the
        // hero's cell without touching manager.instance's lists.
        List<List<Vector3>> dp = new List<List<Vector3>>();
        for(int i = 0;i < manager.instance.dangerpos.Count;i++)
        {
            List<Vector3> l = new List<Vector3>(manager.instance.dangerpos[i]);
            dp.Add(l);
        }
        List<float> tm = new List<float>(manager.instance.timer);
        main.setbompos(ref dp,ref tm,main.pos);
        List<int>[] movefx = setallfx(main.pos,dp);
        int max = 500;
        int maxfx = 4;
        Dictionary<Vector3,plpos> planepos = new Dictionary<Vector3, plpos>();
        for(int i = 0;i < movefx[0].Count;i++)
        {
            // The search starts neighbours at 2 instead of 1, so the speed-times-time check prunes
            // them one step sooner.
            int cf = setdgfx(planepos,main.pos + main.setfx(movefx[0][i]),2,dp,tm);
            if(max > cf)
            {
                max = cf;
                maxfx = movefx[0][i];
            }
            else if(max == cf)
            {
                Vector3 topos = transform.position - main.pos;
                if(Vector3.Angle(topos,main.setfx(maxfx)) > Vector3.Angle(topos,main.setfx(movefx[0][i])))
                {
                    max = cf;
                    maxfx = movefx[0][i];
                }
            }
        }
        // 4 when no neighbour scores below 500.
        return maxfx;
    }

    List<Vector3> skillpos()
    {
        List<Vector3> v = new List<Vector3>();
        // Centre of a 5 by 5 square placed five direction offsets ahead. With offset (0,0,1) from
        // the origin it covers x -2 to 2 and z 3 to 7.
        Vector3 m = main.pos + main.setfx(main.Facing)*5;
        for(int i=0;i<5;i++)
        {
            for(int j=0;j<5;j++)
            {
                Vector3 p = m + Vector3.forward*(i-2) + Vector3.right*(j-2);
                v.Add(p);
            }
        }
        return v;
    }

    void LateUpdate()
    {
    }
}
