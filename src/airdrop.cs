/*
 * Flies a carrier from one of four corner points toward a random point over the grid. There it
 * spawns one weighted random item through manager.instance.Spawn, then flies to the opposite
 * corner and hands itself to manager.instance.store. OnEnable resets the flight, so each enable
 * starts a fresh run. Integer Random.Range(-10,10) plus 0.5 puts the drop point between -9.5 and
 * 9.5 on both axes.
 */
using UnityEngine;

public class airdrop : MonoBehaviour
{
    bool did;
    Vector3 airpos,airedpos;
    Vector3[] airstpos = new Vector3[4]{new Vector3(-15,5,15),new Vector3(15,5,15),new Vector3(15,5,-15),new Vector3(-15,5,-15)};
    GameObject[] wuzi = new GameObject[5];
    private void OnEnable() {
        did = false;
        //  Random.Range不会取maY
        airpos = new Vector3(Random.Range(-10,10)+0.5f,3,Random.Range(-10,10)+0.5f);
        //  2 -> 0 3 -> 1
        int j = Random.Range(0,4);
        transform.position = airstpos[j];
        int i;
        // Maps index 0 to 2 and 1 to 3 and back, which pairs diagonally opposite corners such as
        // (-15,5,15) and (15,5,-15).
        if(j < 2) i = j + 2;
        else i = j - 2;
        airedpos = airstpos[i];
    }

    void Start()
    {
        wuzi[0] = Resources.Load("wz/plane") as GameObject;
        wuzi[1] = Resources.Load("wz/shoes") as GameObject;
        wuzi[2] = Resources.Load("wz/water") as GameObject;
        wuzi[3] = Resources.Load("wz/farpp") as GameObject;
        wuzi[4] = Resources.Load("wz/pp") as GameObject;
    }

    void Update()
    {
        if(!did)
        {
            // Each frame moves a Time.deltaTime share of the remaining way, so the carrier slows
            // near the target, and the drop fires once it is within 1.
            transform.position = Vector3.Slerp(transform.position,airpos,Time.deltaTime);
            transform.LookAt(airpos);
            // Keeps only the yaw from LookAt so the carrier stays level.
            transform.rotation = Quaternion.Euler(0,transform.rotation.eulerAngles.y,0);
            if(Vector3.Distance(transform.position,airpos) < 1) setwuzi();
        }
        else
        {
            transform.position = Vector3.Slerp(transform.position,airedpos,Time.deltaTime);
            transform.LookAt(airedpos);
            transform.rotation = Quaternion.Euler(0,transform.rotation.eulerAngles.y,0);
            if(Vector3.Distance(transform.position,airedpos) < 0.5f) manager.instance.store(gameObject);
        }
    }
    void setwuzi()
    {
        GameObject a;
        // j runs 0 to 14, giving plane 1/15, shoes 2/15, water 3/15, farpp 4/15 and pp 5/15.
        int j = Random.Range(0,15);
        if(j < 1) a = wuzi[0];
        else if(j < 3) a = wuzi[1];
        else if(j < 6) a = wuzi[2];
        else if(j < 10) a = wuzi[3];
        else a = wuzi[4];
        manager.instance.Spawn(a,airpos);
        did = true;
    }
}
