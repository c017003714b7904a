/*
 * Renders the playground through App to check that its scripts are invoked, that its demos close
 * and reopen, and that the theme picker writes MainLayout's palette and Reset restores it. It also
 * renders MemoryAllocation alone to check its reversal and chart series.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using MudBlazor.Utilities;
using Portfolio_Blazor.Client.Components.Playground;
using Portfolio_Blazor.Client.Shared;
using Xunit;

namespace Portfolio_Blazor.Client.Tests;

public class PlaygroundTests : SiteContext
{
    private IRenderedComponent<App> RenderPlayground()
    {
        Services.GetRequiredService<NavigationManager>().NavigateTo("playground");
        return Render<App>();
    }

    [Fact]
    public void PlaygroundStartsTheScriptsAndClosesAndReopensDemos()
    {
        var app = RenderPlayground();

        // Loose JS mode records calls without answering them, so these only confirm the page asked
        // for both scripts.
        JSInterop.VerifyInvoke("Flappy");
        JSInterop.VerifyInvoke("Waves");
        Assert.Single(app.FindComponents<MemoryAllocation>());

        // Closing MemoryAllocation removes it while ThemePlayer stays, and its button in the page
        // brings it back.
        app.FindComponent<MemoryAllocation>().FindAll("button").First(b => b.TextContent.Trim() == "Close").Click();
        Assert.Empty(app.FindComponents<MemoryAllocation>());
        Assert.Single(app.FindComponents<ThemePlayer>());

        app.FindAll("button").First(b => b.TextContent.Trim() == "Memory Allocation").Click();
        Assert.Single(app.FindComponents<MemoryAllocation>());
    }

    [Fact]
    public async Task ThemePickerWritesTheLayoutPaletteAndResetRestoresIt()
    {
        var app = RenderPlayground();
        var layout = app.FindComponent<MainLayout>();
        var picker = app.FindComponent<ThemePlayer>().FindComponents<MudColorPicker>()[0];

        // Raises both the value callback and the text callback of the first colour picker.
        await picker.InvokeAsync(() => picker.Instance.ValueChanged.InvokeAsync(new MudColor("#ff0000")));
        await picker.InvokeAsync(() => picker.Instance.TextChanged.InvokeAsync("#ff0000"));

        // HexA output appends the alpha byte, hence ff after ff0000; the markup carries the same
        // colour as a CSS variable.
        Assert.Equal("#ff0000ff", layout.Instance._theme.PaletteLight.Primary.ToString(MudColorOutputFormats.HexA));
        Assert.Contains("--mud-palette-primary: rgba(255,0,0,1)", app.Markup);

        app.FindComponent<ThemePlayer>().FindAll("button").First(b => b.TextContent.Trim() == "Reset").Click();
        // Reset brings back MudBlazor's indigo default, compared case-insensitively since hex case
        // can differ; 63,81,181 is that colour in rgba.
        Assert.Equal(Colors.Indigo.Default, layout.Instance._theme.PaletteLight.Primary.ToString(MudColorOutputFormats.Hex), ignoreCase: true);
        Assert.Contains("--mud-palette-primary: rgba(63,81,181,1)", app.Markup);
    }

    [Fact]
    public void MemoryAllocationReversesAnEditedSentenceAndCountsBothWays()
    {
        var card = Render<MemoryAllocation>();
        card.Find("input").Change("ab cd");

        card.FindAll("button").First(b => b.TextContent.Trim() == "String").Click();
        card.FindAll("button").First(b => b.TextContent.Trim() == "Span").Click();

        // Both the String and the Span buttons print the characters of "ab cd" in reverse.
        Assert.Equal(2, card.FindAll("p").Count(p => p.TextContent == "dc ba"));
        var series = card.FindComponent<MudChart>().Instance.ChartSeries;
        Assert.Equal([0, 14, 0], series[0].Data);
        Assert.Equal([0, 10, 0], series[1].Data);

        card.FindAll("button").First(b => b.TextContent.Trim() == "Reset").Click();
        Assert.Equal([0, 0.01, 0], card.FindComponent<MudChart>().Instance.ChartSeries[0].Data);
    }
}
