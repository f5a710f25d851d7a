/*
 * Runs the example's entry point in-process with an ability name and a challenge name. It captures
 * everything written to the console and checks for the printed components and log lines by
 * substring.
 */
using System;
using System.IO;
using Xunit;

// One class, as the stand-in's state is static.
public class Tests
{
    static string Run(params string[] args)
    {
        var output = new StringWriter();
        // Output is redirected for the whole process and is not restored, so Debug.Log lines land
        // here too.
        Console.SetOut(output);
        // Invoke takes the entry point's parameters as an array, so the argument array is wrapped
        // once more.
        typeof(UIManager).Assembly.EntryPoint.Invoke(null, [args]);
        return output.ToString();
    }

    [Fact]
    public void SixShooterKnocksBackAndOrphansSouls()
    {
        var output = Run("SixShooter", "KillPuzzle");
        Assert.Contains("Knockback {\"KnockbackDirection\":{\"x\":0,\"y\":0,\"z\":1},\"Decay\":0.8,\"Strength\":25}", output);
        Assert.Contains("OrphanSoulsRequestRPC {\"Amount\":3,\"GroupID\":7,\"Position\":{\"x\":0,\"y\":0,\"z\":10}}", output);
    }

    [Fact]
    public void PoisonVialRequestsAProjectile()
    {
        var output = Run("PoisonVial", "KillPuzzle");
        Assert.Contains("SpawnGhostProjectileCommandRequest {\"Ability\":\"PoisonVial\",\"VelocityLinear\":{\"x\":2,\"y\":0,\"z\":14}", output);
        Assert.Contains("\"Scale\":0.08}", output);
    }

    [Fact]
    public void StartedChallengeIsAnnouncedOnce()
    {
        var output = Run("PoisonVial", "ParkourCourse");
        Assert.Contains("Announcement \"Parkour course challenge active!\" for 3 seconds", output);
        // The request must be gone from the world by the time Program prints.
        Assert.DoesNotContain("StartChallengeRequestRPC", output);
    }
}
