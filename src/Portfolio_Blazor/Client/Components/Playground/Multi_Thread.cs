/*
 * Renders a MudBlazor card that times the same count-up on the browser's single thread and through
 * a script function named webWorker, charting an iterations-per-second line for each and showing a
 * progress bar for each. Max and Addition, set by the text fields and sliders, define a run: every
 * multiple of Addition below Max is one repetition. Sequential does the work in a .NET loop, while
 * Workers hands each value to script through JS interop, and the script reports each result back
 * through Process. Two CancellationTokenSource fields carry the running state: a cancelled token
 * means idle, so OnAfterRenderAsync cancels both on first render before any run can start, and
 * each run's token is cancelled again when it finishes. While either token is live, Refreshing
 * keeps re-rendering so the chart and bars follow the tuples and Series arrays that the runs
 * mutate.
 */
using System.Diagnostics;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace Portfolio_Blazor.Client.Components.Playground;

public class Multi_Thread : ComponentBase, IDisposable
{
    /// <summary>
    /// Raw SVG inner markup used as the Icon of MudIcon and MudIconButton and as the EndIcon of
    /// MudButton; MultiThreadIcon is used twice, on the header avatar and on the Web Workers
    /// button.
    /// </summary>
    private const string MultiThreadIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><polygon opacity=\".3\" points=\"19,19 19,17.27 17.27,19\"/><path d=\"M5,17.72L6.72,16h2.12l-3,3h1.83l3-3h2.12l-3,3h1.62l3-3h2.12l-3,3h1.62l3-3H19V5H5V17.72z M10.67,8.17l2,2 l3.67-3.67l1.41,1.41L12.67,13l-2-2l-3,3l-1.41-1.41L10.67,8.17z\" opacity=\".3\"/><path d=\"M19,3H5C3.9,3,3,3.9,3,5v14c0,1.1,0.9,2,2,2h14c1.1,0,2-0.9,2-2V5C21,3.9,20.1,3,19,3z M19,19h-1.73L19,17.27V19z M19,16 h-0.85l-3,3h-1.62l3-3h-2.12l-3,3H9.8l3-3h-2.12l-3,3H5.84l3-3H6.72L5,17.72V5h14V16z\"/><polygon points=\"10.67,11 12.67,13 17.75,7.91 16.34,6.5 12.67,10.17 10.67,8.17 6.25,12.59 7.66,14\"/></g></g>";
    private const string ResetIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M13 17.91v2.02c3.95-.49 7-3.85 7-7.93s-3.05-7.44-7-7.93V1L8.45 5.55 13 10V6.09c2.84.48 5 2.94 5 5.91s-2.16 5.43-5 5.91zm-7.31-1.02l1.41-1.42c-.52-.75-.87-1.59-1.01-2.47H4.07c.17 1.39.72 2.73 1.62 3.89zm1.42-8.36L5.7 7.11C4.8 8.27 4.24 9.61 4.07 11h2.02c.14-.87.49-1.72 1.02-2.47zM11 17.9c-.87-.15-1.71-.49-2.46-1.03L7.1 18.32c1.16.9 2.51 1.44 3.9 1.61V17.9z\"/>";
    private const string CloseIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M10.09 15.59L11.5 17l5-5-5-5-1.41 1.41L12.67 11H3v2h9.67l-2.58 2.59zM19 3H5c-1.11 0-2 .9-2 2v4h2V5h14v14H5v-4H3v4c0 1.1.89 2 2 2h14c1.1 0 2-.9 2-2V5c0-1.1-.9-2-2-2z\"/>";
    private const string StartIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M10 8.64v6.72L15.27 12z\" opacity=\".3\"/><path d=\"M8 19l11-7L8 5v14zm2-10.36L15.27 12 10 15.36V8.64z\"/>";
    private const string SingleCoreIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><g opacity=\".3\"><path d=\"M5,19h14V5H5V19z M13,7h4v4h-4V7z M13,13h4v4h-4V13z M7,7h4v4H7V7z M7,13h4v4H7V13z\"/></g><g><rect height=\"4\" width=\"4\" x=\"7\" y=\"13\"/></g><g><rect height=\"4\" width=\"4\" x=\"13\" y=\"13\"/></g><path d=\"M19,3H5C3.9,3,3,3.9,3,5v14c0,1.1,0.9,2,2,2h14c1.1,0,2-0.9,2-2V5C21,3.9,20.1,3,19,3z M19,19H5V5h14V19z\"/><g><rect height=\"4\" width=\"4\" x=\"7\" y=\"7\"/></g><g><rect height=\"4\" width=\"4\" x=\"13\" y=\"7\"/></g></g></g>";

    /// <summary>
    /// Raised by both Close buttons, the icon one and the labelled one; the component does nothing
    /// else on close, so hiding or removing the panel is left to whoever binds this callback.
    /// </summary>
    [Parameter] public EventCallback Close { get; set; }
    /// <summary>
    /// Supplied by ancestor cascading values matched by Name; DarkMode chooses Outlined over Filled
    /// variants and flips the avatar icon colour, while Tablet and Mobile choose the compact header
    /// buttons, the chart height and the tabbed inputs.
    /// </summary>
    [CascadingParameter(Name = "DarkMode")] private bool _isDark { get; set; }
    [CascadingParameter(Name = "Tablet")] private bool _isTablet { get; set; }
    [CascadingParameter(Name = "Mobile")] private bool _isPhone { get; set; }

