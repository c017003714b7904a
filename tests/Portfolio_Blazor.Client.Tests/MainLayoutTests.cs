/*
 * Renders MainLayout with a CascadeProbe as its body, so the cascading values the layout hands
 * down can be read off the probe after clicks on the app bar or a simulated viewport change.
 */
using Bunit;
using MudBlazor;
using MudBlazor.Services;
using Portfolio_Blazor.Client.Shared;
using Xunit;

namespace Portfolio_Blazor.Client.Tests;

public class MainLayoutTests : SiteContext
{
    private IRenderedComponent<MainLayout> RenderLayout() =>
        Render<MainLayout>(p => p.Add(x => x.Body, b =>
        {
            b.OpenComponent<CascadeProbe>(0);
            b.CloseComponent();
        }));

    [Fact]
    public void AppbarToggleSwitchesDarkModeForThePage()
    {
        var layout = RenderLayout();
        var page = layout.FindComponent<CascadeProbe>();
        Assert.False(page.Instance.DarkMode);

        // The second header button toggles dark mode, and two presses bring it back to false.
        layout.FindAll("header button")[1].Click();
        Assert.True(page.Instance.DarkMode);

        layout.FindAll("header button")[1].Click();
        Assert.False(page.Instance.DarkMode);
    }

    [Fact]
    public void AppbarMenuButtonOpensTheDrawerAndShowsTheMenuLabels()
    {
        var layout = RenderLayout();
        Assert.Empty(layout.FindAll(".def.appear"));
        Assert.Empty(layout.FindAll(".signature"));

        // The first header button opens the drawer, after which three menu labels and the
        // signature are rendered.
        layout.FindAll("header button")[0].Click();

        Assert.NotEmpty(layout.FindAll(".mud-drawer--open"));
        Assert.Equal(3, layout.FindAll(".def.appear").Count);
        Assert.NotEmpty(layout.FindAll(".signature"));
    }

    [Theory]
    [InlineData(700, true, false)]
    [InlineData(500, true, true)]
    public async Task ViewportWidthSetsTabletAndMobile(int width, bool tablet, bool mobile)
    {
        var layout = RenderLayout();
        var page = layout.FindComponent<CascadeProbe>();
        var size = new BrowserWindowSize { Width = width, Height = 800 };

        // Calls the layout's viewport observer directly, as MudBlazor does on a resize. The
        // breakpoint is Md in both cases, so the expected flags differ only by Width: 700 sets
        // Tablet alone, and 500 sets both.
        await layout.InvokeAsync(() => ((IBrowserViewportObserver)layout.Instance)
            .NotifyBrowserViewportChangeAsync(new BrowserViewportEventArgs(Guid.NewGuid(), size, Breakpoint.Md)));

        Assert.Equal(tablet, page.Instance.Tablet);
        Assert.Equal(mobile, page.Instance.Mobile);
    }
}
