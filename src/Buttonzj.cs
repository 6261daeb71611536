/*
 * Spawns effectToPlay at effectPos with no rotation 0.4 seconds after this object is clicked; each
 * click starts its own delayed spawn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Buttonzj : MonoBehaviour
{
    public Transform effectToPlay;
    public Vector3 effectPos;
    private void OnMouseDown()
    {
        StartCoroutine(PlayEffect());
    }

    IEnumerator PlayEffect()
    {
        yield return new WaitForSeconds(0.4f);
        Instantiate(effectToPlay, effectPos, Quaternion.identity);
    }
}
