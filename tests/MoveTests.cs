/*
 * Checks movement input: a held direction button turns the player, walks it and leaves one button
 * shown; the joystick snaps to its main axis; and the arena edge, bombs and walls each stop a
 * step.
 */
using UnityEngine;
using Xunit;

public class MoveTests : Play
{
    [Fact]
    public void DirectionButtonTurnsWalksWhileHeldAndStopsOnRelease()
    {
        Do("scene battle");
        Vector3 start = Player.transform.position;
        string fx = Inward.ToString();

        Do("press fx/" + fx);
        Assert.Equal(int.Parse(fx), Player.Facing);
        Assert.Single(Ui("fx").GetComponentsInChildren<DirectionButton>());
        Do("wait 1", "release fx/" + fx);
        Vector3 moved = Player.transform.position;
        Do("wait 0.5");

        // One second of walking covers about 4 on x and nothing on z, and the player stops on
        // release.
        Assert.Equal(4, Mathf.Abs(moved.x - start.x), 1);
        Assert.Equal(start.z, moved.z);
        Assert.True(Player.transform.position == moved);
        Assert.Equal(4, Ui("fx").GetComponentsInChildren<DirectionButton>().Length);
    }

    [Fact]
    public void JoystickSnapsToTheMainAxisWalksAndStopsAtTheEnd()
    {
        Do("scene battle");
        Vector3 start = Player.transform.position;
        // A drag of (±30, 10) toward the middle snaps the knob to (±50, 0), and facing becomes 1
        // for right or 3 for left.
        float dx = Inward == 1 ? 30 : -30;

        Do($"drag joystick {dx} 10");
        Assert.True(Ui("joystick/content").GetComponent<RectTransform>().anchoredPosition == new Vector2(dx > 0 ? 50 : -50, 0));
        Assert.Equal(dx > 0 ? 1 : 3, Player.Facing);
        Do("wait 1", "enddrag joystick");
        Vector3 moved = Player.transform.position;
        Do("wait 0.5");

        Assert.Equal(4, Mathf.Abs(moved.x - start.x), 1);
        Assert.True(Player.transform.position == moved);
        Assert.True(Ui("joystick/content").GetComponent<RectTransform>().anchoredPosition == Vector2.zero);
    }

    [Fact]
    public void EdgeBombsAndWallsBlockAStep()
    {
        Do("scene battle");
        // 4 - Inward turns 1 into 3 and 3 into 1, the direction toward the nearer edge.
        int outward = 4 - Inward;
        Vector3 start = Player.transform.position;
        Do("press fx/" + outward, "wait 0.5", "release fx/" + outward);
        Assert.True(Mathf.Abs(Player.transform.position.x) <= 9.6f);

        // The outward step at the edge goes nowhere. With a bomb or a wall on the cell ahead, the
        // inward step fails too, so pos stays at start with its y dropped.
        Vector3 ahead = Player.pos + Player.setfx(Inward);
        foreach (var blocked in new[] { manager.instance.BombCells, manager.instance.wallpos })
        {
            blocked.Add(ahead);
            Do("press fx/" + Inward, "wait 0.5", "release fx/" + Inward);
            Assert.True(Player.pos == start - Vector3.up * start.y);
            blocked.Remove(ahead);
        }
    }
}
