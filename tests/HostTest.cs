using System.IO;
using UnityEngine;

// The engine and the scripts keep static state: tests run one at a time, each on a fresh host.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public abstract class HostTest
{
    protected HostTest()
    {
        Host.Reset("Stage");
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "stand-in-tests-playerprefs.txt");
        // Removing the file drops values that earlier tests saved.
        File.Delete(PlayerPrefs.FilePath);
        PlayerPrefs.FilePath = PlayerPrefs.FilePath;
        GlobalSettings.enjoyMode = GlobalSettings.oneShotKill = GlobalSettings.noDamageBetweenBullet = false;
        CharacterSelection.currentSelectedCharacterInfo = null;
        PauseController.isPause = false;
        GameManager.currentDifficulty = 2;
        // A fixed seed keeps random spawns the same on every run.
        Random.InitState(7);
    }

    /// <summary>The scripts threw nothing (the host logs their exceptions and goes on, as Unity does).</summary>
    protected static void NoErrors()
    {
        Xunit.Assert.Empty(Host.Errors);
    }
}
