/*
 * Checks narrower rules behind the JobTests scenarios and reuses its helpers through the static
 * import. Each test restarts the scenes, sets fields or calls component methods directly, and
 * steps the engine only where it must act.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static JobTests;

// The rules, branches and error paths that the jobs rest on.
public class RuleTests
{
    [Fact]
    public void PadStartNeedsPlayerOneAndTwoOrFourPlayers()
    {
        Scenes.Start();
        // The join scene's player object is kept so the test can show it survives refused starts
        // and is destroyed once the game starts.
        GameObject L_joinScenePlayer = Player(0).gameObject;
        // With pad 2 alone, Start must leave the game joining, with UI_JOIN still the last sound.
        Steps("pad2:A", "", "pad2:Start", "", "");
        Assert.Equal(GameManager.GameState.JOIN_GAME, GameManager.m_main.GetGameState());
        Assert.Equal("UI_JOIN", GameManager.m_main.MainSource().lastPlayed.name);

        // Pads 1, 2 and 3 make three players, and Start is still refused, though the test expects
        // UI_START to have played.
        Steps("pad1:A pad3:A", "", "pad1:Start", "", "");
        Assert.Equal(GameManager.GameState.JOIN_GAME, GameManager.m_main.GetGameState());
        Assert.Equal("UI_START", GameManager.m_main.MainSource().lastPlayed.name);
        Assert.True(L_joinScenePlayer != null);

        // With pad 4 all four players have joined, so pad 1's Start begins the game with four
        // players.
        Steps("pad4:A", "", "pad1:Start", "", "");
        Assert.Equal(GameManager.GameState.PLAYING_GAME, GameManager.m_main.GetGameState());
        Assert.True(L_joinScenePlayer == null);
        Assert.Equal(4, Find<InputController>().players.Count);
    }

    [Fact]
    public void BlowerPushesOnlyInsideItsConeAndReach()
    {
        Scenes.Start();
        BlowingBehaviour L_blower = Blower(0);
        // Blowing is forced on with fixed strengths. Four leaves from index 50 on are placed ahead
        // within reach, off to the side, behind, and 5.5 ahead beyond reach.
        L_blower.m_isBlowing = true;
        L_blower.m_maxBlowStrength = 1;
        L_blower.m_minBlowStrength = 0.1f;
        List<GameObject> L_leaves = Find<Spawningscript>().GetLeaves().Skip(50).ToList();
        Vector3[] L_offsets = { new Vector3(0, 0, 2.5f), new Vector3(2, 0, 1), new Vector3(0, 0, -2), new Vector3(0, 0, 5.5f) };
        for (int i = 0; i < L_offsets.Length; i++)
        {
            L_leaves[i].SetActive(true);
            L_leaves[i].transform.position = L_blower.transform.position + L_offsets[i];
        }
        Steps("", "");
        // After two steps only the leaf straight ahead has a z velocity, about 0.011, and the
        // others stay still.
        Assert.Equal(new[] { 0.011f, 0, 0, 0 }, L_leaves.Take(4).Select(l => l.GetComponent<Rigidbody>().velocity.z), new FloatTolerance());

        L_leaves[3].transform.position = L_blower.transform.position + L_offsets[3];
        // ConeResize(1, 0) adds one to the base reach, which must bring the leaf 5.5 ahead within
        // reach.
        Player(0).ConeResize(1, 0);
        Steps("", "", "");
        Assert.True(L_leaves[3].GetComponent<Rigidbody>().velocity.z > 0);
    }

    /// <summary>
    /// Matches floats within an absolute 1e-5. GetHashCode returns one value for all floats, so
    /// hashing never separates values that Equals would match.
    /// </summary>
    class FloatTolerance : IEqualityComparer<float>
    {
        public bool Equals(float a, float b) => System.Math.Abs(a - b) < 1e-5f;
        public int GetHashCode(float a) => 0;
    }

    [Fact]
    public void PickUpsStartFromTheBaseValues()
    {
        Scenes.Start();
        PlayerController L_player = Player(0);
        BlowingBehaviour L_blower = Blower(0);
        // Calling each change twice must equal calling it once, because both work from the base
        // values. Reach ends at base + 2, not base + 4, and strengths end at base × 2, not × 4.
        L_player.ConeResize(2, 10);
        L_player.ConeResize(2, 10);
        L_player.StrengthChange(2);
        L_player.StrengthChange(2);
        Assert.Equal(new[] { L_blower.m_baseReach + 2, L_blower.m_baseBlowingAngle + 10, L_blower.m_baseMaxBlowStrength * 2, L_blower.m_baseMinBlowStrength * 2 },
            new[] { L_blower.m_reach, L_blower.m_blowingAngle, L_blower.m_maxBlowStrength, L_blower.m_minBlowStrength });
        // ConeResize(0, 0) and StrengthChange(1) restore all four values to base.
        L_player.ConeResize(0, 0);
        L_player.StrengthChange(1);
        Assert.Equal(new[] { L_blower.m_baseReach, L_blower.m_baseBlowingAngle, L_blower.m_baseMaxBlowStrength, L_blower.m_baseMinBlowStrength },
            new[] { L_blower.m_reach, L_blower.m_blowingAngle, L_blower.m_maxBlowStrength, L_blower.m_minBlowStrength });
    }

    [Fact]
    public void SpawnPointsKeepToTheirShapes()
    {
        Scenes.Start();
        // Each spawn point places the last leaf 200 times, and each position is checked against
        // that point's shape in the horizontal plane.
        GameObject L_leaf = Find<Spawningscript>().GetLeaves().Last();
        foreach (LeafSpawnPoint L_point in Find<Spawningscript>().m_spawnPoints)
        {
            for (int i = 0; i < 200; i++)
            {
                L_point.SpawnLeaf(L_leaf);
                Vector3 L_offset = L_leaf.transform.position - L_point.transform.position;
                float L_distance = new Vector3(L_offset.x, 0, L_offset.z).magnitude;
                Assert.True(L_leaf.activeSelf);
                // Circles must land between the inner and outer radius, and quads within half the
                // size on each axis. Any other point is cast to QuadrantSpawn, so another type
                // throws.
                if (L_point is CircleSpawn L_circle)
                {
                    Assert.InRange(L_distance, L_circle.m_innerRadius, L_circle.m_radius);
                }
                else if (L_point is QuadSpawn L_quad)
                {
                    Assert.True(System.Math.Abs(L_offset.x) <= L_quad.m_quadSize.x / 2 && System.Math.Abs(L_offset.z) <= L_quad.m_quadSize.y / 2);
                }
                else
                {
                    QuadrantSpawn L_quadrants = (QuadrantSpawn)L_point;
                    Assert.InRange(L_distance, L_quadrants.m_innerRadius, L_quadrants.m_radius);
                    // The quadrant index comes from the offset. z > 0 with x > 0 gives 0, any
                    // other z > 0 gives 1, z ≤ 0 with x < 0 gives 2, and anything else gives 3.
                    // For example, (-1, 0, -1) maps to 2, and that quadrant must be enabled.
                    Assert.True(L_quadrants.m_quadRant[L_offset.z > 0 ? (L_offset.x > 0 ? 0 : 1) : (L_offset.x < 0 ? 2 : 3)]);
                }
            }
        }

        QuadrantSpawn L_blocked = Find<QuadrantSpawn>();
        // With all four quadrants disabled, SpawnLeaf must leave an inactive leaf inactive.
        L_blocked.m_quadRant = new bool[4];
        L_leaf.SetActive(false);
        L_blocked.SpawnLeaf(L_leaf);
        Assert.False(L_leaf.activeSelf);
    }

    [Fact]
    public void LeafInTwoGardensCountsForBoth()
    {
        Scenes.Start();
        GardenSpaces L_gardens = Find<GardenSpaces>();
        // With the radius widened to 8, leaf 3 at the midpoint of gardens 0 and 1 counts in both.
        // The test expects 4, 4, 2, 1.
        L_gardens.m_radius = 8;
        Find<Spawningscript>().GetLeaves()[3].transform.position = (L_gardens.m_centers[0].position + L_gardens.m_centers[1].position) / 2;
        Steps("");
        Assert.Equal(new[] { 4, 4, 2, 1 }, L_gardens.GetScore());
    }

    [Fact]
    public void BuffPickUpIsUndoneAfterItsDuration()
    {
        Play();
        // The clone's name matches an s_icons key, so Claim can check its icon.
        Claim(Object.Instantiate(Resources.Load<GameObject>("Pickup/PickupBlowPowerIncrease"), new Vector3(0, 0, -10), Quaternion.identity).GetComponent<PickUp>());
    }

    [Fact]
    public void PickUpDroppedOnAStandingPlayerIsClaimedAtOnce()
    {
        Play();
        foreach (PickUpSpawner L_spawner in All<PickUpSpawner>())
        {
            // Every spawner is moved onto player 0 with a zero radius, so the spawned pickup lands
            // on the player, who must own it before Claim repeats the checks.
            L_spawner.transform.position = Player(0).transform.position;
            L_spawner.m_spawnRadius = 0;
        }
        Steps("*250");
        PickUp L_pickUp = All<PickUp>().Single();
        Assert.Same(Player(0).transform, L_pickUp.transform.parent);
        Claim(L_pickUp);
    }
}
