/*
 * Checks how battles end: a dead AI hero leaving the list, the player becoming a faded soul that
 * still walks, every hero in a blast being hit, the win pose, sound and panels, the end button
 * keeping one reward ad object, and revival after a watched ad.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EndTests : Play
{
    [Fact]
    public void AiHeroLeavesAtZeroHealthAndThePlayerWalksOnAsAFadedSoul()
    {
        Do("scene battle");
        Hero ai = manager.instance.main.First(h => h != Player);
        Kill(ai);
        Assert.DoesNotContain(ai, manager.instance.main);
        Assert.Equal("dead", ai.animator.state);
        Assert.False(ai.transform.Find("bloodweizhi").Find("blood").Find("sm").gameObject.activeSelf);

        Hero p = Player;
        // While the plane is active, a hit removes the plane instead of health, so health stays at
        // 4.
        p.plane.SetActive(true);
        p.damager();
        Assert.Equal(4, p.Health);
        Assert.False(p.plane.activeSelf);
        Kill(p);
        Assert.DoesNotContain(p, manager.instance.main);
        // Afterwards the mesh has alpha 0.25, and a separate root object with the player's name
        // stays behind as the corpse. The player can still walk more than 1 away from it, and the
        // revive panel stays hidden because no ad is playable.
        Do("wait 3.1");
        Assert.Equal(0.25f, p.transform.Find("body").Find("mesh").GetComponent<Renderer>().materials[0].color.a);
        GameObject corpse = UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects().Single(o => o.name == p.name && o != p.gameObject);
        Do($"press fx/{Inward}", "wait 0.5");
        Assert.True(Vector3.Distance(corpse.transform.position, p.transform.position) > 1);
        Assert.True(Ui("结束").activeSelf);
        Assert.False(Ui("复活").activeSelf);
    }

    [Fact]
    public void EveryHeroInABlastIsHitWhenOneOfThemDies()
    {
        Do("scene battle");
        var main = manager.instance.main;
        // Finds two neighbouring AI heroes. With one player among four heroes, one of the pairs
        // (0,1), (1,2) and (2,3) always leaves it out; for example, a player at 1 gives i = 2.
        int i = Enumerable.Range(0, 3).First(k => main[k] != Player && main[k + 1] != Player);
        Hero first = main[i], next = main[i + 1];
        foreach (Hero h in new[] { first, next })
        {
            h.ActionLock = 1;
            h.Health = 1;
            h.pos = first.pos;
        }
        first.setbom();
        Do("wait 3.1");
        Assert.DoesNotContain(first, main);
        Assert.DoesNotContain(next, main);
    }

    [Fact]
    public void LastHeroWinsWithPanelsAndSound()
    {
        Do("scene battle");
        foreach (Hero h in manager.instance.main.Where(h => h != Player).ToList())
        {
            Kill(h);
        }
        Assert.Equal(2, Player.Facing);
        Assert.Equal("win", Player.animator.state);
        Do("wait 2.1", $"press fx/{Inward}", "wait 0.5");
        Assert.Equal(2, Player.Facing);
        Assert.Equal("winner", Player.GetComponent<AudioSource>().played.name);
        Assert.True(Ui("结束").activeSelf && Ui("胜利").activeSelf && !Ui("失败").activeSelf);
    }

    [Fact]
    public void EndButtonGoesBackToTheStartKeepingOneRewardAd()
    {
        // The RewardAd on gg exists before any battle is loaded. After the end button it is the
        // only gg root, and the next battle's manager uses that same object.
        RewardAd ad = GameObject.Find("gg").GetComponent<RewardAd>();
        Do("scene battle");
        Assert.Equal(2, ad.initState);
        Assert.Equal(3, ad.placementIdList.Count);
        Kill(Player);
        Do("wait 2.1", "click 结束", "wait 0.1");
        Assert.Null(GameObject.Find("manager"));
        Assert.Single(UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects(), o => o.name == "gg");
        Assert.True(GameObject.Find("gg").GetComponent<RewardAd>() == ad);
        Do("scene battle");
        Assert.True(manager.instance.Ads == ad);
    }

    /// <summary>
    /// A completed view revives with 2 health, and a completed view with the call to action clicked
    /// revives with 4. An incomplete view leaves the player dead with the revive panel shown.
    /// </summary>
    [Theory]
    [InlineData(true, false, 2)]
    [InlineData(true, true, 4)]
    [InlineData(false, false, 0)]
    public void WatchedAdRevivesThePlayerWithHealthFromItsResult(bool completed, bool clicked, int health)
    {
        Do("scene battle");
        Vungle.setTestAd(manager.instance.Ads.placementIdList[0], completed, clicked);
        Kill(Player);
        Do("wait 3.1", "click 复活");
        Assert.Equal(health, Player.Health);
        Assert.Equal(health > 0, manager.instance.main.Contains(Player));
        Assert.Equal(health == 0, Ui("复活").activeSelf);
    }

    [Fact]
    public void WithNoAdTheDeadPlayerSeesNoRevivePanel()
    {
        Do("scene battle");
        Kill(Player);
        Do("wait 2.1", "click 复活");
        // With no playable ad the revive panel never appears, so the click only writes this line.
        Assert.Equal("no active object at 复活", output.ToString().Trim());
        Assert.True(Ui("结束").activeSelf);
    }
}
