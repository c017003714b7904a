/*
 * Renders a step-by-step player: a header with the cascaded name, a vertical MudTimeline of steps
 * with navigation buttons, and a carousel showing each step's image. The current step is held in
 * _index, and each step's Visible flag controls its colour, its text and its depletion animation.
 * After the first render, PlayPause starts a loop that reveals the step at _index, waits
 * _playbackSpeed seconds and moves on. When the index passes the last step, the loop raises
 * Finished and calls Reset. The buttons call Previous, PlayPause, Next and Reset, which all keep
 * _index and the Visible flags in step through AdjustTimeline or by setting the flags directly.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace Portfolio_Blazor.Client.Components
{
    /// <summary>
    /// The tree is built by hand in BuildRenderTree and its helpers, and each helper uses its own
    /// block of sequence numbers.
    /// </summary>
    public class TimelinePlayer : ComponentBase
    {
        #region Sub Types
        /// <summary>
        /// One timeline step. Visible marks it as revealed, which picks its colour, shows its text
        /// and starts its depletion animation.
        /// </summary>
        protected internal class Timeline
        {
            /// <summary>
            /// Starts false. AdjustTimeline and Next set it to true, and Reset clears it on every
            /// step except the first.
            /// </summary>
            public bool Visible { get; set; } = false;
            public string Title { get; set; }
            public string Text { get; set; }
            public string ImgSrc { get; set; }
        }
        #endregion

        #region Parameters
        /// <summary>
        /// Raised when the index moves past the last step, with the current _isPlaying value. It is
        /// raised from the playback loop and from Next.
        /// </summary>
        [Parameter]
        public EventCallback<bool> Finished { get; set; }
        #endregion

        #region Cascading
        [CascadingParameter(Name = "DarkMode")]
        private bool _isDark { get; set; } = false;
        /// <summary>
        /// Tablet and Mobile both switch the player container to the mini class and widen the
        /// loading skeleton to full width.
        /// </summary>
        [CascadingParameter(Name = "Tablet")]
        private bool _isTablet { get; set; } = false;
        [CascadingParameter(Name = "Mobile")]
        private bool _isPhone { get; set; } = false;
        /// <summary>
        /// Cascaded as the starting state, but the first render calls PlayPause, which flips it.
        /// Playback therefore runs when it arrives false and stays stopped when it arrives true.
        /// </summary>
        [CascadingParameter(Name = "Autoplay")]
        public bool _isPlaying { get; set; } = false;
        /// <summary>
        /// Zero-based position of the current step in Timelines' enumeration order. Next and the
        /// playback loop can briefly set it to Timelines.Count before they wrap or reset.
        /// </summary>
        [CascadingParameter(Name = "Index")]
        public int _index { get; set; } = 0;
        [CascadingParameter(Name = "Name")]
        private string _name { get; set; } = string.Empty;
        /// <summary>
        /// Step positions come from this set's enumeration order through Select and ElementAt. That
        /// order is what _index refers to.
        /// </summary>
        [CascadingParameter(Name = "Timelines")]
        private HashSet<Timeline> Timelines { get; set; } = new HashSet<Timeline>();
        #endregion

        #region Fields
        /// <summary>
        /// Replaced by the reference capture in BuildPlayer each time the carousel is rendered.
        /// </summary>
        public MudCarousel<object> _carousel = new MudCarousel<object>();
        /// <summary>
        /// Seconds per step. The loop delay, the carousel's AutoCycleTime and the Deplete animation
        /// duration all use it, so the three stay in step.
        /// </summary>
        private int _playbackSpeed { get; set; } = 5;
        /// <summary>
        /// Counts playback loops. PlayPause and Reset move it on, so a loop that wakes from its
        /// delay to a newer count stops instead of stepping beside the new one.
        /// </summary>
        private int _playback;
        #endregion

        #region Layout
        /// <summary>
        /// SVG markup for the navigation button icons. BuildNavigation picks among them.
        /// </summary>
        private const string BackIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M11.67 3.87L9.9 2.1 0 12l9.9 9.9 1.77-1.77L3.54 12z\"/>";
        private const string PlayIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M8 5v14l11-7z\"/>";
        private const string PauseIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M6 19h4V5H6v14zm8-14v14h4V5h-4z\"/>";
        private const string FinishIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\" x=\"0\"/></g><g><g><g><path d=\"M21,3H3C1.89,3,1,3.89,1,5v12c0,1.1,0.89,2,2,2h5v2h8v-2h2v-2H3V5h18v8h2V5C23,3.89,22.1,3,21,3z M13,10V7h-2v3H8v2h3v3 h2v-3h3v-2H13z M24,18l-4.5,4.5L18,21l3-3l-3-3l1.5-1.5L24,18z\"/></g></g></g>";
        private const string ForwardIcon = "<g><path d=\"M0,0h24v24H0V0z\" fill=\"none\"/></g><g><polygon points=\"6.23,20.23 8,22 18,12 8,2 6.23,3.77 14.46,12\"/></g>";
        private const string ReplayIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 5V1L7 6l5 5V7c3.31 0 6 2.69 6 6s-2.69 6-6 6-6-2.69-6-6H4c0 4.42 3.58 8 8 8s8-3.58 8-8-3.58-8-8-8z\"/>";

        /// <summary>
        /// Sequence numbers are constants so Blazor's diff can match frames between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "timeline-player");

            builder.OpenComponent<MudItem>(2);
            builder.AddAttribute(3, "Class", "header mud-elevation-1");
            builder.AddAttribute(4, "ChildContent", (RenderFragment)BuildHeader);
            builder.CloseComponent();

            builder.OpenComponent<MudItem>(5);
            // On tablet or phone the container gets the extra mini class.
            builder.AddAttribute(6, "Class", "player-container " + (_isTablet || _isPhone ? "mini" : ""));
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(container =>
            {
                container.OpenComponent<MudItem>(8);
                container.AddAttribute(9, "Class", "timelines");
                container.AddAttribute(10, "ChildContent", (RenderFragment)(timelines =>
                {
                    timelines.OpenComponent<MudTimeline>(11);
                    timelines.AddAttribute(12, "TimelineOrientation", TimelineOrientation.Vertical);
                    timelines.AddAttribute(13, "TimelinePosition", TimelinePosition.Start);
                    // Selecting an item in MudTimeline writes back to _index only. The Visible
                    // flags stay as they are.
                    timelines.AddAttribute(14, "SelectedIndex", _index);
                    timelines.AddAttribute(15, "SelectedIndexChanged", EventCallback.Factory.Create<int>(this, value => _index = value));
                    timelines.AddAttribute(16, "ChildContent", (RenderFragment)BuildTimelineItems);
                    timelines.CloseComponent();

                    // The navigation buttons are rendered inside the timelines column, directly
                    // under the timeline.
                    BuildNavigation(timelines);
                }));
                container.CloseComponent();

                // The player sits beside the timelines column in the same container.
                BuildPlayer(container);
            }));
            builder.CloseComponent();

            builder.CloseElement();
        }

        private void BuildHeader(RenderTreeBuilder builder)
        {
            // An empty set means there is no data to show yet, so a skeleton stands in for the
            // title.
            if (Timelines.Count > 0)
            {
                builder.OpenComponent<MudText>(20);
                builder.AddAttribute(21, "Typo", Typo.h3);
                builder.AddAttribute(22, "Align", Align.Center);
                builder.AddAttribute(23, "ChildContent", (RenderFragment)(text => text.AddContent(24, _name)));
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<MudSkeleton>(25);
                builder.AddAttribute(26, "SkeletonType", SkeletonType.Text);
                builder.AddAttribute(27, "Animation", Animation.Wave);
                builder.AddAttribute(28, "Height", "30px");
                builder.AddAttribute(29, "Width", "100px");
                builder.AddAttribute(30, "Style", "margin: auto;");
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// For example, with _index 2 a visible step at iteration 2 gets Success, a visible step at
        /// iteration 1 gets Primary, and any hidden step gets Transparent.
        /// </summary>
        private Color TimelineColor(Timeline timeline, int iteration)
        {
            return iteration == _index && timeline.Visible ? Color.Success : timeline.Visible ? Color.Primary : Color.Transparent;
        }

        /// <summary>
        /// With _playbackSpeed 5 a visible step gets "animation: Deplete 5s forwards ease;". A
        /// hidden step gets no style.
        /// </summary>
        private string TimelineStyle(Timeline timeline)
        {
            return timeline.Visible ? $"animation: Deplete {_playbackSpeed}s forwards ease;" : "";
        }

        private void BuildTimelineItems(RenderTreeBuilder builder)
        {
            if (Timelines.Count > 0)
            {
                // Select pairs each step with its position, so iteration matches _index and the
                // ElementAt calls elsewhere.
                foreach (var (Timeline, iteration) in Timelines.Select((value, iteration) => (value, iteration)))
                {
                    builder.OpenComponent<MudTimelineItem>(40);
                    builder.AddAttribute(41, "Variant", _isDark ? Variant.Outlined : Variant.Filled);
                    builder.AddAttribute(42, "Color", TimelineColor(Timeline, iteration));
                    builder.AddAttribute(43, "Style", TimelineStyle(Timeline));
                    builder.AddAttribute(44, "ItemContent", (RenderFragment)(content =>
                    {
                        content.OpenComponent<MudText>(45);
                        content.AddAttribute(46, "Class", "timeline-titles");
                        content.AddAttribute(47, "Typo", Typo.h5);
                        content.AddAttribute(48, "Color", TimelineColor(Timeline, iteration));
                        content.AddAttribute(49, "Style", TimelineStyle(Timeline));
                        content.AddAttribute(50, "ChildContent", (RenderFragment)(title => title.AddContent(51, Timeline.Title)));
                        content.CloseComponent();

                        content.OpenComponent<MudDivider>(52);
                        content.AddAttribute(53, "DividerType", DividerType.Middle);
                        content.AddAttribute(54, "Class", "my-1");
                        content.CloseComponent();

                        content.OpenComponent<MudText>(55);
                        content.AddAttribute(56, "Class", "timeline-text");
                        content.AddAttribute(57, "Typo", Typo.body1);
                        // Hidden text is drawn in a transparent colour rather than removed, so the
                        // item keeps its size.
                        content.AddAttribute(58, "Color", Timeline.Visible ? Color.Default : Color.Transparent);
                        content.AddAttribute(59, "ChildContent", (RenderFragment)(text => text.AddContent(60, Timeline.Text)));
                        content.CloseComponent();
                    }));
                    builder.AddAttribute(61, "ItemOpposite", (RenderFragment)(opposite => { }));
                    builder.CloseComponent();
                }
            }
            else
            {
                // Random.Shared.Next(2, 5) excludes the upper bound, so 2 to 4 placeholders are
                // drawn. The count is rolled again on every render.
                foreach (int placeholder in Enumerable.Range(0, Random.Shared.Next(2, 5)))
                {
                    builder.OpenComponent<MudTimelineItem>(62);
                    builder.AddAttribute(63, "Variant", _isDark ? Variant.Outlined : Variant.Filled);
                    builder.AddAttribute(64, "Color", placeholder == _index ? Color.Primary : Color.Transparent);
                    builder.AddAttribute(65, "ChildContent", (RenderFragment)(content =>
                    {
                        content.OpenComponent<MudSkeleton>(66);
                        content.AddAttribute(67, "SkeletonType", SkeletonType.Text);
                        content.AddAttribute(68, "Animation", Animation.Wave);
                        content.AddAttribute(69, "Height", "60px");
                        content.CloseComponent();

                        content.OpenComponent<MudDivider>(70);
                        content.AddAttribute(71, "DividerType", DividerType.Middle);
                        content.AddAttribute(72, "Class", "my-1");
                        content.CloseComponent();

                        content.OpenComponent<MudSkeleton>(73);
                        content.AddAttribute(74, "SkeletonType", SkeletonType.Text);
                        content.AddAttribute(75, "Animation", Animation.Wave);
                        content.AddAttribute(76, "Height", "40px");
                        content.CloseComponent();
                    }));
                    builder.CloseComponent();
                }
            }
        }

        private void BuildNavigation(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(80);
            builder.AddAttribute(81, "Class", "d-flex justify-content-start");
            builder.AddAttribute(82, "ChildContent", (RenderFragment)(navigation =>
            {
                navigation.OpenComponent<MudButtonGroup>(83);
                navigation.AddAttribute(84, "Class", "nav-buttons");
                navigation.AddAttribute(85, "Color", Color.Secondary);
                navigation.AddAttribute(86, "Variant", _isDark ? Variant.Outlined : Variant.Filled);
                navigation.AddAttribute(87, "ChildContent", (RenderFragment)(buttons =>
                {
                    buttons.OpenComponent<MudIconButton>(88);
                    // Back is disabled on the first step.
                    buttons.AddAttribute(89, "Disabled", _index <= 0);
                    buttons.AddAttribute(90, "Icon", BackIcon);
                    buttons.AddAttribute(91, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Previous));
                    buttons.CloseComponent();

                    buttons.OpenComponent<MudToggleIconButton>(92);
                    // The button shows the pause icon while playing. ToggledChanged calls
                    // PlayPause, which flips _isPlaying itself and ignores the value passed in.
                    buttons.AddAttribute(93, "Toggled", _isPlaying);
                    buttons.AddAttribute(94, "Icon", PlayIcon);
                    buttons.AddAttribute(95, "ToggledIcon", PauseIcon);
                    buttons.AddAttribute(96, "ToggledChanged", EventCallback.Factory.Create<bool>(this, PlayPause));
                    buttons.CloseComponent();

                    buttons.OpenComponent<MudIconButton>(97);
                    // Forward is disabled only once _index reaches Count. On the last step it
                    // shows the finish icon instead. With 4 steps, index 3 shows finish, and
                    // clicking it runs Next, which raises Finished and wraps to 0.
                    buttons.AddAttribute(98, "Disabled", _index >= Timelines.Count);
                    buttons.AddAttribute(99, "Icon", _index >= Timelines.Count - 1 ? FinishIcon : ForwardIcon);
                    buttons.AddAttribute(100, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Next));
                    buttons.CloseComponent();

                    buttons.OpenComponent<MudIconButton>(101);
                    // Replay is disabled on the first step, just like Back.
                    buttons.AddAttribute(102, "Disabled", _index <= 0);
                    buttons.AddAttribute(103, "Icon", ReplayIcon);
                    buttons.AddAttribute(104, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Reset));
                    buttons.CloseComponent();
                }));
                navigation.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildPlayer(RenderTreeBuilder builder)
        {
            if (Timelines.Count > 0)
            {
                // The carousel shows only up to the second-to-last step. With 4 steps, indices 0
                // to 2 show it, and index 3 shows the spinner instead.
                if (_index <= Timelines.Count - 2)
                {
                    builder.OpenComponent<MudCarousel<object>>(110);
                    builder.AddAttribute(111, "Class", "player");
                    // The carousel's new index is dropped because the callback takes no argument.
                    // AdjustTimeline works from _index alone.
                    builder.AddAttribute(112, "SelectedIndexChanged", EventCallback.Factory.Create<int>(this, AdjustTimeline));
                    builder.AddAttribute(113, "ShowArrows", false);
                    builder.AddAttribute(114, "ShowBullets", false);
                    builder.AddAttribute(115, "SelectedIndex", _index);
                    // Auto-cycling follows _isPlaying and uses the same seconds as the loop delay.
                    builder.AddAttribute(116, "AutoCycle", _isPlaying);
                    builder.AddAttribute(117, "AutoCycleTime", TimeSpan.FromSeconds(_playbackSpeed));
                    builder.AddAttribute(118, "ChildContent", (RenderFragment)(slides =>
                    {
                        // Slides follow the set's enumeration order, one per step, so the slide
                        // positions match the timeline items.
                        foreach (var Item in Timelines)
                        {
                            slides.OpenComponent<MudCarouselItem>(119);
                            slides.AddAttribute(120, "Class", "d-flex justify-content-center");
                            slides.AddAttribute(121, "Transition", Transition.Fade);
                            slides.AddAttribute(122, "ChildContent", (RenderFragment)(slide =>
                            {
                                slide.OpenComponent<MudImage>(123);
                                slide.AddAttribute(124, "Src", Item.ImgSrc);
                                slide.AddAttribute(125, "ObjectFit", ObjectFit.Fill);
                                slide.AddAttribute(126, "Fluid", true);
                                slide.CloseComponent();
                            }));
                            slides.CloseComponent();
                        }
                    }));
                    // Keeps _carousel pointing at the carousel instance from the latest render.
                    builder.AddComponentReferenceCapture(127, value => _carousel = (MudCarousel<object>)value);
                    builder.CloseComponent();
                }
                else
                {
                    builder.OpenComponent<MudItem>(128);
                    builder.AddAttribute(129, "Class", "h-100");
                    builder.AddAttribute(130, "Style", "min-width: 50%;");
                    builder.AddAttribute(131, "ChildContent", (RenderFragment)(progress =>
                    {
                        progress.OpenComponent<MudProgressCircular>(132);
                        progress.AddAttribute(133, "Color", Color.Primary);
                        progress.AddAttribute(134, "Indeterminate", true);
                        progress.CloseComponent();
                    }));
                    builder.CloseComponent();
                }
            }
            else
            {
                // While Timelines is empty, a spacer and a rectangle skeleton hold the player's
                // place.
                builder.OpenComponent<MudSpacer>(135);
                builder.CloseComponent();

                builder.OpenComponent<MudSkeleton>(136);
                builder.AddAttribute(137, "SkeletonType", SkeletonType.Rectangle);
                builder.AddAttribute(138, "Animation", Animation.Wave);
                builder.AddAttribute(139, "Height", "300px");
                builder.AddAttribute(140, "Width", _isTablet || _isPhone ? "100%" : "48%");
                builder.CloseComponent();
            }
        }
        #endregion

        #region Component Methods
        /// <summary>
        /// Awaiting PlayPause here lasts as long as the playback loop, so the StateHasChanged below
        /// runs only after playback stops or finishes.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                await PlayPause();
                StateHasChanged();
            }

            await base.OnAfterRenderAsync(firstRender);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Assumes the visible steps form a prefix of the set. Revealing a step while _index is
        /// still in range: with 2 visible and _index 2, step 2 becomes visible. Moving back: with 4
        /// visible and _index 2, step 2 stays visible and step 3 is hidden. Only one step is hidden
        /// per call.
        /// </summary>
        private async Task AdjustTimeline()
        {
            if (_index > Timelines.Where(x => x.Visible).Count() - 1 && Timelines.Count > 0 && _index < Timelines.Count)
            {
                Timelines.ElementAt(_index).Visible = true;
            }
            else if (_index < Timelines.Where(x => x.Visible).Count() - 1)
            {
                Timelines.ElementAt(_index).Visible = true;
                Timelines.ElementAt(_index + 1).Visible = false;
            }
        }

        /// <summary>
        /// For example, going from index 3 with all 4 steps visible: _index becomes 2, and
        /// AdjustTimeline then hides step 3.
        /// </summary>
        private async Task Previous()
        {
            _index--;
            await AdjustTimeline();
        }

        private async Task PlayPause()
        {
            // The same method both starts and stops playback. Stopping leaves _isPlaying false, so
            // this call skips the loop and only re-renders.
            _isPlaying = !_isPlaying;
            // For example, a loop started with count 1 and then paused sees _playback at 2 when
            // its delay ends. It breaks before incrementing _index.
            var playback = ++_playback;
            // This loop keeps running across awaits until _isPlaying turns false or a toggle or
            // Reset moves _playback on, so each delay is one playback tick. With _playbackSpeed 5,
            // a new step is revealed about every five seconds.
            while (_isPlaying)
            {
                // Running past the last step reports completion first, then Reset sets _isPlaying
                // to false and the loop exits, leaving step 0 current.
                if(_index >= Timelines.Count)
                {
                    // This is raised from inside the loop, which runs only while playing, so the
                    // argument here is true.
                    await Finished.InvokeAsync(_isPlaying);
                    await Reset();
                    break;
                }

                // The current step is revealed before the wait, so it stays shown for a full tick.
                await AdjustTimeline();
                await Task.Delay(TimeSpan.FromSeconds(_playbackSpeed));
                if (playback != _playback)
                    break;
                // With 3 steps, steps 0, 1 and 2 are each revealed and then waited on. At index 3
                // the loop raises Finished and resets.
                _index++;
                StateHasChanged();
            }
            // Re-renders once the loop has ended, so the paused or reset state shows.
            StateHasChanged();
        }

        /// <summary>
        /// For example, with 3 steps and _index at 2, _index becomes 3. AdjustTimeline changes
        /// nothing because 3 is out of range. Finished is raised, a render is queued, and _index
        /// wraps to 0 with the Visible flags left as they were.
        /// </summary>
        private async Task Next()
        {
            _index++;
            if(_index >= Timelines.Count)
            {
                await AdjustTimeline();
                await Finished.InvokeAsync(_isPlaying);
                StateHasChanged();
                _index = 0;
            }
            else
            {
                // Reveals the new step directly instead of going through AdjustTimeline.
                Timelines.ElementAt(_index).Visible = true;
            }
        }

        /// <summary>
        /// Stops playback and moves the loop count on, so a loop still sleeping in its delay quits
        /// when it wakes. Every step except the first is hidden, and the first step's Visible flag
        /// is left unchanged rather than set to true.
        /// </summary>
        private async Task Reset()
        {
            _index = 0;
            _isPlaying = false;
            _playback++;
            foreach (var (Timeline, iteration) in Timelines.Select((value, iteration) => (value, iteration)))
            {
                if (iteration != 0)
                    Timeline.Visible = false;
            }
        }
        #endregion
    }
}
