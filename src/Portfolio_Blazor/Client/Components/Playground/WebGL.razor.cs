/*
 * Once the component first renders, it calls the JavaScript function "Waves" through the injected
 * JS runtime. It also receives dark-mode, tablet and phone flags cascaded by name from an
 * ancestor.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace Portfolio_Blazor.Client.Components.Playground
{
    public partial class WebGL
    {
        #region Parameters

        [CascadingParameter(Name = "DarkMode")]
        bool _isDark { get; set; }
        [CascadingParameter(Name = "Tablet")]
        bool _isTablet { get; set; }
        [CascadingParameter(Name = "Mobile")]
        bool _isPhone { get; set; }

        #endregion

        #region Functions

        /// <summary>
        ///     Handler for after the page has loaded
        /// </summary>
        /// <param name="firstRender">Is first page render</param>
        protected async override Task OnAfterRenderAsync(bool firstRender)
        {
            //On First Render
            if (firstRender)
            {
                // Runs only on the first render, once the markup exists in the DOM, so later
                // re-renders don't invoke it again.
                await Js.InvokeVoidAsync("Waves");
            }

            await base.OnAfterRenderAsync(firstRender);
        }

        #endregion

        #region Injection

        /// <summary>
        /// Filled by dependency injection before lifecycle methods run, which the null-forgiving
        /// default relies on.
        /// </summary>
        [Inject]
        IJSRuntime Js { get; set; } = null!;

        #endregion
    }
}
