/*
 * Checks bombs and blast groups: a dropped bomb's countdown, cells, damage and return to stock; a
 * bomb laid inside a blast joining that group; a blast that reaches another group's bomb taking
 * that group along; and setbompos cutting reach at the arena edge.
 */
using UnityEngine;
using Xunit;

public class BombTests : Play
{
    [Fact]
    public void BombBlastsAfterThreeSecondsCountsBackAndHurtsWhoStandsInIt()
    {
        Do("scene battle");
        int count = Player.bomcount;
        Vector3 cell = Player.pos;

        Do("click skill/0/button", "wait 0.1");
        Assert.Equal(count - 1, Player.bomcount);
        Assert.Equal((count - 1).ToString(), Ui("skill/0/button/gs").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Contains(cell, manager.instance.BombCells);
        int group = manager.instance.dangerpos.FindIndex(d => d.Contains(cell));
        Assert.Equal(2.9f, manager.instance.timer[group], 1);
        // A corner cell: the blast is cut at the arena edge on two sides.
        Assert.Equal(1 + 2 * Player.bomlong, manager.instance.dangerpos[group].Count);

        // With 2.95 s more, over 3 s have passed, so the blast is done. The bomb is back in stock,
        // and the player standing in it goes from 4 to 3 health and stays invincible for under a
        // second.
        Do("wait 2.95");
        Assert.DoesNotContain(cell, manager.instance.BombCells);
        Assert.Equal(count, Player.bomcount);
        Assert.Equal(3, Player.Health);
        Assert.True(Player.IsInvincible);
        Assert.DoesNotContain(manager.instance.dangerpos, d => d.Contains(cell));
        Do("wait 1");
        Assert.False(Player.IsInvincible);
    }

    [Fact]
    public void BombPlacedInABlastJoinsItsGroupAndChainsWithItOnce()
    {
        Do("scene battle");
        int count = Player.bomcount;
        Vector3 first = Player.pos;
        Do("click skill/0/button");
        // Steps toward the middle for 0.3 s and drops a second bomb on a new cell that still lies
        // in the first bomb's blast.
        Do($"press fx/{Inward}", "wait 0.3", $"release fx/{Inward}", "click skill/0/button");
        Vector3 second = Player.pos;
        Assert.NotEqual(first, second);
        Assert.Single(manager.instance.dangerpos, d => d.Contains(first) && d.Contains(second));

        // This is past 3 s for the first bomb, and both bombs are gone because they blast as one
        // group; the further 0.5 s shows the stock is not returned twice.
        Do("wait 2.75");
        Assert.DoesNotContain(manager.instance.BombList, b => b.main == Player);
        Assert.Equal(count, Player.bomcount);
        Assert.Equal(3, Player.Health);
        Do("wait 0.5");
        Assert.Equal(count, Player.bomcount);
    }

    [Fact]
    public void BombWhoseBlastReachesABombOfALaterGroupTakesThatGroupAlong()
    {
        Do("scene battle");
        Vector3 at = Player.pos, inward = Player.setfx(Inward);
        // On the inward line, the bomb at 2 with reach 1 covers 1 to 3, and the bomb at 5 covers 4
        // to 6, so they open separate groups. The bomb at 3 lies in the first group, and its reach
        // of 2 gets to 5, so that later group blasts with it.
        Player.bomlong = 1;
        Player.SpawnBomb(at + inward * 2, false);
        Player.SpawnBomb(at + inward * 5, false);
        Player.bomlong = 2;
        Player.SpawnBomb(at + inward * 3, false);

        Do("wait 3.1");
        Assert.DoesNotContain(manager.instance.BombList, b => b.main == Player);
        Assert.DoesNotContain(manager.instance.dangerpos, d => d.Contains(at + inward * 5));
    }

    [Fact]
    public void BlastIsCutAtTheArenaEdgeAndAFreeCellStartsANewGroup()
    {
        Do("scene battle");
        Player.bomlong = 4;
        var groups = new System.Collections.Generic.List<System.Collections.Generic.List<Vector3>>();
        var timers = new System.Collections.Generic.List<float>();

        // setbompos gives the reach in each of four directions. From (9.5, 0, 0.5), one direction
        // is cut to 0 at the edge; from (0.5, 0, 8.5), one is cut to 1. The second cell is outside
        // the first blast, so it opens a new group with its own 3 s timer, holding 1 + 1 + 4 + 4 +
        // 4 = 14 cells.
        Assert.Equal(new[] { 4, 0, 4, 4 }, Player.setbompos(ref groups, ref timers, new Vector3(9.5f, 0, 0.5f)));
        Assert.Equal(new[] { 1, 4, 4, 4 }, Player.setbompos(ref groups, ref timers, new Vector3(0.5f, 0, 8.5f)));
        Assert.Equal(new[] { 3f, 3f }, timers);
        Assert.Equal(14, groups[1].Count);
    }
}
