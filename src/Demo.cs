/*
 * Lists the effect prefabs' names in an on-screen toolbar and spawns the selected one at this
 * object's position on start and whenever the selection changes. Instances carrying
 * ParticleAutoDestruction remove themselves. Any other instance is remembered as looping and
 * destroyed at the next switch.
 */
using UnityEngine;
using System.Collections.Generic;

public class Demo : MonoBehaviour
{

    public GameObject[] effects;
    private int selected = 0;
    GameObject instance;

    bool loopedEffect = false;

    // Use this for initialization
    void Start()
    {
        OnSwitch();
    }

    void OnGUI()
    {

        List<string> effectNames = new List<string>();
        foreach (GameObject fx in effects)
        {
            effectNames.Add(fx.name);
        }
        int value = selected;
        selected = GUILayout.Toolbar(selected, effectNames.ToArray());
        if (selected != value)
        {
            OnSwitch();
        }
    }

    void OnSwitch()
    {
        // Because these are looping effects, we need to destroy them before starting the new one.
        if (loopedEffect && instance != null)
        {
            Destroy(instance);
        }

        instance = Instantiate(effects[selected], transform.position, Quaternion.identity);

        // The flag describes the instance just created, so it decides whether the next switch
        // destroys it.
        if (instance.GetComponent<ParticleAutoDestruction>() != null)
        {
            loopedEffect = false;
        }
        else
        {
            loopedEffect = true;
        }

    }

}
