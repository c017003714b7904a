/*
 * Renders a card for editing each colour slot listed in PaletteColors, in both the light and the
 * dark palette of the theme held by the cascaded main layout. BuildRenderTree builds the tree by
 * hand: a header with an avatar, a title and two action buttons, then a scrollable list with one
 * row per table entry. Each row reads its current colours through the entry's Get delegate. Picker
 * changes go back through Set straight into _main._theme, and a picker text change calls
 * _main.Refresh. Reset calls _main.Set_Theme and Close raises the parent's Close callback, so an
 * ancestor must cascade MainLayout before rows render or buttons are clicked.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using MudBlazor.Utilities;

namespace Portfolio_Blazor.Client.Components.Playground
{
    public class ThemePlayer : ComponentBase
	{
        /// <summary>
        /// SVG markup passed as the Icon of the MudIcon inside the header avatar.
        /// </summary>
        private const string PaletteIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 4c-4.41 0-8 3.59-8 8s3.59 8 8 8c.28 0 .5-.22.5-.5 0-.16-.08-.28-.14-.35-.41-.46-.63-1.05-.63-1.65 0-1.38 1.12-2.5 2.5-2.5H16c2.21 0 4-1.79 4-4 0-3.86-3.59-7-8-7zm-5.5 9c-.83 0-1.5-.67-1.5-1.5S5.67 10 6.5 10s1.5.67 1.5 1.5S7.33 13 6.5 13zm3-4C8.67 9 8 8.33 8 7.5S8.67 6 9.5 6s1.5.67 1.5 1.5S10.33 9 9.5 9zm5 0c-.83 0-1.5-.67-1.5-1.5S13.67 6 14.5 6s1.5.67 1.5 1.5S15.33 9 14.5 9zm4.5 2.5c0 .83-.67 1.5-1.5 1.5s-1.5-.67-1.5-1.5.67-1.5 1.5-1.5 1.5.67 1.5 1.5z\" opacity=\".3\"/><path d=\"M12 2C6.49 2 2 6.49 2 12s4.49 10 10 10c1.38 0 2.5-1.12 2.5-2.5 0-.61-.23-1.21-.64-1.67-.08-.09-.13-.21-.13-.33 0-.28.22-.5.5-.5H16c3.31 0 6-2.69 6-6 0-4.96-4.49-9-10-9zm4 13h-1.77c-1.38 0-2.5 1.12-2.5 2.5 0 .61.22 1.19.63 1.65.06.07.14.19.14.35 0 .28-.22.5-.5.5-4.41 0-8-3.59-8-8s3.59-8 8-8 8 3.14 8 7c0 2.21-1.79 4-4 4z\"/><circle cx=\"6.5\" cy=\"11.5\" r=\"1.5\"/><circle cx=\"9.5\" cy=\"7.5\" r=\"1.5\"/><circle cx=\"14.5\" cy=\"7.5\" r=\"1.5\"/><circle cx=\"17.5\" cy=\"11.5\" r=\"1.5\"/>";

        /// <summary>
        /// SVG markup used as the reset button's icon in both the compact and the full layout.
        /// </summary>
        private const string ResetIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M13 17.91v2.02c3.95-.49 7-3.85 7-7.93s-3.05-7.44-7-7.93V1L8.45 5.55 13 10V6.09c2.84.48 5 2.94 5 5.91s-2.16 5.43-5 5.91zm-7.31-1.02l1.41-1.42c-.52-.75-.87-1.59-1.01-2.47H4.07c.17 1.39.72 2.73 1.62 3.89zm1.42-8.36L5.7 7.11C4.8 8.27 4.24 9.61 4.07 11h2.02c.14-.87.49-1.72 1.02-2.47zM11 17.9c-.87-.15-1.71-.49-2.46-1.03L7.1 18.32c1.16.9 2.51 1.44 3.9 1.61V17.9z\"/>";

        /// <summary>
        /// SVG markup used as the close button's icon in both the compact and the full layout.
        /// </summary>
        private const string CloseIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M10.09 15.59L11.5 17l5-5-5-5-1.41 1.41L12.67 11H3v2h9.67l-2.58 2.59zM19 3H5c-1.11 0-2 .9-2 2v4h2V5h14v14H5v-4H3v4c0 1.1.89 2 2 2h14c1.1 0 2-.9 2-2V5c0-1.1-.9-2-2-2z\"/>";

        /// <summary>
        /// Drives the palette list, and rows appear in this order. CssName must match the suffix of
        /// a MudBlazor palette CSS variable, so "appbar-background" becomes
        /// var(--mud-palette-appbar-background) in the row gradient. Get and Set act on whatever
        /// Palette they are given, so one entry serves both PaletteLight and PaletteDark. Adding a
        /// slot takes one line here.
        /// </summary>
        private static readonly (string Title, string CssName, Func<Palette, MudColor> Get, Action<Palette, MudColor> Set)[] PaletteColors =
        {
            ("Primary",          "primary",           p => p.Primary,          (p, v) => p.Primary = v),
            ("Secondary",        "secondary",         p => p.Secondary,        (p, v) => p.Secondary = v),
            ("Tertiary",         "tertiary",          p => p.Tertiary,         (p, v) => p.Tertiary = v),
            ("Background",       "background",        p => p.Background,       (p, v) => p.Background = v),
            ("Dark",             "dark",              p => p.Dark,             (p, v) => p.Dark = v),
            ("Surface",          "surface",           p => p.Surface,          (p, v) => p.Surface = v),
            ("Success",          "success",           p => p.Success,          (p, v) => p.Success = v),
            ("Info",             "info",              p => p.Info,             (p, v) => p.Info = v),
            ("Warning",          "warning",           p => p.Warning,          (p, v) => p.Warning = v),
            ("Error",            "error",             p => p.Error,            (p, v) => p.Error = v),
            ("AppbarBackground", "appbar-background", p => p.AppbarBackground, (p, v) => p.AppbarBackground = v),
        };

        /// <summary>
        /// Raised by the Close button. The parent decides what closing does.
        /// </summary>
        [Parameter] public EventCallback Close       { get; set; }

		/// <summary>
		/// Cascading values bind by Name, so these strings must match the names the ancestor
		/// cascades. Dark mode selects the button and picker variants and the avatar icon colour.
		/// </summary>
		[CascadingParameter(Name = "DarkMode")]       private bool            _isDark      { get; set; }
        /// <summary>
        /// When either this or _isPhone is true, the header actions render as icon-only buttons.
        /// </summary>
        [CascadingParameter(Name = "Tablet")]         private bool            _isTablet    { get; set; }
        [CascadingParameter(Name = "Mobile")]         private bool            _isPhone     { get; set; }
        /// <summary>
        /// Holds the _theme whose palettes are edited in place, and supplies Set_Theme and Refresh.
        /// </summary>
        [CascadingParameter(Name = "MainLayout")]     private Shared.MainLayout _main      { get; set; }

        /// <summary>
        /// Shared by the avatar and every action button: outlined in dark mode, filled otherwise.
        /// </summary>
        private Variant ButtonVariant => _isDark ? Variant.Outlined : Variant.Filled;
        /// <summary>
        /// Pickers use Filled in dark mode and Text in light mode.
        /// </summary>
        private Variant PickerVariant => _isDark ? Variant.Filled : Variant.Text;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "height: 100%");
            builder.OpenComponent<MudCard>(2);
            builder.AddAttribute(3, "Style", "background: var(--mud-palette-background)");
            // Each RenderFragment gets its own builder, so sequence numbers inside the lambda
            // restart at 0 without clashing with the outer 0–4.
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<MudCardHeader>(0);
                card.AddAttribute(1, "CardHeaderAvatar", (RenderFragment)RenderAvatar);
                card.AddAttribute(2, "CardHeaderContent", (RenderFragment)(content => RenderText(content, 0, "Theme Palette Colors")));
                card.AddAttribute(3, "CardHeaderActions", (RenderFragment)RenderActions);
                card.CloseComponent();

                card.OpenComponent<MudCardContent>(4);
                // The outer div takes full height, and scrolling here keeps the long list inside
                // the card.
                card.AddAttribute(5, "Style", "overflow: scroll;");
                card.AddAttribute(6, "ChildContent", (RenderFragment)RenderPaletteList);
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void RenderAvatar(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudAvatar>(0);
            builder.AddAttribute(1, "Variant", ButtonVariant);
            builder.AddAttribute(2, "Color", Color.Error);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(avatar =>
            {
                avatar.OpenComponent<MudIcon>(0);
                avatar.AddAttribute(1, "Icon", PaletteIcon);
                // The icon is Error-coloured in dark mode and Surface-coloured in light mode.
                avatar.AddAttribute(2, "Color", _isDark ? Color.Error : Color.Surface);
                avatar.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderActions(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudButtonGroup>(0);
            // With false, each button keeps the Variant and Color it is given instead of taking
            // the group's.
            builder.AddAttribute(1, "OverrideStyles", false);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(group =>
            {
                // The two branches use sequences 0,1 and 2,3. Switching between phone/tablet and
                // desktop therefore makes the diff replace the buttons rather than patch a
                // MudIconButton into a MudButton.
                if (_isPhone || _isTablet)
                {
                    RenderIconButton(group, 0, ResetIcon, Color.Warning, async () => await _main.Set_Theme());
                    RenderIconButton(group, 1, CloseIcon, Color.Error, async () => await Close.InvokeAsync());
                }
                else
                {
                    RenderButton(group, 2, "Reset", ResetIcon, Color.Warning, async () => await _main.Set_Theme());
                    RenderButton(group, 3, "Close", CloseIcon, Color.Error, async () => await Close.InvokeAsync());
                }
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The region isolates the inner sequence numbers, so callers pass only one sequence for
        /// the whole button. Passing this as the EventCallback receiver makes this component
        /// re-render after the handler completes.
        /// </summary>
        private void RenderIconButton(RenderTreeBuilder builder, int sequence, string icon, Color color, Func<Task> onClick)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudIconButton>(0);
            builder.AddAttribute(1, "Icon", icon);
            builder.AddAttribute(2, "Variant", ButtonVariant);
            builder.AddAttribute(3, "Color", color);
            builder.AddAttribute(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Same pattern as RenderIconButton, but it shows text as child content and puts the icon
        /// at the end.
        /// </summary>
        private void RenderButton(RenderTreeBuilder builder, int sequence, string text, string icon, Color color, Func<Task> onClick)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudButton>(0);
            builder.AddAttribute(1, "Variant", ButtonVariant);
            builder.AddAttribute(2, "Color", color);
            builder.AddAttribute(3, "EndIcon", icon);
            builder.AddAttribute(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(content => RenderText(content, 0, text)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Static because it uses no instance state. It is shared by the header title, the button
        /// labels and the row titles.
        /// </summary>
        private static void RenderText(RenderTreeBuilder builder, int sequence, string text)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudText>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private void RenderPaletteList(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudList<string>>(0);
            builder.AddAttribute(1, "Style", "border-radius: 1rem; background: var(--mud-palette-background); padding: 0;");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(list =>
            {
                // A divider goes before every row except the first, so the 11 entries give 10
                // dividers. Repeating sequences 0 and 1 in each loop pass is valid because each
                // helper opens its own region.
                for (var i = 0; i < PaletteColors.Length; i++)
                {
                    if (i > 0)
                        RenderDivider(list, 0);

                    RenderPaletteRow(list, 1, PaletteColors[i]);
                }
            }));
            builder.CloseComponent();
        }

        private static void RenderDivider(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudDivider>(0);
            builder.AddAttribute(1, "DividerType", DividerType.Middle);
            builder.AddAttribute(2, "Style", "margin-block: 6px;");
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private void RenderPaletteRow(RenderTreeBuilder builder, int sequence, (string Title, string CssName, Func<Palette, MudColor> Get, Action<Palette, MudColor> Set) entry)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudListItem<string>>(0);
            // Each row is shaded from transparent to its own slot's CSS colour variable, for
            // example var(--mud-palette-primary) for the Primary row.
            builder.AddAttribute(1, "Style", $"border-radius: 1rem; background: linear-gradient(90deg, Transparent -50%, var(--mud-palette-{entry.CssName}) 150%);");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(item =>
            {
                RenderText(item, 0, entry.Title);
                // Get runs during render, so the pickers show the palette values as of this
                // render. The setter lambdas capture entry and write to the palette on
                // _main._theme when a change arrives.
                RenderColorPicker(item, 1, "Light", entry.Get(_main._theme.PaletteLight), value => entry.Set(_main._theme.PaletteLight, value));
                RenderColorPicker(item, 2, "Dark", entry.Get(_main._theme.PaletteDark), value => entry.Set(_main._theme.PaletteDark, value));
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Value and ValueChanged form a manual two-way binding. ValueChanged stores the picked
        /// colour through setValue, and TextChanged asks the main layout to refresh, which lets the
        /// change take effect beyond this component.
        /// </summary>
        private void RenderColorPicker(RenderTreeBuilder builder, int sequence, string label, MudColor value, Action<MudColor> setValue)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudColorPicker>(0);
            builder.AddAttribute(1, "Label", label);
            // The event's string argument is ignored and only used as a signal to call
            // _main.Refresh.
            builder.AddAttribute(2, "TextChanged", EventCallback.Factory.Create<string>(this, async () => await _main.Refresh()));
            builder.AddAttribute(3, "Variant", PickerVariant);
            builder.AddAttribute(4, "Value", value);
            builder.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<MudColor>(this, setValue));
            builder.CloseComponent();
            builder.CloseRegion();
        }
	}
}
