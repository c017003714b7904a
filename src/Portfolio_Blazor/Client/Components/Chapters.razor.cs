/*
 * Maps the cascaded Scroller value to one chapter's title and text. It gives null below 4,
 * including any negative value, and from 80 upward.
 */
using Microsoft.AspNetCore.Components;

namespace Portfolio_Blazor.Client.Components;

public partial class Chapters
{
    /// <summary>
    /// The switch arms are tested in order, so each exclusive bound starts the next range: 22 still
    /// shows C# Xamarin and 23 shows MERN Stack.
    /// </summary>
    [CascadingParameter(Name = "Scroller")] private int Scroller { get; set; }
    [CascadingParameter(Name = "Mobile")] private bool _isPhone { get; set; }

    // One text for each asteroid's window in Asteroids.razor; Introduction and BannerCard hold the
    // chapters before and after.
    private (string Title, string Text)? Chapter => Scroller switch
    {
        < 4 => null,
        < 11 => ("The Journey", "Three projects, one developer."),
        < 23 => ("C# Xamarin", "MVVM, native XAML pages and async API calls, tested and deployed on many smartphones."),
        < 33 => ("MERN Stack", "React.js with Redux and Mui, a Node.js - Express.js server and MongoDB with Mongoose."),
        < 44 => ("C# Blazor", "This serverless portfolio, a PWA based on Blazor WebAssembly."),
        < 53 => ("MudBlazor", "Components designed and structured with the Material based UI of MudBlazor."),
        < 63 => ("JSInterop", "JavaScript injected for custom and lightweight JSON animations."),
        < 80 => ("Playground", "WebGL, Web Workers and more, running in the browser."),
        _ => null
    };
}
