/*
 * Holds the cascaded Scroller value alongside a fixed upper limit of 90.
 */
using Microsoft.AspNetCore.Components;

namespace Portfolio_Blazor.Client.Components;

public partial class Kronos
{
    private const int MaxScroll = 90;
    [CascadingParameter(Name = "Scroller")] private int Scroller { get; set; }
}
