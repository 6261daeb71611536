/*
 * Checks supplies in battle: four airplanes fly from the corners to the opposite corners, drop
 * four items and are pooled, then reused. Each item is taken on its cell with its effect, and an
 * AI makes for a nearby item.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SupplyTests : Play
{
    static GameObject[] Roots(string name) => SceneManager.GetActiveScene().GetRootGameObjects().Where(o => o.name == name).ToArray();

    [Fact]
    public void AirDropSendsFourPlanesFromCornersWithOneItemEachAndPoolsThemAtTheOppositeCorner()
    {
        Do("scene battle");
        GameObject[] planes = Roots("airplane");
        Vector3[] starts = planes.Select(p => p.transform.position).ToArray();
        Assert.Equal(4, planes.Length);
        Assert.All(starts, s => Assert.True(Mathf.Abs(s.x) == 15 && Mathf.Abs(s.z) == 15 && s.y == 5));

        Do("wait 15");
        Assert.Equal(4, manager.instance.PoolByName["airplane"].Count);
        for (int i = 0; i < 4; i++)
        {
            Assert.False(planes[i].activeSelf);
            // Each plane ends inactive near its start mirrored through the centre; for example,
            // (15, 5, -15) goes to (-15, 5, 15).
            Assert.True(Vector3.Distance(planes[i].transform.position, new Vector3(-starts[i].x, 5, -starts[i].z)) < 0.5f);
        }
        Assert.Equal(4, new[] { "plane", "shoes", "water", "farpp", "pp" }.Sum(n => Roots(n).Length));

        // Four planes fly again and still only four exist, so the pooled ones are reused.
        Do("wait 16");
        Assert.Equal(4, Roots("airplane").Count(p => p.activeSelf));
        Assert.Equal(4, Roots("airplane").Length);
    }

    [Fact]
    public void ItemIsPickedUpOnItsCellWithItsEffect()
    {
        Do("scene battle");
        Hero h = Player;
        var before = (h.bomcount, h.farbomcount, h.bomlong);
        foreach (string item in new[] { "plane", "shoes", "water", "farpp", "pp" })
        {
            // Each item appears 3 above the player's cell and is listed in ItemCells. Within 0.1 s
            // it is taken: it turns inactive and its cell is cleared.
            GameObject go = manager.instance.Spawn(Resources.Load("wz/" + item) as GameObject, h.pos + Vector3.up * 3);
            Assert.Contains(h.pos, manager.instance.ItemCells);
            Do("wait 0.1");
            Assert.False(go.activeSelf);
            Assert.DoesNotContain(h.pos, manager.instance.ItemCells);
        }
        Assert.True(h.plane.activeSelf);
        Assert.Equal(0.2f, h.transform.position.y, 3);
        Assert.Equal(5, h.juspeed);
        Assert.Equal(8, h.speed);
        Assert.Equal((before.bomcount + 1, before.farbomcount + 1, before.bomlong + 1), (h.bomcount, h.farbomcount, h.bomlong));
    }

    [Fact]
    public void AiHeadsForAnItem()
    {
        Do("scene battle");
        Hero ai = manager.instance.main.First(h => h != Player);
        // This is the cell 3 steps toward z = 0; an AI at z = 8.5 gives z = 5.5, and one at z =
        // -8.5 gives z = -5.5.
        Vector3 cell = ai.pos + Vector3.back * 3 * Mathf.Abs(ai.pos.z) / ai.pos.z;
        int count = ai.bomcount;
        manager.instance.Spawn(Resources.Load("wz/pp") as GameObject, cell + Vector3.up * 3);

        Do("wait 0.6");
        Assert.Equal(cell, ai.GetComponent<AiController>().wuzipos);
        Do("wait 1.5");
        Assert.DoesNotContain(cell, manager.instance.ItemCells);
        Assert.Equal(count + 1, ai.bomcount);
    }
}
