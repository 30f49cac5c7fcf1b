/*
 * Implements a Blazor date-range picker bound to two values of type TValue: a text box shows the
 * formatted range, and a popup shows two consecutive month panels plus month and year drill-down
 * views. Day clicks go through SelectDay or SelectToday, which advance a two-step selection phase
 * and push each value out through SetStartAsync and SetEndAsync. Those setters raise the change
 * callbacks, refresh the text via SyncFromValues and notify the cascading EditContext. Navigation
 * only moves _leftMonth and _yearRangeStart, and the header labels and 42-cell day grids are
 * recomputed from them on every render. A JavaScript module imported after the first render
 * positions the popup, and the remaining properties turn the layout parameters into utility CSS
 * classes and CSS custom properties.
 */
using System.Globalization;
using System.Linq.Expressions;
using RalvoVio.Components.Enums;
using static RalvoVio.Components.Utils.DateTimeConverter;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace RalvoVio.Components;

public partial class DateRangePicker<TValue> : Microsoft.AspNetCore.Components.ComponentBase, IDisposable, IAsyncDisposable
{
    // ── CSS / Id prefixes ──
    private string CssPrefix => "drp";
    /// <summary>
    /// Prefix for ComponentId, which OnInitialized makes unique per instance by appending a GUID in
    /// "N" format (32 hex digits, no hyphens).
    /// </summary>
    private string IdPrefix => "bw-drp";

    // ── Calendar view enum ──
    private enum CalendarView
    {
        /// <summary>
        /// The Left and Right variants of the month and year views record which panel was drilled
        /// into. Both variants page the same _leftMonth, and SelectMonth and SelectYear use the
        /// variant to decide whether the chosen value lands on the left panel or the right one.
        /// </summary>
        Days,
        MonthsLeft,
        MonthsRight,
        YearsLeft,
        YearsRight
    }

    // ── Two-way binding: start and end dates ──
    [Parameter] public TValue StartDate { get; set; } = default!;
    [Parameter] public EventCallback<TValue> StartDateChanged { get; set; }
    /// <summary>
    /// Used to build the start FieldIdentifier only when ValidationForStart is not given.
    /// </summary>
    [Parameter] public Expression<Func<TValue>>? StartDateExpression { get; set; }

    [Parameter] public TValue EndDate { get; set; } = default!;
    [Parameter] public EventCallback<TValue> EndDateChanged { get; set; }
    [Parameter] public Expression<Func<TValue>>? EndDateExpression { get; set; }

    // ── Validation / form ──
    [Parameter] public LambdaExpression? ValidationForStart { get; set; }
    [Parameter] public LambdaExpression? ValidationForEnd { get; set; }
    /// <summary>
    /// Null when the picker is not inside a form; every validation step below checks for this and
    /// does nothing.
    /// </summary>
    [CascadingParameter] private EditContext? EditContext { get; set; }
    /// <summary>
    /// Set by a parent under this cascade name; it adds "shrink-0" to the container and moves
    /// helper and error text to an absolutely positioned block.
    /// </summary>
    [CascadingParameter(Name = "BwIsFlexRow")] private bool IsFlexRow { get; set; }

    // ── Form parameters ──
    [Parameter] public string? Format { get; set; }
    /// <summary>
    /// Drives date formatting in the input, header labels, day and month names, and the first day
    /// of the week used to lay out each grid.
    /// </summary>
    [Parameter] public CultureInfo Culture { get; set; } = CultureInfo.CurrentCulture;