    /// <summary>
    /// Used only by Workers to call the webWorker script function; results come back through the
    /// JSInvokable Process method.
    /// </summary>
    [Inject] private IJSRuntime Js { get; set; }
    /// <summary>
    /// Exclusive upper bound of each run: values 0 up to Max-1 are scanned and every multiple of
    /// Addition is a repetition. The text field and the slider both write it, Start assigns its
    /// argument to it, and chart slots are scaled by it. A Max of 0 produces no repetitions.
    /// </summary>
    private int  Max { get; set; } = 350  ; // Stopping Point
    /// <summary>
    /// Step between counted values; 7 with the default Max of 350 gives 0, 7, ..., 343, which is 50
    /// repetitions. Sequential and Workers do nothing when it is below 1, and the progress display
    /// substitutes 1 for 0 so rendering never divides by zero.
    /// </summary>
    private int  Addition { get; set; } = 7; // How many integers to increment
    /// <summary>
    /// Shared repetition count Max / Addition (350 / 7 = 50), written at the start of each run and
    /// used as the Max of both progress bars.
    /// </summary>
    private int  TotalReps { get; set; }
    
    /// <summary>
    /// Kept empty; it is converted to an array on every render and passed as the chart's
    /// XAxisLabels.
    /// </summary>
    private List<string> XAxisLabels { get; set; }   = new List<string>(); // List of labels for the X-axis

    /// <summary>
    /// A cancelled source means that run is idle. Both start uncancelled, so OnAfterRenderAsync
    /// cancels them on first render. After that, each run creates a new source when it begins. The
    /// token is cancelled again when the run completes (by Sequential itself, or by Process for the
    /// workers) or on Reset.
    /// </summary>
    private CancellationTokenSource _seqToken = new();
    private CancellationTokenSource _parToken = new();
    /// <summary>
    /// Max and Addition of the latest worker run, by which Process scales and ends it.
    /// </summary>
    private (int Max, int Addition) _parRun;
    // Handle that the script calls Process through, made by the first worker run.
    private DotNetObjectReference<Multi_Thread> _safeRef;

    // Percentage Data
    private HashSet<Percentage> Percentages { get; set; } = new()
    {
        new Percentage(){Name = "Single-Thread", Used = new HashSet<int>()},
        new Percentage(){Name = "Web-Workers", Used = new HashSet<int>()},
    };
    
    // Chart Values are set here
    private List<ChartSeries> Series { get; set; } = new List<ChartSeries>()
    {
        new ChartSeries(){Name = "Single-Thread"},
        new ChartSeries(){Name = "Web-Workers"}
    };
    /// <summary>
    /// Latest progress of each run: Value is the last counted value, Time the elapsed time and
    /// iterations the count so far. Each update replaces the whole tuple, and the progress text and
    /// bars read Value and iterations on render.
    /// </summary>
    private (int Value, TimeSpan Time, int iterations) SingleThread { get; set; }  // Single-Thread Data
    private (int Value, TimeSpan Time, int iterations) WebWorkers { get; set; }    // Worker Threads Data

