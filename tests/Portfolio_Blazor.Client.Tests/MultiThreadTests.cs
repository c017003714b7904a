/*
 * Drives the Multi_Thread card by its buttons and two range inputs. Each bar's max is the first
 * input divided by the second, which gives 50 with the defaults. Bar 0 follows the single-core
 * run, and bar 1 follows the Process calls that answer the webWorker script calls.
 */
using System.Collections.Concurrent;
using Bunit;
using MudBlazor;
using Portfolio_Blazor.Client.Components.Playground;
using Xunit;

namespace Portfolio_Blazor.Client.Tests;

public class MultiThreadTests : SiteContext
{
    private readonly IRenderedComponent<Multi_Thread> _card;

    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets a freshly rendered card.
    /// </summary>
    public MultiThreadTests() => _card = Render<Multi_Thread>();

    private void Click(string text) => _card.FindAll("button").First(b => b.TextContent.Trim() == text).Click();

    private double[] Bars => _card.FindComponents<MudProgressLinear>().Select(b => b.Instance.Value).ToArray();

    private double[] BarMaxima => _card.FindComponents<MudProgressLinear>().Select(b => b.Instance.Max).ToArray();

    [Fact]
    public void SingleCoreFillsItsBarToMaxOverAddition()
    {
        Click("Single-Core");

        _card.WaitForAssertion(() => Assert.Equal(50, Bars[0]), TimeSpan.FromSeconds(10));
        Assert.Equal([50, 50], BarMaxima);
        Assert.Equal(0, Bars[1]);
    }

    [Fact]
    public void StartRunsSingleCoreThenWebWorkers()
    {
        Click("Start");

        _card.WaitForAssertion(() => Assert.Equal(50, JSInterop.Invocations["webWorker"].Count), TimeSpan.FromSeconds(10));
        Assert.Equal(50, Bars[0]);
    }

    [Fact]
    public async Task WebWorkersHandEachMultipleToScriptAndProcessEndsTheRunAtTheLast()
    {
        Click("Web Workers");

        _card.WaitForAssertion(() => Assert.Equal(50, JSInterop.Invocations["webWorker"].Count));
        // The calls are sorted because they may be recorded in any order. The second argument runs
        // 0, 7, …, 343: fifty multiples, one per unit of the max.
        Assert.Equal(Enumerable.Range(0, 50).Select(i => i * 7), JSInterop.Invocations["webWorker"].Select(i => (int)i.Arguments[1]!).Order());

        // Process(7, …) sets bar 1 to 1, and Process(343, …), the last multiple, fills it to 50; a
        // later call leaves it there.
        await _card.InvokeAsync(() => _card.Instance.Process(7, 3));
        Assert.Equal(1, Bars[1]);
        await _card.InvokeAsync(() => _card.Instance.Process(343, 5));
        Assert.Equal(50, Bars[1]);
        await _card.InvokeAsync(() => _card.Instance.Process(14, 5));
        Assert.Equal(50, Bars[1]);

        Click("Reset");
        Assert.Equal([0, 0], Bars);
    }

    [Fact]
    public void AdditionOfZeroIsFlaggedAndRunsNothing()
    {
        // A 0 in the second input shows the range message and blocks both runs.
        _card.FindAll("input[type=range]")[1].Input("0");

        Assert.Contains("Must be in range 1 - 100", _card.Markup);
        Click("Single-Core");
        Click("Web Workers");
        Assert.Equal([0, 0], Bars);
        Assert.Empty(JSInterop.Invocations["webWorker"]);
    }

    [Fact]
    public void SingleCoreClickedDuringItsRunStartsOverAlone()
    {
        // With 1000 and 2 the run has 1000 / 2 = 500 steps, which gives time to click Single-Core
        // again mid-run.
        _card.FindAll("input[type=range]")[0].Input("1000");
        _card.FindAll("input[type=range]")[1].Input("2");
        Click("Single-Core");
        _card.WaitForAssertion(() => Assert.True(Bars[0] >= 50), TimeSpan.FromSeconds(10));

        var shown = new ConcurrentQueue<double>();
        // Records bar 0 on each render. Exactly one drop between neighbouring values means the
        // restart reset the bar once and no older run kept adding.
        _card.OnAfterRender += (_, _) => shown.Enqueue(Bars[0]);
        Click("Single-Core");
        _card.WaitForAssertion(() => Assert.Equal(500, Bars[0]), TimeSpan.FromSeconds(30));

        var values = shown.ToList();
        Assert.Equal(1, values.Zip(values.Skip(1)).Count(pair => pair.Second < pair.First));
    }

    [Fact]
    public async Task ARunKeepsTheMaxItBeganWith()
    {
        Click("Web Workers");
        _card.WaitForAssertion(() => Assert.Equal(50, JSInterop.Invocations["webWorker"].Count));
        // A run keeps its max when the first input changes: a single-core run begun at 1000 ends
        // at 1000 / 7 = 142 in integer division.
        _card.FindAll("input[type=range]")[0].Input("100");
        await _card.InvokeAsync(() => _card.Instance.Process(343, 5));
        Assert.Equal(50, Bars[1]);

        _card.FindAll("input[type=range]")[0].Input("1000");
        Click("Single-Core");
        _card.WaitForAssertion(() => Assert.True(Bars[0] >= 20), TimeSpan.FromSeconds(10));
        _card.FindAll("input[type=range]")[0].Input("100");
        _card.WaitForAssertion(() => Assert.Equal(1000 / 7, Bars[0]), TimeSpan.FromSeconds(10));
    }
}
