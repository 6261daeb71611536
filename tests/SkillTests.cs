/*
 * Checks the remote-bomb skills on slots 1 to 3: a line of bombs, a wall ring and a spread of
 * three, all placed around five cells ahead. Each one uses farbomcount stock and shows its
 * cooldown in its button's overlay fill.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SkillTests : Play
{
    /// <summary>
    /// The player's remote bombs, lowered 0.5 to match the cell positions that pos uses.
    /// </summary>
    static Vector3[] Remote => manager.instance.BombList.Where(b => b.main == Player && b.IsFar).Select(b => b.transform.position - Vector3.up * 0.5f).ToArray();

    static float Fill(int slot) => Ui($"skill/{slot}/button/skillzhezhao").GetComponent<UnityEngine.UI.Image>().fillAmount;

    [Fact]
    public void LineWallAndSpreadSkillsUseStockAndCooldownsShownOnTheirButtons()
    {
        Do("scene battle");
        Do($"press fx/{Inward}", "wait 0.1", $"release fx/{Inward}");
        Vector3 at = Player.pos, ahead = Player.setfx(Player.Facing);
        int stock = Player.farbomcount;

        Do("click skill/1/button", "wait 0.5");
        // Skill 1 lays one bomb per stock on the line from 5 cells ahead; for example, a stock of
        // 3 gives bombs at 5, 6 and 7 ahead.
        Assert.Equal(Enumerable.Range(5, stock).Select(i => at + ahead * i), Remote);
        Assert.Equal(0, Player.farbomcount);
        Assert.Equal(1, Fill(1));
        Assert.Equal(1, Fill(3));
        Do("click skill/3/button", "wait 0.5");
        Assert.Equal(stock, Remote.Length);

        Do("click skill/2/button", "wait 0.3");
        // The ring is the 16 border cells of a 5 by 5 square around the spot 5 ahead. A ring cell
        // holding a remote bomb gets no wall, so walls plus those bombs make 16.
        Assert.Equal(16, manager.instance.wallpos.Count + Remote.Count(c => Mathf.Abs((c - at - ahead * 5).x) == 2 || Mathf.Abs((c - at - ahead * 5).z) == 2));
        Assert.Equal(0.97f, Fill(2), 2);
        Do("wait 1");
        Assert.Empty(manager.instance.wallpos);

        Do("wait 2");
        Assert.Equal(stock, Player.farbomcount);
        Assert.Equal(0.6f, Fill(1), 1);
        Do("click skill/1/button", "wait 0.5");
        Assert.Empty(Remote);

        Do("click skill/3/button", "wait 0.5");
        Vector3 centre = at + ahead * 5;
        // Skill 3 lays the centre and then the cells on either side, as far as the stock goes.
        Assert.Equal(new[] { centre, centre + Player.setfx(Player.Facing - 1), centre + Player.setfx(Player.Facing + 1) }.Take(stock), Remote);
        Assert.True(Player.SkillCooldowns[2] > 9);

        // A stock of 2 runs out after the first side bomb of a pass.
        Do("wait 10");
        Player.farbomcount = 2;
        Do("click skill/3/button", "wait 0.5");
        Assert.Equal(new[] { centre, centre + Player.setfx(Player.Facing - 1) }, Remote);
        Assert.Equal(0, Player.farbomcount);
    }

    [Fact]
    public void WallRingBlocksAStepForOneSecond()
    {
        Do("scene battle");
        Do($"press fx/{Inward}", "wait 0.05", $"release fx/{Inward}");
        Vector3 at = Player.pos, ahead = Player.setfx(Player.Facing);

        Do("click skill/2/button", "wait 0.3", $"press fx/{Inward}", "wait 0.8");
        // The ring's near side is 3 ahead, so walking stops at 2 ahead until the walls vanish.
        Assert.Equal(at + ahead * 2, Player.pos);
        Do("wait 0.5");
        Assert.True(Vector3.Distance(Player.pos, at) > 3);
    }
}
