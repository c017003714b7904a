using Microsoft.AspNetCore.Components;

namespace Portfolio_Blazor.Client.Components;

public partial class Introduction
{
    // Plays the chapters up to the last one.
    [Parameter] public EventCallback Start { get; set; }
    [CascadingParameter(Name = "Mobile")] private bool _isPhone { get; set; }
    [CascadingParameter(Name = "DarkMode")] private bool _isDark { get; set; }
}