    // ── Shared parameters ──
    [Parameter] public ComponentSize Size { get; set; } = ComponentSize.Md;
    /// <summary>
    /// Accepts "full", "auto", a value ending in px, rem or %, or a bare number scaled by
    /// ComputedWidth; any other text falls back to full width.
    /// </summary>
    [Parameter] public string Width { get; set; } = "auto";
    [Parameter] public string? Label { get; set; }
    [Parameter] public string? Placeholder { get; set; }
    [Parameter] public string? HelperText { get; set; }
    [Parameter] public bool Required { get; set; }
    [Parameter] public bool Disabled { get; set; }
    [Parameter] public bool Readonly { get; set; }
    /// <summary>
    /// Bounds are inclusive and only their date parts are compared, in IsDayDisabled.
    /// </summary>
    [Parameter] public DateTime? MinDate { get; set; }
    [Parameter] public DateTime? MaxDate { get; set; }
    [Parameter] public ComponentShadow Shadow { get; set; }
    [Parameter] public PopupDirection PopupDirection { get; set; }
    [Parameter] public bool ShowClearButton { get; set; } = true;
    [Parameter] public bool ShowTodayButton { get; set; } = true;
    [Parameter] public string? Margin { get; set; }
    [Parameter] public string? MarginTop { get; set; }
    [Parameter] public string? MarginRight { get; set; }
    [Parameter] public string? MarginBottom { get; set; }
    [Parameter] public string? MarginLeft { get; set; }
    [Parameter] public string? Padding { get; set; }
    [Parameter] public string? PaddingTop { get; set; }
    [Parameter] public string? PaddingRight { get; set; }
    [Parameter] public string? PaddingBottom { get; set; }
    [Parameter] public string? PaddingLeft { get; set; }
    [Parameter] public string? CustomClass { get; set; }
    [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object>? AdditionalAttributes { get; set; }
    [Inject] private IJSRuntime JSRuntime { get; set; } = default!;

    /// <summary>
    /// Whether the popup is shown. While true, SyncFromValues leaves _leftMonth alone, so a parent
    /// re-render does not jump the visible months.
    /// </summary>
    private bool _isOpen;
    /// <summary>
    /// Formatted range text shown in the input, rebuilt by SyncFromValues after every value change
    /// and parameter set.
    /// </summary>
    private string _inputText = string.Empty;
    /// <summary>
    /// Filled once in OnInitialized, so it stays stable across renders.
    /// </summary>
    private string ComponentId = string.Empty;

    // view state
    private CalendarView _view = CalendarView.Days;
    /// <summary>
    /// Always the first day of a month. It is the left panel, and the right panel is always the
    /// month after (RightMonth).
    /// </summary>
    private DateTime _leftMonth;
    /// <summary>
    /// First year of the twelve-year block shown in the year views. It is always computed as year -
    /// (year % 12), so it is a multiple of 12: 2025 gives 2016, showing 2016 to 2027.
    /// </summary>
    private int _yearRangeStart;

    /// <summary>
    /// Idle means the next day click starts a new range. WaitingForEnd means a start has been
    /// written and the next click finishes the range.
    /// </summary>
    protected enum SelectionPhase
    {
        Idle,
        WaitingForEnd
    }

    /// <summary>
    /// Reset to Idle by CloseCalendar and HandleClear, so closing the popup mid-selection leaves
    /// the start written with an empty end.
    /// </summary>
    private SelectionPhase _phase = SelectionPhase.Idle;

    // interaction
    private DateTime? _hoverDate;

    // references
    private ElementReference _inputElement;
    private ElementReference _inputContainerRef;
    /// <summary>
    /// Stays null if the import fails, and every JavaScript call is then skipped.
    /// </summary>
    private IJSObjectReference? _jsModule;
    /// <summary>
    /// Set by OpenCalendar and consumed by OnAfterRenderAsync, so positioning runs once after the
    /// render that makes the popup visible.
    /// </summary>
    private bool _needsPositioning;

    // mobile tab: false = left calendar, true = right calendar
    private bool _mobileShowRight;

    // validation
    private FieldIdentifier _startFieldIdentifier;
    /// <summary>
    /// A default FieldIdentifier has a null Model, and that null is the "no field" marker checked
    /// before reading messages or notifying the EditContext.
    /// </summary>
    private FieldIdentifier _endFieldIdentifier;
    /// <summary>
    /// Kept per field and merged by AllValidationMessages; they are refreshed on every parameter
    /// set and every validation-state change.
    /// </summary>
    private IEnumerable<string> _startValidationMessages = Array.Empty<string>();
    private IEnumerable<string> _endValidationMessages = Array.Empty<string>();

    protected override void OnInitialized()
    {
        // For example, "bw-drp-" followed by 32 hex digits.
        ComponentId = $"{IdPrefix}-{Guid.NewGuid():N}";

        if (EditContext is not null)
        {
            // Removed again in Dispose, so the EditContext does not keep calling into a disposed
            // component.
            EditContext.OnValidationStateChanged += OnValidationStateChanged;

            // An explicit ValidationFor expression takes precedence over the binding expression.
            // With neither one, the identifier stays default and the field is never validated or
            // notified.
            if (ValidationForStart is not null)
                _startFieldIdentifier = ParseFieldIdentifier(ValidationForStart);
            else if (StartDateExpression is not null)
                _startFieldIdentifier = FieldIdentifier.Create(StartDateExpression);

            if (ValidationForEnd is not null)
                _endFieldIdentifier = ParseFieldIdentifier(ValidationForEnd);
            else if (EndDateExpression is not null)
                _endFieldIdentifier = FieldIdentifier.Create(EndDateExpression);
        }

        // Builds the initial input text and places the left panel on the start date's month, or on
        // the current month.
        SyncFromValues();
    }

    protected override void OnParametersSet()
    {
        if (EditContext is not null)
        {
            // Reads messages on every parameter set, so errors from a validation pass that ran
            // before this render are shown.
            if (_startFieldIdentifier.Model is not null)
                _startValidationMessages = EditContext.GetValidationMessages(_startFieldIdentifier);
            if (_endFieldIdentifier.Model is not null)
                _endValidationMessages = EditContext.GetValidationMessages(_endFieldIdentifier);
        }

        // Picks up values changed by the parent directly, not only through this component's
        // setters.
        SyncFromValues();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            // The module can only be imported once the component has rendered. An exception during
            // the import is swallowed and leaves _jsModule null, so the picker still works without
            // popup positioning.
            try
            {
                _jsModule =
                    await JSRuntime.InvokeAsync<IJSObjectReference>("import",
                        "./_content/RalvoVio.Components/Components/DateRangePicker.razor.js");
            }
            catch
            {
            }
        }

        if (_needsPositioning && _jsModule is not null)
        {
            // Cleared before the call, so a failing call is not retried on every later render.
            _needsPositioning = false;
            try
            {
                // Any direction other than Top is sent as "bottom".
                var dir = PopupDirection == PopupDirection.Top ? "top" : "bottom";
                await _jsModule.InvokeVoidAsync("positionPopup", _inputContainerRef, dir);
            }
            catch
            {
            }
        }
    }

    // ── Display helpers ──

    private string DisplayFormat => Format ?? Culture.DateTimeFormat.ShortDatePattern;

    /// <summary>
    /// With no Placeholder, the display format appears on both sides of the arrow, for example
    /// "M/d/yyyy → M/d/yyyy" under en-US.
    /// </summary>
    private string EffectivePlaceholder =>
        Placeholder ??
        $"{DisplayFormat} → {DisplayFormat}";

    private string SelectEndLabel => "Select end date…";

    /// <summary>
    /// True if either bound holds a date, so an end without a start still counts.
    /// </summary>
    private bool HasAnyValue =>
        GetDateTime(StartDate) is not null || GetDateTime(EndDate) is not null;

    private bool HasDescriptions => HasErrors || !string.IsNullOrWhiteSpace(HelperText);

    /// <summary>
    /// Distinct keeps one copy of a message reported for both fields.
    /// </summary>
    private IEnumerable<string> AllValidationMessages =>
        _startValidationMessages.Concat(_endValidationMessages).Distinct();

    // ── Value sync ──

    private bool HasErrors => AllValidationMessages.Any();

    private void SyncFromValues()
    {
        // Three outcomes: both bounds give "start → end", only a start gives "start → …", and
        // anything else gives an empty string, even when only an end is set.
        var start = GetDateTime(StartDate);
        var end = GetDateTime(EndDate);

        if (start is not null && end is not null)
        {
            _inputText = $"{start.Value.ToString(DisplayFormat, Culture)} → {end.Value.ToString(DisplayFormat, Culture)}";
        }
        else if (start is not null)
        {
            _inputText = $"{start.Value.ToString(DisplayFormat, Culture)} → …";
        }
        else
        {
            _inputText = string.Empty;
        }

        // Re-anchoring only while closed keeps the user's browsing position while the popup is
        // open and values change under it.
        if (!_isOpen)
        {
            _leftMonth = start is not null
                ? new DateTime(start.Value.Year, start.Value.Month, 1)
                : new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
        }
    }

    // ── Open / close ──

    private void HandleInputFocus()
    {
        // Focus opens the popup only when the field is editable; a focus that arrives while the
        // popup is already open reruns OpenCalendar and resets the view.
        if (Disabled || Readonly) return;
        OpenCalendar();
    }

