/*
 * Code-behind for a card component that reads a cascading set of CardContent entries, a dark-mode
 * flag and a string pair named Panel. It exposes a callback that carries a header and an open
 * flag. After the first render it marks itself open and ready, then asks for one more render.
 */
using System.ComponentModel;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Portfolio_Blazor.Client.Components
{
    public partial class Versatile
    {
        [CascadingParameter(Name = "Content")]
        private HashSet<CardContent> Content { get; set; } = new();

        [Parameter]
        public EventCallback<(string Header, bool IsOpen)> ExpandedChanged { get; set; }

        [CascadingParameter(Name = "DarkMode")]
        private bool _isDark { get; set; }
        [CascadingParameter(Name = "Panel")]
        private (string, string) Panel { get; set; }

        private bool _isOpen { get; set; } = true;
        /// <summary>
        /// Stays false until the first render finishes, so markup can tell the first pass from
        /// later ones.
        /// </summary>
        private bool _isReady { get; set; }

        protected override Task OnAfterRenderAsync(bool firstRender)
        {
            if(firstRender)
            {
                _isOpen = true;
                _isReady = true;
                // Field changes made in OnAfterRenderAsync do not re-render on their own, so this
                // call is needed for the new flags to show.
                StateHasChanged();
            }

            return base.OnAfterRenderAsync(firstRender);
        }

        /// <summary>
        /// Holds one card's header tuple, which includes its variant, plus slider, graph and
        /// minimal data; Graph is nullable, so a card may have no chart.
        /// </summary>
        protected internal class CardContent
        {
            public (string, HashSet<(string, string)>, VersatileVariant) Header { get; set; }
            public HashSet<(string, HashSet<string>)> Sliders { get; set; }
            public (ChartType, ChartOptions, HashSet<string>, HashSet<double>, HashSet<ChartSeries>, HashSet<string>)? Graph { get; set; }
            public HashSet<(string, string, HashSet<(string, string)>)> Minimals { get; set; }
        }

        public enum VersatileVariant
        {
            /// <summary>
            /// Each Description holds the member's own name, since nameof gives that name as a
            /// string.
            /// </summary>
            [Description(nameof(VersatileVariant.Slider))]
            Slider,
            [Description(nameof(VersatileVariant.Graph))]
            Graph,
            [Description(nameof(VersatileVariant.Minimal))]
            Minimal
        }
    }
}
