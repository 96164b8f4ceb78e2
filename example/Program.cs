using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start: builds the battle for every level and runs it, one command a line on standard input:
/// "&lt;key&gt; &lt;seconds&gt;" holds a key (right, left, left ctrl) that long, "wait &lt;seconds&gt;" lets it run.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Host.RegisterLevels(Battle.Build);
        Application.LoadLevel(0);
        Host.Frame();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            int split = line.Trim().LastIndexOf(' ');
            if (split < 0 || !float.TryParse(line.Trim().Substring(split + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
            {
                Console.WriteLine("say <key> <seconds> or wait <seconds>");
                continue;
            }
            string key = line.Trim().Substring(0, split).Trim();
            if (key != "wait")
                Host.Press(key);
            Host.Seconds(seconds);
            if (key != "wait")
                Host.Release(key);
            foreach (string tag in new[] { "tank", "base" })
                foreach (GameObject go in GameObject.FindGameObjectsWithTag(tag))
                    Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} team {1} at {2} health {3}", go.name,
                        go.GetComponent<PlayerManager>().CommandID, go.transform.position, go.GetComponent<TankHealth>().health));
        }
    }
}
