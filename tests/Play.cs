using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Starts a new run of the example's battle, as a player pressing Play would.
/// </summary>
static class Play
{
    public static void Battle(float seconds = 3.2f)
    {
        Host.Reset();
        System.Console.SetError(TextWriter.Null);
        Host.RegisterLevels(global::Battle.Build);
        Application.LoadLevel(0);
        Host.Frame();
        Host.Seconds(seconds);
    }

    public static GameObject Tank(bool bot) =>
        GameObject.FindGameObjectsWithTag("tank").First(t => t.GetComponent<PlayerManager>().bot == bot);
}