    private void ToggleCalendar()
    {
        // Only Disabled blocks the toggle here; Readonly is not checked.
        if (Disabled) return;
        if (_isOpen) CloseCalendar();
        else OpenCalendar();
    }

    private void OpenCalendar()
    {
        // Each open starts fresh: day view, no hover preview, left mobile tab. The positioning
        // flag asks the next render to place the popup.
        _isOpen = true;
        _needsPositioning = true;
        _view = CalendarView.Days;
        _hoverDate = null;
        _mobileShowRight = false;

        // Position left calendar on active start date or start from today
        var start = GetDateTime(StartDate);
        // Opening always re-anchors on the start date's month, even if the user had paged
        // elsewhere before closing.
        _leftMonth = start is not null
            ? new DateTime(start.Value.Year, start.Value.Month, 1)
            : new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);

        // Example: a left month in 2025 gives 2025 - 9 = 2016, so a later year view shows 2016 to
        // 2027.
        _yearRangeStart = _leftMonth.Year - (_leftMonth.Year % 12);
    }

    private void CloseCalendar()
    {
        // Dropping the phase back to Idle means the next open begins a new range instead of
        // finishing an old one.
        _isOpen = false;
        _view = CalendarView.Days;
        _phase = SelectionPhase.Idle;
        _hoverDate = null;
        _mobileShowRight = false;
    }

    private void HandleBackdropClick()
    {
        CloseCalendar();
    }

    private void HandleCalendarKeyDown(KeyboardEventArgs e)
    {
        // Only Escape is handled; other keys are ignored.
        if (e.Key == "Escape") CloseCalendar();
    }

    private void HandlePopupMouseLeave()
    {
        _hoverDate = null;
    }

    private void HandleDayHover(DateTime date)
    {
        // Hover is tracked only while an end is being chosen, since MakeCell draws the preview
        // band only in that phase.
        if (_phase == SelectionPhase.WaitingForEnd)
        {
            _hoverDate = date;
        }
    }

    // ── Selection logic ──

    private async Task SelectDay(DateTime date)
    {
        // Clicks on days outside MinDate or MaxDate are ignored and leave the phase unchanged.
        if (IsDayDisabled(date)) return;

        // A first click writes the start and clears the end in separate steps, each raising its
        // own change callback. The popup stays open for the second click.
        if (_phase == SelectionPhase.Idle)
        {
            await SetStartAsync(date.Date);
            await SetEndAsync(null);
            _phase = SelectionPhase.WaitingForEnd;
            _hoverDate = null;
        }
        else
        {
            // This relies on the start written by the first click, which puts the phase into
            // WaitingForEnd.
            var start = GetDateTime(StartDate)!.Value.Date;
            var end = date.Date;
            // A second click before the start swaps the bounds: with start on the 10th, clicking
            // the 4th gives start 4 and end 10. Clicking the start day itself gives a one-day
            // range with both bounds on that day.
            if (end < start)
            {
                (start, end) = (end, start);
                await SetStartAsync(start);
                await SetEndAsync(end);
            }
            else
            {
                await SetEndAsync(end);
            }

            // A completed range always closes the popup.
            _phase = SelectionPhase.Idle;
            _hoverDate = null;
            CloseCalendar();
        }
    }

    private async Task SelectToday()
    {
        // Today is checked against the bounds like any clicked day, so the button does nothing
        // when today is outside MinDate or MaxDate.
        var today = DateTime.Today;
        if (IsDayDisabled(today)) return;

        // Mirrors SelectDay: in the Idle phase today becomes the start and the popup stays open
        // for an end.
        if (_phase == SelectionPhase.Idle)
        {
            await SetStartAsync(today);
            await SetEndAsync(null);
            _phase = SelectionPhase.WaitingForEnd;
        }
        else
        {
            var start = GetDateTime(StartDate)!.Value.Date;
            // When today is on or after the start it becomes the end. Otherwise today becomes the
            // start and the old start becomes the end, as in the swap case of SelectDay.
            if (today >= start)
            {
                await SetEndAsync(today);
            }
            else
            {
                await SetStartAsync(today);
                await SetEndAsync(start);
            }

            _phase = SelectionPhase.Idle;
            CloseCalendar();
        }
    }

    private async Task HandleClear()
    {
        // Clearing resets the selection phase but does not close the popup, so the next day click
        // starts a new range.
        _phase = SelectionPhase.Idle;
        _hoverDate = null;
        await SetStartAsync(null);
        await SetEndAsync(null);
    }

    // ── Two-way state sync ──

    /// <summary>
    /// Sets StartDate and fires StartDateChanged. Also notifies EditContext for form validation.
    /// </summary>
    private async Task SetStartAsync(DateTime? value)
    {
        // SyncFromValues runs before the callback, so the input text already shows the new value
        // if the callback triggers a render.
        StartDate = ToTValue(value);
        SyncFromValues();
        // The callback runs before the field notification, so a parent binding that writes the
        // model has done so by the time validation reads it.
        await StartDateChanged.InvokeAsync(StartDate);
        NotifyFieldChanged(_startFieldIdentifier);
    }

    /// <summary>
    /// Sets EndDate and fires EndDateChanged. Also notifies EditContext for form validation.
    /// </summary>
    private async Task SetEndAsync(DateTime? value)
    {
        EndDate = ToTValue(value);
        SyncFromValues();
        await EndDateChanged.InvokeAsync(EndDate);
        NotifyFieldChanged(_endFieldIdentifier);
    }

    private void NotifyFieldChanged(FieldIdentifier fi)
    {
        // Without a form or a resolved field there is nothing to notify.
        if (EditContext is null || fi.Model is null) return;
        EditContext.NotifyFieldChanged(in fi);
    }

    /// <summary>
    /// Converts a nullable DateTime to TValue. Handles nullable and non-nullable TValue.
    /// Returns default(TValue) when the DateTime is null or conversion fails.
    /// </summary>
    private TValue? ToTValue(DateTime? value)
    {
        // For a non-nullable TValue such as DateTime, clearing yields default(DateTime), not null.
        if (value is null)
        {
            return default;
        }

        // The casts through object box and unbox without conversion. The two typeof checks are
        // exact, so the DateTime? and DateTime branches never overlap.
        if (typeof(TValue) == typeof(DateTime?))
        {
            return (TValue?)(object?)value;
        }

        if (typeof(TValue) == typeof(DateTime))
        {
            return (TValue?)(object?)value.Value;
        }

        // Any other TValue goes through the IConvertible route of Convert.ChangeType.
        try
        {
            return (TValue?)Convert.ChangeType(value, typeof(TValue));
        }
        catch
        {
            return default;
        }
    }

    // ── Disabled day logic ──

    private bool IsDayDisabled(DateTime date)
    {
        // Both comparisons drop the time of day, so a MinDate of 10 March at 15:00 still allows 10
        // March.
        if (MinDate is not null && date.Date < MinDate.Value.Date) return true;
        if (MaxDate is not null && date.Date > MaxDate.Value.Date) return true;
        return false;
    }

    // ── Navigation ──

    private void NavigatePrev()
    {
        // The day view moves both panels by one month, the month views by one year, and the year
        // views by one twelve-year block.
        switch (_view)
        {
            case CalendarView.Days:
                _leftMonth = _leftMonth.AddMonths(-1);
                break;
            case CalendarView.MonthsLeft:
            case CalendarView.MonthsRight:
                _leftMonth = _leftMonth.AddYears(-1);
                break;
            case CalendarView.YearsLeft:
            case CalendarView.YearsRight:
                _yearRangeStart -= 12;
                break;
        }
    }

    private void NavigateNext()
    {
        // Same steps as NavigatePrev, in the forward direction.
        switch (_view)
        {
            case CalendarView.Days:
                _leftMonth = _leftMonth.AddMonths(1);
                break;
            case CalendarView.MonthsLeft:
            case CalendarView.MonthsRight:
                _leftMonth = _leftMonth.AddYears(1);
                break;
            case CalendarView.YearsLeft:
            case CalendarView.YearsRight:
                _yearRangeStart += 12;
                break;
        }
    }

    private void DrillUpLeft()
    {
        // The year block is primed from the left month so that a later DrillUpToYears has a
        // starting block.
        _yearRangeStart = _leftMonth.Year - (_leftMonth.Year % 12);
        _view = CalendarView.MonthsLeft;
    }

    private void DrillUpRight()
    {
        // Uses the right panel's month, so drilling up from a December left panel primes the block
        // from the following year.
        var rightMonth = _leftMonth.AddMonths(1);
        _yearRangeStart = rightMonth.Year - (rightMonth.Year % 12);
        _view = CalendarView.MonthsRight;
    }

    /// <summary>
    /// From a panel's month view to its year view, on the year block holding that panel's current
    /// year (paging in the month view may have left the block DrillUpLeft or DrillUpRight set).
    /// </summary>
    private void DrillUpToYears()
    {
        var year = _view == CalendarView.MonthsLeft ? _leftMonth.Year : RightMonth.Year;
        _yearRangeStart = year - (year % 12);
        _view = _view == CalendarView.MonthsLeft ? CalendarView.YearsLeft : CalendarView.YearsRight;
    }

    private void DrillUpActive()
    {
        // On narrow screens only one panel is visible, so the header drills into whichever tab is
        // showing.
        if (_mobileShowRight)
            DrillUpRight();
        else
            DrillUpLeft();
    }

    private void SelectMonth(int month)
    {
        // Picking a month in the left view sets the left panel directly.
        if (_view == CalendarView.MonthsLeft)
        {
            _leftMonth = new DateTime(_leftMonth.Year, month, 1);
        }
        else
        {
            // In the right view the chosen month must land on the right panel, so the left panel
            // becomes the month before it. Example: left Dec 2024 (right Jan 2025), picking March
            // gives March 2025 minus one month, so Feb 2025 on the left.
            var year = _leftMonth.AddMonths(1).Year;
            _leftMonth = new DateTime(year, month, 1).AddMonths(-1);
        }

        _view = CalendarView.Days;
    }

    private void SelectYear(int year)
    {
        // Picking a year returns to that panel's month view, not straight to the days.
        if (_view == CalendarView.YearsLeft)
        {
            _leftMonth = new DateTime(year, _leftMonth.Month, 1);
            _view = CalendarView.MonthsLeft;
        }
        else
        {
            // Keeps the right panel's month and changes its year. Example: left Nov 2024 (right
            // Dec 2024), picking 2030 gives Dec 2030 minus one month, so Nov 2030 on the left.
            var month = _leftMonth.AddMonths(1).Month;
            _leftMonth = new DateTime(year, month, 1).AddMonths(-1);
            _view = CalendarView.MonthsRight;
        }
    }

    // ── Computed month display ──

    private DateTime RightMonth => _leftMonth.AddMonths(1);

    /// <summary>
    /// A single header label serves both panels in the drill-down views. The right month view shows
    /// the right panel's year, and the year views show the block, for example "2016 – 2027".
    /// </summary>
    private string LeftHeaderLabel => _view switch
    {
        CalendarView.Days => _leftMonth.ToString("MMMM yyyy", Culture),
        CalendarView.MonthsLeft => _leftMonth.Year.ToString(Culture),
        CalendarView.MonthsRight => RightMonth.Year.ToString(Culture),
        CalendarView.YearsLeft or CalendarView.YearsRight => $"{_yearRangeStart} – {_yearRangeStart + 11}",
        _ => string.Empty
    };

    /// <summary>
    /// Always formats the right panel's month, since the right header only changes in the day view.
    /// </summary>
    private string RightHeaderLabel => _leftMonth.AddMonths(1).ToString("MMMM yyyy", Culture);

    private List<string> DayNames
    {
        get
        {
            // The abbreviated names are rotated so the week starts on the culture's first day.
            // With Monday (1), entry 0 is name[1] and entry 6 is name[0], the Sunday name.
            var firstDay = (int)Culture.DateTimeFormat.FirstDayOfWeek;
            return Enumerable.Range(0, 7)
                .Select(i => Culture.DateTimeFormat.AbbreviatedDayNames[(i + firstDay) % 7])
                .ToList();
        }
    }

    /// <summary>
    /// Index m - 1 maps month 1 to the first name; the trailing thirteenth entry of the culture
    /// array is never used.
    /// </summary>
    private List<string> MonthNames => Enumerable.Range(1, 12)
        .Select(m => Culture.DateTimeFormat.AbbreviatedMonthNames[m - 1])
        .ToList();

    /// <summary>
    /// A view model for one grid square, built fresh by MakeCell on every render; GetDayCellClasses
    /// turns its flags into CSS.
    /// </summary>
    private sealed class CalendarCell
    {
        public string Day { get; init; } = string.Empty;
        public DateTime Date { get; init; }
        public bool IsCurrentMonth { get; init; }
        public bool IsToday { get; init; }
        public bool IsStart { get; init; }
        public bool IsEnd { get; init; }
        public bool IsInRange { get; init; }
        public bool IsHoverRange { get; init; }
        public bool IsDisabled { get; init; }
    }

    /// <summary>
    /// Recomputed on each access, so every render rebuilds both grids from the current values and
    /// hover state.
    /// </summary>
    private List<CalendarCell> LeftCalendarCells => BuildCells(_leftMonth);
    private List<CalendarCell> RightCalendarCells => BuildCells(RightMonth);

    private List<CalendarCell> BuildCells(DateTime month)
    {
        var cells = new List<CalendarCell>();
        var firstOfMonth = new DateTime(month.Year, month.Month, 1);
        var firstDayOfWeek = (int)Culture.DateTimeFormat.FirstDayOfWeek;
        // Counts the leading days before the 1st. Example: 1 March 2025 is a Saturday (6) and
        // Monday (1) starts the week, so (6 - 1 + 7) % 7 = 5 cells come from February.
        var startOffset = ((int)firstOfMonth.DayOfWeek - firstDayOfWeek + 7) % 7;
        var daysInMonth = DateTime.DaysInMonth(month.Year, month.Month);
        var start = GetDateTime(StartDate);
        // While waiting for an end date with none set, MakeCell draws the hover band up to the
        // hovered day, so the preview follows the pointer.
        var rangeEnd = GetDateTime(EndDate);

        for (var i = 0; i < startOffset; i++)
        {
            // i - startOffset runs from -startOffset up to -1, so the leading days are the last
            // days of the previous month in order.
            var prevDate = firstOfMonth.AddDays(i - startOffset);
            cells.Add(MakeCell(prevDate, false, start, rangeEnd));
        }

        for (var day = 1; day <= daysInMonth; day++)
        {
            var date = new DateTime(month.Year, month.Month, day);
            cells.Add(MakeCell(date, true, start, rangeEnd));
        }

        // The grid is always filled to 42 cells, six full weeks. With the March 2025 example, 5 +
        // 31 = 36 leaves 6 days of April.
        var remaining = 42 - cells.Count;
        for (var i = 0; i < remaining; i++)
        {
            var nextDate = firstOfMonth.AddMonths(1).AddDays(i);
            cells.Add(MakeCell(nextDate, false, start, rangeEnd));
        }

        return cells;
    }

    private CalendarCell MakeCell(DateTime date, bool isCurrentMonth, DateTime? start, DateTime? end)
    {
        var d = date.Date;
        // Only date parts are compared, so bounds carrying a time of day still match their day
        // cell.
        var isStart = start is not null && d == start.Value.Date;
        var isEnd = end is not null && d == end.Value.Date;
        // Strictly between the bounds: the start and end days get their own flags instead.
        var isInRange = start is not null && end is not null && d > start.Value.Date && d < end.Value.Date;
        // The preview band covers days strictly between the start and the hovered day, and only
        // while no end is set. With start on the 3rd and hover on the 7th, days 4 to 6 are shaded.
        var isHoverRange = _phase == SelectionPhase.WaitingForEnd && _hoverDate is not null &&
                           start is not null && d > start.Value.Date && d < _hoverDate.Value.Date && end is null;

        return new CalendarCell
        {
            Day = date.Day.ToString(Culture),
            Date = date,
            IsCurrentMonth = isCurrentMonth,
            IsToday = d == DateTime.Today,
            IsStart = isStart,
            IsEnd = isEnd,
            IsInRange = isInRange,
            IsHoverRange = isHoverRange,
            IsDisabled = IsDayDisabled(date)
        };
    }

    // ── Validation ──

    private void OnValidationStateChanged(object? sender, ValidationStateChangedEventArgs e)
    {
        // Runs on every validation pass in the form, not only on changes to these fields, and then
        // asks for a re-render.
        if (EditContext is null) return;
        if (_startFieldIdentifier.Model is not null)
            _startValidationMessages = EditContext.GetValidationMessages(_startFieldIdentifier);
        if (_endFieldIdentifier.Model is not null)
            _endValidationMessages = EditContext.GetValidationMessages(_endFieldIdentifier);
        StateHasChanged();
    }

    private static FieldIdentifier ParseFieldIdentifier(LambdaExpression expression)
    {
        // Accepts an expression like () => model.Start. One unary layer, such as a conversion to
        // object, is unwrapped first.
        Expression body = expression.Body;
        if (body is UnaryExpression unary) body = unary.Operand;
        if (body is not MemberExpression member)
            throw new ArgumentException("ValidationFor must be a simple member access expression.");

        // Compiles and runs the member's owner expression to get the model instance; the member
        // name becomes the field name.
        var model = Expression.Lambda(member.Expression!).Compile().DynamicInvoke();
        return new FieldIdentifier(model!, member.Member.Name);
    }

    // ── CSS class computed properties ──

    private string ContainerClasses
    {
        get
        {
            // "relative" is always present. Spacing helpers return an empty string when unset, and
            // the final filter drops those.
            var classes = new List<string> { "relative" };
            if (IsFlexRow) classes.Add("shrink-0");
            classes.Add(WidthClasses);
            classes.Add(MarginTopClasses);
            classes.Add(MarginRightClasses);
            classes.Add(MarginBottomClasses);
            classes.Add(MarginLeftClasses);
            classes.Add(PaddingTopClasses);
            classes.Add(PaddingRightClasses);
            classes.Add(PaddingBottomClasses);
            classes.Add(PaddingLeftClasses);
            if (!string.IsNullOrEmpty(CustomClass)) classes.Add(CustomClass);
            // Joining after the filter avoids double spaces from empty entries.
            return string.Join(" ", classes.Where(c => !string.IsNullOrEmpty(c)));
        }
    }

    private string ComputedStyle
    {
        get
        {
            var styles = new List<string>
            {
                ComputedWidthStyle,
                ComputedMarginTopStyle,
                ComputedMarginRightStyle,
                ComputedMarginBottomStyle,
                ComputedMarginLeftStyle,
                ComputedPaddingTopStyle,
                ComputedPaddingRightStyle,
                ComputedPaddingBottomStyle,
                ComputedPaddingLeftStyle
            };
            // Produces CSS custom-property declarations that the arbitrary-value classes from
            // WidthClasses and Spacing read.
            return string.Join(" ", styles.Where(s => !string.IsNullOrEmpty(s)));
        }
    }

    private string LabelClasses => Size switch
    {
        ComponentSize.Sm => "block text-sm font-medium text-bw-neutral-700 dark:text-bw-neutral-300 mb-1",
        ComponentSize.Md => "block text-base font-medium text-bw-neutral-700 dark:text-bw-neutral-300 mb-1.5",
        ComponentSize.Lg => "block text-lg font-medium text-bw-neutral-700 dark:text-bw-neutral-300 mb-2",
        _ => "block text-base font-medium text-bw-neutral-700 dark:text-bw-neutral-300 mb-1.5"
    };

    /// <summary>
    /// "pr-20" leaves space on the right of the text for the absolutely positioned action buttons.
    /// </summary>
    private string InputClasses => string.Join(" ", new[]
    {
        "w-full bg-white dark:bg-bw-neutral-900 text-left",
        "text-bw-neutral-900 dark:text-bw-neutral-50",
        "placeholder:text-bw-neutral-400 dark:placeholder:text-bw-neutral-500",
        "pr-20",
        InputSizeClass,
        InputBorderClass,
        InputShadowClass,
        InputStateClass
    }.Where(c => !string.IsNullOrWhiteSpace(c)));

    private string InputSizeClass => Size switch
    {
        ComponentSize.Sm => "px-3 py-1.5 text-sm rounded-md",
        ComponentSize.Md => "px-4 py-2 text-base rounded-lg",
        ComponentSize.Lg => "px-5 py-3 text-lg rounded-xl",
        _ => "px-4 py-2 text-base rounded-lg"
    };

    /// <summary>
    /// Any validation message on either bound thickens the border to the danger color.
    /// </summary>
    private string InputBorderClass => HasErrors
        ? "border-2 border-bw-danger-500"
        : "border border-bw-neutral-200 dark:border-bw-neutral-700";

    private string InputShadowClass => Shadow switch
    {
        ComponentShadow.None => "shadow-none",
        ComponentShadow.Sm => "shadow-sm",
        ComponentShadow.Md => "shadow-md",
        ComponentShadow.Lg => "shadow-lg",
        ComponentShadow.Xl => "shadow-xl",
        ComponentShadow.Xl2 => "shadow-2xl",
        _ => "shadow-none"
    };

    private string InputStateClass
    {
        get
        {
            // Precedence: Disabled, then Readonly, then the error state, then the normal
            // interactive state.
            if (Disabled) return "opacity-50 cursor-not-allowed";
            if (Readonly) return "cursor-default bg-bw-neutral-50 dark:bg-bw-neutral-800";
            if (HasErrors)
                return "cursor-pointer focus:outline-none focus:ring-1 focus:ring-bw-danger-500/30 focus:border-bw-danger-500";
            return "cursor-pointer hover:border-bw-neutral-300 dark:hover:border-bw-neutral-500 focus:outline-none focus:ring-1 focus:ring-bw-primary-500/30 focus:border-bw-primary-500";
        }
    }

    private string ActionButtonsClasses => Size switch
    {
        ComponentSize.Sm => "absolute right-1.5 top-1/2 -translate-y-1/2 flex items-center gap-0.5",
        ComponentSize.Md => "absolute right-2 top-1/2 -translate-y-1/2 flex items-center gap-1",
        ComponentSize.Lg => "absolute right-2.5 top-1/2 -translate-y-1/2 flex items-center gap-1",
        _ => "absolute right-2 top-1/2 -translate-y-1/2 flex items-center gap-1"
    };

    private string IconButtonClasses => Size switch
    {
        ComponentSize.Sm =>
            "p-1 rounded-md text-bw-neutral-400 dark:text-bw-neutral-500 hover:text-bw-neutral-600 dark:hover:text-bw-neutral-300 hover:bg-bw-neutral-100 dark:hover:bg-bw-neutral-700 transition-colors",
        ComponentSize.Md =>
            "p-1 rounded-lg text-bw-neutral-400 dark:text-bw-neutral-500 hover:text-bw-neutral-600 dark:hover:text-bw-neutral-300 hover:bg-bw-neutral-100 dark:hover:bg-bw-neutral-700 transition-colors",
        ComponentSize.Lg =>
            "p-1.5 rounded-lg text-bw-neutral-400 dark:text-bw-neutral-500 hover:text-bw-neutral-600 dark:hover:text-bw-neutral-300 hover:bg-bw-neutral-100 dark:hover:bg-bw-neutral-700 transition-colors",
        _ =>
            "p-1 rounded-lg text-bw-neutral-400 dark:text-bw-neutral-500 hover:text-bw-neutral-600 dark:hover:text-bw-neutral-300 hover:bg-bw-neutral-100 dark:hover:bg-bw-neutral-700 transition-colors"
    };

    private string PopupClasses => Size switch
    {
        ComponentSize.Sm =>
            "fixed z-50 bg-white dark:bg-bw-neutral-900 border border-bw-neutral-200 dark:border-bw-neutral-700 rounded-xl shadow-lg p-3 md:min-w-[34rem]",
        ComponentSize.Md =>
            "fixed z-50 bg-white dark:bg-bw-neutral-900 border border-bw-neutral-200 dark:border-bw-neutral-700 rounded-xl shadow-lg p-4 md:min-w-[38rem]",
        ComponentSize.Lg =>
            "fixed z-50 bg-white dark:bg-bw-neutral-900 border border-bw-neutral-200 dark:border-bw-neutral-700 rounded-xl shadow-lg p-5 md:min-w-[44rem]",
        _ =>
            "fixed z-50 bg-white dark:bg-bw-neutral-900 border border-bw-neutral-200 dark:border-bw-neutral-700 rounded-xl shadow-lg p-4 md:min-w-[38rem]"
    };

    private string NavButtonClasses =>
        "text-bw-neutral-400 dark:text-bw-neutral-500 hover:text-bw-primary-600 p-1 rounded-lg hover:bg-bw-neutral-50 dark:hover:bg-bw-neutral-800 transition-colors";

    private string HeaderLabelClasses =>
        "font-medium text-bw-neutral-900 dark:text-bw-neutral-50 text-sm select-none cursor-pointer hover:text-bw-primary-600 transition-colors";

    private string DayNameClasses =>
        "text-xs font-medium text-bw-neutral-500 dark:text-bw-neutral-400 text-center select-none w-full h-6 md:w-8 flex items-center justify-center";

    private string GetDayCellClasses(CalendarCell cell)
    {
        // The checks run in priority order, so a day from a neighboring month stays muted even
        // when it is the range start, and a disabled day hides range styling.
        if (!cell.IsCurrentMonth)
            return
                "w-full aspect-square md:w-8 md:h-8 md:aspect-auto text-sm flex items-center justify-center transition-colors select-none text-bw-neutral-300 dark:text-bw-neutral-600 cursor-default";
        if (cell.IsDisabled)
            return
                "w-full aspect-square md:w-8 md:h-8 md:aspect-auto text-sm flex items-center justify-center transition-colors select-none text-bw-neutral-300 dark:text-bw-neutral-600 opacity-40 cursor-not-allowed";
        // A one-day range has both flags set and gets a fully rounded pill, while single start or
        // end days round only their outer side.
        if (cell.IsStart && cell.IsEnd)
            return
                "w-full aspect-square md:w-8 md:h-8 md:aspect-auto text-sm flex items-center justify-center transition-colors select-none bg-bw-primary-500 text-white font-medium rounded-full cursor-pointer";
        if (cell.IsStart)
            return
                "w-full aspect-square md:w-8 md:h-8 md:aspect-auto text-sm flex items-center justify-center transition-colors select-none bg-bw-primary-500 text-white font-medium rounded-l-full cursor-pointer";
        if (cell.IsEnd)
            return
                "w-full aspect-square md:w-8 md:h-8 md:aspect-auto text-sm flex items-center justify-center transition-colors select-none bg-bw-primary-500 text-white font-medium rounded-r-full cursor-pointer";
        if (cell.IsInRange)
            return
                "w-full aspect-square md:w-8 md:h-8 md:aspect-auto text-sm flex items-center justify-center transition-colors select-none bg-bw-primary-100 dark:bg-bw-primary-900 text-bw-neutral-900 dark:text-bw-neutral-100 cursor-pointer";
        if (cell.IsHoverRange)
            return
                "w-full aspect-square md:w-8 md:h-8 md:aspect-auto text-sm flex items-center justify-center transition-colors select-none bg-bw-primary-50 dark:bg-bw-primary-950 text-bw-neutral-900 dark:text-bw-neutral-100 cursor-pointer";
        if (cell.IsToday)
            return
                "w-full aspect-square md:w-8 md:h-8 md:aspect-auto text-sm flex items-center justify-center transition-colors select-none ring-1 ring-bw-primary-400 dark:ring-bw-primary-600 text-bw-primary-600 font-medium rounded-full cursor-pointer hover:bg-bw-primary-50 dark:hover:bg-bw-primary-950";
        return
            "w-full aspect-square md:w-8 md:h-8 md:aspect-auto text-sm flex items-center justify-center transition-colors select-none text-bw-neutral-900 dark:text-bw-neutral-50 rounded-full cursor-pointer hover:bg-bw-neutral-50 dark:hover:bg-bw-neutral-800";
    }

    private string GetMonthCellClasses(int month)
    {
        var start = GetDateTime(StartDate);
        var end = GetDateTime(EndDate);
        // A bound is highlighted only when it falls in the year shown by the panel that was
        // drilled into.
        var activeYear = _view == CalendarView.MonthsLeft ? _leftMonth.Year : RightMonth.Year;
        var isStart = start is not null && start.Value.Year == activeYear && start.Value.Month == month;
        var isEnd = end is not null && end.Value.Year == activeYear && end.Value.Month == month;
        if (isStart || isEnd)
            return "py-2 rounded-lg text-sm transition-colors bg-bw-primary-500 text-white font-medium cursor-pointer";

        // Otherwise, that panel's current month gets a light highlight.
        var activeMonth = _view == CalendarView.MonthsLeft ? _leftMonth.Month : RightMonth.Month;
        if (activeMonth == month)
            return
                "py-2 rounded-lg text-sm transition-colors bg-bw-primary-50 dark:bg-bw-primary-950 text-bw-primary-600 font-medium cursor-pointer hover:bg-bw-primary-100 dark:hover:bg-bw-primary-900";
        return
            "py-2 rounded-lg text-sm transition-colors text-bw-neutral-700 dark:text-bw-neutral-300 cursor-pointer hover:bg-bw-neutral-50 dark:hover:bg-bw-neutral-800";
    }

    private string GetYearCellClasses(int year)
    {
        var start = GetDateTime(StartDate);
        var end = GetDateTime(EndDate);
        // Any year holding a bound is highlighted, whichever panel is active.
        var isStart = start is not null && start.Value.Year == year;
        var isEnd = end is not null && end.Value.Year == year;
        if (isStart || isEnd)
            return "py-2 rounded-lg text-sm transition-colors bg-bw-primary-500 text-white font-medium cursor-pointer";

        // The active panel's year gets the lighter highlight.
        var activeYear = _view == CalendarView.YearsLeft ? _leftMonth.Year : RightMonth.Year;
        if (activeYear == year)
            return
                "py-2 rounded-lg text-sm transition-colors bg-bw-primary-50 dark:bg-bw-primary-950 text-bw-primary-600 font-medium cursor-pointer hover:bg-bw-primary-100 dark:hover:bg-bw-primary-900";
        return
            "py-2 rounded-lg text-sm transition-colors text-bw-neutral-700 dark:text-bw-neutral-300 cursor-pointer hover:bg-bw-neutral-50 dark:hover:bg-bw-neutral-800";
    }

    private string MobileTabLeftClasses => _mobileShowRight
        ? "flex-1 py-1.5 px-3 text-sm font-medium rounded-lg transition-colors text-bw-neutral-500 dark:text-bw-neutral-400 hover:text-bw-neutral-700 dark:hover:text-bw-neutral-300"
        : "flex-1 py-1.5 px-3 text-sm font-medium rounded-lg transition-colors bg-white dark:bg-bw-neutral-900 text-bw-primary-600 shadow-sm";

    private string MobileTabRightClasses => !_mobileShowRight
        ? "flex-1 py-1.5 px-3 text-sm font-medium rounded-lg transition-colors text-bw-neutral-500 dark:text-bw-neutral-400 hover:text-bw-neutral-700 dark:hover:text-bw-neutral-300"
        : "flex-1 py-1.5 px-3 text-sm font-medium rounded-lg transition-colors bg-white dark:bg-bw-neutral-900 text-bw-primary-600 shadow-sm";

    /// <summary>
    /// From the md breakpoint up both panels show side by side; below it only the tab chosen by
    /// _mobileShowRight is visible.
    /// </summary>
    private string MobileLeftCalendarClasses =>
        !_mobileShowRight ? "w-full md:flex-1" : "hidden md:block md:flex-1";

    private string MobileRightCalendarClasses =>
        _mobileShowRight ? "w-full md:flex-1" : "hidden md:block md:flex-1";

    private string TodayButtonClasses =>
        "text-sm text-bw-primary-600 hover:text-bw-primary-700 font-medium cursor-pointer";

    private string ClearButtonClasses =>
        "text-sm text-bw-neutral-500 hover:text-bw-danger-600 dark:text-bw-neutral-400 dark:hover:text-bw-danger-400 font-medium cursor-pointer transition-colors";

    /// <summary>
    /// In a flex row the text is taken out of the flow, so the row height does not change when
    /// errors appear.
    /// </summary>
    private string DescriptionsClasses => IsFlexRow ? "absolute top-full mt-1 left-0 right-0" : "mt-1";

    // ── Sizing and spacing helpers ──

    private string ComputedWidth
    {
        get
        {
            // Checks run in order, so "full" and "auto" win over the suffix checks.
            if (Width == "full") return "100%";
            if (Width == "auto") return "auto";
            if (Width.EndsWith("px")) return Width;
            if (Width.EndsWith("rem")) return Width;
            if (Width.EndsWith("%")) return Width;
            // A bare number counts in quarter-rem steps: "16" gives 4rem. Any other unparseable
            // text falls back to "100%".
            if (double.TryParse(Width, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var num))
                return string.Create(CultureInfo.InvariantCulture, $"{num * 0.25}rem");
            return "100%";
        }
    }

    /// <summary>
    /// A numeric or unit width is not a fixed class; the element reads it from the --bw-drp-width
    /// variable written by ComputedWidthStyle.
    /// </summary>
    private string WidthClasses => ComputedWidth switch
    {
        "100%" => "w-full",
        "auto" => "w-auto",
        _ => "w-[var(--bw-" + CssPrefix + "-width)]"
    };

    /// <summary>
    /// Full and auto widths use plain classes, so no variable is written for them.
    /// </summary>
    private string ComputedWidthStyle => ComputedWidth == "100%" || ComputedWidth == "auto"
        ? string.Empty
        : $"--bw-{CssPrefix}-width: {ComputedWidth};";

    /// <summary>
    /// A per-side margin overrides the shared Margin for that side only.
    /// </summary>
    private string? EffectiveMarginTop => MarginTop ?? Margin;
    private string? EffectiveMarginRight => MarginRight ?? Margin;
    private string? EffectiveMarginBottom => MarginBottom ?? Margin;
    private string? EffectiveMarginLeft => MarginLeft ?? Margin;

    private string MarginTopClasses => Spacing(EffectiveMarginTop, "mt");
    private string MarginRightClasses => Spacing(EffectiveMarginRight, "mr");
    private string MarginBottomClasses => Spacing(EffectiveMarginBottom, "mb");
    private string MarginLeftClasses => Spacing(EffectiveMarginLeft, "ml");

    private string ComputedMarginTopStyle => SpacingStyle(EffectiveMarginTop, "mt");
    private string ComputedMarginRightStyle => SpacingStyle(EffectiveMarginRight, "mr");
    private string ComputedMarginBottomStyle => SpacingStyle(EffectiveMarginBottom, "mb");
    private string ComputedMarginLeftStyle => SpacingStyle(EffectiveMarginLeft, "ml");

    /// <summary>
    /// A per-side padding overrides the shared Padding for that side only.
    /// </summary>
    private string? EffectivePaddingTop => PaddingTop ?? Padding;
    private string? EffectivePaddingRight => PaddingRight ?? Padding;
    private string? EffectivePaddingBottom => PaddingBottom ?? Padding;
    private string? EffectivePaddingLeft => PaddingLeft ?? Padding;

    private string PaddingTopClasses => Spacing(EffectivePaddingTop, "pt");
    private string PaddingRightClasses => Spacing(EffectivePaddingRight, "pr");
    private string PaddingBottomClasses => Spacing(EffectivePaddingBottom, "pb");
    private string PaddingLeftClasses => Spacing(EffectivePaddingLeft, "pl");

    private string ComputedPaddingTopStyle => SpacingStyle(EffectivePaddingTop, "pt");
    private string ComputedPaddingRightStyle => SpacingStyle(EffectivePaddingRight, "pr");
    private string ComputedPaddingBottomStyle => SpacingStyle(EffectivePaddingBottom, "pb");
    private string ComputedPaddingLeftStyle => SpacingStyle(EffectivePaddingLeft, "pl");

    /// <summary>
    /// "0" and "auto" map to fixed classes. Any other value, such as "4", gives
    /// "mt-[var(--bw-drp-mt)]", whose value comes from SpacingStyle.
    /// </summary>
    private string Spacing(string? value, string dir) => value switch
    {
        null => string.Empty,
        "0" => $"{dir}-0",
        "auto" => $"{dir}-auto",
        _ => $"{dir}-[var(--bw-{CssPrefix}-{dir})]"
    };

    /// <summary>
    /// Writes a variable only for values that Spacing maps to the arbitrary class, so each class
    /// has a matching declaration.
    /// </summary>
    private string SpacingStyle(string? value, string dir) => value is null or "0" or "auto"
        ? string.Empty
        : $"--bw-{CssPrefix}-{dir}: {ComponentBase.ResolveSpacing(value)};";

    // ── IDisposable / IAsyncDisposable ──

    public void Dispose()
    {
        // Unsubscribes the handler added in OnInitialized.
        if (EditContext is not null)
            EditContext.OnValidationStateChanged -= OnValidationStateChanged;
    }

    public async ValueTask DisposeAsync()
    {
        // Errors while releasing the module are swallowed so disposal always goes on to
        // unsubscribe from the EditContext.
        if (_jsModule is not null)
        {
            try
            {
                await _jsModule.DisposeAsync();
            }
            catch
            {
            }
        }

        // Calling Dispose here means the event unsubscription also happens when disposal goes
        // through the async path.
        Dispose();
    }
}
