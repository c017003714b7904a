/*
 * Drives the About story through App at "/" with wheel, touch and button events, reading the
 * current chapter from the .kronos text. The tests pin the range 0 to 90, playback and how a wheel
 * stops it, and the Replay, Start, Skip and Reset controls. They also check how the visitor flag
 * chooses between chapter 0 and the closing banner at 90 when About opens again.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Portfolio_Blazor.Client.Tests;

/// <summary>The story on About, through App at "/" as a visitor drives it.</summary>
public class StoryTests : SiteContext
{
    private readonly IRenderedComponent<App> _app;

    public StoryTests() => _app = Render<App>();

    /// <summary>
    /// Takes the text before the first slash and strips the word Chapter, so "Chapter 12 / 90"
    /// gives 12; int.Parse throws if the text changes shape.
    /// </summary>
    private int Chapter => int.Parse(_app.Find(".kronos").TextContent.Split('/')[0].Replace("Chapter", "").Trim());

    private void Wheel(int times, double deltaY = 100)
    {
        // Finds the container again for each event, as every wheel may re-render it; a positive
        // DeltaY moves forward.
        for (var i = 0; i < times; i++)
            _app.Find(".main-container").Wheel(new WheelEventArgs { DeltaY = deltaY });
    }

    private void ClickButton(string text) =>
        _app.FindAll("button, .mud-chip").First(b => b.TextContent.Trim().Equals(text, StringComparison.OrdinalIgnoreCase)).Click();

    /// <summary>Leaves the page and comes back, so About starts again from the visitor flag.</summary>
    private void Revisit()
    {
        var navigation = Services.GetRequiredService<NavigationManager>();
        navigation.NavigateTo("expertise/experience");
        navigation.NavigateTo("");
    }

    [Fact]
    public void ReturningVisitorStartsAtTheBannerWhichReplaysTheStory()
    {
        Assert.Equal(90, Chapter);
        Assert.Contains("Thanks for visiting", _app.Markup);

        ClickButton("Replay");

        Assert.Equal(0, Chapter);
        Assert.Contains("Welcome", _app.Markup);
        Assert.DoesNotContain("Thanks for visiting", _app.Markup);
    }

    [Fact]
    public void StartPlaysTheChaptersAndRemovesTheIntroduction()
    {
        ClickButton("Replay");
        ClickButton("Start");

        _app.WaitForAssertion(() => Assert.True(Chapter > 3), TimeSpan.FromSeconds(5));
        Assert.DoesNotContain("Welcome", _app.Markup);

        // One wheel stops playback: the chapter read after 300 ms is unchanged 400 ms later.
        Wheel(1);
        Thread.Sleep(300);
        var stopped = Chapter;
        Thread.Sleep(400);
        Assert.Equal(stopped, Chapter);
    }

    [Fact]
    public void WheelMovesOneChapterWithinZeroAndNinety()
    {
        // Each event moves one chapter. Wheeling forward at 90 stays at 90, and wheeling back at 0
        // stays at 0.
        Wheel(1);
        Assert.Equal(90, Chapter);
        Wheel(1, -100);
        Assert.Equal(89, Chapter);

        ClickButton("Replay");
        Wheel(1, -100);
        Assert.Equal(0, Chapter);
        Wheel(1);
        Assert.Equal(1, Chapter);
    }

    [Fact]
    public void SwipeUpMovesForwardAndSwipeDownMovesBack()
    {
        ClickButton("Replay");
        var container = _app.Find(".main-container");
        // The touch start at 300 is the reference. Moving to 270, 30 pixels up, goes forward one
        // chapter, and moving to 320 goes back.
        container.TouchStart(new TouchEventArgs { Touches = [new TouchPoint { ClientY = 300 }] });

        _app.Find(".main-container").TouchMove(new TouchEventArgs { Touches = [new TouchPoint { ClientY = 270 }] });
        Assert.Equal(1, Chapter);

        _app.Find(".main-container").TouchMove(new TouchEventArgs { Touches = [new TouchPoint { ClientY = 320 }] });
        Assert.Equal(0, Chapter);
    }

    [Fact]
    public void ResetAndSkipChipsShowBetweenChaptersAndSetTheVisitorFlag()
    {
        ClickButton("Replay");
        // Four wheels reach chapter 4 with no chips, and the fifth brings them. Skip and Reset
        // each also fix where About restarts after Revisit.
        Wheel(4);
        Assert.Empty(_app.FindAll(".mud-chip"));
        Wheel(1);

        ClickButton("Skip");
        Assert.Equal(90, Chapter);
        Revisit();
        Assert.Equal(90, Chapter);

        // Eleven wheels back from 90 land on 79.
        Wheel(11, -100);
        ClickButton("Reset");
        Assert.Equal(0, Chapter);
        Revisit();
        Assert.Equal(0, Chapter);
    }

    /// <summary>
    /// Reaching chapter 80 still restarts at 0, while 81 marks the visitor as returning, who
    /// restarts at 90.
    /// </summary>
    [Theory]
    [InlineData(80, 0)]
    [InlineData(81, 90)]
    public void VisitorStaysNewUntilPastChapterEighty(int chapter, int startsAt)
    {
        ClickButton("Replay");
        Wheel(chapter);

        Revisit();

        Assert.Equal(startsAt, Chapter);
    }
}
