/*
 * Builds the data for the page at /test. When the component initialises it adds one carousel whose
 * four tuple steps describe Xamarin work. Each carousel turns those tuples into
 * TimelinePlayer.Timeline objects through Steps, building them once and then reusing the same set.
 * The first tuple's flag is true, so that step starts visible.
 */
using Microsoft.AspNetCore.Components;
using Portfolio_Blazor.Client.Components;
namespace Portfolio_Blazor.Client.Pages;

[Route("/test")]
public partial class TestPage
{
    [CascadingParameter(Name = "Prefix")] private string _prefix { get; set; } = string.Empty;
    private HashSet<CarouselPlayer> Carousels { get; set; } = new();

    /// <summary>
    /// Indicates if the User has enabled dark mode?
    /// </summary>
    [CascadingParameter(Name = "DarkMode")]
    private bool _isDark { get; set; }

    /// <summary>
    /// Runs once per component instance, so the carousel is added once per visit to the page rather
    /// than on every render.
    /// </summary>
    protected override Task OnInitializedAsync()
    {
        Carousels.Add(new()
        {
            Name = "C# Xamarin",
            Player = new(),

            Timelines = new()
            {
                (
                    true,
                    "MVVM",
                    "Structured design patterns for Model - View - ViewModel to seperate the logic & the UI of the Application.",
                    "./Images/Projects/Xamarin-Intro.png"
                ),

                (
                    false,
                    "XAML - Native environment",
                    "Design - UX/UI of native pages of the Application.",
                    "./Images/Projects/Xamarin_1.png"
                ),

                (
                    false,
                    "State Management - Async API Calls",
                    "Developed and manipulated data from Data-Store for ViewModels & async API calls.",
                    "./Images/Projects/Xamarin_2.png"
                ),

                (
                    false,
                    "Testing - Deployment",
                    "Deployed, tested & maintained the Application on various different smartphones.",
                    "./Images/Projects/Xamarin_3.png"
                ),
            }
        });

        return base.OnInitializedAsync();
    }
    private class CarouselPlayer
    {
        public string? Name { get; set; }
        public TimelinePlayer? Player { get; set; }
        /// <summary>
        /// Must be assigned before Steps is first read, since Select on a null source throws. The
        /// entries are value tuples, so two identical entries collapse into one.
        /// </summary>
        public HashSet<(bool isSelected, string Title, string Description, string Image)> Timelines{ get; set; } = null!;
        // The steps as TimelinePlayer reads them, made once so the player keeps what it revealed.
        public HashSet<TimelinePlayer.Timeline> Steps => _steps ??= Timelines.Select(t => new TimelinePlayer.Timeline { Visible = t.isSelected, Title = t.Title, Text = t.Description, ImgSrc = t.Image }).ToHashSet();
        /// <summary>
        /// Stays null until Steps is first read; after that, later changes to Timelines do not
        /// reach the cached set.
        /// </summary>
        private HashSet<TimelinePlayer.Timeline>? _steps;
    }
}
