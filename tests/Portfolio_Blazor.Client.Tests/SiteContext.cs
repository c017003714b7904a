using Bunit;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using MudBlazor.Services;
using Xunit;

namespace Portfolio_Blazor.Client.Tests;

/// <summary>
/// A bunit context with the services Program.cs registers and a loose JS runtime, since the
/// scripts of wwwroot/js do not run here. The browser window reports a desktop width.
/// </summary>
public abstract class SiteContext : BunitContext, IAsyncLifetime
{
    protected SiteContext()
    {
        JSInterop.Mode = JSRuntimeMode.Loose;
        JSInterop.Setup<BrowserWindowSize>("mudResizeListener.getBrowserWindowSize")
            .SetResult(new BrowserWindowSize { Width = 1280, Height = 800 });
        Services.AddMudServices();
    }

    Task IAsyncLifetime.InitializeAsync() => Task.CompletedTask;

    Task IAsyncLifetime.DisposeAsync() => DisposeAsync().AsTask();
}
