/*
 * Plays level 1 from the map: the checklist first opens with nothing ticked, then finishing the
 * first step turns the Progress button away from identity until it is tapped, and only check1 then
 * appears.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The progress button, its spin on a finished step and the checklist it opens.</summary>
public class ChecklistTests
{
    /// <summary>
    /// Entry i-1 is true when an object named check i exists.
    /// </summary>
    private static bool[] Checks() => Enumerable.Range(1, 5).Select(i => GamePlayer.Find("check" + i) != null).ToArray();

    [Fact]
    public void AFinishedStepSpinsTheProgressButtonAndIsTickedInTheChecklist()
    {
        Play p = new Play().ToMap().Do("tap L1", "wait 15.5", "tap Progress", "wait 1");
        Assert.True(p.Saw("[popup] Level1CheckList"));
        Assert.Equal(new bool[5], Checks());
        p.Do("tap BtnClose", "wait 3", "drag Tool1 mouth", "wait 4.3");
        Assert.NotEqual(Quaternion.identity, GamePlayer.Find("Progress").transform.localRotation);
        p.Do("wait 1", "tap Progress", "wait 1");
        Assert.Equal(Quaternion.identity, GamePlayer.Find("Progress").transform.localRotation);
        Assert.Equal(new[] { true, false, false, false, false }, Checks());
    }
}