    /// <summary>
    /// The card is laid out as header, content and actions. The buttons call Reset, Close, Start,
    /// Sequential and Workers. The content reads Series, Max, Addition, TotalReps and the two
    /// progress tuples, so the next render shows whatever the runs have written into those fields.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals that Blazor's diffing uses to match frames between
        // renders; keep them constant and increasing in source order when editing, and never
        // compute them. Gaps such as 1 to 3 are allowed.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "style", "height: 100%");
        builder.OpenComponent<MudCard>(3);
        builder.AddAttribute(4, "Style", "background: var(--mud-palette-background)");
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(card =>
        {
            // Header with title and Reset / Close actions
            card.OpenComponent<MudCardHeader>(6);
            card.AddAttribute(7, "CardHeaderAvatar", (RenderFragment)(avatar =>
            {
                avatar.OpenComponent<MudAvatar>(8);
                avatar.AddAttribute(9, "Variant", _isDark ? Variant.Outlined : Variant.Filled);
                avatar.AddAttribute(10, "Color", Color.Primary);
                avatar.AddAttribute(11, "ChildContent", (RenderFragment)(icon =>
                {
                    icon.OpenComponent<MudIcon>(12);
                    icon.AddAttribute(13, "Icon", MultiThreadIcon);
                    icon.AddAttribute(14, "Color", _isDark ? Color.Primary : Color.Surface);
                    icon.CloseComponent();
                }));
                avatar.CloseComponent();
            }));
            card.AddAttribute(15, "CardHeaderContent", (RenderFragment)(title =>
            {
                title.OpenComponent<MudText>(16);
                title.AddAttribute(17, "ChildContent", (RenderFragment)(text => text.AddContent(18, "Multi Threading")));
                title.CloseComponent();
            }));
            card.AddAttribute(19, "CardHeaderActions", (RenderFragment)(actions =>
            {
                actions.OpenComponent<MudButtonGroup>(20);
                actions.AddAttribute(21, "OverrideStyles", false);
                actions.AddAttribute(22, "ChildContent", (RenderFragment)(group =>
                {
                    // Phones and tablets get two icon-only buttons, and wider screens get labelled
                    // buttons. Both branches call the same Reset and Close handlers, so a change
                    // to either action has to be made in both branches.
                    if (_isPhone || _isTablet)
                    {
                        group.OpenComponent<MudIconButton>(23);
                        group.AddAttribute(24, "Icon", ResetIcon);
                        group.AddAttribute(25, "Variant", _isDark ? Variant.Outlined : Variant.Filled);
                        group.AddAttribute(26, "Color", Color.Warning);
                        // Created with this component as receiver, so Blazor re-renders the
                        // component once the Reset task completes, on top of Reset's own
                        // StateHasChanged.
                        group.AddAttribute(27, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Reset));
                        group.CloseComponent();

                        group.OpenComponent<MudIconButton>(29);
                        group.AddAttribute(30, "Icon", CloseIcon);
                        group.AddAttribute(31, "Variant", _isDark ? Variant.Outlined : Variant.Filled);
                        group.AddAttribute(32, "Color", Color.Error);
                        group.AddAttribute(33, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Close.InvokeAsync()));
                        group.CloseComponent();
                    }
                    else
                    {
                        group.OpenComponent<MudButton>(34);
                        group.AddAttribute(35, "Variant", _isDark ? Variant.Outlined : Variant.Filled);
                        group.AddAttribute(36, "Color", Color.Warning);
                        group.AddAttribute(37, "EndIcon", ResetIcon);
                        group.AddAttribute(38, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Reset));
                        group.AddAttribute(39, "ChildContent", (RenderFragment)(label =>
                        {
                            label.OpenComponent<MudText>(40);
                            label.AddAttribute(41, "ChildContent", (RenderFragment)(text => text.AddContent(42, "Reset")));
                            label.CloseComponent();
                        }));
                        group.CloseComponent();

                        group.OpenComponent<MudButton>(44);
                        group.AddAttribute(45, "Variant", _isDark ? Variant.Outlined : Variant.Filled);
                        group.AddAttribute(46, "Color", Color.Error);
                        group.AddAttribute(47, "EndIcon", CloseIcon);
                        group.AddAttribute(48, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Close.InvokeAsync()));
                        group.AddAttribute(49, "ChildContent", (RenderFragment)(label =>
                        {
                            label.OpenComponent<MudText>(50);
                            label.AddAttribute(51, "ChildContent", (RenderFragment)(text => text.AddContent(52, "Close")));
                            label.CloseComponent();
                        }));
                        group.CloseComponent();
                    }
                }));
                actions.CloseComponent();
            }));
            card.CloseComponent();

            // Chart, inputs and progress
            card.OpenComponent<MudCardContent>(54);
            card.AddAttribute(55, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudChart>(56);
                // The chart has a fixed 500px height except on phones, where its height is auto.
                content.AddAttribute(57, "Style", "height: " + (_isPhone ? "auto" : "500px") + ";");
                content.AddAttribute(58, "Width", "100%");
                content.AddAttribute(59, "XAxisLabels", XAxisLabels.ToArray());
                content.AddAttribute(60, "ChartType", ChartType.Line);
                // Series take palette entries in order, so Single-Thread draws in the primary
                // colour and Web-Workers in the secondary, matching the Color of their progress
                // bars below. A new ChartOptions is built on every render.
                content.AddAttribute(61, "ChartOptions", new ChartOptions
                {
                    ChartPalette = new[] { "var(--mud-palette-primary)", "var(--mud-palette-secondary)", "var(--mud-palette-tertiary)" },
                    InterpolationOption = InterpolationOption.NaturalSpline,
                    LineStrokeWidth = 0.75
                });
                // The same List instance is passed each time. The runs write straight into its
                // Data arrays, so the chart changes only when a render happens through Refreshing,
                // Process or StateHasChanged.
                content.AddAttribute(62, "ChartSeries", Series);
                content.CloseComponent();

                content.OpenComponent<MudItem>(64);
                content.AddAttribute(65, "Class", "slider-box");
                content.AddAttribute(66, "ChildContent", (RenderFragment)(inputs =>
                {
                    // Outside phones, each input is a MudField that holds a text field beside a
                    // vertical slider. Both are bound to the same property, so moving one updates
                    // the other on the next render.
                    if (!_isPhone)
                    {
                        // Reps field with text input and slider
                        inputs.OpenComponent<MudField>(67);
                        inputs.AddAttribute(68, "Class", _isDark ? "" : "lightmode");
                        inputs.AddAttribute(69, "Label", "Reps");
                        // Only flags the field; the runs still accept any Max from 0 (workers from 1) upward.
                        inputs.AddAttribute(70, "Error", Max > 1000 || Max < 1);
                        inputs.AddAttribute(71, "ErrorText", "Must be in range 0 - 1000");
                        inputs.AddAttribute(72, "Variant", _isDark ? Variant.Outlined : Variant.Filled);
                        inputs.AddAttribute(73, "ChildContent", (RenderFragment)(field =>
                        {
                            field.OpenComponent<MudItem>(74);
                            field.AddAttribute(75, "Class", "slider-box");
                            field.AddAttribute(76, "ChildContent", (RenderFragment)(box =>
                            {
                                box.OpenComponent<MudItem>(77);
                                box.AddAttribute(78, "Style", "width: 100%;");
                                box.AddAttribute(79, "ChildContent", (RenderFragment)(item =>
                                {
                                    item.OpenComponent<MudText>(80);
                                    item.AddAttribute(81, "ChildContent", (RenderFragment)(text => text.AddContent(82, "Total Repetitions, with each iteration performing the same commands.")));
                                    item.CloseComponent();

                                    item.OpenComponent<MudTextField<int>>(84);
                                    item.AddAttribute(85, "Style", _isPhone ? "margin-top: 0;" : "");
                                    item.AddAttribute(86, "Immediate", true);
                                    item.AddAttribute(87, "Value", Max);
                                    item.AddAttribute(88, "ValueChanged", EventCallback.Factory.Create<int>(this, value => Max = value));
                                    item.CloseComponent();
                                }));
                                box.CloseComponent();

                                box.OpenComponent<MudItem>(90);
                                box.AddAttribute(91, "Class", "slider-container");
                                box.AddAttribute(92, "ChildContent", (RenderFragment)(slider =>
                                {
                                    slider.OpenComponent<MudSlider<int>>(93);
                                    // The slider covers 0 to 1000, while the text field accepts
                                    // any int, so larger values can only be typed.
                                    slider.AddAttribute(94, "Min", 0);
                                    slider.AddAttribute(95, "Max", 1000);
                                    slider.AddAttribute(96, "Color", Color.Primary);
                                    slider.AddAttribute(97, "Vertical", true);
                                    slider.AddAttribute(98, "Value", Max);
                                    slider.AddAttribute(99, "ValueChanged", EventCallback.Factory.Create<int>(this, value => Max = value));
                                    slider.CloseComponent();
                                }));
                                box.CloseComponent();
                            }));
                            field.CloseComponent();
                        }));
                        inputs.CloseComponent();

                        // Addition field with text input and slider
                        inputs.OpenComponent<MudField>(100);
                        inputs.AddAttribute(101, "Class", _isDark ? "" : "lightmode");
                        inputs.AddAttribute(102, "Variant", _isDark ? Variant.Outlined : Variant.Filled);
                        inputs.AddAttribute(103, "Error", Addition < 1 || Addition > 100);
                        inputs.AddAttribute(104, "ErrorText", "Must be in range 1 - 100");
                        inputs.AddAttribute(105, "Label", "Addition");
                        inputs.AddAttribute(106, "ChildContent", (RenderFragment)(field =>
                        {
                            field.OpenComponent<MudItem>(107);
                            field.AddAttribute(108, "Class", "slider-box");
                            field.AddAttribute(109, "ChildContent", (RenderFragment)(box =>
                            {
                                box.OpenComponent<MudItem>(110);
                                box.AddAttribute(111, "Style", "width: 100%;");
                                box.AddAttribute(112, "ChildContent", (RenderFragment)(item =>
                                {
                                    item.OpenComponent<MudText>(113);
                                    item.AddAttribute(114, "ChildContent", (RenderFragment)(text => text.AddContent(115, "This Indicates the amount which the repetition will be increased by. The higher the value, less repetitions will be made in Total.")));
                                    item.CloseComponent();

                                    item.OpenComponent<MudTextField<int>>(117);
                                    item.AddAttribute(118, "Style", _isPhone ? "margin-top: 0;" : "");
                                    item.AddAttribute(119, "Error", Addition < 1 || Addition > 100);
                                    // Unlike the Reps field and the phone Addition field, this one
                                    // is debounced rather than Immediate, so Addition updates
                                    // after the input pauses instead of on each keystroke.
                                    item.AddAttribute(120, "DebounceInterval", 0.25);
                                    item.AddAttribute(121, "Value", Addition);
                                    item.AddAttribute(122, "ValueChanged", EventCallback.Factory.Create<int>(this, value => Addition = value));
                                    item.CloseComponent();
                                }));
                                box.CloseComponent();

                                box.OpenComponent<MudItem>(124);
                                box.AddAttribute(125, "Class", "slider-container");
                                box.AddAttribute(126, "ChildContent", (RenderFragment)(slider =>
                                {
                                    slider.OpenComponent<MudSlider<int>>(127);
                                    // A minimum of 0 lets the slider reach an Addition that the
                                    // runs reject: at 0, Sequential and Workers return at once and
                                    // the progress text divides by 1 instead.
                                    slider.AddAttribute(128, "Min", 0);
                                    slider.AddAttribute(129, "Max", 100);
                                    slider.AddAttribute(130, "Color", Color.Secondary);
                                    slider.AddAttribute(131, "Vertical", true);
                                    slider.AddAttribute(132, "Value", Addition);
                                    slider.AddAttribute(133, "ValueChanged", EventCallback.Factory.Create<int>(this, value => Addition = value));
                                    slider.CloseComponent();
                                }));
                                box.CloseComponent();
                            }));
                            field.CloseComponent();
                        }));
                        inputs.CloseComponent();
                    }
                    else
                    {
                        // Phone layout uses tabs for the inputs
                        inputs.OpenComponent<MudTabs>(134);
                        // Phones get a left-side tab strip with one text field per tab and no
                        // sliders. Both fields are Immediate and write the same Max and Addition
                        // as the wider-screen inputs.
                        inputs.AddAttribute(135, "Position", Position.Left);
                        inputs.AddAttribute(136, "MinimumTabWidth", "70px");
                        inputs.AddAttribute(137, "ChildContent", (RenderFragment)(tabs =>
                        {
                            tabs.OpenComponent<MudTabPanel>(138);
                            tabs.AddAttribute(139, "TabContent", (RenderFragment)(tab =>
                            {
                                tab.OpenComponent<MudText>(140);
                                tab.AddAttribute(141, "Typo", Typo.body2);
                                tab.AddAttribute(142, "ChildContent", (RenderFragment)(text => text.AddContent(143, "Reps")));
                                tab.CloseComponent();
                            }));
                            tabs.AddAttribute(144, "ChildContent", (RenderFragment)(panel =>
                            {
                                panel.OpenComponent<MudPaper>(145);
                                panel.AddAttribute(146, "Class", "slider-box");
                                panel.AddAttribute(147, "Style", "padding-left: .5rem; overflow: hidden;");
                                panel.AddAttribute(148, "ChildContent", (RenderFragment)(paper =>
                                {
                                    paper.OpenComponent<MudItem>(149);
                                    paper.AddAttribute(150, "Style", "width: 100%;");
                                    paper.AddAttribute(151, "ChildContent", (RenderFragment)(item =>
                                    {
                                        item.OpenComponent<MudText>(152);
                                        item.AddAttribute(153, "Typo", Typo.button);
                                        item.AddAttribute(154, "ChildContent", (RenderFragment)(text => text.AddContent(155, "Total Repetitions, with each iteration performing the same commands.")));
                                        item.CloseComponent();

                                        item.OpenComponent<MudTextField<int>>(157);
                                        item.AddAttribute(158, "Style", _isPhone ? "margin-top: 0;" : "");
                                        item.AddAttribute(159, "Immediate", true);
                                        item.AddAttribute(160, "Value", Max);
                                        item.AddAttribute(161, "ValueChanged", EventCallback.Factory.Create<int>(this, value => Max = value));
                                        item.CloseComponent();
                                    }));
                                    paper.CloseComponent();
                                }));
                                panel.CloseComponent();
                            }));
                            tabs.CloseComponent();

                            tabs.OpenComponent<MudTabPanel>(163);
                            tabs.AddAttribute(164, "TabContent", (RenderFragment)(tab =>
                            {
                                tab.OpenComponent<MudText>(165);
                                tab.AddAttribute(166, "Typo", Typo.body2);
                                tab.AddAttribute(167, "ChildContent", (RenderFragment)(text => text.AddContent(168, "Addition")));
                                tab.CloseComponent();
                            }));
                            tabs.AddAttribute(169, "ChildContent", (RenderFragment)(panel =>
                            {
                                panel.OpenComponent<MudPaper>(170);
                                panel.AddAttribute(171, "Class", "slider-box");
                                panel.AddAttribute(172, "Style", "padding-left: .5rem; overflow: hidden;");
                                panel.AddAttribute(173, "ChildContent", (RenderFragment)(paper =>
                                {
                                    paper.OpenComponent<MudItem>(174);
                                    paper.AddAttribute(175, "Style", "width: 100%;");
                                    paper.AddAttribute(176, "ChildContent", (RenderFragment)(item =>
                                    {
                                        item.OpenComponent<MudText>(177);
                                        item.AddAttribute(178, "Typo", Typo.button);
                                        item.AddAttribute(179, "Style", " max-height: 40px; overflow: scroll;");
                                        item.AddAttribute(180, "ChildContent", (RenderFragment)(text => text.AddContent(181, "This Indicates the amount which the repetition will be increased by. The higher the value, less repetitions will be made in Total.")));
                                        item.CloseComponent();

                                        item.OpenComponent<MudTextField<int>>(183);
                                        item.AddAttribute(184, "Style", _isPhone ? "margin-top: 0;" : "");
                                        item.AddAttribute(185, "Immediate", true);
                                        item.AddAttribute(186, "Value", Addition);
                                        item.AddAttribute(187, "ValueChanged", EventCallback.Factory.Create<int>(this, value => Addition = value));
                                        item.CloseComponent();
                                    }));
                                    paper.CloseComponent();
                                }));
                                panel.CloseComponent();
                            }));
                            tabs.CloseComponent();
                        }));
                        inputs.CloseComponent();
                    }
                }));
                content.CloseComponent();

                // Progress of both runs
                content.OpenComponent<MudItem>(189);
                content.AddAttribute(190, "Style", "display: flex; gap: 1rem; margin-top: 6px;");
                content.AddAttribute(191, "ChildContent", (RenderFragment)(progress =>
                {
                    progress.OpenComponent<MudPaper>(192);
                    progress.AddAttribute(193, "Style", "width: 50%; overflow: hidden;");
                    progress.AddAttribute(194, "ChildContent", (RenderFragment)(paper =>
                    {
                        paper.OpenComponent<MudText>(195);
                        paper.AddAttribute(196, "Align", Align.Center);
                        paper.AddAttribute(197, "ChildContent", (RenderFragment)(text => text.AddContent(198, "Single")));
                        paper.CloseComponent();

                        paper.OpenComponent<MudText>(200);
                        paper.AddAttribute(201, "Align", Align.End);
                        paper.AddAttribute(202, "ChildContent", (RenderFragment)(text =>
                        {
                            text.AddContent(203, SingleThread.iterations);
                            text.AddContent(204, "/");
                            // The denominator is the planned repetition count, computed live from
                            // Max and Addition, so it follows the inputs even during a run. With
                            // 350 and 7, the loop's last step shows 49/50 and the final update
                            // after it shows 50/50.
                            text.AddContent(205, Max / (Addition == 0 ? 1 : Addition));
                        }));
                        paper.CloseComponent();

                        paper.OpenComponent<MudProgressLinear>(207);
                        // Integer division turns the last counted value into a repetition number
                        // before the cast: 343 / 7 = 49 out of a TotalReps of 50, and the final
                        // Value of 350 gives 50, a full bar.
                        paper.AddAttribute(208, "Value", (double)(SingleThread.Value / (Addition == 0 ? 1 : Addition)));
                        paper.AddAttribute(209, "Color", Color.Primary);
                        paper.AddAttribute(210, "Min", 0d);
                        paper.AddAttribute(211, "Max", (double)TotalReps);
                        paper.AddAttribute(212, "Size", Size.Large);
                        paper.CloseComponent();
                    }));
                    progress.CloseComponent();

                    progress.OpenComponent<MudPaper>(214);
                    progress.AddAttribute(215, "Style", "width: 50%; overflow: hidden;");
                    progress.AddAttribute(216, "ChildContent", (RenderFragment)(paper =>
                    {
                        paper.OpenComponent<MudText>(217);
                        paper.AddAttribute(218, "Align", Align.Center);
                        paper.AddAttribute(219, "ChildContent", (RenderFragment)(text => text.AddContent(220, "Web Workers")));
                        paper.CloseComponent();

                        paper.OpenComponent<MudText>(222);
                        paper.AddAttribute(223, "Align", Align.End);
                        paper.AddAttribute(224, "ChildContent", (RenderFragment)(text =>
                        {
                            text.AddContent(225, WebWorkers.iterations);
                            text.AddContent(226, "/");
                            text.AddContent(227, Max / (Addition == 0 ? 1 : Addition));
                        }));
                        paper.CloseComponent();

                        paper.OpenComponent<MudProgressLinear>(229);
                        // Same scaling for the worker run. Process sets Value to each reported
                        // value as it arrives, so this bar follows whichever value came in last.
                        paper.AddAttribute(230, "Value", (double)(WebWorkers.Value / (Addition == 0 ? 1 : Addition)));
                        paper.AddAttribute(231, "Color", Color.Secondary);
                        paper.AddAttribute(232, "Min", 0d);
                        paper.AddAttribute(233, "Max", (double)TotalReps);
                        paper.AddAttribute(234, "Size", Size.Large);
                        paper.CloseComponent();
                    }));
                    progress.CloseComponent();
                }));
                content.CloseComponent();
            }));
            card.CloseComponent();

            // Start / Single-Core / Web Workers actions
            card.OpenComponent<MudCardActions>(236);
            card.AddAttribute(237, "ChildContent", (RenderFragment)(actions =>
            {
                actions.OpenComponent<MudButtonGroup>(238);
                actions.AddAttribute(239, "OverrideStyles", false);
                actions.AddAttribute(240, "ChildContent", (RenderFragment)(group =>
                {
                    group.OpenComponent<MudButton>(241);
                    group.AddAttribute(242, "Color", Color.Tertiary);
                    group.AddAttribute(243, "Variant", _isDark ? Variant.Outlined : Variant.Filled);
                    group.AddAttribute(244, "EndIcon", StartIcon);
                    // Passes the current Max, so Start's assignment Max = Limit keeps the same
                    // value. Start either resets an active run or runs both sides back to back.
                    group.AddAttribute(245, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Start(Max)));
                    group.AddAttribute(246, "ChildContent", (RenderFragment)(label =>
                    {
                        label.OpenComponent<MudText>(247);
                        label.AddAttribute(248, "Typo", _isPhone ? Typo.button : Typo.body1);
                        label.AddAttribute(249, "ChildContent", (RenderFragment)(text => text.AddContent(250, "Start")));
                        label.CloseComponent();
                    }));
                    group.CloseComponent();

                    group.OpenComponent<MudButton>(252);
                    group.AddAttribute(253, "Color", Color.Primary);
                    group.AddAttribute(254, "Variant", _isDark ? Variant.Outlined : Variant.Filled);
                    group.AddAttribute(255, "EndIcon", SingleCoreIcon);
                    // Runs only the single-thread side; if that side is already running, it
                    // cancels and restarts rather than running twice.
                    group.AddAttribute(256, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Sequential));
                    group.AddAttribute(257, "ChildContent", (RenderFragment)(label =>
                    {
                        label.OpenComponent<MudText>(258);
                        label.AddAttribute(259, "Typo", _isPhone ? Typo.button : Typo.body1);
                        label.AddAttribute(260, "ChildContent", (RenderFragment)(text => text.AddContent(261, "Single-Core")));
                        label.CloseComponent();
                    }));
                    group.CloseComponent();

                    group.OpenComponent<MudButton>(263);
                    group.AddAttribute(264, "Color", Color.Secondary);
                    group.AddAttribute(265, "Variant", _isDark ? Variant.Outlined : Variant.Filled);
                    group.AddAttribute(266, "EndIcon", MultiThreadIcon);
                    // Runs only the worker side, with the same cancel-and-restart behaviour when
                    // that side is already active.
                    group.AddAttribute(267, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Workers));
                    group.AddAttribute(268, "ChildContent", (RenderFragment)(label =>
                    {
                        label.OpenComponent<MudText>(269);
                        label.AddAttribute(270, "Typo", _isPhone ? Typo.button : Typo.body1);
                        label.AddAttribute(271, "ChildContent", (RenderFragment)(text => text.AddContent(272, "Web Workers")));
                        label.CloseComponent();
                    }));
                    group.CloseComponent();
                }));
                actions.CloseComponent();
            }));
            card.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }
    
    // Chart is Initialized here
    protected override async Task OnInitializedAsync()
    {
        // Awaited so that both series hold their 100 placeholder points before the first render
        // builds the chart.
        await InitializeChartData();
        await base.OnInitializedAsync();
    }

    
    // Cancels all threads after Render is finished
    protected override Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            // Marks both runs idle. Without this, Start would see live tokens and only reset, and
            // Sequential and Workers would go through their restart path first.
            _seqToken.Cancel();
            _parToken.Cancel();
            StateHasChanged();
        }

        return base.OnAfterRenderAsync(firstRender);
    }
    /// <summary>
    /// Gives each series a fresh 100-slot array, which fixes the chart's x resolution, since runs
    /// map a value to slot value * 100 / Max. Replacing the array also drops whatever a previous
    /// run wrote.
    /// </summary>
    private async Task InitializeChartData()
    {
        foreach ( ChartSeries series in Series )
        {
            // This method iterates over the Series and sets default data inside its 
            // Respective ChartSeries.Data. This data is an array of 100 doubles.
            series.Data = new double[100] ;
            foreach (int i in Enumerable.Range(0, 100) )
            {
                // Slots that a run never writes keep -0.1. With Max 350 and Addition 7, the slot
                // for value 7k is 7k * 100 / 350 = 2k, so only even slots get data and odd ones
                // stay at -0.1.
                series.Data[i] = -0.1;
            }
        }
    }

    // is called after a thread has completed its task.
    // Resets data and will make it so another thread can be called
    private async Task Reset()
    {
        {
            // Clears both tuples, so the bars and counters fall to 0; TotalReps, Max and Addition
            // are left as they are.
            SingleThread = new();
            WebWorkers   = new();
            Percentages = new()
            {
                new Percentage() { Name = "Single-Thread", Used = new HashSet<int>() },
                new Percentage() { Name = "Web-Workers", Used = new HashSet<int>() },
            };
            
            await InitializeChartData();
            // Cancelling both tokens makes any running loop stop at its next check, makes Process
            // ignore further results and lets Refreshing's loop end.
            _seqToken.Cancel();
            _parToken.Cancel();
            
            StateHasChanged();
        }
    }

    /// <summary>
    /// Start Sequential Logic, then Parallel Logic.
    /// The value of `Max` is used for both events.
    /// <br/> If either is still running, this method resets instead.
    /// </summary>
    /// <param name="Limit"> Maximum value to count up to</param>
    private async Task Start(int Limit)
    {
        // A live token on either side means a run is active, so Start then works as a
        // stop-and-clear button; it only starts when both sides are idle.
        if ( !_seqToken.IsCancellationRequested || !_parToken.IsCancellationRequested )
        {
            await Reset();
        }
        else
        {
            // Set `Max` to the passed value 
            Max = Limit;
            StateHasChanged();
            // Workers is awaited after Sequential, so the worker run begins only once Sequential
            // has returned, either finished or cancelled.
            await Sequential();
            await Workers();
        }
    }

    
    /// <summary>
    /// Executes Sequential Logic
    /// Counts up to `Max` By `Addition`
    /// </summary>
    /// <returns></returns>
    private async Task Sequential()
    {
        // An Addition of 0 would make x % Addition throw DivideByZeroException inside the loop,
        // and a negative Max would make Enumerable.Range throw, so both cases end the call without
        // doing anything.
        if ( Addition < 1 || Max < 0 )
            return;

        // A live token means a run is in progress. Cancelling it makes that loop exit at its next
        // check, and the fresh call queued with Task.Run finds the token cancelled and starts
        // over. The queued task is not awaited, so this call returns at once.
        if ( !_seqToken.IsCancellationRequested )
        {
            _seqToken.Cancel();
            Task.Run( async () => await Sequential() );
            return;
        }

        _seqToken.Cancel();
        // The old source is cancelled before it is replaced. The new, uncancelled source marks the
        // run as active for Start, for Refreshing and for any second call.
        _seqToken = new CancellationTokenSource();
        // This run checks and ends its own source, and keeps the Max and Addition it began with,
        // so a restart or an edited input leaves it whole.
        var (run, max, addition) = (_seqToken, Max, Addition);
        
        Stopwatch clock = new Stopwatch();
        TotalReps = max / addition;
        // Looks up the entry by Name, so the names in Percentages must stay unique and match this
        // string exactly: duplicates make SingleOrDefault throw, and a missing name leaves null,
        // which makes the assignment throw NullReferenceException.
        Percentages.SingleOrDefault( x => x.Name == "Single-Thread" ).Used = new();

        SingleThread = new() { Value = 0, Time = TimeSpan.Zero };
        
        clock.Start();
        // Not awaited: Refreshing runs until its first await and then keeps re-rendering in the
        // background while this loop continues.
        Refreshing();
        // Scans 0 to Max-1, keeps the multiples of Addition and pairs each with its position, so
        // Max 350 and Addition 7 give (0,0), (7,1) ... (343,49). For each one the loop stores the
        // tuple and writes slot value * 100 / Max (343 gives 98). The value written is iterations
        // divided by the seconds part of the elapsed time, at least 1, in integer division (49 at
        // 3 s gives 16). The loop then yields for 1 ms. Because every value is below Max, the slot
        // stays below 100.
        foreach (var repetition in Enumerable.Range(0, max).Where( x => x % addition == 0 ).Select((Value, Iteration) => (Value, Iteration) ) )
        {
            // Checked before each repetition; a cancel from Reset or a restart leaves the last
            // tuple in place and returns without the final update below.
            if ( run.IsCancellationRequested )
            {
                clock.Stop();
                StateHasChanged();
                return;
            }
            else
            {
                // Add new Time/Value to Datas
                SingleThread = new() { Value = repetition.Value, Time = clock.Elapsed, iterations = repetition.Iteration };
                
                // Get Array index
                int index = (repetition.Value * 100) / max;
                
                // Divide Iterations by elapsed seconds to approximate Cycles-Per-Second
                 Series.SingleOrDefault( x => x.Name == "Single-Thread" ).Data[index] = SingleThread.iterations / (clock.Elapsed.Seconds < 1 ? 1 :clock.Elapsed.Seconds);
                // Wait for 1 Millisecond so memory doesn't explode & Javascript Runtime can process
                await Task.Delay(1);
            }
        }
        // Final Iteration at `Max`
        SingleThread = new() { Value = max, Time = clock.Elapsed, iterations = (max/addition) };
        // Marks the run idle, which also lets Start begin a new run and lets Refreshing stop once
        // the worker token is cancelled too. The final tuple above sets iterations to Max /
        // Addition, one more than the loop's last index (50 after 49).
        run.Cancel();
        clock.Stop();
    }

    
    /// <summary>
    /// Dispatches every repetition to the `webWorker` script function,
    /// which reports back through <see cref="Process"/>.
    /// </summary>
    private async Task Workers()
    {
        // Same refusal as in Sequential: an Addition of 0 would throw in x % Addition, and a
        // negative Max would throw in Enumerable.Range. A Max of 0 is refused too, since it would
        // dispatch no value, so Process would never end the run.
        if ( Addition < 1 || Max < 1 )
            return;

        // Same cancel-and-requeue restart as in Sequential. The queued call reaches the code below
        // only with a cancelled token, and replaces the source there.
        if ( !_parToken.IsCancellationRequested )
        {
            _parToken.Cancel();
            Task.Run( async () => await Workers() );
            return;
        }
        
        Stopwatch clock = new ();
        
        // Handle that the script uses to call Process on this instance, passed with every value.
        var safeRef = _safeRef ??= DotNetObjectReference.Create(this);
        
        // The new live token marks the worker run active until Process cancels it on the last
        // value or Reset cancels it; Workers itself does not cancel it after the loop.
        _parToken = new CancellationTokenSource();
        // As in Sequential, this run checks its own source and keeps its Max and Addition, which
        // Process reads from _parRun.
        var run = _parToken;
        var (max, addition) = _parRun = (Max, Addition);
        
        TotalReps = max / addition;
        Percentages.SingleOrDefault( x => x.Name == "Web-Workers" ).Used = new();
        WebWorkers = new() { Value = 0, Time = TimeSpan.Zero };
        
        clock.Start();
        // Not awaited, as in Sequential.
        Refreshing();
       
        
        // Feeds the same (Value, Iteration) sequence as Sequential to Parallel.ForEachAsync. Each
        // body awaits one interop call, passing the run's token as that call's cancellation token
        // rather than as a script argument, followed by safeRef and the value. Progress and the
        // end of the run are recorded only in Process.
        await  Parallel.ForEachAsync(
            Enumerable.Range(0, max).Where( x => x % addition == 0 ).Select((Value, Iteration) => (Value, Iteration) ),
            async (repetition, token) =>
            {
                // Check if the run has been cancelled
                if ( run.IsCancellationRequested )
                {
                    // A body that sees the run cancelled skips its interop call and re-renders;
                    // every remaining item still passes through this check.
                    clock.Stop();
                    StateHasChanged();
                    return;
                }
                else
                {
                    // Value is processed by the `webWorker` script function
                    await Js.InvokeVoidAsync("webWorker", run.Token, safeRef, repetition.Value);
                }
                
            });
        clock.Stop();
    }

    /// <summary>
    /// Method which is used to refresh the page, if the program is
    /// being executed. Will stop refreshing if the `IsCancellation`
    /// of this classes Cancellation-Tokens are invoked.
    /// </summary>
    private async Task Refreshing()
    {
        // Keeps going while either run is active and ends only when both tokens are cancelled.
        // InvokeAsync puts StateHasChanged on the renderer's dispatcher, which matters because
        // Sequential and Workers may be running from Task.Run. Each run start launches its own
        // loop, so several loops can be running until both tokens are cancelled. A last render
        // then shows the final values of a run that no event handler awaits, such as a restart.
        while ( !_seqToken.IsCancellationRequested || !_parToken.IsCancellationRequested )
        {
            await InvokeAsync(StateHasChanged);
            await Task.Delay(TimeSpan.FromMilliseconds(1));
        }
        await InvokeAsync(StateHasChanged);
    }
   
    /// <summary>
    /// Called from the web worker script when it finishes processing an integer.
    /// <br/>
    /// <br/> Updates the Web-Workers progress and chart, and cancels the run once `Max` is reached.
    /// </summary>
    /// <param name="Value"> Value of the integer Processed.</param>
    /// <param name="Time"> Time reported by the worker, in microseconds.</param>
    [JSInvokable]
    public async Task Process(int Value, int Time)
    {
        // Results that arrive after the run has been cancelled, by the last value or by Reset, are
        // ignored. Otherwise each call counts one iteration, stores the reported value and keeps
        // the largest Time seen so far, from script times in microseconds. It then writes slot
        // Value * 100 / the run's Max with iterations divided by the seconds part of that time, at
        // least 1, in integer division.
        if ( !_parToken.IsCancellationRequested)
        {
            // Set Value, Time & Iterations
            WebWorkers = new()
            {
                Value      = Value,
                Time       = WebWorkers.Time < TimeSpan.FromMicroseconds(Time) 
                    ? TimeSpan.FromMicroseconds(Time) 
                    : WebWorkers.Time,
                iterations = WebWorkers.iterations + 1
            };
            
            // Get Array index
            int index = (Value * 100) / _parRun.Max;
            
            // Set Data to Iterations per second
            Series.SingleOrDefault( x => x.Name == "Web-Workers" ).Data[index] = WebWorkers.iterations / (WebWorkers.Time.Seconds < 1 ? 1 : WebWorkers.Time.Seconds);
            
            // If Reached Max
            if ( Value >= _parRun.Max - _parRun.Addition )
            {
                // Only the last multiple of Addition below Max satisfies Value >= Max - Addition
                // (343 for 350 and 7; 350 for 355 and 10). The run therefore ends when that value
                // arrives, whatever count iterations has reached, and Value is set to Max so the
                // bar fills.
                WebWorkers = new()
                {
                    Value      = _parRun.Max,
                    Time       = WebWorkers.Time < TimeSpan.FromMicroseconds(Time) 
                        ? TimeSpan.FromMicroseconds(Time) 
                        : WebWorkers.Time,
                    iterations = WebWorkers.iterations
                };
                // Ends the run: later callbacks are dropped by the guard above, remaining
                // ForEachAsync bodies skip their calls, and Refreshing can stop once the
                // single-thread token is also cancelled.
                _parToken.Cancel();
            }

            // Re-renders for each accepted result, because Process is called from script rather
            // than through a component event handler.
            StateHasChanged();
        }
    }

    // Releases the script's handle when the card is closed.
    public void Dispose() => _safeRef?.Dispose();

    /// <summary>
    /// Named holder for a set of ints. Each run replaces its own entry's Used with an empty set,
    /// and Reset replaces the whole collection.
    /// </summary>
    private class Percentage
    {
        public string Name { get; set; }
        public HashSet<int> Used { get; set; }
    }
}
