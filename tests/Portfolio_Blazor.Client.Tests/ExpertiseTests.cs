/*
 * Renders the whole App at the expertise addresses and checks the pages through their markup. On
 * the expertise page it checks the three Versatile components, the slider tabs and chips, the
 * graph card and the link to the experience page. On the experience page it checks how the first
 * carousel's nav buttons change the colour class of each timeline title.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Portfolio_Blazor.Client.Components;
using Xunit;

namespace Portfolio_Blazor.Client.Tests;

public class ExpertiseTests : SiteContext
{
    /// <summary>
    /// Navigates before rendering so the router inside App resolves the given address on the first
    /// render.
    /// </summary>
    private IRenderedComponent<App> RenderAt(string address)
    {
        Services.GetRequiredService<NavigationManager>().NavigateTo(address);
        return Render<App>();
    }

    /// <summary>
    /// Returns the first class of the form mud-…-text, which is how each title carries its colour;
    /// First throws if a title has none.
    /// </summary>
    private static string TitleColour(AngleSharp.Dom.IElement title) =>
        title.ClassList.First(c => c.StartsWith("mud-") && c.EndsWith("-text"));

    [Fact]
    public void ExpertiseShowsSliderAndGraphCardsThroughVersatile()
    {
        var app = RenderAt("expertise");

        Assert.Equal(3, app.FindComponents<Versatile>().Count);
        Assert.Contains("C# Xamarin", app.Find(".mud-expand-panel-header").TextContent);
        var slider = app.Find(".mud-card.slider");
        Assert.Equal(["Architecture", "UI", "Data", "Delivery"], slider.QuerySelectorAll(".mud-tab").Select(t => t.TextContent.Trim()));
        Assert.Equal(["MVVM", "Model", "View", "ViewModel"], slider.QuerySelectorAll(".mud-chip").Select(c => c.TextContent.Trim()));
        Assert.NotNull(app.Find(".mud-card.graph svg"));
        Assert.Contains(app.FindAll("a"), a => a.GetAttribute("href") == "expertise/experience");
    }

    [Fact]
    public void ExperienceButtonsMoveTheXamarinCarouselAndItsTimeline()
    {
        var app = RenderAt("expertise/experience");
        IEnumerable<string> Xamarin() => app.FindAll(".project-info")[0].QuerySelectorAll(".timeline-titles").Select(TitleColour);
        void Click(int button) => app.FindAll(".nav-buttons")[0].QuerySelectorAll("button")[button].Click();

        // Button 1 pressed once colours the first title secondary. Pressed again, that title turns
        // primary and the second becomes secondary. Button 0 steps back, and 1 then 2 leaves every
        // title transparent.
        Click(1);
        Assert.Equal(["mud-secondary-text", "mud-transparent-text", "mud-transparent-text", "mud-transparent-text"], Xamarin());
        Click(1);
        Assert.Equal(["mud-primary-text", "mud-secondary-text", "mud-transparent-text", "mud-transparent-text"], Xamarin());
        Click(0);
        Assert.Equal(["mud-secondary-text", "mud-transparent-text", "mud-transparent-text", "mud-transparent-text"], Xamarin());
        Click(1);
        Click(2);
        Assert.All(Xamarin(), c => Assert.Equal("mud-transparent-text", c));
    }
}
