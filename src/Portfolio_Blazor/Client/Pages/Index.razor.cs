/*
 * Moves an integer Scroller between 0 and MaxScroll to step through the page. Mouse wheel and
 * touch swipes both go through Direction, which moves one step, cancels auto-play and tells the
 * layout whether the visitor still counts as first-time. Start auto-plays, while Skip and Reset
 * jump to either end. The AutoScroll token is shared state: Start replaces it, and Skip, Reset and
 * Direction cancel it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using Portfolio_Blazor.Client.Shared;

namespace Portfolio_Blazor.Client.Pages;

[Route("/")]
public partial class Index
{
    //* Dependency Injections/ Cascading Parameters / Services.    
    [Inject] private ISnackbar Snackbar { get; set; }
    [Inject] private IJSRuntime js { get; set; }
    [CascadingParameter(Name = "MainLayout")] private MainLayout Main { get; set; }
    [CascadingParameter(Name = "DarkMode")] private bool _isDark { get; set; }
    [CascadingParameter(Name = "Tablet")] private bool _isTablet { get; set; }
    [CascadingParameter(Name = "Mobile")] private bool _isPhone { get; set; }
    [CascadingParameter(Name = "Prefix")] private string _prefix { get; set; } = string.Empty;
    [CascadingParameter(Name = "FirstTimeVisitor")] private bool _newVisitor { get; set; } = default;

    //* Regular local variables / Variables
    private readonly int MaxScroll = 90;
    private int Scroller { get; set; }
    private int SwipeInitial { get; set; }
    private int SwipeDistance { get; set; }
    private int SwipeEnd { get; set; }
    private bool _isReady { get; set; } = default;
    private bool _swiping { get; set; } = default;
    /// <summary>
    /// Start replaces this on each run, so a token cancelled earlier does not stop a new run.
    /// </summary>
    private CancellationTokenSource AutoScroll = new();


    //* On Initialized/Render.
    protected override async Task OnInitializedAsync()
    {
        // Returning visitors start at the last chapter, so the story shows as already finished.
        Scroller = _newVisitor ? 0 : MaxScroll;
        await base.OnInitializedAsync();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            _isReady = true;
            StateHasChanged();

            // Runs unawaited so rendering is not held up. After 15 seconds the hint appears only
            // if the page is still at step 0 and the current AutoScroll token has not been
            // cancelled.
            _ = Task.Run(async () =>
            {
                await Task.Delay(50);
                await js.InvokeVoidAsync("initialization");
                await Task.Delay(TimeSpan.FromSeconds(15));
                if (Scroller is 0 && !AutoScroll.IsCancellationRequested)
                {
                    Snackbar.Add($"{(_isPhone || _isTablet ? "Swipe up" : "Scroll Down")} for more!", Severity.Warning);
                }
            });
        }
        await base.OnAfterRenderAsync(firstRender);
    }


    //* Start/Skip/Reset Code.
    private async Task Start()
    {
        AutoScroll = new();
        while (Scroller < MaxScroll && !AutoScroll.IsCancellationRequested)
        {
            // The pre-increment picks the delay for the new step: steps 1–34 wait 0.15 s, 35–64
            // wait 0.225 s, 65–79 wait 0.15 s and 80–90 wait 0.125 s, so a full run from 0 takes
            // about 15.5 s.
            double delay = ++Scroller switch
            {
                < 35 => 0.15,
                < 65 => 0.225,
                < 80 => 0.15,
                < 100 => 0.125,
                _ => 0.15
            };
            await Task.Delay(TimeSpan.FromSeconds(delay));
            // Re-renders after each step, because the loop changes state between awaits.
            StateHasChanged();
        }
    }
    private async Task Skip()
    {
        Scroller = MaxScroll;
        AutoScroll.Cancel();
        await Main.FirstTimeVisitor(false);
    }
    private async Task Reset()
    {
        Scroller = 0;
        AutoScroll.Cancel();
        await Main.FirstTimeVisitor(true);
    }

    //* Mobile Swipe Code.
    private async Task Swipe(TouchEventArgs Swipe)
    {
        // Drops touch events that arrive while an earlier step is still awaiting.
        if (!_swiping)
        {
            _swiping = true;
            SwipeDistance = (int)Swipe.Touches.FirstOrDefault().ClientY;

            // Needs 20 px of travel from SwipeInitial, and the anchor then moves 20 px toward the
            // finger. A drag from 300 to 250 steps forward once and leaves the anchor at 280.
            if (SwipeInitial + 20 < SwipeDistance || SwipeInitial - 20 > SwipeDistance)
            {
                await Direction(SwipeInitial > SwipeDistance);
                SwipeInitial += SwipeInitial < SwipeDistance ? 20 : -20;
            }

            _swiping = false;
        }
    }

    //* Windows Scroll Code.
    private async Task ScrollFired(WheelEventArgs Scroll)
    {
        await Direction(Scroll.DeltaY > 0);
    }


    //* Backbone Code.
    private async Task Direction(bool Forwards)
    {
        AutoScroll.Cancel();
        if (Forwards && Scroller < MaxScroll)
        {
            Scroller++;
        }
        else if (!Forwards && Scroller > 0)
        {
            Scroller--;
        }
        // Steps above 80 report false, so the story counts as finished before Scroller reaches
        // MaxScroll.
        await Main.FirstTimeVisitor(Scroller <= 80);
    }
}
