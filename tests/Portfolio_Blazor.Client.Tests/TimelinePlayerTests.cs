/*
 * Tests TimelinePlayer on the test page and on its own, fed a step set through a cascade named
 * "Timelines". The tests read each title's colour class and press the nav buttons by index. Two
 * tests wait real seconds for its timed playback.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Portfolio_Blazor.Client.Components;
using Xunit;

namespace Portfolio_Blazor.Client.Tests;

public class TimelinePlayerTests : SiteContext
{
    private static IEnumerable<string> Colours(IRenderedComponent<TimelinePlayer> player) =>
        player.FindAll(".timeline-titles").Select(t => t.ClassList.First(c => c.StartsWith("mud-") && c.EndsWith("-text")));

    private static void Press(IRenderedComponent<TimelinePlayer> player, int button) =>
        player.FindAll(".nav-buttons button")[button].Click();

    /// <summary>
    /// The player reads its steps from this named cascade, so the cascade is rendered around it and
    /// the player is found inside.
    /// </summary>
    private IRenderedComponent<TimelinePlayer> Player(HashSet<TimelinePlayer.Timeline> steps, Action finished) =>
        Render<CascadingValue<HashSet<TimelinePlayer.Timeline>>>(p => p
            .Add(c => c.Name, "Timelines")
            .Add(c => c.Value, steps)
            .AddChildContent<TimelinePlayer>(t => t.Add(x => x.Finished, finished)))
            .FindComponent<TimelinePlayer>();

    [Fact]
    public void TestPagePlaysTheXamarinStepsWithItsButtons()
    {
        Services.GetRequiredService<NavigationManager>().NavigateTo("test");
        var page = Render<App>();
        var player = page.FindComponent<TimelinePlayer>();

        Assert.Contains("C# Xamarin", player.Find(".header").TextContent);
        Assert.Equal(["MVVM", "XAML - Native environment", "State Management - Async API Calls", "Testing - Deployment"],
            player.FindAll(".timeline-titles").Select(t => t.TextContent));
        // The first step starts coloured success because its tuple flag is true, and the others
        // stay transparent.
        Assert.Equal(["mud-success-text", "mud-transparent-text", "mud-transparent-text", "mud-transparent-text"], Colours(player));

        Press(player, 1); // pause the playback the first render started
        // Button 2 moves on one step: the passed step turns primary and the new one success.
        // Pressing 2 then 0 ends on the same step, and 3 returns to the first.
        Press(player, 2);
        Assert.Equal(["mud-primary-text", "mud-success-text", "mud-transparent-text", "mud-transparent-text"], Colours(player));
        Press(player, 2);
        Press(player, 0);
        Assert.Equal(["mud-primary-text", "mud-success-text", "mud-transparent-text", "mud-transparent-text"], Colours(player));
        Press(player, 3);
        Assert.Equal(["mud-success-text", "mud-transparent-text", "mud-transparent-text", "mud-transparent-text"], Colours(player));
    }

    [Fact]
    public void NextPastTheLastStepRaisesFinishedAndWrapsToTheFirst()
    {
        var finished = 0;
        var steps = new HashSet<TimelinePlayer.Timeline>
        {
            new() { Visible = true, Title = "One" },
            new() { Title = "Two" },
        };
        var player = Player(steps, () => finished++);

        Press(player, 1);
        Press(player, 2);
        // Moving from One to Two raises nothing. The next press past Two raises Finished once and
        // returns to the first step, where button 0 is disabled.
        Assert.Equal(0, finished);
        Press(player, 2);

        Assert.Equal(1, finished);
        Assert.True(player.FindAll(".nav-buttons button")[0].HasAttribute("disabled"));
    }

    [Fact]
    public async Task PauseAndPlayWithinATickAdvanceOneStepPerTick()
    {
        var player = Player([new() { Title = "One" }, new() { Title = "Two" }, new() { Title = "Three" }], () => { });

        // Pausing and then playing right away must not speed playback: seven seconds later the
        // index has moved only one step, to 1.
        Press(player, 1);
        Press(player, 1);
        await Task.Delay(TimeSpan.FromSeconds(7));

        Assert.Equal(1, player.Instance._index);
    }

    [Fact]
    public async Task AutoplayPastTheLastStepFinishesAndRestsOnTheFirst()
    {
        var finished = 0;
        var player = Player([new() { Title = "One" }], () => finished++);

        // With a single step, playback past it raises Finished once, rests on index 0 and stops.
        await Task.Delay(TimeSpan.FromSeconds(11));

        Assert.Equal(1, finished);
        Assert.Equal(0, player.Instance._index);
        Assert.False(player.Instance._isPlaying);
    }
}
