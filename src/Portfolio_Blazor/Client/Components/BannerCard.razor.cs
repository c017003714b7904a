/*
 * Takes a Reset callback and three cascading values from an ancestor. Each value binds only to a
 * cascading value with exactly the same Name.
 */
using Microsoft.AspNetCore.Components;

namespace Portfolio_Blazor.Client.Components;

public partial class BannerCard
{
    // Takes the story back to chapter 0.
    [Parameter] public EventCallback Reset { get; set; }
    [CascadingParameter(Name = "Scroller")] private int Scroller { get; set; }
    [CascadingParameter(Name = "Mobile")] private bool _isPhone { get; set; }
    [CascadingParameter(Name = "DarkMode")] private bool _isDark { get; set; }
}
