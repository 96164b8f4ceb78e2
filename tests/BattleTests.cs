using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class BattleTests
{
    [Fact]
    public void BasesSpawnTheirTanks()
    {
        Host.Reset();
        Host.RegisterLevels(Battle.Build);
        Application.LoadLevel(0);
        Host.Frame();
        Host.Seconds(3.2f);
        Assert.Equal(3, GameObject.FindGameObjectsWithTag("tank").Length);
    }
}
