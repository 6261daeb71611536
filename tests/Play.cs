using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Opens the host with a fixed seed; tests type its commands as a user does.</summary>
public abstract class Play
{
    protected readonly StringWriter output = new StringWriter();

    protected Play()
    {
        UnityEngine.Random.InitState(7);
        Host.Open(output);
    }

    protected static void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Host.Do(command);
        }
    }

    protected static Hero Player => manager.instance.playermain;

    // Towards the middle along x: fx/1 is right, fx/3 is left.
    protected static int Inward => Player.transform.position.x < 0 ? 1 : 3;

    // The last hit, as a blast deals it.
    protected static void Kill(Hero h)
    {
        h.Health = 1;
        h.damager();
    }

    protected static GameObject Ui(string path) => path.Split('/').Aggregate(GameObject.Find("ui(Clone)").transform, (t, n) => t.Find(n)).gameObject;
}
