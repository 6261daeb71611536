using UnityEngine;

/// <summary>
/// 空投物资：走到物资所在格子的角色拾取
/// </summary>
public class wuzi : MonoBehaviour
{
    Vector3 pos;
    private void OnEnable() {
        //  物资的格子，ai 会去找
        pos = new Vector3(transform.position.x,0,transform.position.z);
        manager.instance.ItemCells.Add(pos);
    }

    void Update()
    {
        for(int i = 0;i < manager.instance.main.Count;i++)
        {
            if(manager.instance.main[i].pos == pos)
            {
                shiqu(manager.instance.main[i]);
                return;
            }
        }
    }
    /// <summary>
    /// 按物资名称给角色加成，然后回到缓存池
    /// </summary>
    void shiqu(Hero main)
    {
        if(name == "plane")
        {
            // Riding lifts the hero 0.2; damager1 lowers it again when the plane is lost.
            if(!main.plane.activeSelf)
            {
                main.plane.SetActive(true);
                main.transform.position += Vector3.up * 0.2f;
                main.setspeed();
            }
        }
        else if(name == "shoes")
        {
            main.juspeed += 1;
            main.setspeed();
        }
        else if(name == "water") main.bomlong += 1;
        else if(name == "farpp") main.farbomcount += 1;
        else if(name == "pp") main.bomcount += 1;
        manager.instance.ItemCells.Remove(pos);
        manager.instance.store(gameObject);
    }
}
