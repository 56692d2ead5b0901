using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 13: the progress button, its spin on a finished step and the checklist it opens.</summary>
public class ChecklistTests
{
    /// <summary>A run on the map with level N reachable and all levels bought, so no scene lock stands in the way.</summary>
    private static Play Level(int n, float wait) => new Play(new Dictionary<string, int> { ["UnlockMapLevel"] = n, ["CurrentLv"] = n, ["all_level"] = 1 })
        .ToMap().Do("tap L" + n, "wait " + wait);

    private static bool[] Checks() => Enumerable.Range(1, 5).Select(i => GamePlayer.Find("check" + i) != null).ToArray();

    [Fact]
    public void AFinishedStepSpinsTheProgressButtonAndIsTickedInTheChecklist()
    {
        Play p = Level(5, 19).Do("tap Progress", "wait 1");
        Assert.True(p.Saw("[popup] Level5CheckList"));
        Assert.Equal(new bool[5], Checks());
        p.Do("tap BtnClose", "wait 3", "drag Tool1 hairWater 7");
        Assert.NotEqual(Quaternion.identity, GamePlayer.Find("Progress").transform.localRotation);
        p.Do("wait 1", "tap Progress", "wait 1");
        Assert.Equal(Quaternion.identity, GamePlayer.Find("Progress").transform.localRotation);
        Assert.Equal(new[] { true, false, false, false, false }, Checks());
    }
}
