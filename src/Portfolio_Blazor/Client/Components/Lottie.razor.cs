/*
 * Reads a source string and two flags from ancestor cascading values matched by Name.
 */
using Microsoft.AspNetCore.Components;

namespace Portfolio_Blazor.Client.Components;

public partial class Lottie
{
    /// <summary>
    /// Empty, not null, until an ancestor supplies Src.
    /// </summary>
    [CascadingParameter(Name = "Src")] private string Src { get; set; } = string.Empty;
    [CascadingParameter(Name = "Autoplay")] private bool Autoplay { get; set; }
    [CascadingParameter(Name = "Loop")] private bool Loop { get; set; }
}
