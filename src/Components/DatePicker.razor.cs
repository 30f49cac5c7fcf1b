/*
 * Keeps a text box and a popup calendar in step with a bound Value of generic type, limited by
 * optional MinDate and MaxDate. Initialization and every parameter set call SyncFromValue, which
 * derives the input text, the shown month and the pending hour and minute from Value. User actions
 * such as typing, picking a day, Today, Clear and confirming a time all pass through
 * SetValueGeneric, which writes Value, re-syncs and then raises ValueChanged. Opening the popup
 * sets a flag so that the next OnAfterRenderAsync asks the imported JavaScript module to position
 * it. The popup moves between day, month and year grids, and the day grid is rebuilt from the
 * shown month on each read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using RalvoVio.Components.Enums;
using static RalvoVio.Components.Utils.DateTimeConverter;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace RalvoVio.Components;

/// <summary>
/// A date picker component with calendar dropdown and input field.
/// </summary>
public partial class DatePicker<TValue> : InputComponentBase<TValue>, IAsyncDisposable
{
    #region Parameters

    /// <summary>Culture info for date formatting. Defaults to CurrentCulture.</summary>
    [Parameter] public CultureInfo Culture { get; set; } = CultureInfo.CurrentCulture;

    /// <summary>Display/input format string, e.g., "MM/dd/yyyy". Defaults to culture short date pattern.</summary>
    [Parameter] public string? Format { get; set; }

    /// <summary>Whether to show time selection (hour + minute inputs).</summary>
    [Parameter] public bool ShowTime { get; set; }

    /// <summary>Minimum selectable date.</summary>
    [Parameter] public DateTime? MinDate { get; set; }

    /// <summary>Maximum selectable date.</summary>
    [Parameter] public DateTime? MaxDate { get; set; }

    /// <summary>Whether to show the clear button. Defaults to true.</summary>
    [Parameter] public bool ShowClearButton { get; set; } = true;

    /// <summary>Whether to show the Today quick-select button. Defaults to true.</summary>
    [Parameter] public bool ShowTodayButton { get; set; } = true;

    #endregion

    #region Premium Appearance Parameters

    /// <summary>Shadow depth for the input field.</summary>
    [Parameter] public ComponentShadow Shadow { get; set; }

    /// <summary>Placeholder text for the input field.</summary>
    [Parameter] public string? Placeholder { get; set; }

    /// <summary>Helper text shown below the input field.</summary>
    [Parameter] public string? HelperText { get; set; }

    #endregion

    #region Extra

    /// <summary>Required form field indicator with red asterisk.</summary>
    [Parameter] public bool Required { get; set; }

    /// <summary>Makes the input read-only while keeping it visible.</summary>
    [Parameter] public bool Readonly { get; set; }

    /// <summary>Controls whether the calendar popup appears above or below the input.</summary>
    [Parameter] public PopupDirection PopupDirection { get; set; }

    #endregion

    #region Constants

    /// <summary>
    /// Overrides of the base class's prefix properties for this component.
    /// </summary>
    protected override string CssPrefix => "dp";
    protected override string IdPrefix => "bw-dp";

    // ==================== Private State ====================

    private bool _isOpen;
    /// <summary>
    /// Chooses which grid the popup shows; opening the popup and CloseCalendar both reset it to
    /// Days.
    /// </summary>
    private CalendarView _view = CalendarView.Days;
    /// <summary>
    /// Always the first day of a month: every assignment builds day 1, and AddMonths or AddYears on
    /// a day-1 date stays on day 1.
    /// </summary>
    private DateTime _displayMonth;
    /// <summary>
    /// Raw text typed by the user, replaced on each change event; it only reaches Value through
    /// TryParseInput, and SyncFromValue overwrites it.
    /// </summary>
    private string _inputText = string.Empty;
    /// <summary>
    /// First year of the twelve-year page in the Years view; when derived from a year it is that
    /// year rounded down to a multiple of 12, so 2025 gives 2016 and a page of 2016–2027.
    /// </summary>
    private int _yearRangeStart;
    /// <summary>
    /// Pending time from the hour and minute inputs, kept within 0–23 and 0–59, applied when a day
    /// is picked or the time is confirmed.
    /// </summary>
    private int _hour;
    private int _minute;

    private ElementReference _inputElement;
    private ElementReference _inputContainerRef;
    /// <summary>
    /// Stays null until the module import succeeds; a failed import leaves it null, and positioning
    /// is then skipped.
    /// </summary>
    private IJSObjectReference? _jsModule;
    /// <summary>
    /// Set when the popup opens and consumed once by the next OnAfterRenderAsync.
    /// </summary>
    private bool _needsPositioning;

    [Inject]
    private IJSRuntime JSRuntime { get; set; } = default!;

    /// <summary>
    /// The module is imported only on the first render; import errors are swallowed, so the
    /// component still renders without popup positioning.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            try
            {
                _jsModule = await JSRuntime.InvokeAsync<IJSObjectReference>(
                    "import", "./_content/RalvoVio.Components/Components/DatePicker.razor.js");
            }
            catch { }
        }

        // Runs after the render that opened the popup. The flag is cleared before the call, so a
        // failing call is not retried on later renders.
        if (_needsPositioning && _jsModule is not null)
        {
            _needsPositioning = false;
            try
            {
                // Only PopupDirection.Top maps to "top"; every other value is sent as "bottom".
                var direction = PopupDirection == PopupDirection.Top ? "top" : "bottom";
                await _jsModule.InvokeVoidAsync("positionPopup", _inputContainerRef, direction);
            }
            catch { }
        }
    }

    /// <summary>Resolved date/time display format.</summary>
    private string DisplayFormat => Format ?? (ShowTime
        ? $"{Culture.DateTimeFormat.ShortDatePattern} {Culture.DateTimeFormat.ShortTimePattern}"
        : Culture.DateTimeFormat.ShortDatePattern);

    /// <summary>Effective placeholder.</summary>
    private string EffectivePlaceholder => Placeholder ?? DisplayFormat;

    /// <summary>Whether description area should render (error or helper text).</summary>
    private bool HasDescriptions => HasErrors || !string.IsNullOrWhiteSpace(HelperText);

    /// <summary>
    /// In a flex-row layout the descriptions are placed absolutely under the field; otherwise they
    /// stay in flow with a top margin.
    /// </summary>
    private string DescriptionsClasses => IsFlexRow
        ? "absolute top-full mt-1 left-0 right-0"
        : "mt-1";

    // ==================== Initialization ====================

    protected override void OnComponentInitialized()
    {
        // Seeds the text, shown month and time from the initial Value.
        SyncFromValue();
    }

    protected override void OnComponentParametersSet()
    {
        // Runs on every parameter set, so a Value change from the parent replaces any unparsed
        // text the user has typed.
        SyncFromValue();
    }

    /// <summary>
    /// With no value, the text is emptied, the current month is shown and the time resets to 00:00.
    /// </summary>
    private void SyncFromValue()
    {
        var dt = GetDateTime(Value);
        if (dt.HasValue)
        {
            // Formatted with the same DisplayFormat and Culture that TryParseInput parses with
            // exactly, so the text parses back to the same value at the format's precision.
            _inputText = dt.Value.ToString(DisplayFormat, Culture);
            _displayMonth = new DateTime(dt.Value.Year, dt.Value.Month, 1);
            _hour = dt.Value.Hour;
            _minute = dt.Value.Minute;
        }
        else
        {
            _inputText = string.Empty;
            _displayMonth = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            _hour = 0;
            _minute = 0;
        }
    }

    // ==================== Popup Control ====================

    private void HandleInputFocus()
    {
        // A disabled field never opens the popup.
        if (Disabled)
            return;

        _isOpen = true;
        _needsPositioning = true;
        _view = CalendarView.Days;

        var dt = GetDateTime(Value);
        if (dt.HasValue)
        {
            _displayMonth = new DateTime(dt.Value.Year, dt.Value.Month, 1);
        }

        // Recomputed on each open, so the Years page always starts around the shown month's year.
        _yearRangeStart = _displayMonth.Year - (_displayMonth.Year % 12);
    }

    /// <summary>
    /// Same opening steps as HandleInputFocus; closing only flips the flag and leaves the view
    /// unchanged.
    /// </summary>
    private void ToggleCalendar()
    {
        if (Disabled)
            return;

        _isOpen = !_isOpen;
        if (_isOpen)
        {
            _needsPositioning = true;
            _view = CalendarView.Days;
            var dt = GetDateTime(Value);
            if (dt.HasValue)
            {
                _displayMonth = new DateTime(dt.Value.Year, dt.Value.Month, 1);
            }
            _yearRangeStart = _displayMonth.Year - (_displayMonth.Year % 12);
        }
    }

    /// <summary>
    /// Resetting the view here means the next open starts on the day grid.
    /// </summary>
    private void CloseCalendar()
    {
        _isOpen = false;
        _view = CalendarView.Days;
    }

    /// <summary>
    /// While the popup is open, blur does not commit the text, so closing through the backdrop is
    /// where typed text is parsed.
    /// </summary>
    private async Task HandleBackdropClick()
    {
        _isOpen = false;
        await TryParseInput();
    }

    // ==================== Date Selection ====================

    private async Task SelectDay(DateTime date)
    {
        // Disabled days, meaning those outside MinDate or MaxDate by date, are ignored.
        if (IsDayDisabled(date))
            return;

        // With ShowTime the popup stays open after a day is picked so the time can still be
        // changed; without it the date is stored at midnight and the popup closes.
        if (ShowTime)
        {
            // Combines the picked day with the pending time, for example the 15th with _hour 14
            // and _minute 30 gives 14:30 that day, before it is clamped to the range.
            var newDate = date.Date.AddHours(_hour).AddMinutes(_minute);
            newDate = ClampToRange(newDate);
            await SetValueGeneric(newDate);
        }
        else
        {
            var newDate = date.Date;
            // IsDayDisabled compares dates only, so MinDate's own day is pickable. With a MinDate
            // of 09:00 on the 15th, picking the 15th stores 09:00 rather than midnight.
            newDate = ClampToRange(newDate);
            await SetValueGeneric(newDate);
            CloseCalendar();
        }
    }

    /// <summary>
    /// Only adjusts the time of an existing value; with no Value it does nothing and the popup
    /// stays open.
    /// </summary>
    private async Task ConfirmTimeSelection()
    {
        var dt = GetDateTime(Value);
        if (!dt.HasValue)
            return;

        // ClampTime pulls the time into MinDate or MaxDate when the day equals one of them, and
        // ClampToRange then catches any remaining out-of-range timestamp.
        var newDate = ClampTime(dt.Value.Date, _hour, _minute);
        newDate = ClampToRange(newDate);
        await SetValueGeneric(newDate);
        CloseCalendar();
    }

    private async Task SelectToday()
    {
        var today = DateTime.Today;
        // Does nothing when today falls outside MinDate or MaxDate by date.
        if (IsDayDisabled(today))
            return;

        _displayMonth = new DateTime(today.Year, today.Month, 1);

        if (ShowTime)
        {
            // With ShowTime the current clock time is used and the popup stays open.
            // SetValueGeneric then re-syncs _hour and _minute from the clamped value.
            var now = DateTime.Now;
            _hour = now.Hour;
            _minute = now.Minute;
            await SetValueGeneric(ClampToRange(now));
        }
        else
        {
            // Without time, today is clamped like a picked day, so a MinDate later today is kept.
            await SetValueGeneric(ClampToRange(today));
            CloseCalendar();
        }
    }

    // ==================== Clear ====================

    private async Task HandleClear()
    {
        // Clears through the same path as every other change, so ValueChanged is raised with the
        // default value, and the input then takes focus.
        await SetValueGeneric(null);
        await _inputElement.FocusAsync();
    }

    // ==================== Input Handling ====================

    private async Task HandleInputBlur()
    {
        // While the popup is open, committing is left to the backdrop click, Tab, Enter or a
        // selection.
        if (!_isOpen)
        {
            await TryParseInput();
        }
    }

    private async Task HandleInputKeyDown(KeyboardEventArgs e)
    {
        switch (e.Key)
        {
            // Enter commits the typed text without closing the popup.
            case "Enter":
                await TryParseInput();
                break;
            case "Escape":
                // Escape closes the popup and discards typed text by re-deriving it from Value.
                CloseCalendar();
                SyncFromValue();
                break;
            case "Tab":
                // Tab only needs to commit here when the popup is open, because with it closed the
                // blur handler commits.
                if (_isOpen)
                {
                    _isOpen = false;
                    await TryParseInput();
                }
                break;
        }
    }

    private void HandleCalendarKeyDown(KeyboardEventArgs e)
    {
        if (e.Key == "Escape")
        {
            CloseCalendar();
        }
    }

    /// <summary>
    /// Blank text clears the value, but ValueChanged is raised only when a value actually exists.
    /// Otherwise the exact DisplayFormat is tried first, then the culture's looser parsing; if both
    /// fail, the text reverts to the current value.
    /// </summary>
    private async Task TryParseInput()
    {
        if (string.IsNullOrWhiteSpace(_inputText))
        {
            var dt = GetDateTime(Value);
            if (dt.HasValue)
            {
                await SetValueGeneric(null);
            }
            return;
        }

        // For example, with an en-US short date format of M/d/yyyy, "3/15/2024" parses here, while
        // "2024-03-15" fails and falls through to TryParse.
        if (DateTime.TryParseExact(_inputText, DisplayFormat, Culture, DateTimeStyles.None, out var parsed))
        {
            parsed = ClampToRange(parsed);
            await SetValueGeneric(parsed);
        }
        else
        {
            // Try flexible parsing
            if (DateTime.TryParse(_inputText, Culture, DateTimeStyles.None, out parsed))
            {
                parsed = ClampToRange(parsed);
                await SetValueGeneric(parsed);
            }
            else
            {
                // Unparseable text is not kept; the box shows the last valid value again and Value
                // is unchanged.
                SyncFromValue();
            }
        }
    }

    private void HandleInputChange(ChangeEventArgs e)
    {
        // Only stores the text; no value changes until TryParseInput runs.
        _inputText = e.Value?.ToString() ?? string.Empty;
    }

    // ==================== Navigation ====================

    private void NavigatePrev()
    {
        // The step depends on the view: one month in Days, one year in Months and twelve years in
        // Years.
        switch (_view)
        {
            case CalendarView.Days:
                _displayMonth = _displayMonth.AddMonths(-1);
                break;
            case CalendarView.Months:
                _displayMonth = _displayMonth.AddYears(-1);
                break;
            case CalendarView.Years:
                _yearRangeStart -= 12;
                break;
        }
    }

    private void NavigateNext()
    {
        switch (_view)
        {
            case CalendarView.Days:
                _displayMonth = _displayMonth.AddMonths(1);
                break;
            case CalendarView.Months:
                _displayMonth = _displayMonth.AddYears(1);
                break;
            case CalendarView.Years:
                _yearRangeStart += 12;
                break;
        }
    }

    /// <summary>
    /// Drill order is Days, then Months, then Years. In Years nothing happens, and CanDrillUp is
    /// false there.
    /// </summary>
    private void DrillUp()
    {
        switch (_view)
        {
            case CalendarView.Days:
                _view = CalendarView.Months;
                break;
            case CalendarView.Months:
                // The page is rebuilt from the shown year, so Years view opens on the page that
                // contains it.
                _yearRangeStart = _displayMonth.Year - (_displayMonth.Year % 12);
                _view = CalendarView.Years;
                break;
        }
    }

    private void SelectMonth(int month)
    {
        // month must be 1–12, or the DateTime constructor throws; the view then returns to the day
        // grid of that month.
        _displayMonth = new DateTime(_displayMonth.Year, month, 1);
        _view = CalendarView.Days;
    }

    private void SelectYear(int year)
    {
        // Keeps the shown month number and moves to the month grid of the chosen year; year must
        // be 1–9999.
        _displayMonth = new DateTime(year, _displayMonth.Month, 1);
        _view = CalendarView.Months;
    }

    // ==================== Time ====================

    private void HandleHourChange(ChangeEventArgs e)
    {
        // Non-numeric input is ignored and the previous hour kept; out-of-range numbers are
        // clamped, so "25" becomes 23 and "-3" becomes 0.
        if (int.TryParse(e.Value?.ToString(), out var val))
        {
            _hour = Math.Clamp(val, 0, 23);
        }
    }

    private void HandleMinuteChange(ChangeEventArgs e)
    {
        if (int.TryParse(e.Value?.ToString(), out var val))
        {
            _minute = Math.Clamp(val, 0, 59);
        }
    }

    // ==================== Helpers ====================

    private async Task SetValueGeneric(DateTime? newValue)
    {
        // Maps the nullable date onto TValue. Null gives default(TValue), which is null for
        // DateTime? and DateTime.MinValue for DateTime.
        TValue? converted = default;

        if (newValue is null)
        {
            converted = default;
        }
        else if (typeof(TValue) == typeof(DateTime?))
        {
            // DateTime? and DateTime are handled by direct casts through object, with no
            // conversion step.
            converted = (TValue)(object)newValue;
        }
        else if (typeof(TValue) == typeof(DateTime))
        {
            converted = (TValue)(object)newValue.Value;
        }
        else
        {
            try
            {
                // Any other TValue goes through Convert.ChangeType, and any exception it raises
                // leaves default(TValue).
                converted = (TValue)Convert.ChangeType(newValue, typeof(TValue));
            }
            catch
            {
                converted = default;
            }
        }

        // Order matters: Value is set first, SyncFromValue refreshes the text, month and time from
        // it, then ValueChanged and NotifyValueChanged report the new value.
        Value = converted;
        SyncFromValue();
        await ValueChanged.InvokeAsync(Value);
        NotifyValueChanged();
    }

    /// <summary>
    /// Compares date parts only, so time-of-day in MinDate or MaxDate never disables that day
    /// itself.
    /// </summary>
    private bool IsDayDisabled(DateTime date)
    {
        if (MinDate.HasValue && date.Date < MinDate.Value.Date)
            return true;
        if (MaxDate.HasValue && date.Date > MaxDate.Value.Date)
            return true;
        return false;
    }

    /// <summary>
    /// Compares full timestamps, with MinDate applied before MaxDate; if MinDate is later than
    /// MaxDate the result ends up at MaxDate.
    /// </summary>
    private DateTime ClampToRange(DateTime date)
    {
        if (MinDate.HasValue && date < MinDate.Value)
            date = MinDate.Value;
        if (MaxDate.HasValue && date > MaxDate.Value)
            date = MaxDate.Value;
        return date;
    }

    /// <summary>
    /// Limits hour and minute to valid ranges, then raises or lowers them only when the date is
    /// MinDate's or MaxDate's day.
    /// </summary>
    private DateTime ClampTime(DateTime date, int hour, int minute)
    {
        hour = Math.Clamp(hour, 0, 23);
        minute = Math.Clamp(minute, 0, 59);

        var result = date.Date.AddHours(hour).AddMinutes(minute);

        // Example: MinDate 09:45 on this day and a request of 08:10 first lifts the hour to 9; the
        // hour then equals MinDate's hour and 10 is below 45, so the result is 09:45.
        if (MinDate.HasValue && result.Date == MinDate.Value.Date)
        {
            if (hour < MinDate.Value.Hour)
                hour = MinDate.Value.Hour;
            if (hour == MinDate.Value.Hour && minute < MinDate.Value.Minute)
                minute = MinDate.Value.Minute;
            result = date.Date.AddHours(hour).AddMinutes(minute);
        }

        // Mirror of the MinDate step: on MaxDate's day, a later hour or minute is lowered to
        // MaxDate's.
        if (MaxDate.HasValue && result.Date == MaxDate.Value.Date)
        {
            if (hour > MaxDate.Value.Hour)
                hour = MaxDate.Value.Hour;
            if (hour == MaxDate.Value.Hour && minute > MaxDate.Value.Minute)
                minute = MaxDate.Value.Minute;
            result = date.Date.AddHours(hour).AddMinutes(minute);
        }

        return result;
    }

    // ==================== Calendar Data ====================

    private string HeaderLabel
    {
        get
        {
            // Years view shows the page bounds, for example "2016 – 2027" for a page starting at
            // 2016.
            return _view switch
            {
                CalendarView.Days => _displayMonth.ToString("MMMM yyyy", Culture),
                CalendarView.Months => _displayMonth.Year.ToString(Culture),
                CalendarView.Years => $"{_yearRangeStart} – {_yearRangeStart + 11}",
                _ => string.Empty
            };
        }
    }

    /// <summary>
    /// True in Days and Months only, which matches DrillUp.
    /// </summary>
    private bool CanDrillUp => _view != CalendarView.Years;

    private List<string> DayNames
    {
        get
        {
            // Rotates the week so it starts at the culture's first day; with Monday (1) the
            // indices are 1 through 6, then 0, giving Monday to Sunday.
            var firstDay = (int)Culture.DateTimeFormat.FirstDayOfWeek;
            return Enumerable.Range(0, 7)
                .Select(i => Culture.DateTimeFormat.AbbreviatedDayNames[(i + firstDay) % 7])
                .ToList();
        }
    }

    private List<CalendarCell> CalendarCells
    {
        get
        {
            var cells = new List<CalendarCell>();
            var firstDayOfMonth = new DateTime(_displayMonth.Year, _displayMonth.Month, 1);
            var firstDayOfWeek = (int)Culture.DateTimeFormat.FirstDayOfWeek;
            // Number of leading cells before day 1. March 1, 2024 is a Friday (5), so a
            // Sunday-first week gives 5 and a Monday-first week gives (5 - 1 + 7) % 7 = 4.
            var startDayOfWeek = ((int)firstDayOfMonth.DayOfWeek - firstDayOfWeek + 7) % 7;
            var daysInMonth = DateTime.DaysInMonth(_displayMonth.Year, _displayMonth.Month);
            // The first leading cell, startDayOfWeek days before the 1st.
            var prevMonthDate = firstDayOfMonth.AddDays(-startDayOfWeek);
            var selectedDt = GetDateTime(Value);

            // Leading days from previous month
            for (int i = 0; i < startDayOfWeek; i++)
            {
                var date = prevMonthDate.AddDays(i);
                cells.Add(new CalendarCell
                {
                    Day = date.Day.ToString(Culture),
                    Date = date,
                    IsCurrentMonth = false,
                    IsToday = date.Date == DateTime.Today,
                    IsSelected = selectedDt.HasValue && date.Date == selectedDt.Value.Date,
                    IsDisabled = IsDayDisabled(date)
                });
            }

            // Current month days
            for (int day = 1; day <= daysInMonth; day++)
            {
                var date = new DateTime(_displayMonth.Year, _displayMonth.Month, day);
                cells.Add(new CalendarCell
                {
                    Day = day.ToString(Culture),
                    Date = date,
                    IsCurrentMonth = true,
                    IsToday = date.Date == DateTime.Today,
                    IsSelected = selectedDt.HasValue && date.Date == selectedDt.Value.Date,
                    IsDisabled = IsDayDisabled(date)
                });
            }

            // Trailing days from next month
            var remaining = 42 - cells.Count;
            // The grid always holds 42 cells, six weeks of seven. March 2024 in a Sunday-first
            // week has 5 + 31 = 36 cells, so 6 come from April. At most 6 + 31 = 37 cells precede
            // this step, so the trailing count is never negative.
            var nextMonthDate = firstDayOfMonth.AddMonths(1);
            for (int i = 0; i < remaining; i++)
            {
                var date = nextMonthDate.AddDays(i);
                cells.Add(new CalendarCell
                {
                    Day = date.Day.ToString(Culture),
                    Date = date,
                    IsCurrentMonth = false,
                    IsToday = date.Date == DateTime.Today,
                    IsSelected = selectedDt.HasValue && date.Date == selectedDt.Value.Date,
                    IsDisabled = IsDayDisabled(date)
                });
            }

            return cells;
        }
    }

    /// <summary>
    /// AbbreviatedMonthNames has thirteen entries, so only the first twelve are taken.
    /// </summary>
    private List<string> MonthNames => Enumerable.Range(1, 12)
        .Select(m => Culture.DateTimeFormat.AbbreviatedMonthNames[m - 1])
        .ToList();

    /// <summary>
    /// Month of the stored value in the shown year wins, then the shown month, then the plain
    /// style.
    /// </summary>
    private string GetMonthCellClasses(int month)
    {
        const string baseClasses = "py-2 rounded-lg text-sm transition-colors";
        var currentDt = GetDateTime(Value);
        var isCurrent = currentDt.HasValue
                        && currentDt.Value.Year == _displayMonth.Year
                        && currentDt.Value.Month == month;
        var isDisplayed = _displayMonth.Month == month;

        if (isCurrent)
            return $"{baseClasses} bg-bw-primary-500 text-white font-medium cursor-pointer";
        if (isDisplayed)
            return $"{baseClasses} bg-bw-primary-50 dark:bg-bw-primary-950 text-bw-primary-600 font-medium cursor-pointer hover:bg-bw-primary-100 dark:hover:bg-bw-primary-900";
        return $"{baseClasses} text-bw-neutral-700 dark:text-bw-neutral-300 cursor-pointer hover:bg-bw-neutral-50 dark:hover:bg-bw-neutral-800";
    }

    /// <summary>
    /// The stored value's year wins over the shown year, which wins over the plain style.
    /// </summary>
    private string GetYearCellClasses(int year)
    {
        const string baseClasses = "py-2 rounded-lg text-sm transition-colors";
        var currentDt = GetDateTime(Value);
        var isCurrent = currentDt.HasValue && currentDt.Value.Year == year;

        if (isCurrent)
            return $"{baseClasses} bg-bw-primary-500 text-white font-medium cursor-pointer";
        if (_displayMonth.Year == year)
            return $"{baseClasses} bg-bw-primary-50 dark:bg-bw-primary-950 text-bw-primary-600 font-medium cursor-pointer hover:bg-bw-primary-100 dark:hover:bg-bw-primary-900";
        return $"{baseClasses} text-bw-neutral-700 dark:text-bw-neutral-300 cursor-pointer hover:bg-bw-neutral-50 dark:hover:bg-bw-neutral-800";
    }

    // ==================== Computed CSS Classes ====================

    private string InputContainerClasses => "relative flex items-center";

    /// <summary>
    /// Blank fragments are dropped before joining so no double spaces appear.
    /// </summary>
    private string InputClasses
    {
        get
        {
            var classes = new List<string>
            {
                "w-full",
                "bg-white dark:bg-bw-neutral-900",
                "text-left",
                "text-bw-neutral-900 dark:text-bw-neutral-50",
                "placeholder:text-bw-neutral-400 dark:placeholder:text-bw-neutral-500",
                "pr-20",
                InputSizeClass,
                InputBorderClass,
                InputShadowClass,
                InputStateClass
            };
            return string.Join(" ", classes.Where(c => !string.IsNullOrWhiteSpace(c)));
        }
    }

    private string InputSizeClass => Size switch
    {
        ComponentSize.Sm => "px-3 py-1.5 text-sm rounded-md",
        ComponentSize.Md => "px-4 py-2 text-base rounded-lg",
        ComponentSize.Lg => "px-5 py-3 text-lg rounded-xl",
        _ => "px-4 py-2 text-base rounded-lg",
    };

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
        _ => "shadow-none",
    };

    /// <summary>
    /// Disabled takes precedence over read-only, whether read-only comes from this component or
    /// ParentReadOnly.
    /// </summary>
    private string InputStateClass
    {
        get
        {
            if (Disabled)
                return "opacity-50 cursor-not-allowed";
            if (Readonly || ParentReadOnly)
                return "cursor-default bg-bw-neutral-50 dark:bg-bw-neutral-800";
            return "cursor-text hover:border-bw-neutral-300 dark:hover:border-bw-neutral-500 focus:outline-none focus:ring-1 focus:ring-bw-primary-500/30 focus:border-bw-primary-500";
        }
    }

    private string ActionButtonsClasses => Size switch
    {
        ComponentSize.Sm => "absolute right-1.5 top-1/2 -translate-y-1/2 flex items-center gap-0.5",
        ComponentSize.Md => "absolute right-2 top-1/2 -translate-y-1/2 flex items-center gap-1",
        ComponentSize.Lg => "absolute right-2.5 top-1/2 -translate-y-1/2 flex items-center gap-1",
        _ => "absolute right-2 top-1/2 -translate-y-1/2 flex items-center gap-1",
    };

    private string IconButtonClasses => Size switch
    {
        ComponentSize.Sm => "p-1 rounded-md text-bw-neutral-400 dark:text-bw-neutral-500 hover:text-bw-neutral-600 dark:hover:text-bw-neutral-300 hover:bg-bw-neutral-100 dark:hover:bg-bw-neutral-700 transition-colors",
        ComponentSize.Md => "p-1 rounded-lg text-bw-neutral-400 dark:text-bw-neutral-500 hover:text-bw-neutral-600 dark:hover:text-bw-neutral-300 hover:bg-bw-neutral-100 dark:hover:bg-bw-neutral-700 transition-colors",
        ComponentSize.Lg => "p-1.5 rounded-lg text-bw-neutral-400 dark:text-bw-neutral-500 hover:text-bw-neutral-600 dark:hover:text-bw-neutral-300 hover:bg-bw-neutral-100 dark:hover:bg-bw-neutral-700 transition-colors",
        _ => "p-1 rounded-lg text-bw-neutral-400 dark:text-bw-neutral-500 hover:text-bw-neutral-600 dark:hover:text-bw-neutral-300 hover:bg-bw-neutral-100 dark:hover:bg-bw-neutral-700 transition-colors",
    };

    private string PopupClasses => Size switch
    {
        ComponentSize.Sm => "fixed z-50 bg-white dark:bg-bw-neutral-900 border border-bw-neutral-200 dark:border-bw-neutral-700 rounded-xl shadow-lg p-3 w-64",
        ComponentSize.Md => "fixed z-50 bg-white dark:bg-bw-neutral-900 border border-bw-neutral-200 dark:border-bw-neutral-700 rounded-xl shadow-lg p-4 w-72",
        ComponentSize.Lg => "fixed z-50 bg-white dark:bg-bw-neutral-900 border border-bw-neutral-200 dark:border-bw-neutral-700 rounded-xl shadow-lg p-5 w-80",
        _ => "fixed z-50 bg-white dark:bg-bw-neutral-900 border border-bw-neutral-200 dark:border-bw-neutral-700 rounded-xl shadow-lg p-4 w-72",
    };

    private string NavButtonClasses => "text-bw-neutral-400 dark:text-bw-neutral-500 hover:text-bw-primary-600 p-1 rounded-lg hover:bg-bw-neutral-50 dark:hover:bg-bw-neutral-800 transition-colors";

    private string HeaderLabelClasses => CanDrillUp
        ? "font-medium text-bw-neutral-900 dark:text-bw-neutral-50 text-sm select-none cursor-pointer hover:text-bw-primary-600 transition-colors"
        : "font-medium text-bw-neutral-900 dark:text-bw-neutral-50 text-sm select-none";

    private string DayNameClasses => "text-xs font-medium text-bw-neutral-500 dark:text-bw-neutral-400 text-center select-none";

    /// <summary>
    /// Days outside the shown month are muted first, so disabled, selected and today styles only
    /// apply within the shown month. Selection is recomputed from Value here rather than read from
    /// the cell.
    /// </summary>
    private string GetDayCellClasses(CalendarCell cell)
    {
        const string baseClasses = "w-8 h-8 rounded-lg text-sm flex items-center justify-center transition-colors";
        var selectedDt = GetDateTime(Value);
        var isSelected = selectedDt.HasValue && cell.Date.Date == selectedDt.Value.Date;

        if (!cell.IsCurrentMonth)
            return $"{baseClasses} text-bw-neutral-300 dark:text-bw-neutral-600 cursor-default";

        if (cell.IsDisabled)
            return $"{baseClasses} text-bw-neutral-300 dark:text-bw-neutral-600 opacity-40 cursor-not-allowed";

        if (isSelected)
            return $"{baseClasses} bg-bw-primary-500 text-white font-medium cursor-pointer";

        if (cell.IsToday)
            return $"{baseClasses} bg-bw-primary-50 dark:bg-bw-primary-950 text-bw-primary-600 font-medium cursor-pointer hover:bg-bw-primary-100 dark:hover:bg-bw-primary-900";

        return $"{baseClasses} text-bw-neutral-900 dark:text-bw-neutral-50 cursor-pointer hover:bg-bw-neutral-50 dark:hover:bg-bw-neutral-800";
    }

    private string TimeInputClasses => "w-14 px-2 py-1.5 border border-bw-neutral-200 dark:border-bw-neutral-700 rounded-lg text-sm text-center text-bw-neutral-900 dark:text-bw-neutral-50 bg-white dark:bg-bw-neutral-800 focus:outline-none focus:ring-1 focus:ring-bw-primary-500/30 focus:border-bw-primary-500";

    private string ConfirmButtonClasses => "px-3 py-1.5 rounded-lg bg-bw-primary-600 text-white text-sm font-medium hover:bg-bw-primary-700 transition-colors";

    private string TodayButtonClasses => "text-sm text-bw-primary-600 hover:text-bw-primary-700 font-medium cursor-pointer";

    #endregion

    /// <summary>
    /// Listed in drill-up order: Days, then Months, then Years.
    /// </summary>
    private enum CalendarView
    {
        Days,
        Months,
        Years
    }

    /// <summary>
    /// One cell of the 42-cell day grid. Day is the number formatted for Culture, and the flags are
    /// computed when CalendarCells builds the grid.
    /// </summary>
    private sealed class CalendarCell
    {
        public string Day { get; init; } = string.Empty;
        public DateTime Date { get; init; }
        public bool IsCurrentMonth { get; init; }
        public bool IsToday { get; init; }
        public bool IsSelected { get; init; }
        public bool IsDisabled { get; init; }
    }

    /// <summary>
    /// Disposes the JavaScript module only if it was imported; any exception during disposal is
    /// swallowed.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        if (_jsModule is not null)
        {
            try { await _jsModule.DisposeAsync(); }
            catch { }
        }
    }
}
