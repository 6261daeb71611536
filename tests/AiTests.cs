/*
 * Runs a fresh battle and checks two AI behaviours. After laying its own bomb, the AI must leave
 * every cell of that bomb's blast group within a second and still have all 4 health after the
 * blast. With walls on the four cells pos + setfx(f), for f from 0 to 3, it must not move.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AiTests : Play
{
    [Fact]
    public void AiLeavesTheBlastOfItsOwnBombInTime()
    {
        Do("scene battle");
        Hero ai = manager.instance.main.First(h => h != Player);
        ai.setbom();
        Vector3 bomb = ai.pos;
        Do("wait 1");
        Assert.DoesNotContain(ai.pos, manager.instance.dangerpos.First(d => d.Contains(bomb)));
        Do("wait 2.2");
        Assert.Equal(4, ai.Health);
    }

    [Fact]
    public void AiWithNoWalkableNeighbourStandsStill()
    {
        Do("scene battle");
        Hero ai = manager.instance.main.First(h => h != Player);
        Vector3 at = ai.transform.position;
        manager.instance.wallpos.AddRange(Enumerable.Range(0, 4).Select(f => ai.pos + ai.setfx(f)));
        Do("wait 2");
        Assert.True(ai.transform.position == at);
    }
}
