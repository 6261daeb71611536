/*
 * Checks the demo scene: the toolbar's three labels, each choice spawning its effect, a replaced
 * effect living on for under a second, the button playing one effect at (0, 1, 0), and the camera
 * moving on x at the slider's speed before coming back.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class DemoTests : Play
{
    /// <summary>
    /// Names of the root objects ending in (Clone), which are the spawned effects.
    /// </summary>
    static string[] Effects => SceneManager.GetActiveScene().GetRootGameObjects().Select(o => o.name).Where(n => n.EndsWith("(Clone)")).ToArray();

    [Fact]
    public void ToolbarSwitchesEffectsButtonPlaysOneAndCameraScrollsAtTheSlidersSpeed()
    {
        Do("scene demo");
        Assert.Equal(new[] { "fire", "electric", "burst" }, GUILayout.texts);
        Assert.Equal(new[] { "fire(Clone)" }, Effects);
        Do("toolbar 1", "wait 0.1");
        Assert.Equal(new[] { "electric(Clone)" }, Effects);
        Do("toolbar 2", "wait 0.1", "toolbar 0", "wait 0.1");
        Assert.Equal(new[] { "burst(Clone)", "fire(Clone)" }, Effects);
        Do("wait 1");
        Assert.Equal(new[] { "fire(Clone)" }, Effects);

        Do("click button", "wait 0.3");
        Assert.Single(Effects);
        Do("wait 0.2");
        Assert.True(GameObject.Find("burst(Clone)").transform.position == new Vector3(0, 1, 0));

        Transform camera = Camera.main.transform;
        Do("slider speed 50", "wait 1");
        Assert.InRange(camera.position.x, 50, 53);
        Do("wait 1.3");
        Assert.InRange(camera.position.x, 0, 10);
    }
}
