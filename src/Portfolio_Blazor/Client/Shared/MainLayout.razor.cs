using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using MudBlazor;

namespace Portfolio_Blazor.Client.Shared;

//*   Main Layout    *//
//*  Main layout is the most important and useful file.
//  Most of the stuff involving links and observers and such
//  is in here. Seeing as this program is mostly just 1 big resizable window
//  the main layout file is responsible for most of the main functions.
public partial class MainLayout : LayoutComponentBase, IBrowserViewportObserver, IAsyncDisposable
{
    //  A straight services injection,
    //  just like this:  this._theme = new();
    //  but with Blazor's way of doing it.
    [Inject]
    ISnackbar Snackbar { get; set; }
    [Inject]
    IJSRuntime javaScript { get; set; }
    [Inject]
    IBrowserViewportService ResizeService { get; set; }
    bool _isDark { get; set; }


    MudThemeProvider _mudThemeProvider;
    public MudTheme _theme = new();
    bool _isPhone { get; set; }
    bool _isTablet { get; set; }

    (int ScreenWidth, int ScreenHeight) Screen = new();

    //  Drawers and first time visitors
    bool _drawerOpen { get; set; }
    bool _newVisitor { get; set; }

    // Drawer's Values
    protected internal Drawer _drawer { get; set; }


    // *  Include all of the required parts of MudBlazor
    // *  that you're gonna use
    #region MudBlazor Observer

    Guid IBrowserViewportObserver.Id { get; } = new("{7DBC9299-19F3-4FA2-A477-1F3BB422C7AE}");
    MudBlazor.Services.ResizeOptions IBrowserViewportObserver.ResizeOptions { get; } = new()
    {
        NotifyOnBreakpointOnly = false,
        ReportRate = 50,
    };

    #endregion


    //
    //
    //  You can use main layout to help initialize other parts of the program with JavaScript.
    #region JavascriptExtension


    protected override async Task OnInitializedAsync()
    {
        await Set_Theme();
        await base.OnInitializedAsync();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            _isDark = await _mudThemeProvider.GetSystemPreference();
            await SetSnackbar();
            await ResizeService.SubscribeAsync(this);
            StateHasChanged();
            _ = Task.Run(async () =>
            {
                await javaScript.InvokeVoidAsync("Evaporate");
            });
        }
        await base.OnAfterRenderAsync(firstRender);
    }
    #endregion

    #region MudBlazor Observer


    Task IBrowserViewportObserver.NotifyBrowserViewportChangeAsync(BrowserViewportEventArgs browserViewportEventArgs)
    {
        Screen.ScreenWidth = browserViewportEventArgs.BrowserWindowSize.Width;
        Screen.ScreenHeight = browserViewportEventArgs.BrowserWindowSize.Height;
        _isTablet = Screen.ScreenWidth < 800;
        _isPhone = Screen.ScreenWidth < 600;
        Snackbar.Configuration.PositionClass = _isTablet || _isPhone ? Defaults.Classes.Position.TopCenter : Defaults.Classes.Position.BottomRight;

        return InvokeAsync(StateHasChanged);
    }
    #endregion

    #region Snackbar
    async ValueTask SetSnackbar()
    {
        Snackbar.Configuration.PositionClass = _isTablet || _isPhone ? Defaults.Classes.Position.TopCenter : Defaults.Classes.Position.BottomRight;
        Snackbar.Configuration.SnackbarVariant = _isDark ? Variant.Outlined : Variant.Filled;
        Snackbar.Configuration.ShowCloseIcon = true;
    }
    #endregion

    #region Theme Set
    public async ValueTask Set_Theme()
    {
        // A fresh theme, so a reset also drops colours edited in the playground.
        _theme = new();

        // Light Theme
        _theme.PaletteLight.Primary = Colors.Indigo.Default;
        _theme.PaletteLight.Secondary = Colors.DeepPurple.Default;
        _theme.PaletteLight.Tertiary = Colors.Green.Default;
        _theme.PaletteLight.Surface = Colors.Gray.Lighten4;

        // Dark theme
        _theme.PaletteDark.Primary = Colors.Indigo.Lighten1;
        _theme.PaletteDark.Secondary = Colors.DeepPurple.Lighten1;
        _theme.PaletteDark.Tertiary = Colors.Green.Darken1;
        _theme.PaletteDark.Dark = Colors.Gray.Lighten2;
        StateHasChanged();
    }

    #endregion

    #region ReRender

    public async ValueTask Refresh()
    {
        StateHasChanged();
    }
    #endregion

    #region Temporary Members

    public async Task FirstTimeVisitor(bool Value) => _newVisitor = Value;
    #endregion

    #region Dispose

    //  Dispose
    //  Keep on top of your RAM usage.
    //  If you're going to ask for memory
    //  then remember to ask it back.
    public async ValueTask DisposeAsync()
    {
        await ResizeService.UnsubscribeAsync(this);
    }
    #endregion
}
