using Microsoft.AspNetCore.Components;

namespace Portfolio_Blazor.Client.Tests;

/// <summary>A page body that records the cascades MainLayout hands to its pages.</summary>
public class CascadeProbe : ComponentBase
{
    [CascadingParameter(Name = "DarkMode")] public bool DarkMode { get; set; }
    [CascadingParameter(Name = "Tablet")] public bool Tablet { get; set; }
    [CascadingParameter(Name = "Mobile")] public bool Mobile { get; set; }
}
