/*
 * Renders a Blazor card, built in code instead of markup, that reverses an editable sentence in
 * two ways and charts a character count for each. The card's action buttons call StringAllocation,
 * SpanAllocation or Start; Start resets, runs both, and shows a snackbar notice and a two-second
 * pause between them. Each run writes a reversed copy of Sentence to its result text and a count
 * to StringAlloc or SpanAlloc, and UpdateSeries then rebuilds Series from both counts so the bar
 * chart shows them side by side. Cascaded dark-mode, tablet and phone flags choose button
 * variants, icon-only header buttons and the chart height.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Portfolio_Blazor.Client.Components.Playground
{
    /// <summary>
    /// Has no Razor markup: the whole tree comes from BuildRenderTree and the private Build helpers
    /// it passes on as RenderFragment values.
    /// </summary>
    public class MemoryAllocation : ComponentBase
    {
        /// <summary>
        /// SVG markup strings, passed unchanged to the Icon or EndIcon attributes of the MudBlazor
        /// icons and buttons below.
        /// </summary>
        private const string AvatarIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M20.5,10L21,8h-4l1-4h-2l-1,4h-4l1-4h-2L9,8H5l-0.5,2h4l-1,4h-4L3,16h4l-1,4h2l1-4h4l-1,4h2l1-4h4l0.5-2h-4l1-4H20.5z M13.5,14h-4l1-4h4L13.5,14z\"/></g>";

        private const string ResetIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M13 17.91v2.02c3.95-.49 7-3.85 7-7.93s-3.05-7.44-7-7.93V1L8.45 5.55 13 10V6.09c2.84.48 5 2.94 5 5.91s-2.16 5.43-5 5.91zm-7.31-1.02l1.41-1.42c-.52-.75-.87-1.59-1.01-2.47H4.07c.17 1.39.72 2.73 1.62 3.89zm1.42-8.36L5.7 7.11C4.8 8.27 4.24 9.61 4.07 11h2.02c.14-.87.49-1.72 1.02-2.47zM11 17.9c-.87-.15-1.71-.49-2.46-1.03L7.1 18.32c1.16.9 2.51 1.44 3.9 1.61V17.9z\"/>";

        private const string CloseIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M10.09 15.59L11.5 17l5-5-5-5-1.41 1.41L12.67 11H3v2h9.67l-2.58 2.59zM19 3H5c-1.11 0-2 .9-2 2v4h2V5h14v14H5v-4H3v4c0 1.1.89 2 2 2h14c1.1 0 2-.9 2-2V5c0-1.1-.9-2-2-2z\"/>";

        private const string StartIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M10 8.64v6.72L15.27 12z\" opacity=\".3\"/><path d=\"M8 19l11-7L8 5v14zm2-10.36L15.27 12 10 15.36V8.64z\"/>";

        private const string StringIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><g opacity=\".3\"><path d=\"M5,19h14V5H5V19z M13,7h4v4h-4V7z M13,13h4v4h-4V13z M7,7h4v4H7V7z M7,13h4v4H7V13z\"/></g><g><rect height=\"4\" width=\"4\" x=\"7\" y=\"13\"/></g><g><rect height=\"4\" width=\"4\" x=\"13\" y=\"13\"/></g><path d=\"M19,3H5C3.9,3,3,3.9,3,5v14c0,1.1,0.9,2,2,2h14c1.1,0,2-0.9,2-2V5C21,3.9,20.1,3,19,3z M19,19H5V5h14V19z\"/><g><rect height=\"4\" width=\"4\" x=\"7\" y=\"7\"/></g><g><rect height=\"4\" width=\"4\" x=\"13\" y=\"7\"/></g></g></g>";

        private const string SpanIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><polygon opacity=\".3\" points=\"19,19 19,17.27 17.27,19\"/><path d=\"M5,17.72L6.72,16h2.12l-3,3h1.83l3-3h2.12l-3,3h1.62l3-3h2.12l-3,3h1.62l3-3H19V5H5V17.72z M10.67,8.17l2,2 l3.67-3.67l1.41,1.41L12.67,13l-2-2l-3,3l-1.41-1.41L10.67,8.17z\" opacity=\".3\"/><path d=\"M19,3H5C3.9,3,3,3.9,3,5v14c0,1.1,0.9,2,2,2h14c1.1,0,2-0.9,2-2V5C21,3.9,20.1,3,19,3z M19,19h-1.73L19,17.27V19z M19,16 h-0.85l-3,3h-1.62l3-3h-2.12l-3,3H9.8l3-3h-2.12l-3,3H5.84l3-3H6.72L5,17.72V5h14V16z\"/><polygon points=\"10.67,11 12.67,13 17.75,7.91 16.34,6.5 12.67,10.17 10.67,8.17 6.25,12.59 7.66,14\"/></g></g>";

        /// <summary>
        /// Sequence numbers are literal constants per call site, as Blazor's diffing expects. They
        /// restart at 0 inside each lambda because every lambda is its own RenderFragment. Header,
        /// content and actions are passed as method groups, so each runs again whenever the card
        /// re-renders and reads the current property values.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "height: 100%");
            builder.OpenComponent<MudCard>(2);
            builder.AddAttribute(3, "Style", "background: var(--mud-palette-background)");
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<MudCardHeader>(0);
                card.AddAttribute(1, "CardHeaderAvatar", (RenderFragment)BuildHeaderAvatar);
                card.AddAttribute(2, "CardHeaderContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<MudText>(0);
                    content.AddAttribute(1, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Memory Allocation")));
                    content.CloseComponent();
                }));
                card.AddAttribute(3, "CardHeaderActions", (RenderFragment)BuildHeaderActions);
                card.CloseComponent();

                card.OpenComponent<MudCardContent>(4);
                card.AddAttribute(5, "ChildContent", (RenderFragment)BuildCardContent);
                card.CloseComponent();

                card.OpenComponent<MudCardActions>(6);
                card.AddAttribute(7, "ChildContent", (RenderFragment)BuildCardActions);
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void BuildHeaderAvatar(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudAvatar>(0);
            // Filled in light mode and outlined in dark mode. The icon colour switches with it:
            // Tertiary on dark, Surface on light.
            builder.AddAttribute(1, "Variant", _isDark ? Variant.Outlined : Variant.Filled);
            builder.AddAttribute(2, "Color", Color.Tertiary);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(avatar =>
            {
                avatar.OpenComponent<MudIcon>(0);
                avatar.AddAttribute(1, "Icon", AvatarIcon);
                avatar.AddAttribute(2, "Color", _isDark ? Color.Tertiary : Color.Surface);
                avatar.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildHeaderActions(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudButtonGroup>(0);
            builder.AddAttribute(1, "OverrideStyles", false);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(group =>
            {
                // On phone or tablet both actions are icon-only; otherwise they are text buttons
                // with end icons. The two branches use separate sequence ranges (0 to 9 and 10 to
                // 21), so a layout switch makes the diff replace the buttons instead of patching
                // one kind into the other.
                if (_isPhone || _isTablet)
                {
                    group.OpenComponent<MudIconButton>(0);
                    group.AddAttribute(1, "Icon", ResetIcon);
                    group.AddAttribute(2, "Variant", _isDark ? Variant.Outlined : Variant.Filled);
                    group.AddAttribute(3, "Color", Color.Warning);
                    // Reset is awaited through the EventCallback, so the component re-renders
                    // after it finishes.
                    group.AddAttribute(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async () => await Reset()));
                    group.CloseComponent();

                    group.OpenComponent<MudIconButton>(5);
                    group.AddAttribute(6, "Icon", CloseIcon);
                    group.AddAttribute(7, "Variant", _isDark ? Variant.Outlined : Variant.Filled);
                    group.AddAttribute(8, "Color", Color.Error);
                    // Close is raised to the parent; this component does not remove itself.
                    group.AddAttribute(9, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async () => await Close.InvokeAsync()));
                    group.CloseComponent();
                }
                else
                {
                    group.OpenComponent<MudButton>(10);
                    group.AddAttribute(11, "Variant", _isDark ? Variant.Outlined : Variant.Filled);
                    group.AddAttribute(12, "Color", Color.Warning);
                    group.AddAttribute(13, "EndIcon", ResetIcon);
                    group.AddAttribute(14, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async () => await Reset()));
                    group.AddAttribute(15, "ChildContent", (RenderFragment)(button =>
                    {
                        button.OpenComponent<MudText>(0);
                        button.AddAttribute(1, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Reset")));
                        button.CloseComponent();
                    }));
                    group.CloseComponent();

                    group.OpenComponent<MudButton>(16);
                    group.AddAttribute(17, "Variant", _isDark ? Variant.Outlined : Variant.Filled);
                    group.AddAttribute(18, "Color", Color.Error);
                    group.AddAttribute(19, "EndIcon", CloseIcon);
                    group.AddAttribute(20, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async () => await Close.InvokeAsync()));
                    group.AddAttribute(21, "ChildContent", (RenderFragment)(button =>
                    {
                        button.OpenComponent<MudText>(0);
                        button.AddAttribute(1, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Close")));
                        button.CloseComponent();
                    }));
                    group.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        private void BuildCardContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudChart>(0);
            builder.AddAttribute(1, "ChartType", ChartType.Bar);
            // Phone layout uses auto height; every other layout fixes the chart at 500px.
            builder.AddAttribute(2, "Style", $"height: {(_isPhone ? "auto" : "500px")};");
            builder.AddAttribute(3, "Width", "100%");
            // Series is read at render time, so replacing it in UpdateSeries or Reset is what
            // changes the bars.
            builder.AddAttribute(4, "ChartSeries", Series);
            // A new ChartOptions object is built on every render. The palette uses MudBlazor CSS
            // variables, so the bars follow the current theme.
            builder.AddAttribute(5, "ChartOptions", new ChartOptions()
            {
                ChartPalette = new[] { "var(--mud-palette-primary)", "var(--mud-palette-secondary)", "var(--mud-palette-tertiary)" },
                LineStrokeWidth = 250
            });
            builder.CloseComponent();

            builder.OpenComponent<MudTextField<string>>(6);
            builder.AddAttribute(7, "Variant", _isDark ? Variant.Outlined : Variant.Filled);
            builder.AddAttribute(8, "FullWidth", true);
            // Value together with ValueChanged forms a two-way binding: edits replace Sentence,
            // and the next run reads the new text. The results do not change on edit, only when a
            // button runs an allocation.
            builder.AddAttribute(9, "Value", Sentence);
            builder.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Sentence = value));
            builder.CloseComponent();

            // The outer MudText wraps two inner lines: the string result above, the span result
            // below.
            builder.OpenComponent<MudText>(11);
            builder.AddAttribute(12, "ChildContent", (RenderFragment)(results =>
            {
                results.OpenComponent<MudText>(0);
                results.AddAttribute(1, "ChildContent", (RenderFragment)(text => text.AddContent(0, StringResult)));
                results.CloseComponent();

                results.OpenComponent<MudText>(2);
                results.AddAttribute(3, "ChildContent", (RenderFragment)(text => text.AddContent(0, SpanResult)));
                results.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Start runs the full sequence. String and Span each run one method without clearing the
        /// other's bar. Phone layout uses the smaller button typography.
        /// </summary>
        private void BuildCardActions(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudButtonGroup>(0);
            builder.AddAttribute(1, "OverrideStyles", false);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<MudButton>(0);
                group.AddAttribute(1, "Color", Color.Tertiary);
                group.AddAttribute(2, "Variant", _isDark ? Variant.Outlined : Variant.Filled);
                group.AddAttribute(3, "EndIcon", StartIcon);
                group.AddAttribute(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async () => await Start()));
                group.AddAttribute(5, "ChildContent", (RenderFragment)(button =>
                {
                    button.OpenComponent<MudText>(0);
                    button.AddAttribute(1, "Typo", _isPhone ? Typo.button : Typo.body1);
                    button.AddAttribute(2, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Start")));
                    button.CloseComponent();
                }));
                group.CloseComponent();

                group.OpenComponent<MudButton>(6);
                group.AddAttribute(7, "Color", Color.Primary);
                group.AddAttribute(8, "Variant", _isDark ? Variant.Outlined : Variant.Filled);
                group.AddAttribute(9, "EndIcon", StringIcon);
                // StringAllocation is synchronous, so it is wrapped in a plain lambda; the
                // EventCallback still re-renders the component after the handler returns.
                group.AddAttribute(10, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => StringAllocation()));
                group.AddAttribute(11, "ChildContent", (RenderFragment)(button =>
                {
                    button.OpenComponent<MudText>(0);
                    button.AddAttribute(1, "Typo", _isPhone ? Typo.button : Typo.body1);
                    button.AddAttribute(2, "ChildContent", (RenderFragment)(text => text.AddContent(0, "String")));
                    button.CloseComponent();
                }));
                group.CloseComponent();

                group.OpenComponent<MudButton>(12);
                group.AddAttribute(13, "Color", Color.Secondary);
                group.AddAttribute(14, "Variant", _isDark ? Variant.Outlined : Variant.Filled);
                group.AddAttribute(15, "EndIcon", SpanIcon);
                group.AddAttribute(16, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SpanAllocation()));
                group.AddAttribute(17, "ChildContent", (RenderFragment)(button =>
                {
                    button.OpenComponent<MudText>(0);
                    button.AddAttribute(1, "Typo", _isPhone ? Typo.button : Typo.body1);
                    button.AddAttribute(2, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Span")));
                    button.CloseComponent();
                }));
                group.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Raised by both header Close buttons; the parent decides what closing does.
        /// </summary>
        [Parameter] public EventCallback Close { get; set; }

        /// <summary>
        /// Each flag is matched by name to a bool cascaded by an ancestor. If none is supplied it
        /// stays false, which gives the light, desktop layout.
        /// </summary>
        [CascadingParameter(Name = "DarkMode")]
        bool _isDark { get; set; }

        [CascadingParameter(Name = "Tablet")]
        bool _isTablet { get; set; }

        [CascadingParameter(Name = "Mobile")]
        bool _isPhone { get; set; }

        /// <summary>
        /// Character counts summed from string lengths in the allocation methods, then plotted as
        /// the middle value of each bar series.
        /// </summary>
        double StringAlloc { get; set; }

        double SpanAlloc { get; set; }

        /// <summary>
        /// Reset comes first so both bars start from the initial series. Then comes the string run,
        /// a snackbar message, and a two-second Task.Delay before the span run. The delay yields,
        /// so the string result is rendered before the span result appears.
        /// </summary>
        async Task Start()
        {
            await Reset();
            StringAllocation();
            Snackbar.Add("Second Allocation will begin now", Severity.Info);
            await Task.Delay(TimeSpan.FromSeconds(2));
            SpanAllocation();
        }

        /// <summary>
        /// Clears both counts and both texts, and restores the same series Series starts with.
        /// StateHasChanged is called explicitly because Start also calls Reset.
        /// </summary>
        async Task Reset()
        {
            StringAlloc = 0;
            SpanAlloc = 0;
            StringResult = string.Empty;
            SpanResult = string.Empty;
            Series = new List<ChartSeries>()
            {
                new() {Name = "String", Data = new double[] {0,0.01,0 } },
                new() {Name = "Span", Data = new double[] {0,0.01,0 } }
            };
            StateHasChanged();
        }

        /// <summary>
        /// Counts the sentence length, then each word length of the reversed sentence, then the
        /// result length. For example, Sentence "ab cd" (5 chars) reverses to "dc ba" and splits
        /// into "dc" and "ba", so StringAlloc = 5 + 2 + 2 + 5 = 14. Spaces are left out of the
        /// middle step, so a sentence of length L with s spaces gives 3L − s.
        /// </summary>
        void StringAllocation()
        {
            StringResult = string.Empty;
            StringAlloc = Sentence.Length;
            StateHasChanged();

            // Reversing the whole character sequence reverses both the letters of each word and
            // the word order. Splitting on a single space keeps empty entries, which add 0; an
            // empty Sentence yields one empty word and a total of 0.
            var words = new string(Sentence.Reverse().ToArray()).Split(" ");

            foreach (var word in words)
            {
                StringAlloc += word.Length;
                StateHasChanged();
            }

            // The result is the full reversed sentence, with the spaces kept between the words.
            StringResult = new string(Sentence.Reverse().ToArray());
            StringAlloc += StringResult.Length;
            // UpdateSeries is called without awaiting its Task. Its body has no await and runs to
            // completion, so Series is already replaced before StateHasChanged.
            UpdateSeries();
            StateHasChanged();
        }

        /// <summary>
        /// Counts only the sentence length and the result length, so for "ab cd" SpanAlloc = 5 + 5
        /// = 10, compared with 14 from StringAllocation.
        /// </summary>
        void SpanAllocation()
        {
            SpanResult = string.Empty;
            SpanAlloc = Sentence.Length;

            // LINQ's ToArray copies the reversed chars into an array, which converts implicitly to
            // ReadOnlySpan<char>. ToString then builds the result string from that span.
            ReadOnlySpan<char> reverse = Sentence.Reverse().ToArray();
            SpanResult = reverse.ToString();
            SpanAlloc += SpanResult.Length;
            UpdateSeries();
            StateHasChanged();
        }

        /// <summary>
        /// Builds a fresh list each time, with each count as the middle of three points and zeros
        /// on either side. Both counts come from the current properties, so the bar that was not
        /// just run keeps its previous value.
        /// </summary>
        async Task UpdateSeries()
        {
            Series = new List<ChartSeries>()
            {
                new() {Name = "String", Data = new double[] {0,StringAlloc,0 } },
                new() {Name = "Span", Data = new double[] {0,SpanAlloc,0 } }
            };
        }

        /// <summary>
        /// Resolved from dependency injection; only Start uses it.
        /// </summary>
        [Inject]
        ISnackbar Snackbar { get; set; }
        /// <summary>
        /// The initial bars use 0.01 as their middle value, the same as Reset.
        /// </summary>
        List<ChartSeries> Series { get; set; } = new()
        {
            new() {Name = "String", Data = new double[] {0,0.01,0 } },
            new() {Name = "Span", Data = new double[] {0,0.01,0 } }
        };
        /// <summary>
        /// Default input text; the text field replaces it whenever the user edits it.
        /// </summary>
        string Sentence { get; set; } = "This is the sentence that will get its words inverted, as well as their position.";

        string StringResult { get; set; } = string.Empty;

        string SpanResult { get; set; } = string.Empty;
    }
}
