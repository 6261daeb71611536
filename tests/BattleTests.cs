/*
 * Checks the opening state of a battle: the heroes' names and roles in list order, their bomb
 * stats, full health sliders, the camera's place relative to the player, the bomb count shown on
 * the first skill button and the hidden end panel.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests : Play
{
    [Fact]
    public void BattleStartsWithFourHeroesOnePlayerAndTheUi()
    {
        Do("scene battle");

        Assert.Equal(new[] { "萌娃", "小茜", "小美", "叶叶" }, manager.instance.main.Select(h => h.name));
        Assert.Single(manager.instance.main, h => h.GetComponent<player>() != null);
        Assert.Equal(3, manager.instance.main.Count(h => h.GetComponent<AiController>() != null && h.GetComponent<player>() == null));
        Assert.NotNull(Player.GetComponent<AudioListener>());
        Assert.Equal(new[] { 4, 3, 4, 5 }, manager.instance.main.Select(h => h.bomcount));
        Assert.Equal(new[] { 3, 4, 4, 3 }, manager.instance.main.Select(h => h.bomlong));
        Assert.Equal(new[] { 3, 3, 2, 2 }, manager.instance.main.Select(h => h.farbomcount));
        Assert.All(manager.instance.main, h => Assert.Equal(1, h.transform.Find("bloodweizhi").GetComponentsInChildren<UnityEngine.UI.Slider>().Single().value));
        // Euler(45, 0, 0) turns (0, 0, -10) into about (0, 7.07, -7.07). So the camera sits about
        // 9.07 above the player (7.07 plus 2) and 7.07 behind it on z.
        Vector3 follow = Quaternion.Euler(45, 0, 0) * new Vector3(0, 0, -10) + Player.transform.position + Vector3.up * 2;
        Assert.True(Camera.main.transform.position == follow);
        Assert.Equal(Player.bomcount.ToString(), Ui("skill/0/button/gs").GetComponent<UnityEngine.UI.Text>().text);
        Assert.False(Ui("结束").activeSelf);
    }
}
