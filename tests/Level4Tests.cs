using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Level 4, the boutique, behind its scene lock.</summary>
public class Level4Tests
{
    /// <summary>
    /// Launches on a save at map level 4 and taps L4: the level meets its lock (an unpaid purchase changes nothing), the test
    /// pays the full version, the storyboard plays out; then, after atStart, the four clothes go into the basket round by round
    /// and the four outfit tools are used. The clothes rules are checked on the way.
    /// </summary>
    private static Play Dressed(Action<Play> atStart = null)
    {
        Play p = new Play(new Dictionary<string, int> { { "UnlockMapLevel", 4 }, { "CurrentLv", 4 } }).ToMap().Do("tap L4", "wait 6", "tap BtnFullVersion", "wait 1");
        Assert.True(p.Saw("[popup] IapPopUp") && p.Saw("[store] full_version unpaid"));
        Assert.False(p.Saw("[popup] StoryBoardPopup"));
        Services.Store.SetPaid("full_version");
        p.Do("tap BtnFullVersion", "wait 16");
        Assert.True(p.Saw("[popup] StoryBoardPopup") && p.Saw("[popup-close] StoryBoardPopup"));
        atStart?.Invoke(p);

        Image bar = GamePlayer.Find("stepBar").GetComponent<Image>();
        List<GameObject> waiting = Enumerable.Range(0, 4).Select(i => GamePlayer.Find("cloth_" + i)).ToList();
        for (int left = 3; left >= 0; left--)
        {
            // One cloth at a time is offered, and the basket notice shows its icon; the others can't be taken.
            GameObject offered = waiting.Single(c => c.GetComponent<BoxCollider2D>().enabled);
            string n = offered.name.Split('_')[1];
            Assert.Equal("Level4/icon_" + n, GamePlayer.Find("basketNotice/icon").GetComponent<SpriteRenderer>().sprite.name);
            waiting.Remove(offered);
            if (waiting.Count > 0)
            {
                Vector3 at = waiting[0].transform.position;
                p.Do("drag " + waiting[0].name + " basket");
                Assert.Equal(at, waiting[0].transform.position);
            }
            p.Do("drag " + offered.name + " basket", "wait 1.2");
            Assert.Equal("Level4/basket_" + n, offered.GetComponent<SpriteRenderer>().sprite.name);
            Assert.Equal("basket", offered.transform.parent.name);
            Assert.Equal(1 - left / 4f, bar.fillAmount, 3);
            p.Do("wait 2");
        }
        // Praise on every second cloth; the full bar goes, the fitting room and the tool bar come.
        string[] praise = { "perfect", "nice", "great", "amazing" };
        Assert.Equal(2, p.Lines.Count(l => praise.Any(w => l == "[sound] lv4/new/" + w)));
        Assert.True(ChangeClothPage.Instance.STEP_1);
        Assert.Null(GamePlayer.Find("stepBarBg"));
        p.Do("wait 4");

        foreach (string tool in new[] { "Tool1", "Tool2", "Tool3", "Tool4" }) p.Do("drag " + tool + " charactor", "wait 1");
        foreach (string part in new[] { "hairBand", "skirt", "legL", "legR", "bag" }) Assert.NotNull(GamePlayer.Find(part));
        foreach (string part in new[] { "defaultCloth", "defaultYao", "defaultFoot" }) Assert.Null(GamePlayer.Find(part));
        return p;
    }

    [Fact]
    public void PaidRunDressesUpSkipsTheTalkAndUnlocksMapLevel5()
    {
        Play p = Dressed().Do("wait 7", "tap Skip", "wait 4");
        Assert.True(p.Saw("[music] lv4/new/vanessa3"));
        Assert.False(p.Saw("[music] lv4/new/clooney1"));
        Assert.True(p.Saw("[popup] PresentPopup"));
        Assert.Equal(5, PlayerPrefs.GetInt("UnlockMapLevel"));
        Assert.Equal(1, PlayerPrefs.GetInt("lv_complete_count"));
        p.Do("tap BtnPresent", "wait 4");
        Assert.Equal("[scene] MapPage", p.Lines.Last(l => l.StartsWith("[scene]")));
    }

    [Fact]
    public void TalkPlaysInOrderToTheRewardAndAnimationEventsShowTheirLines()
    {
        Play p = Dressed(play =>
        {
            // The animation events: a line on its side with its voice, hidden after the given seconds; 0 keeps it; another speaker shows nothing.
            ChangeClothPage page = ChangeClothPage.Instance;
            page.PlaySoundWithText(new object[] { "lv4/a", "Hello", "left", false, 1f });
            page.PlaySound(new object[] { "lv4/b" });
            play.Do("wait 0.5");
            Assert.Equal("Hello", GamePlayer.Find("leftBubble/text").GetComponent<Text>().text);
            Assert.True(play.Saw("[music] lv4/a") && play.Saw("[sound] lv4/b"));
            play.Do("wait 1");
            Assert.Null(GamePlayer.Find("leftBubble"));
            page.PlaySoundWithText(new object[] { "lv4/c", "Hi", "right", false, 0f });
            page.PlaySoundWithText(new object[] { "lv4/d", "No", "middle", false, 0f });
            play.Do("wait 2");
            Assert.Equal("Hi", GamePlayer.Find("rightBubble/text").GetComponent<Text>().text);
            Assert.False(play.Saw("[music] lv4/d"));
            page.talkUIController.Hide();
        }).Clear().Do("wait 50");
        string[] voices = { "vanessa3", "clooney1", "vanessa4", "clooney2", "vanessa5", "clooney3" };
        Assert.Equal(voices.Select(v => "[music] lv4/new/" + v), p.Lines.Where(l => l.StartsWith("[music] lv4/new/")));
        Assert.Null(GamePlayer.Find("rightBubble"));
        Assert.True(p.Saw("[popup] PresentPopup"));
    }
}
