/*
 * Page code-behind holding a JS runtime and a Lottie component instance; its after-render override
 * only calls the base implementation.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace Portfolio_Blazor.Client.Pages;

public partial class NotFound
{
    [Inject] private IJSRuntime Js { get; set; }
    private Components.Lottie _notFound { get; set; } = new();

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);
    }
}
