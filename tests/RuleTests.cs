/*
 * Checks three small rules on their own: how the stamina table picks an entry for a value, how
 * money is grouped into thousands and read back, and what text and bar width the launch screen
 * shows for each task type, language and late message.
 */
using System.Globalization;
using ixteria;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RuleTests {
    [Fact]
    public void StaminaPicksTheRangeHoldingTheValueElseTheLastAdded() {
        var stamina = new Stamina();
        Assert.Equal(1, stamina.GetStaminaRate(5));
        Assert.Null(stamina.GetStaminaContent(5));
        stamina.AddConfig(0, 10, 1, "x1");
        stamina.AddConfig(11, 50, 2, "x2");
        // This third range overlaps both earlier ones, and the checks below show it never answers:
        // 10 still gets rate 1, 11 gets 2, and values outside every range, such as 99 and -3, get
        // the x2 entry.
        stamina.AddConfig(5, 20, 9, "overlap");
        Assert.Equal(1, stamina.GetStaminaRate(10));
        Assert.Equal(2, stamina.GetStaminaRate(11));
        Assert.Equal("x2", stamina.GetStaminaContent(99));
        Assert.Equal(2, stamina.GetStaminaRate(-3));
    }

    [Fact]
    public void FormatMoneyGroupsThousandsAndReadsThemBack() {
        // Set so the thousands separator is a comma on any machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Assert.Equal("1,234,567", FormatMoney.convert(1234567));
        Assert.Equal(1234567, FormatMoney.recover("1,234,567"));
        Assert.Throws<System.FormatException>(() => FormatMoney.recover("1.5"));
    }

    [Fact]
    public void LaunchControllerShowsTypeTextsAndABarOf99Percent() {
        Play.Reset();
        var go = new GameObject("launch");
        go.SetActive(false);
        var launch = go.AddComponent<LaunchController>();
        launch.progMsg = new GameObject("msg").AddComponent<Text>();
        launch.progMax = new GameObject("max").AddComponent<RectTransform>();
        launch.progCurr = new GameObject("curr").AddComponent<RectTransform>();
        launch.progMax.sizeDelta = new Vector2(500, 20);
        go.SetActive(true);

        launch.Initiate("", 100, 1);
        launch.UpdateProgress(50);
        Assert.Equal("50% extracting files ...", launch.progMsg.text);
        // The full bar is 99% of progMax's 500 width, so 50 of 100 gives 500 × 0.99 × 0.5 = 247.5.
        Assert.Equal(247.5f, launch.progCurr.sizeDelta.x, 3);
        launch.Initiate(launch.getUpdateDes("1.0.0", "1.0.1"), 4, 2);
        Assert.Equal("0% update from 1.0.0 to 1.0.1 ...", launch.progMsg.text);
        PlayerPrefs.SetInt("language", 1);
        launch.Initiate("", 100, 3);
        Assert.Equal("0% 资源初始化 ...", launch.progMsg.text);

        AppFacade.Instance.SendMessageCommand("UpdateMessage", "解包完成!!!");
        Assert.Equal("解包完成!!!", launch.progMsg.text);
        // Once the object is inactive, UpdateMessage no longer changes the text.
        go.SetActive(false);
        AppFacade.Instance.SendMessageCommand("UpdateMessage", "late");
        Assert.Equal("解包完成!!!", launch.progMsg.text);
    }
}
