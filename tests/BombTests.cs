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

        Do("wait 2.95");
        Assert.DoesNotContain(cell, manager.instance.BombCells);
        Assert.Equal(count, Player.bomcount);
        Assert.Equal(3, Player.Health);
        Assert.True(Player.IsStunned);
        Assert.DoesNotContain(manager.instance.dangerpos, d => d.Contains(cell));
        Do("wait 1");
        Assert.False(Player.IsStunned);
    }
}
