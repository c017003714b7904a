/*
 * Pulls an integer and two flags from ancestor components as named cascading values for the
 * component's markup.
 */
using Microsoft.AspNetCore.Components;

namespace Portfolio_Blazor.Client.Components;

public partial class Asteroids
{
    /// <summary>
    /// These bind by name, so each must match an ancestor's CascadingValue Name; unmatched ones
    /// stay 0 or false.
    /// </summary>
    [CascadingParameter(Name = "Scroller")] private int Scroller { get; set; }
    [CascadingParameter(Name = "Tablet")] private bool _isTablet { get; set; }
    [CascadingParameter(Name = "Mobile")] private bool _isPhone { get; set; }
}
