/*
 * Renders App at an unknown address and checks that the layout still frames the not-found text and
 * its looping Lottie animation.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Portfolio_Blazor.Client.Tests;

public class NotFoundTests : SiteContext
{
    [Fact]
    public void UnknownAddressShowsTheLayoutAndTheNotFoundAnimation()
    {
        Services.GetRequiredService<NavigationManager>().NavigateTo("no-such-page");

        var app = Render<App>();

        // Waits, since the not-found content may appear on a later render than the first.
        app.WaitForAssertion(() => Assert.Contains("Sorry, there's nothing at this address.", app.Markup));
        Assert.NotEmpty(app.FindAll(".mud-appbar"));
        Assert.NotEmpty(app.FindAll(".mud-drawer"));
        var player = app.Find("lottie-player");
        Assert.Equal("Lottie/404.json", player.GetAttribute("src"));
        Assert.True(player.HasAttribute("autoplay"));
        Assert.True(player.HasAttribute("loop"));
    }
}
