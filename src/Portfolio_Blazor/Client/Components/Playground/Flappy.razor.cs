/*
 * Code-behind for a playground component that takes theme and device-size flags from cascading
 * values and, after its first render, calls the JavaScript function "Flappy" once.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace Portfolio_Blazor.Client.Components.Playground;

public partial class Flappy
{
    [CascadingParameter(Name = "DarkMode")]
    private bool _isDark { get; set; }

    [CascadingParameter(Name = "Tablet")]
    private bool _isTablet { get; set; }

    [CascadingParameter(Name = "Mobile")]
    private bool _isPhone { get; set; }

    [Inject]
    private IJSRuntime Js { get; set; }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Limiting this to the first render keeps the script from being started again on every
        // re-render.
        if(firstRender)
            await Js.InvokeVoidAsync("Flappy");

        await base.OnAfterRenderAsync(firstRender);
    }
}
